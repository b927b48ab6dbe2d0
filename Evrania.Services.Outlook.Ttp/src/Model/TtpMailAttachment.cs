namespace Evrania.Services.Outlook.Ttp.Model
{
    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// Defines the TTP mail attachment.
    /// </summary>
    public class TtpMailAttachment : MailAttachment
    {
        #region Public Properties

        /// <summary>
        /// Gets whether this attachment is an embedded image.
        /// </summary>
        public bool IsEmbedded { get; }

        /// <summary>
        /// Gets the local file system path.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Gets the local file system path with forward slashes.
        /// </summary>
        public string HtmlPath
        {
            get
            {
                // Turns a path like C:\Temp\a.png into C:/Temp/a.png. A null Path stays null.
                return Path?.Replace('\\', '/') ?? Path;
            }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TtpMailAttachment"/> class.
        /// </summary>
        /// <param name="mailAttachment">The mail attachment to map from.</param>
        /// <param name="size">The size of the attachment.</param>
        /// <param name="embedded">Whether the attachment is embedded.</param>
        /// <param name="localPath">The local attachment path.</param>
        public TtpMailAttachment(MailAttachment mailAttachment, long size, bool embedded, string localPath)
        {
            // The local path doubles as the Token. Size comes from the argument, not from
            // mailAttachment, which must not be null.
            Path = localPath;
            ContentType = mailAttachment.ContentType;
            ContentId = mailAttachment.ContentId;
            Name = mailAttachment.Name;
            Size = size;
            IsEmbedded = embedded;
            Token = localPath;
        }

        #endregion Constructors
    }
}
