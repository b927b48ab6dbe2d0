/*
 * Common read-only view of a mail message: body in plain and HTML form, subject, content type and
 * attachments.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    public interface IMailMessageInfo
    {
        bool IsDecoded { get; }

        bool HasAttachments { get; }

        string ContentType { get; }

        string PlainBody { get; }

        string HtmlBody { get; }

        string Subject { get; }

        MailAttachment[] Attachments { get; }
    }
}
