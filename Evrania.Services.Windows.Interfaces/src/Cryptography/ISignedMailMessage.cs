/*
 * Signed-message counterpart of IEncryptedMailMessage, exposing attachment bytes by SHA-256 key.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    public interface ISignedMailMessage : ISignedMailMessageInfo, IMailMessageInfo
    {
        byte[] GetAttachmentContent(string sha256);

        SignedMailMessageInfo SignedMailMessageInfo { get; }
    }
}
