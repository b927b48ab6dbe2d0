/*
 * String encrypt and decrypt contract, with or without a caller-supplied key.
 */
namespace Evrania.Services.Outlook.SmartCompose.Encryption
{
    public interface ISymmetricEncryption
    {
        string Encrypt(string plainText, string key);

        string Decrypt(string cryptoText, string key);

        string Encrypt(string plainText);

        string Decrypt(string cryptoText);
    }
}
