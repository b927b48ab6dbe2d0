namespace Evrania.Services.Outlook.Extension.Archive
{
    /// <summary>
    /// Defines available mail addressing actions.
    /// </summary>
    public enum MailAddressAction
    {
        /// <summary>
        /// Instructs to open selected email addresses.
        /// </summary>
        Compose = 0,

        /// <summary>
        /// Instructs to copy selected email addresses to clipboard.
        /// </summary>
        Copy = 1,

        NewEmail = Compose,

        CopyAddress = Copy,
    }

    /// <summary>
    /// Defines available mail attachment actions.
    /// </summary>
    public enum MailAttachmentAction
    {
        /// <summary>
        /// Instructs to open selected attachments.
        /// </summary>
        Open = 0,

        /// <summary>
        /// Instructs to save selected attachments.
        /// </summary>
        Save = 1,
    }
}
