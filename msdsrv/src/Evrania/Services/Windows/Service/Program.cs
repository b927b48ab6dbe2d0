/*
 * This is the entry point. It chooses between running under the service control manager and an
 * interactive console mode. Before either mode starts, it registers handlers for unhandled
 * AppDomain exceptions and unobserved task exceptions. Both handlers log the exception and then
 * each nested inner exception. Console mode configures logging with true and runs
 * StandaloneHost(true) until Q is pressed. Service mode configures logging with false and hands a
 * WindowsService to ServiceBase.Run.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core;
using Evrania.Services.Windows.Model.Exceptions;

namespace Evrania.Services.Windows.Service
{
    static class Program
    {
        static readonly Evrania.Logging.ILog Log = Common.LogFactory.GetLogger(typeof(Program));

        static void Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            TaskScheduler.UnobservedTaskException += (sender, e) =>
                {
                    Log.Error("HOST: Unobserved Task Exception.", e);
                    LogInnerException(e.Exception);
                };

            // Only an exact, case-sensitive "console" as the first argument selects console mode;
            // no arguments, or anything else, runs as a service.
            if (args.Length > 0 && args[0] == "console")
            {
                RunAsConsole();
            }
            else
            {
                RunAsService();
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // When IsTerminating is true, the runtime ends the process after this handler returns.
            Log.Error("HOST: Domain Unhandled Exception: {0}. IsTerminating: {1}", e.ExceptionObject, e.IsTerminating);
            LogInnerException(e.ExceptionObject as Exception);
        }

        private static void LogInnerException(Exception ex)
        {
            if (ex == null) return;
            // The walk starts at InnerException because the caller has already logged the outer
            // exception; for example, if A wraps B and B wraps C, this logs B and then C.
            for (Exception exception = ex.InnerException; exception != null; exception = exception.InnerException)
            {
                Log.Error("HOST: Error.", exception);
            }
        }

        static void RunAsService()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new WindowsService()
            };
            LogController.Configure(false);
            // This blocks until the service control manager stops every service in the array.
            ServiceBase.Run(ServicesToRun);
        }

        static void RunAsConsole()
        {
            try
            {
                LogController.Configure(true);
                using (StandaloneHost host = new StandaloneHost(true))
                {
                    try
                    {
                        host.Start();
                    }
                    catch (Exception ex)
                    {
                        Log.Fatal("HOST: fatal error on startup", ex);
                        // The rethrow goes to the outer catch blocks below, after the using block
                        // has disposed the host.
                        throw;
                    }

                    Log.Info("HOST: Host started, press 'Q' to shutdown");

                    bool exit = false;
                    while (!exit)
                    {
                        ConsoleKeyInfo key = Console.ReadKey();
                        char c = key.KeyChar;
                        if (c == 'Q' || c == 'q')
                        {
                            exit = true;
                        }
                        else
                        {
                            Log.Info("what?");
                        }
                    }
                    Log.Info("HOST: Shutting down...");
                }
            }
            catch (PersistenceException ex)
            {
                Log.Fatal(ex.Message);
                Log.Fatal("HOST: service terminated unexpectedly");
            }
            catch (Exception ex)
            {
                Log.Fatal("HOST: service terminated unexpectedly", ex);
            }
        }
    }
}
