/*
 * Decrypts an enveloped CMS message and returns its inner content bytes, or null when anything
 * fails. Input and output sizes are logged. Every exception is caught and logged, and then becomes
 * a null result.
 */
using System;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Extension.Encryption
{
    public class EnvelopedCmsDecryptor
    {
        private readonly ILog _log = Log.Default.GetLogger<EnvelopedCmsDecryptor>();
        
        public byte[] DecryptEnvelopedCms(byte[] encryptedMailMessageContent)
        {
            try
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Outlook client DecryptEnvelopedCms: Input content size = " + encryptedMailMessageContent.Count().ToString());
                }

                EnvelopedCms envelopedCms = new EnvelopedCms();
                envelopedCms.Decode(encryptedMailMessageContent);

                // With no arguments, Decrypt searches the certificate stores for a matching
                // recipient certificate with a private key. If none is found it throws, and the
                // method returns null.
                envelopedCms.Decrypt();

                if (_log.IsErrorEnabled)
                {
                    _log.Error("Outlook client DecryptEnvelopedCms: Output content size = " + envelopedCms.ContentInfo.Content.Count().ToString());
                }

                return envelopedCms.ContentInfo.Content;
            }

            catch (Exception decryptException)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Outlook client DecryptEnvelopedCms: Unable to decrypt mail message. ", decryptException);
                }
            }

            // This is reached only from the catch. A null input also ends here, because Count
            // throws on it.
            return null;
        }
    }
}
