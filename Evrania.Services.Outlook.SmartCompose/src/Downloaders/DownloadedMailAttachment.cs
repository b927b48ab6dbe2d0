using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.SmartCompose.Downloaders
{
    /// <summary>
    /// A mail attachment downloaded from the archive, and the file it was saved to.
    /// </summary>
    public class DownloadedMailAttachment
    {
        public DownloadedMailAttachment(string path, MailAttachment mailAttachment)
        {
            Path = path;
            MailAttachment = mailAttachment;
        }

        public string Path { get; }

        public MailAttachment MailAttachment { get; }
    }
}
