using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    /// <summary>
    /// A mail item with large-file attachments, as LargeFileMailSender sends it and keeps its copy.
    /// </summary>
    public interface ILargeFileMailItem
    {
        string Subject { get; }

        StringMap ExtraHeaders { get; }

        string Body { get; }

        BodyType BodyType { get; }

        List<MailAddress> To { get; }

        List<MailAddress> Cc { get; }

        List<MailAddress> Bcc { get; }

        IEnumerable<LargeFileAttachmentInfo> GetLfsAttachments();
    }
}
