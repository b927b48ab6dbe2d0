/*
 * Describes a queued outgoing mail message whose attachments go up in chunks. It exposes the
 * message's addressing, body and attachments, its progress counters, state flags and timestamps.
 * It also has operations that move the message through upload, commit and send, and that save,
 * queue, cancel or fail it. Each stage method takes an IMsoService, a client session and the
 * repository, and returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    public interface ILargeFileMessage
    {
        long RepositoryId { get; }
        MailAddress From { get; }
        string Subject { get; }
        IEnumerable<MailAddress> To { get; }
        IEnumerable<MailAddress> Cc { get; }
        IEnumerable<MailAddress> Bcc { get; }
        NameValueCollection ExtraHeaders { get; }
        string Body { get; }
        BodyType BodyType { get; }
        IEnumerable<ILargeFileAttachment> Attachments { get; }
        string Token { get; }
        string MailItemEntryId { get; }
        LfsMetaData MetaData { get; }
        long TotalChunks { get; }
        long CompletedChunks { get; }
        long AttachmentsSize { get; }
        int SendAttempts { get; }
        string StatusText { get; }
        LfsStateCodeType StateTextCode { get; }
        DateTime QueuedTime { get; }
        /// <summary>
        /// These are nullable, unlike QueuedTime, so a message can report that it has no start or
        /// completion time yet.
        /// </summary>
        DateTime? SendStartTime { get; }
        DateTime? SendCompleteTime { get; }
        bool Uploaded { get; }
        bool Sent { get; }
        bool Cancelled { get; }
        bool Committed { get; }
        bool Failed { get; }

        /// <summary>
        /// Uses a plain EventHandler, so subscribers get no chunk details from the event itself.
        /// They can read CompletedChunks against TotalChunks for progress.
        /// </summary>
        event EventHandler ChunkUploaded;

        LfsMessageUploadStatus GetStatus(bool active);
        /// <summary>
        /// Only Send also takes the lfsPackage string. Send and the upload stage take the client
        /// process id, and the two confirm stages do not.
        /// </summary>
        bool Send(IMsoService msoService, ClientSessionId clientSessionId, int clientProcessId, ILargeFileSendRepository repository, string lfsPackage);
        bool UploadFilesAndBeginCommit(IMsoService msoService, ClientSessionId clientSessionId, int clientProcessId, ILargeFileSendRepository repository);
        bool ConfirmFilesCommittedAndBeginSend(IMsoService msoService, ClientSessionId clientSessionId, ILargeFileSendRepository repository);
        bool ConfirmSent(IMsoService msoService, ClientSessionId clientSessionId, ILargeFileSendRepository repository);
        bool Save(ILargeFileSendRepository repository);
        void ResetSendAttempts();
        void Queue(ILargeFileSendRepository repository);
        void Cancel();
        void Fail(string reason, LfsStateCodeType code);
    }
}
