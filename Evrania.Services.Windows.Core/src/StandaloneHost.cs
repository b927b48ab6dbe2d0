/*
 * Runs the service process. Start publishes the injection kernel globally, opens two named-pipe
 * WCF services, starts the stub service host, applies logging, SSL and connection options from
 * configuration, and starts a UDP listener that forwards client log chunks into local loggers. It
 * then logs the working set once or starts a background thread that logs it every minute,
 * precaches Office plugin data and creates the database event handler. Dispose aborts the opened
 * services and disposes the stub host and the UDP listener when Start created them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application.Persistence;
using Evrania.Services.Windows.Core.Application.WCF;
using Evrania.Services.Windows.Core.Modules.Outlook;
using Evrania.Services.Windows.Core.Modules.Stubbing;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Resources;
using Evrania.Services.Windows.Model.Utils;
using OfficeHelper = Evrania.Services.Windows.Common.OfficeHelper;
using Ninject;
using Ninject.Extensions.Wcf;
using Ninject.Modules;

namespace Evrania.Services.Windows.Core
{
    public class StandaloneHost : IDisposable
    {
        /// <summary>
        /// Prefix that tags every log line written by this class.
        /// </summary>
        private const string HostIdentification = "HOST";

        private readonly List<ServiceHost> _runningServices = new List<ServiceHost>();
        private readonly bool _isUserProcess;
        private StubServiceHost _stubSvcHost;
        private readonly IKernel _injectionKernel;
        private readonly ILog _log = LogFactory.GetLogger(typeof(StandaloneHost));
        private UdpListener _logUdpListener;

        private Thread _statsThread;
        private DbServerSystemEventHandler _sqlEventHandler;

        /// <summary>
        /// Builds its own kernel from InjectionModule, whereas the other constructor takes a kernel
        /// from the caller.
        /// </summary>
        public StandaloneHost(bool isUserProcess)
        {
            _isUserProcess = isUserProcess;
            _injectionKernel = new StandardKernel(new InjectionModule());
        }

        public StandaloneHost(IKernel injectionKernel, bool isUserProcess)
        {
            _isUserProcess = isUserProcess;
            _injectionKernel = injectionKernel;
        }

        /// <summary>
        /// Logs the working set once a minute until the thread is aborted; any other exception is
        /// logged as an error and ends the loop.
        /// </summary>
        private void StatsThreadEntry()
        {
            try
            {
                while (true)
                {
                    _log.Debug("{0}: working set: {1}", HostIdentification, ByteFormat.ToString((UInt64)Environment.WorkingSet));
                    Thread.Sleep(TimeSpan.FromMinutes(1));
                }
            }
            catch (ThreadAbortException)
            {
                // Process exit.
            }
            catch (Exception e)
            {
                _log.Error("{0}: stats thread terminated.", HostIdentification, e);
            }
        }

        public void Start()
        {
            _log.Info("{0}: Starting MSW {1}, private service: {2}", HostIdentification, FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location), _isUserProcess);

            // The first kernel stored globally wins; if one is already set, this instance still
            // resolves its own types from _injectionKernel.
            if (KernelContainer.Kernel != null)
            {
                _log.Error("{0}: attempt to reassign injection kernel ignored.", HostIdentification);
            }
            else
            {
                KernelContainer.Kernel = _injectionKernel;
            }

            // An exception from opening a service propagates out of Start and skips every step
            // after it.
            _runningServices.Add(OpenInjectedService<IOutlookService>(streamed: false));
            _runningServices.Add(OpenInjectedService<IOutlookServiceStreams>(streamed: true));

            _stubSvcHost = _injectionKernel.Get<StubServiceHost>();
            _stubSvcHost.Start(_isUserProcess);

            var holderConfigMgr = new ConfigMgr(null, null, MstToolFeed.Instance, null);

            if (holderConfigMgr.Read<bool>(KnownSetting.LogUsername))
            {
                LogFactory.LogInterceptor = _injectionKernel.Get<ILogInterceptor>();
                _log.Debug("{0}: Attached per-user logging interceptor.", HostIdentification);
            }

            if (holderConfigMgr.Read<bool>(KnownSetting.EnableDbLogging))
            {
                // Only switches command logging on; nothing here switches it off.
                SqlHelper.EnableCommandLogging = true;
            }

            _log.Debug("{0}: SqlHelper.EnableCommandLogging = {1}", HostIdentification, SqlHelper.EnableCommandLogging);

            _log.Info("{0}: starting logging UDP listener...", HostIdentification);
            // The listening port comes from configuration, and each received chunk is passed to
            // LogUdpListenerLogChunkReceived.
            _logUdpListener = new UdpListener(holderConfigMgr.Read<int>(KnownSetting.LogUdpListenerPort));
            _logUdpListener.LogChunkReceived += LogUdpListenerLogChunkReceived;

            if (holderConfigMgr.Read<bool>(KnownSetting.IgnoreCertificateErrors))
            {
                // When IgnoreCertificateErrors is set, SSL verification is turned off for the
                // process and a warning is logged.
                Utils.DisableSslVerification();
                _log.Warn("{0}: SSL certificate errors are configured to be ignored", HostIdentification);
            }

            // Raises the number of concurrent outbound HTTP connections per endpoint to 200 for
            // this process.
            ServicePointManager.DefaultConnectionLimit = 200;

            // Either one working-set line is logged now or a background thread keeps logging it;
            // as a background thread it does not keep the process alive.
            if (holderConfigMgr.Read<bool>(KnownSetting.DisableContinuousWorkingSetLog))
            {
                _log.Debug("{0}: working set: {1}", HostIdentification, ByteFormat.ToString((UInt64)Environment.WorkingSet));
            }
            else
            {
                _statsThread = new Thread(StatsThreadEntry) { IsBackground = true };
                _statsThread.Start();
            }

            PrecacheData();
            try
            {
                // A failure here is logged and Start carries on, so the host runs without database
                // monitoring.
                _sqlEventHandler = new DbServerSystemEventHandler(_injectionKernel);
            }
            catch (Exception e)
            {
                _log.Error("{0}: Unable to load the sql system event handler, exception: {1}", HostIdentification, e);
            }

            // Uptime is measured from the static StartTime, not from the call to Start.
            _log.Info("{0}: started in {1}", HostIdentification, Uptime);
        }

        private static readonly DateTime StartTime = DateTime.UtcNow;

        private void LogUdpListenerLogChunkReceived(Log.Chunk chunk)
        {
            // Each forwarded message goes to a logger with the chunk's own name, always at debug
            // level, tagged with the sender's thread and "(OL)".
            ILog log = LogFactory.GetLogger(chunk.LoggerName);
            log.Debug("[{0}] (OL): {1}", chunk.ThreadName, chunk.Message);
        }

        private void PrecacheData()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: precaching local machine Outlook installed plugins...", HostIdentification);
            OfficeHelper.Precache();
        }

        private ServiceHost OpenInjectedService<TInterface>(bool streamed, bool debugEnabled = true)
        {
            // Quotas and message size are raised to int.MaxValue so that large messages are
            // accepted, and each endpoint allows one connection.
            var defaultBinding = new NetNamedPipeBinding();
            {
                defaultBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                defaultBinding.MaxReceivedMessageSize = int.MaxValue;
                defaultBinding.ReceiveTimeout = Globals.IpcConnectionTimeout;
                defaultBinding.SendTimeout = Globals.IpcConnectionTimeout;
                defaultBinding.MaxConnections = 1;
                defaultBinding.TransferMode = streamed ? TransferMode.Streamed : TransferMode.Buffered; // need to enable streaming for buffers greater than 65,535
            }

            // The generated address depends on _isUserProcess as well as on the interface type.
            string address = EndpointNameGenerator.GenerateEndpointAddress<TInterface>(_isUserProcess);

            if (_log.IsDebugEnabled) _log.Debug("{0}: Creating host {1} at {2}", HostIdentification, typeof(TInterface).Name, address);

            if (_log.IsDebugEnabled) _log.Debug("{0}: Resolving injected service host", HostIdentification);
            // The host binding is looked up by the interface's short name, for example
            // "IOutlookService".
            var host = _injectionKernel.Get<ServiceHost>(typeof(TInterface).Name);

            if (_log.IsDebugEnabled) _log.Debug("{0}: Adding endpoint", HostIdentification);
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(TInterface), defaultBinding, address);
            // Behaviors have to be added before Open, because WCF reads the service description
            // when the host opens.
            host.Description.Behaviors.Add(new OutlookWcfErrorHandler());
            host.Description.Behaviors.Add(new MswSessionServiceBehavior(_injectionKernel));

            if (debugEnabled)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Enabling client debugging", HostIdentification);
                ServiceDebugBehavior debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();

                if (debug == null)
                {
                    debug = new ServiceDebugBehavior();

                    host.Description.Behaviors.Add(debug);
                }
                // Sends server exception details to clients inside faults.
                debug.IncludeExceptionDetailInFaults = true;
            }

            if (_log.IsDebugEnabled) _log.Debug("{0}: Opening host", HostIdentification);
            try
            {
                host.Open();
            }
            catch (AddressAlreadyInUseException e)
            {
                // An address already in use is rethrown as an ApplicationException with the
                // localized message, and other open failures propagate unchanged.
                throw new ApplicationException(string.Format(Strings.ServiceAlreadyStarted, typeof(TInterface)), e);
            }

            if (_log.IsDebugEnabled) _log.Debug("{0}: Host opened", HostIdentification);

            return host;
        }

        /// <summary>
        /// Time since StartTime, which is set once when the class's static fields are initialized.
        /// </summary>
        public static TimeSpan Uptime
        {
            get { return DateTime.UtcNow - StartTime; }
        }

        public void Dispose()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: Shutting down running services...", HostIdentification);

            // Abort tears each host down at once, without waiting for calls that are still
            // running.
            foreach (ServiceHost service in _runningServices)
            {
                service.Abort();
            }

            if (_stubSvcHost != null)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Shutting down StubViewer service...", HostIdentification);
                _stubSvcHost.Dispose();
            }

            if (_logUdpListener != null)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Shutting down logging UDP listener...", HostIdentification);
                _logUdpListener.Dispose();
            }
        }
    }
}
