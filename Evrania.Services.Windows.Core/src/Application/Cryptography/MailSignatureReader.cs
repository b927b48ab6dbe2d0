/*
 * Builds a new MailSignature on each call from a stream, a byte array or a raw MIME message. The
 * stream overload reads all the bytes first and decodes them as signed CMS.
 */
using System.IO;
using Evrania.Services.Windows.Interfaces.Data.Cryptography;

namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    public class MailSignatureReader : MailMimeStreamReader
    {
        public IMailSignature GetMailSignature(Stream mailSignatureStream)
        {
            return new MailSignature(GetBytesFromStream(mailSignatureStream));
        }

        public IMailSignature GetMailSignature(byte[] mailSignatureStream)
        {
            return new MailSignature(mailSignatureStream);
        }

        public IMailSignature GetMailSignature(string rawMessage)
        {
            return new MailSignature(rawMessage);
        }
    }
}
