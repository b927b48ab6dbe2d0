namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend
{
    /// <summary>
    /// Unknown is 0, the default for an unset event.
    /// </summary>
    public enum LfsEventType
    {
        Unknown = 0,
        SendStarted,
        SendCompleted,
        SendFailed,
        SendCancelled,
        SendRequeued,
        SendProgressUpdated,
        /// <summary>
        /// Kept for numeric stability; MessageDeleted and MessageQueued are marked not supported,
        /// so they should not be expected to be raised.
        /// </summary>
        MessageDeleted /* not supported (msging doesn't always have a source), obsoleted in rework from original impl. */,
        MessageQueued, /* not supported (msging doesn't always have a source), obsoleted in rework from original impl. */
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Pending,
        Conflict,
        Downloading,
        Stopped,
        FailedToReadFile,
        FileTooLargeException,
        FileTooSmallException,
        FailedToCancel,
        Starting = SendStarted,
        Sending = SendStarted,
        Completed = SendCompleted,
        Sent = SendCompleted,
        UploadComplete = SendCompleted,
        Failed = SendFailed,
        Error = SendFailed,
        UploadFailed = SendFailed,
        Cancelled = SendCancelled,
        Canceled = SendCancelled,
        Progress = SendProgressUpdated,
        UploadProgress = SendProgressUpdated,
        Uploading = SendProgressUpdated,
        Deleted = MessageDeleted,
        ItemDeleted = MessageDeleted,
        LargeFileSendDeleted = MessageDeleted,
        Queued = MessageQueued,
        // The pool raises Saved when a message enters the queue (QueueMessage); that is the Pending
        // the notification counts up on, before the message's one Sent, Failed or Cancelled.
        Saved = Pending
    }
}
