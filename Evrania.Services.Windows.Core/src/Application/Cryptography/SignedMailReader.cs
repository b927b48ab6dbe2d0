/*
 * Builds an ISignedMailMessage once, in the constructor, from a stream, a byte array or raw text,
 * and then hands out the message or its signature details. For a stream, the base-class helper
 * first copies everything into bytes. If that copy fails, the helper gives null, which is passed
 * on.
 */
namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    using System.IO;
    using Evrania.Services.Windows.Interfaces.Data.Cryptography;

    public class SignedMailReader: MailMimeStreamReader
    {
        private readonly ISignedMailMessage _signedMailMessage;

        public SignedMailReader(Stream signedMailStream)
        {
            // The bytes go to the byte-array overload of SignedMailMessage, even if they are null,
            // and not to the string overload.
            _signedMailMessage = new SignedMailMessage(GetMailMessageFromRawString(signedMailStream));
        }

        public SignedMailReader(byte[] signedMailStream)
        {
            _signedMailMessage = new SignedMailMessage(signedMailStream);
        }

        public SignedMailReader(string rawMessage)
        {
            _signedMailMessage = new SignedMailMessage(rawMessage);
        }

        public ISignedMailMessage GetSignedMailMessage()
        {
            return _signedMailMessage;
        }

        public IMailSignatureInfo GetSignedMailSignature()
        {
            // Falls back to an empty MailSignatureInfo so that callers always get an object rather
            // than null.
            if (_signedMailMessage != null)
            {
                return _signedMailMessage.MailSignatureInfo;
            }

            return new MailSignatureInfo();
        }

        private byte[] GetMailMessageFromRawString(Stream signedMailStream)
        {
            return GetBytesFromStream(signedMailStream);
        }
    }
}
