/*
 * Keeps message pools keyed by ClientSessionId. A pool can be created, looked up, disconnected
 * from its client or disposed for each session, and the manager can update the package across
 * pools and shut down.
 */
using System;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    interface ILargeFileSendManager
    {
        bool HasMessagePool(ClientSessionId sessionId);
        /// <summary>
        /// If omitted, startEnabled is true and both maxThreads and maxResendAttempts are passed as
        /// -1.
        /// </summary>
        ILargeFileSendMessagePool CreateMessagePool(IMsoService msoService, IPersistence persistence, ClientSessionId sessionId, int clientProcessId, EventHandler<LfsEventArgs> completionHandler, bool startEnabled = true, int maxThreads = -1, int maxResendAttempts = -1);
        ILargeFileSendMessagePool GetMessagePool(ClientSessionId sessionId);
        void DisconnectClientFromMessagePool(ClientSessionId sessionId);
        void DisposeMessagePool(ClientSessionId sessionId);
        void Shutdown();
        void UpdateLfsPackageForAllMessagePools();
        bool IsMessagePoolEnable(ClientSessionId sessionId);
    }
}
