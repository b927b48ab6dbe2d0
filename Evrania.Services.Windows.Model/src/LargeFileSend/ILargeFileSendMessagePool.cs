/*
 * A per-session pool that queues large file messages and tracks their sends. A client connects
 * with an IMsoService, a completion handler and its process id. Messages are queued, retrieved,
 * requeued or deleted by a long id. Uploads can be paused, resumed, cancelled or prioritised, and
 * the pool gives snapshots of active, queued and cancelled sends.
 */
using System;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    interface ILargeFileSendMessagePool
    {
        string LfsPackage { get; }
        void ConnectClient(IMsoService msoService, EventHandler<LfsEventArgs> completionHandler, int clientProcessId);
        void DisconnectClient();
        bool Enabled { get; set; }
        bool CanDispose { get; }
        int StatusCheckIntervalSeconds { get; set; }
        int MaxThreads { get; }
        int MaxResendAttempts { get; }
        long QueueMessage(ILargeFileMessage message);
        bool RequeueMessage(long id);
        void DeleteMessage(long id);
        ILargeFileMessage RetrieveMessage(long id);
        event EventHandler<LfsEventArgs> SendEvent;
        LfsMessageUploadStatus[] GetActiveSends();
        LfsMessageUploadStatus[] GetQueuedSends();
        LfsMessageUploadStatus[] GetCancelledSends();
        /// <summary>
        /// With no argument the timeout is Int32.MaxValue seconds, the largest value the parameter
        /// can hold.
        /// </summary>
        void WaitForActiveSendsToComplete(int timeoutSeconds = Int32.MaxValue);
        void WaitForQueuedSendsToComplete(int timeoutSeconds = Int32.MaxValue);
        void Load();
        void Close();
        void PauseAllUploads();
        bool CancelUpload(long messageId);
        void ResumeAllUploads();
        void ResumeUpload(long messageId);
        void PrioritiseUpload(long messageId);
        /// <summary>
        /// Follows the Try pattern, returning a bool and passing the date out through sentDate,
        /// which is nullable.
        /// </summary>
        bool TryGetMessageSentDate(string mailItemEntryId, out DateTime? sentDate);
        void RefreshLfsPackage();
    }
}
