namespace Evrania.Services.Outlook.Ttp.Model
{
    using System;
    using System.Collections.Generic;
    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Defined the TTP mail preview data.
    /// </summary>
    public class TtpMailPreviewData
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the mail HTML body.
        /// </summary>
        public string HtmlBody { get; set; }

        /// <summary>
        /// Gets or sets the mail X-SMASH information.
        /// </summary>
        public MailXSmash MailXSmash { get; set; }

        /// <summary>
        /// Gets or sets the mail subject.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the mail from address.
        /// </summary>
        public MailAddress From { get; set; }

        /// <summary>
        /// Gets or sets the mail received date.
        /// </summary>
        public DateTime ReceivedDate { get; set; }

        /// <summary>
        /// Gets or sets the mail to addresses.
        /// </summary>
        public IEnumerable<MailAddress> To { get; set; }

        /// <summary>
        /// Gets or sets the mail CC addresses.
        /// </summary>
        public IEnumerable<MailAddress> Cc { get; set; }

        /// <summary>
        /// Gets or sets the mail BCC addresses.
        /// </summary>
        public IEnumerable<MailAddress> Bcc { get; set; }

        /// <summary>
        /// Gets or sets the mail attachments.
        /// </summary>
        public IEnumerable<TtpMailAttachment> Attachments { get; set; }

        /// <summary>
        /// Gets or sets the tracking data provided by the TTP services.
        /// </summary>
        public TtpMessageData TtpMessageData { get; set; }

        /// <summary>
        /// Gets or sets the parent window handle passed in at navigation time.
        /// </summary>
        public IntPtr ParentWindowHandle { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpMailPreviewData"/> class.
        /// </summary>
        public TtpMailPreviewData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpMailPreviewData"/> class with the specified TTP message properties.
        /// </summary>
        public TtpMailPreviewData(TtpMessageData ttpMessageData)
        {
            // Only the TTP data is set here. Body, subject, addresses and attachments stay null,
            // ReceivedDate stays DateTime.MinValue and ParentWindowHandle stays IntPtr.Zero until
            // the caller fills them.
            TtpMessageData = ttpMessageData;
        }

        #endregion Constructors
    }
}
