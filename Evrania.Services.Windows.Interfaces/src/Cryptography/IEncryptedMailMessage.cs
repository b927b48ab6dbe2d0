/*
 * Adds content access to the decrypted-message view: saving content to a file, reading it as a
 * string, and fetching attachment bytes by SHA-256 key.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    public interface IEncryptedMailMessage : IEncryptedMailMessageInfo, IMailMessageInfo
    {
        bool SaveContent(string file);

        string GetStringContent();

        byte[] GetAttachmentContent(string sha256);

        EncryptedMailMessageInfo EncryptedMailMessageInfo { get; }

        MailSignatureInfo MailSignatureInfo { get; }
    }
}
