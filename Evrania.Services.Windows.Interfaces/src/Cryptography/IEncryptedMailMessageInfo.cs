/*
 * Extends the shared message view with a flag reporting decryption.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    public interface IEncryptedMailMessageInfo : IMailMessageInfo
    {
        bool IsDecrypted { get; }
    }
}
