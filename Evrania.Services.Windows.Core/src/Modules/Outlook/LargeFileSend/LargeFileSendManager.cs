/*
 * Keeps one large-file-send message pool per client session, in a single process-wide instance
 * whose concurrent dictionary is keyed by session id. CreateMessagePool either hands an existing
 * pool the new client connection or builds a new pool. For a new pool it fills unset thread and
 * resend limits from configuration, optionally loads saved queues and attaches the completion
 * handler; in either case it resumes uploads when startEnabled is set. Disconnecting a client
 * disconnects it and pauses uploads, then stops and removes its pool. Shutdown stops every pool
 * and empties the map.
 */
using System;
using System.Collections.Concurrent;

using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.LargeFileSend;

namespace Evrania.Services.Windows.Core.Modules.Outlook.LargeFileSend
{
    internal class LargeFileSendManager : ILargeFileSendManager
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards; the constructor is private,
        /// so Instance is the only way to obtain the manager.
        /// </summary>
        private static LargeFileSendManager _instance;
        private readonly ILog _log = LogFactory.GetLogger(typeof(LargeFileSendManager));
        /// <summary>
        /// Holds at most one pool per session; every lookup, creation and removal in this class
        /// goes through this map.
        /// </summary>
        private readonly ConcurrentDictionary<ClientSessionId, ILargeFileSendMessagePool>
            _messagePools =
                new ConcurrentDictionary<ClientSessionId, ILargeFileSendMessagePool>();

        private LargeFileSendManager()
        {
        }

        /// <summary>
        /// The session must already have a pool, because the indexer throws KeyNotFoundException
        /// otherwise. The pool is marked disabled before Close is called.
        /// </summary>
        private void StopMessagePool(ClientSessionId sessionId)
        {
            _messagePools[sessionId].Enabled = false;
            _messagePools[sessionId].Close();
        }

        public bool HasMessagePool(ClientSessionId sessionId)
        {
            // Returns false when the session has no pool.
            return _messagePools?.ContainsKey(sessionId) ?? false;
        }

        public void Shutdown()
        {
            // A ConcurrentDictionary allows enumeration while it changes, so each pool present
            // during the loop is stopped before the map is cleared.
            foreach (var keyValuePair in _messagePools)
            {
                StopMessagePool(keyValuePair.Key);
            }

            _messagePools.Clear();
        }

        public static ILargeFileSendManager Instance => _instance ?? (_instance = new LargeFileSendManager());

        public ILargeFileSendMessagePool CreateMessagePool(
            IMsoService msoService,
            IPersistence persistence, 
            ClientSessionId sessionId, 
            int clientProcessId, 
            EventHandler<LfsEventArgs> completionHandler, 
            bool startEnabled = true,
            int maxThreads = -1,
            int maxResendAttempts = -1)
        {
            try
            {
                ILargeFileSendMessagePool messagePool;

                // For an existing pool, the new handler goes to ConnectClient rather than being
                // added to SendEvent, and maxThreads and maxResendAttempts are ignored.
                if (_messagePools.TryGetValue(sessionId, out messagePool))
                {
                    _messagePools[sessionId].ConnectClient(msoService, completionHandler, clientProcessId);

                    _log.Info("LFS: Message Pool already exists. ConnectClient - sessionId: {0}", sessionId);
                }
                else
                {
                    // -1 means the value is read from configuration: passing 4 keeps 4, while
                    // passing -1 reads LargeFileSendMaxThreadsPerPool.
                    if (maxThreads == -1)
                    {
                        var reader = new ConfigMgr(null, null, null, null);

                        maxThreads = reader.Read<int>(KnownSetting.LargeFileSendMaxThreadsPerPool);
                    }

                    if (maxResendAttempts == -1)
                    {
                        var reader = new ConfigMgr(null, null, null, null);

                        maxResendAttempts = reader.Read<int>(KnownSetting.LargeFileSendMaxResendAttempts);
                    }

                    messagePool =
                        new LargeFileSendMessagePool(
                            msoService,
                            persistence,
                            sessionId,
                            clientProcessId,
                            maxThreads,
                            maxResendAttempts,
                            startEnabled);

                    // The pool is registered in the map before its queues are loaded and before
                    // its handler is attached.
                    _messagePools[sessionId] = messagePool;

                    var configReader = new ConfigMgr(null, null, null, null);

                    var loadQueues = configReader.Read<bool>(KnownSetting.LargeFileSendLoadQueuesOnStartup);

                    if (loadQueues)
                    {
                        _messagePools[sessionId].Load();
                    }

                    // Any SendEvent that Load raises happens before this handler is attached.
                    _messagePools[sessionId].SendEvent += completionHandler;

                    _log.Info("LFS: Created Message Pool [load queue = {1}] - sessionId: {0}", sessionId, loadQueues.ToString());
                }

                // This applies to both existing and new pools, so reconnecting with startEnabled
                // set also resumes uploads.
                if (startEnabled)
                {
                    messagePool.ResumeAllUploads();
                }

                return messagePool;
            }
            catch (Exception e)
            {
                // Any failure is logged, and the method then returns null instead of a pool, so
                // callers must check for null.
                _log.Error("LFS: CreateMessagePool: ", e);
            }

            return null;
        }

        public void DisconnectClientFromMessagePool(ClientSessionId sessionId)
        {
            try
            {
                ILargeFileSendMessagePool messagePool;

                if (_messagePools.TryGetValue(sessionId, out messagePool))
                {
                    // The steps run in this order: the client is disconnected, uploads are paused,
                    // and then the pool is disabled, closed and removed from the map.
                    messagePool.DisconnectClient();

                    messagePool.PauseAllUploads();

                    DisposeMessagePool(sessionId);

                    if (_log.IsInfoEnabled)
                    {
                        _log.Info("LFS: DisconnectClientFromMessagePool - SessionId = {0}", sessionId.ToString());
                    }
                }
                else
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("LFS: DisconnectClientFromMessagePool - SessionId = {0} FAILED to find message pool for this session.", sessionId.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("LFS: DisconnectClientFromMessagePool: ", ex);
                }
            }
        }

        /// <summary>
        /// If the session has no pool, StopMessagePool throws before TryRemove runs.
        /// DisconnectClientFromMessagePool calls this only after finding the pool.
        /// </summary>
        public void DisposeMessagePool(ClientSessionId sessionId)
        {
            StopMessagePool(sessionId);

            _messagePools.TryRemove(sessionId, out _);

            if (_log.IsInfoEnabled)
            {
                _log.Info("LFS: DISPOSED message pool for session: [{0}]", sessionId.ToString());
            }
        }

        /// <summary>
        /// Returns null when the session has no pool.
        /// </summary>
        public ILargeFileSendMessagePool GetMessagePool(ClientSessionId sessionId)
        {
            ILargeFileSendMessagePool largeFileMessagePool;

            if (_messagePools.TryGetValue(sessionId, out largeFileMessagePool))
            {
                return largeFileMessagePool;
            }

            return null;
        }

        /// <summary>
        /// Returns false when there is no pool; otherwise it returns the pool's Enabled flag, which
        /// StopMessagePool sets to false.
        /// </summary>
        public bool IsMessagePoolEnable(ClientSessionId sessionId)
        {
            if (!HasMessagePool(sessionId))
            {
                return false;
            }

            return _messagePools.TryGetValue(sessionId, out var value) && value.Enabled;
        }

        public void UpdateLfsPackageForAllMessagePools()
        {
            // Each registered pool refreshes its own package; no pools are added or removed here.
            foreach (var kvp in _messagePools)
            {
                kvp.Value.RefreshLfsPackage();
            }
        }
    }
}
