/*
 * Wraps EncryptedMailMessage so a stream, a byte array or a raw MIME string can be decrypted
 * through one reader type. All decryption runs in the constructor, and GetEncryptedMailMessage
 * returns that same instance each time.
 */
using System.IO;
using Evrania.Services.Windows.Interfaces.Data.Cryptography;

namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    public class EncryptedMailReader : MailMimeStreamReader
    {
        #region Private Fields

        private readonly IEncryptedMailMessage _encryptedMailMessage;

        #endregion

        #region Constructors

        public EncryptedMailReader(Stream envelopedMailStream)
        {
            // The stream is read into bytes and takes the byte path, so it is treated directly as
            // CMS data rather than parsed as a MIME message.
            _encryptedMailMessage = new EncryptedMailMessage(GetMailMessageFromRawString(envelopedMailStream));
        }

        public EncryptedMailReader(byte[] envelopedMailStream)
        {
            _encryptedMailMessage = new EncryptedMailMessage(envelopedMailStream);
        }

        public EncryptedMailReader(string rawMessage)
        {
            // Only this overload parses MIME to find the enveloped attachment.
            _encryptedMailMessage = new EncryptedMailMessage(rawMessage);
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Gets the decrypted mail message.
        /// </summary>
        public IEncryptedMailMessage GetEncryptedMailMessage()
        {
            return _encryptedMailMessage;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Gets the mail message from raw string.
        /// </summary>
        /// <param name="signedMailStream">The signed mail stream.</param>
        private byte[] GetMailMessageFromRawString(Stream signedMailStream)
        {
            return GetBytesFromStream(signedMailStream);
        }

        #endregion
    }
}
