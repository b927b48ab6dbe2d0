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
        MessageQueued /* not supported (msging doesn't always have a source), obsoleted in rework from original impl. */
    }
}
