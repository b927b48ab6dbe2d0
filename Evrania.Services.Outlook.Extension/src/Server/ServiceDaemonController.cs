/*
 * Starts and stops the Windows service named by Globals.MswWindowsServiceName through
 * ServiceController, creating a fresh controller on each call so status is read anew.
 * StartIfNotRunning reports failure as false instead of throwing, while StopExecution turns every
 * failure into a ServiceAgent exception. Nothing is kept between calls beyond the static name and
 * logger.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Windows.Interfaces;

namespace Evrania.Services.Outlook.Extension.Server
{
    public class ServiceDaemonController
    {
        /// <summary>
        /// Resolved once at type load; every call addresses the same service.
        /// </summary>
        private static readonly string ServiceName = Globals.MswWindowsServiceName;
        private static readonly ILog log = Log.Default.GetLogger(typeof(ServiceDaemonController));

        /// <summary>
        /// Returns true only when the service reports Running after the wait; a missing service,
        /// access errors and timeouts all yield false.
        /// </summary>
        public bool StartIfNotRunning()
        {
            try
            {
                using (var serviceController = new ServiceController(ServiceName))
                {
                    // Reading Status throws InvalidOperationException when the service does not
                    // exist, which lands in the first catch.
                    switch (serviceController.Status)
                    {
                        case ServiceControllerStatus.Running:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("Evrania Service ({0}) is running.", serviceController.ServiceName);
                            }
                            break;
                        case ServiceControllerStatus.StartPending:
                        case ServiceControllerStatus.ContinuePending:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("Evrania Service ({0}) is pending.", serviceController.ServiceName);
                            }
                            break;
                        // Every stopped, stopping or paused state takes the Start path; running
                        // and pending states fall straight through to the wait.
                        case ServiceControllerStatus.Stopped:
                        case ServiceControllerStatus.StopPending:
                        case ServiceControllerStatus.PausePending:
                        case ServiceControllerStatus.Paused:
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("Evrania Service ({0}) is not running.  Starting...", serviceController.ServiceName);
                            }
                            serviceController.Start();
                            break;
                    }
                    // Waits up to 30 seconds for Running. On timeout WaitForStatus throws
                    // System.ServiceProcess.TimeoutException, which the catch below turns into false.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
                    // Refresh discards the controller's cached status so the comparison below uses
                    // the current value.
                    serviceController.Refresh();
                    return serviceController.Status == ServiceControllerStatus.Running;
                }
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (Win32Exception)
            {
                return false;
            }
            catch (System.ServiceProcess.TimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Treats any state other than Stopped and StopPending as live, so a paused service is
        /// still stopped by StopExecution.
        /// </summary>
        private bool IsExecuting(ServiceController sc)
        {

            switch (sc.Status)
            {
                case ServiceControllerStatus.Running:
                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.Paused:
                case ServiceControllerStatus.PausePending:
                case ServiceControllerStatus.ContinuePending:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Stops the service if IsExecuting calls it live and waits up to 10 seconds for Stopped;
        /// an already stopped service returns without action.
        /// </summary>
        public void StopExecution()
        {
            try
            {
                using (var sc = new ServiceController(ServiceName))
                {
                    if (IsExecuting(sc))
                    {
                        sc.Stop();
                        // On timeout this throws TimeoutException, which the general catch below
                        // wraps as a could-not-stop exception.
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                        sc.Refresh();
                        if (sc.Status != ServiceControllerStatus.Stopped)
                        {
                            throw new ServiceAgentServiceCouldNotStopException("Service still not stopped after waiting");
                        }
                    }
                }
            }
            catch (InvalidOperationException soe)
            {
                // Tells a missing service apart by matching text in the exception message.
                if (soe.Message.Contains("not found on computer"))
                {
                    throw new ServiceAgentServiceNotFoundException("Could not find service: " + ServiceName, soe);
                }
                throw new ServiceAgentServiceCouldNotStopException("Invalid operation while stopping service: " + ServiceName, soe);
            }
            catch (Exception e)
            {
                // Also catches the could-not-stop exception thrown inside the try, so it reaches
                // callers wrapped with this message and the original as inner exception.
                throw new ServiceAgentServiceCouldNotStopException("Error while stopping service: " + ServiceName, e);
            }
        }
    }
}
