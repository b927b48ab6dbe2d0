using System;
using System.Collections.Generic;
using Evrania.Logging;
using Evrania.Mapi.Remote;
using Evrania.Mapi.Stubbing.Application;
using Evrania.Mapi.Stubbing.Model;

namespace Evrania.Mapi.Stubbing
{
    /// <summary>
    /// Stub Viewer Connected Event Args
    /// </summary>
    public class StubViewerConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets/sets the client session for this connection.
        /// </summary>
        public IStubViewerSession Session;
    }

    /// <summary>
    /// Stub Viewer Server.
    /// </summary>
    public class StubViewerServer : IDisposable
    {
        #region Events
        /// <summary>
        /// Raised when the server is ready for to configure session for new client connection.
        /// </summary>
        /// <remarks>
        /// Any exception propagating from the handler will result in the session being disposed
        /// and rethrown to the caller.
        /// </remarks>
        public event EventHandler<StubViewerConnectedEventArgs> SessionConnected;
        #endregion

        #region Members
        /// <summary>
        /// Loggers are created per type so server messages can be told apart from adapter messages
        /// in the log.
        /// </summary>
        private readonly ILog _log = Log.Default.GetLogger(typeof(StubViewerServer));

        private readonly IAppServer _appServer = null;
        private readonly Dictionary<string, StubViewerSessionAdapter> _boundSessions = new Dictionary<string, StubViewerSessionAdapter>();
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes the <see cref="StubViewerServer"/>.
        /// </summary>
        /// <param name="appServer">The underlying application server.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="appServer"/> is null.
        /// </exception>
        public StubViewerServer(IAppServer appServer)
        {
            // The server is subscribed to and started in the constructor, so a null server must be
            // rejected before anything else.
            if (appServer == null) { throw new ArgumentNullException("appServer"); }
            _appServer = appServer;

            // Subscribe to the server for client connections.
            _appServer.ClientConnected += ClientConnected;

            // Start the server.
            _log.Info("STUB: Starting server...");
            // The ClientConnected handler is attached before Start so no connection can arrive
            // unobserved.
            _appServer.Start();
            _log.Info("STUB: Server started.");
        }
        #endregion

        #region Mediators
        /// <summary>
        /// Every connection ends either bound to an adapter or with its application session
        /// disposed; no path leaves it open and unbound.
        /// </summary>
        void ClientConnected(object sender, ClientConnectedEventArgs e)
        {
            IStubViewerSession stubSession = null;

            // Raise the event if there is any subscriber
            if (SessionConnected != null)
            {
                // If a handler throws, the application session is disposed and the exception is
                // rethrown to the application server.
                try
                {
                    // Create event args and invoke the event.
                    var args = new StubViewerConnectedEventArgs();
                    SessionConnected(this, args);

                    // Get the client's implementation of the stub viewer session, if provided.
                    stubSession = args.Session;
                    // A handler that leaves Session null is treated the same as having no
                    // subscriber at all.
                    if (stubSession != null)
                    {
                        BindSession(e.Session, stubSession);
                        return;
                    }
                }
                catch
                {
                    // Clean-up and rethrow
                    e.Session.Dispose();
                    throw;
                }
            }

            // No session was provided, so log the event...  we can't do anything useful from here.
            _log.Warn("STUB: Client won't provide " + typeof(IStubViewerSession) + " implementation, please subscribe to SessionConnected event and provide a new implementation of " + typeof(IStubViewerSession) + " for every client connection");

            // Finish up by disposing of this session.
            e.Session.Dispose();
        }

        /// <summary>
        /// Sessions are keyed by ClientIdentity, so at most one adapter exists per client identity.
        /// The entry is removed when its session disconnects, so the client can connect again.
        /// </summary>
        private void BindSession(IAppServerSession appSession, IStubViewerSession stubSession)
        {
            // A duplicate identity keeps the first binding; the new application session is
            // disposed, and its stub session is never used or shut down here.
            lock (_boundSessions)
            {
                if (!_boundSessions.ContainsKey(appSession.ClientIdentity))
                {
                    var adapter = new StubViewerSessionAdapter(appSession, stubSession);
                    _boundSessions[appSession.ClientIdentity] = adapter;
                    // Disconnected is raised on the session's own thread, hence the lock.
                    appSession.Disconnected += (sender, e) => { lock (_boundSessions) { _boundSessions.Remove(appSession.ClientIdentity); } };
                }
                else
                {
                    _log.Error("STUB: Client {0} already bound!", appSession.ClientIdentity);
                    appSession.Dispose();
                }
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            // Adapters are disposed before the application server is stopped, and the dictionary
            // is cleared so a second call does no work on them.
            lock (_boundSessions)
            {
                foreach (var pair in _boundSessions)
                {
                    pair.Value.Dispose();
                }

                _boundSessions.Clear();
            }

            _appServer.Stop();
        }
        #endregion
    }
}
