namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend
{
    /// <summary>
    /// Values 0 to 5 are implicit and Sent is pinned at 6, so any member added before Sent would
    /// collide with it. Failed and Cancelled are negative, which keeps them apart from the progress
    /// states.
    /// </summary>
    public enum LfsMessageState
    {
        Unknown = 0,
        Created, // "Created" is terminology from the client-brain (i.e. Sending.ObjectTransaction/right-click->Resend).  as such its got similar perms as Queued is in terms of client ui.
        Queued, // previously in our impl, this was mapped LfsMessageState as the exact same... "Queued" is applied to a Message when the message is successfully saved
        Uploading, // previously in our impl, we applied Queued too... "Uploading" is standard in LFS upload to distinguish between meta uploading and actual chunk uploading on the ruby-end
        Committing, // previously in our impl, we applied Queued too... "Committing" is standard in LFS upload on the ruby-end [0]
        Sending, // previously in our impl, we applied Sending too.. "Sending" is returned from ruby-end status endpoint and maps back appropriately in client brain
        /// <summary>
        /// Pinned explicitly; with six implicit members before it, Sent would also come out as 6.
        /// </summary>
        Sent = 6,
        Failed = -1,
        Cancelled = -2,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Ready = 7,
        Canceled = Cancelled,
        Completed = Sent,
        Pending = Created,
        Processing = Uploading,
        ClientUploading = Uploading,
        ServerTransferring = Sending,
        ServerFinishing = Committing
    }
}
/* 

[0] - this state is very brief, i dont even think the ruby end pairs with it
*/
