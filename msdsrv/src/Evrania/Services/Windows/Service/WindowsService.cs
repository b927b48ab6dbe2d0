/*
 * Runs StandaloneHost as a Windows service on its own foreground thread, so OnStart returns
 * promptly. The work thread starts the host and then blocks on _stopEvent. When OnStop sets that
 * event, the thread leaves the using block, which disposes the host. OnStop then joins the thread,
 * so stopping completes only after the host is disposed.
 */
using System.ServiceProcess;
using System.Threading;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core;

namespace Evrania.Services.Windows.Service
{
    public partial class WindowsService : ServiceBase
    {
        readonly Evrania.Logging.ILog _log = Common.LogFactory.GetLogger(typeof(WindowsService));
        readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        Thread _workThread;

        public WindowsService()
        {
            InitializeComponent();
        }

        void WorkThreadEntry()
        {
            try
            {
                using (StandaloneHost host = new StandaloneHost(false))
                {
                    host.Start();
                    _stopEvent.WaitOne();
                    _log.Info("received STOP signal");
                }
            }
            catch (System.Exception ex)
            {
                _log.Fatal("service startup failed", ex);
                // A rethrow on a plain thread is unhandled, so it ends the process and reaches
                // Program's AppDomain handler.
                throw;
            }
        }

        protected override void OnStart(string[] args)
        {
            // This guard stops a repeated OnStart from creating a second work thread.
            if (_workThread == null)
            {
                // The event is cleared so the new thread waits until a later OnStop sets it.
                _stopEvent.Reset();
                _workThread = new Thread(WorkThreadEntry)
                    {
                        IsBackground = false,
                    };
                _workThread.Start();
            }
        }

        protected override void OnStop()
        {
            if (_workThread != null)
            {
                _stopEvent.Set();
                // This waits until the host has been disposed; if startup has already failed, the
                // thread has ended and Join returns at once.
                _workThread.Join();
            }
        }
    }
}
