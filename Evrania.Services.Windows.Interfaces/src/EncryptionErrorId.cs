/*
 * Tells whether decryption, saving or reading string content failed.
 */
namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum EncryptionErrorId
    {
        FailedToDecrypt,
        FailedToSave,
        FailedToGetStringContent
    }
}
