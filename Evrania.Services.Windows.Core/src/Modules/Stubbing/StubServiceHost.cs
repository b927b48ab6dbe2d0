/*
 * Runs the stub viewer server on a named pipe. Start builds a StubViewerServer over a
 * NamedPipesServer named by PipeName and subscribes to its SessionConnected event. The event
 * handler resolves an IStubViewerSession from the Ninject kernel for each new connection. Dispose
 * shuts the server down and nulls the field, so later Dispose calls do nothing.
 */
using System;
using Evrania.Logging;
using Evrania.Mapi.Remote;
using Evrania.Mapi.Stubbing;
using Evrania.Mapi.Stubbing.Model;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;
using Ninject;
using Ninject.Extensions.Wcf;

namespace Evrania.Services.Windows.Core.Modules.Stubbing {
    internal class StubServiceHost : IDisposable {
        private readonly ILog _log = LogFactory.GetLogger(typeof(StubServiceHost));

        private const string PipeName = "MCSPIPE";

        private StubViewerServer _server;

        public void Start(bool isUserProcess)
        {
            if (_log.IsInfoEnabled) {
                _log.Info("STUB: starting, pipe name: {0}", PipeName);
            }

            // isUserProcess is passed straight through to the pipe server, and the handler is
            // attached after the server object exists.
            _server = new StubViewerServer(new NamedPipesServer(PipeName, isUserProcess));
            _server.SessionConnected += SessionConnected;

            if (_log.IsDebugEnabled) {
                _log.Debug("STUB: started");
            }
        }

        private void SessionConnected(object sender, StubViewerConnectedEventArgs e)
        {
            if (_log.IsDebugEnabled) {
                _log.Debug("STUB: New stub viewer session connected ");
            }
            // The session goes back to the server by setting e.Session on the event arguments, and
            // a new kernel lookup is done for every connection.
            e.Session = KernelContainer.Kernel.Get<IStubViewerSession>();
        }

        public void Dispose()
        {
            if (_server != null) {
                if (_log.IsDebugEnabled) {
                    _log.Debug("STUB: stopping...");
                }

                _server.Dispose();
                _server = null;

                if (_log.IsDebugEnabled) {
                    _log.Debug("STUB: stopped.");
                }
            }
        }
    }
}
