using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Modules.Outlook.LargeFileSend;
using Evrania.Services.Windows.Model;
using Ninject;
using Ninject.Extensions.Wcf;

namespace Evrania.Services.Windows.Core.Modules.Sync
{
    /// <summary>
    /// A manual synchronisation for when the service isn't running (004, the sync utility): with
    /// the service's own kernel, every client session the store lists has its Large File Send
    /// queue loaded from the store and sent to the cloud, and Start returns once the queues are
    /// sent. Only a shared SQL store lists its sessions (IPersistence.GetAllClientSessionIds); the
    /// per-user SQLite store doesn't, and Start then fails with its NotImplementedException.
    /// </summary>
    public class SyncServiceHost : IDisposable
    {
        private const string HostIdentification = "SYNC";

        private readonly ILog _log = LogFactory.GetLogger(typeof(SyncServiceHost));
        private IKernel _injectionKernel;

        public void Start()
        {
            // Built here, inside the utility's try, so a settings error is printed as Start's failure.
            _injectionKernel = new StandardKernel(new InjectionModule());
            if (KernelContainer.Kernel == null)
            {
                KernelContainer.Kernel = _injectionKernel;
            }

            List<ClientSessionId> sessions;
            // The store is opened as this utility's own user and process.
            using (new MswContext(ClientSessionId.Create(Environment.UserName, null, null, Process.GetCurrentProcess().Id)))
            using (var persistence = _injectionKernel.Get<IPersistence>())
            {
                sessions = persistence.GetAllClientSessionIds().ToList();
            }

            _log.Info("{0}: synchronizing {1} session(s)", HostIdentification, sessions.Count);
            foreach (var sessionId in sessions)
            {
                Synchronize(sessionId);
            }
        }

        private void Synchronize(ClientSessionId sessionId)
        {
            _log.Info("{0}: sending the queued large file messages of [{1}]", HostIdentification, sessionId);
            using (new MswContext(sessionId))
            using (var persistence = _injectionKernel.Get<IPersistence>())
            {
                var pool = LargeFileSendManager.Instance.CreateMessagePool(_injectionKernel.Get<IMsoService>(), persistence, sessionId, sessionId.ClientProcessId, null);
                if (pool == null)
                {
                    // CreateMessagePool has logged why.
                    return;
                }

                pool.WaitForQueuedSendsToComplete();
                LargeFileSendManager.Instance.DisposeMessagePool(sessionId);
            }
            _log.Info("{0}: [{1}] synchronized", HostIdentification, sessionId);
        }

        public void Dispose()
        {
            LargeFileSendManager.Instance.Shutdown();
        }
    }
}
