/*
 * Extends the signature view with separate hash and signature checks.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    public interface IMailSignature : IMailSignatureInfo
    {
        bool CheckHash();

        bool CheckSignature(bool verifySignatureOnly);

        MailSignatureInfo MailSignatureInfo { get; }
    }
}
