/*
 * Accepts clients on a named pipe and gives each connection its own session thread. Start creates
 * one listening pipe instance and begins an asynchronous wait. When a client connects,
 * AcceptPipeConnection wraps the stream in a NamedPipesServerThread, raises ClientConnected,
 * starts the session loop on a new thread and then creates the next listening instance. The
 * _clients map is shared by the accept callback, the session exit callback and Stop, so each
 * access locks it. Stop and Dispose dispose the sessions that are in the map at that moment.
 */
namespace Evrania.Mapi.Remote
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Security.Principal;
    using System.Threading;
    using Evrania.Logging;


	public class NamedPipesServer : IAppServer
	{

        #region Static

        private readonly static ILog _log = Log.Default.GetLogger(typeof(NamedPipesServer));
        #endregion

        #region Fields

        /// <summary>
        /// Final name built by GeneratePipeName. Every listening instance is created with this same
        /// string.
        /// </summary>
        private readonly string _pipeName;//namespace: "\\\\.\\pipe\\"
		private const int MaxServerInstances = 10;
        /// <summary>
        /// Most recently created listening instance. It is replaced on each new wait, while
        /// connected instances belong to their sessions.
        /// </summary>
        private System.IO.Pipes.NamedPipeServerStream _pipeServer;

		/// <summary>
		/// Handle of the pending wait, overwritten each time a new wait begins.
		/// </summary>
		private IAsyncResult _waitForConnectionHandle;
		/// <summary>
		/// Live sessions mapped to the threads running them. Entries are added on connect and
		/// removed by OnClientTerminated.
		/// </summary>
		private readonly Dictionary<NamedPipesServerThread, Thread> _clients = new Dictionary<NamedPipesServerThread, Thread>();
        #endregion

        #region Constructors
        /// <summary>
        /// Construct a server instance for the specified named-pipe name.
        /// </summary>
        /// <param name="pipeName">named-pipe name to construct a server for (this will be the actual named-pipe name, the one that a client will use, therefore you don't need to specify any name prefixes)</param>
        /// <param name="isPrivate">if true, the actual session id will become a part of the completed per-server pipe name 
        /// (completed pipe name generation happens internally)</param>
		public NamedPipesServer(string pipeName, bool isPrivate)
		{
			// Null and empty names are both rejected.
			if (String.IsNullOrEmpty(pipeName))
			{
				throw new ArgumentException("pipe name cannot be empty");
			}
            _pipeName = GeneratePipeName(pipeName, isPrivate);
            if (_log.IsDebugEnabled)
            {
                _log.Debug("STUB: pipe name: {0}", _pipeName);
            }
		}

        /// <summary>
        /// A private server appends the process's terminal session id, so "mapi" in session 2
        /// becomes "mapi-2" and servers in different sessions get separate pipes. A public name is
        /// returned unchanged.
        /// </summary>
        private static string GeneratePipeName(string pipeName, bool isPrivate)
        {
			if (!isPrivate)
			{
				return pipeName;
			}

			int processSessionId;

			try
			{
				processSessionId = Process.GetCurrentProcess().SessionId;
			}
			catch (Exception ex)
			{
				// If the session id can't be read, the suffix becomes 0, giving for example
				// "mapi-0".
				processSessionId = 0;
				_log.Error("STUB: failed to get terminal session id, defaulted to 0", ex);
			}

			return string.Format("{0}-{1}", pipeName, processSessionId);
        }
        #endregion

        #region Server-internal Methods

        /// <summary>
        /// Callback for the asynchronous wait. The listening stream comes back as the async state
        /// passed by BeginWaitForConnection.
        /// </summary>
        private void AcceptPipeConnection(IAsyncResult asyncResult)
		{
			var pipeServer = asyncResult.AsyncState as System.IO.Pipes.NamedPipeServerStream;

			if (pipeServer == null)
			{
                throw new ArgumentException("Argument passed is not NamedPipeServerStream");
			}
			// If the wait failed, the exception surfaces here, before a session or the next
			// listening instance is created.
			pipeServer.EndWaitForConnection(asyncResult);

			// Logs the server's own Windows identity next to the pipe's impersonation user name.
			var identity = WindowsIdentity.GetCurrent();
			_log.Info("STUB: client connected, win-name: {0}, imp level: {1}, pipe imp user name: {2}", identity.Name, identity.ImpersonationLevel, pipeServer.GetImpersonationUserName());

			// Impersonation is off, so commands run under the server's identity.
			var communicationPipeServerThread = new NamedPipesServerThread(pipeServer, OnClientTerminated, impersonate: false);
            Thread t;

            // Raised before the session thread starts, so handlers can attach to the session's
            // ExecuteCommand and Disconnected events before any command is read.
            if (ClientConnected != null)
			{
				var eventArgs = new ClientConnectedEventArgs(communicationPipeServerThread);
                this.ClientConnected(this, eventArgs);
			}

            t = new Thread(communicationPipeServerThread.Run);
			// Locked because OnClientTerminated and Stop touch the map from other threads.
			lock (_clients)
			{
				_clients.Add(communicationPipeServerThread, t);
			}
			// The thread starts only after the Add, so OnClientTerminated can't run before its
			// entry exists.
			t.Start();
            //create a new waiting pipe for the next client
            BeginWaitForConnection();
		}


		/// <summary>
		/// Each connection consumes the listening instance, so this runs once at Start and again
		/// after every accepted client, each time creating a fresh instance and a new asynchronous
		/// wait.
		/// </summary>
		private void BeginWaitForConnection()
		{
			//Create the pipe
			_log.Debug("STUB: Creating new [{0}] waiting pipe...", _pipeName);

            // Well-known SIDs for the access rules below. They are only translated to account
            // names when debug logging is on.
            var sidAU = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            var sidUS = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            var sidSY = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            if (_log.IsDebugEnabled)
            {
                _log.Debug("STUB: Authenticated Users sid={0}, localized name = {1} ", sidAU.ToString(), sidAU.Translate(typeof(NTAccount)).Value);
                _log.Debug("STUB: Users sid={0}, localized name = {1}, ", sidUS.ToString(), sidUS.Translate(typeof(NTAccount)).Value);
                _log.Debug("STUB: System sid={0}, localized name = {1}, ", sidSY.ToString(), sidSY.Translate(typeof(NTAccount)).Value);
            }

            // Pipe access lists exist on Windows only; elsewhere the pipe takes the platform's default access.
            System.IO.Pipes.PipeSecurity accessControl = null;
            // On Windows, the server's own account and LocalSystem get full control, while
            // Authenticated Users and Users get read/write.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
            accessControl = new System.IO.Pipes.PipeSecurity();

            accessControl.AddAccessRule(new System.IO.Pipes.PipeAccessRule(WindowsIdentity.GetCurrent().User, System.IO.Pipes.PipeAccessRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            accessControl.AddAccessRule(new System.IO.Pipes.PipeAccessRule(sidSY, System.IO.Pipes.PipeAccessRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            accessControl.AddAccessRule(new System.IO.Pipes.PipeAccessRule(sidAU, System.IO.Pipes.PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow));
            accessControl.AddAccessRule(new System.IO.Pipes.PipeAccessRule(sidUS, System.IO.Pipes.PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow));
            }

    		try
			{
                // MaxAllowedServerInstances leaves the instance count to the system limit, so the
                // new listener can coexist with instances already held by sessions. Asynchronous
                // matches the BeginWaitForConnection call below, and both buffers are 4096 bytes.
                _pipeServer = new System.IO.Pipes.NamedPipeServerStream(_pipeName, System.IO.Pipes.PipeDirection.InOut, System.IO.Pipes.NamedPipeServerStream.MaxAllowedServerInstances, System.IO.Pipes.PipeTransmissionMode.Byte, System.IO.Pipes.PipeOptions.Asynchronous, 4096, 4096, accessControl);
			}
			catch (UnauthorizedAccessException ex)
			{
				//http://connect.microsoft.com/VisualStudio/feedback/details/386144/namedpipeclientstream-confusion-about-impersonationlevel-includes-bug#
				//because of this MS bug specifying impersonation levels here isn't working
				throw new UnauthorizedAccessException(Exceptions.CantCreatePipe, ex);
			}
			catch (Exception ex)
			{
				// Access denial is rethrown above with the localized CantCreatePipe message and
				// the original as inner exception. Any other failure is logged and rethrown
				// unchanged.
				_log.Error("STUB: pipe creation failed ", ex);
				throw;
			}
			//Wait for a client to connect
			_log.Info("STUB: Waiting for client connections...");

			// Returns at once. AcceptPipeConnection runs later, when a client connects.
			_waitForConnectionHandle = _pipeServer.BeginWaitForConnection(AcceptPipeConnection, _pipeServer);
		}

        /// <summary>
        /// Exit callback given to each session. It runs on the session's own thread after that
        /// session has disposed its pipe.
        /// </summary>
        private void OnClientTerminated(NamedPipesServerThread thread)
        {
            _log.Info("STUB: Client disconnected");

            //remove the thread from the list
            lock (_clients)
            {
                _clients.Remove(thread);
            }
        }
        #endregion

        #region Public API
        public event EventHandler<ClientConnectedEventArgs> ClientConnected;

        /// <summary>
		/// Start up 
		/// </summary>
		public void Start()
		{
			// Opens only the first listener; AcceptPipeConnection opens each later one.
			BeginWaitForConnection();
		}

		/// <summary>
		/// Stop all threads and services associated with this instance.
		/// </summary>
		public void Stop()
		{
			// Disposing a session closes its pipe, so its loop's reads fail and the loop ends. The
			// loop's exit callback then waits for this lock before removing the entry.
			lock (_clients)
			{
                foreach (var entry in _clients)
				{
					try
					{
                        // An error from one session is logged so the remaining sessions are still
                        // disposed.
                        entry.Key.Dispose();
                    }
                    catch (Exception ex)
                    {
						_log.Error("STUB: Unhandled error stopping client", ex);
                    }
                }
			}
		}
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            // Disposing is the same as stopping.
            Stop();
        }
        #endregion
    }
}
