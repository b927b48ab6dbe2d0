/*
 * Adds the signature details to the shared message view.
 */
namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    public interface ISignedMailMessageInfo : IMailMessageInfo
    {
        MailSignatureInfo MailSignatureInfo { get; }
    }
}
