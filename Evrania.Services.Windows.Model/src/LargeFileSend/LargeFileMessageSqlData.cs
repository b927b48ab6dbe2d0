using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Windows.Model.LargeFileSend
{
    using System;

    using global::Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// The large file message sql data.
    /// </summary>
    internal class LargeFileMessageSqlData
    {
        /// <summary>
        /// Gets/sets the repository ID.
        /// </summary>
        public long RepositoryId { get; set; }

        /// <summary>
        /// Gets/sets the from/sender ID.
        /// </summary>
        public long FromId { get; set; }

        /// <summary>
        /// The message subject.
        /// </summary>
        public string Subject { get; set; }
        
        /// <summary>
        /// Gets/sets the message body content.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Gets/sets the body type - text, html, etc.
        /// </summary>
        public BodyType BodyType { get; set; }

        /// <summary>
        /// Gets/sets the datetime that the message was queued.
        /// </summary>
        public DateTime QueuedTime { get; set; }

        /// <summary>
        /// Gets/sets the datetime when the message was sent (or in the process of sending - actual value doesn't really matter).  This is null when not sent.
        /// </summary>
        public DateTime? SendStartTime { get; set; }

        /// <summary>
        /// Gets/sets the datetime when the message SendStartTime was set to NULL (after active sending is completed).
        /// </summary>
        public DateTime? SendCompleteTime { get; set; }

        /// <summary>
        /// Gets/sets the token, which is filled in when LFS API is called to create new token.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets/sets the DB row id of the mail item.
        /// </summary>
        public string MailItemEntryId { get; set; }

        /// <summary>
        /// Gets/sets the attachment count and/or large file attachment count.
        /// </summary>
        public long AttachmentCount { get; set; }

        /// <summary>
        /// Gets/sets the expiry date interval in days.
        /// </summary>
        public int LargeFileExpiryDays { get; set; }

        /// <summary>
        /// Gets/sets whether to send download notification service or not
        /// </summary>
        public bool SendDownloadNotification { get; set; }

        /// <summary>
        /// Gets/sets whether to send receipt service or not
        /// </summary>
        public bool SendReceipt { get; set; }

        /// <summary>
        /// Gets/sets whether the message has been cancelled by the user.
        /// </summary>
        public bool Cancelled { get; set; }
        /// <summary>
        /// How the large file is shared, as defined by LfsMetaData.FileShareMode.
        /// </summary>
        public LfsMetaData.FileShareMode LargeFileType { get; set; }
    }
}
