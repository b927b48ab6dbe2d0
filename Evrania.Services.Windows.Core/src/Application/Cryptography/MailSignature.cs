using System;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application.Cryptography.MimeProtocol;
using Evrania.Services.Windows.Interfaces.Data.Cryptography;

namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    /// <summary>
    /// Decodes a PKCS#7 signature and exposes details of the first signer; all constructors swallow
    /// failures and report them through IsDecoded.
    /// </summary>
    public class MailSignature : IMailSignature
    {
        #region Private Fields

        private const string CnEmailIdentifier = "E=";

        private readonly ILog _log = LogFactory.GetLogger<MailSignature>();
        private SignedCms _signedCms;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the issuer LDAP path in a readable format.
        /// </summary>
        public string Issuer { get; private set; }

        /// <summary>
        /// Gets the name of the signee.
        /// </summary>
        public string Signee { get; private set; }

        /// <summary>
        /// Gets the valid from.
        /// </summary>
        public DateTime ValidFrom { get; private set; }

        /// <summary>
        /// Gets the valid until.
        /// </summary>
        public DateTime ValidUntil { get; private set; }

        /// <summary>
        /// Gets the content.
        /// </summary>
        public byte[] Content { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the mail signature was successfully decoded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is decoded; otherwise, <c>false</c>.
        /// </value>
        public bool IsDecoded { get; private set; }

        /// <summary>
        /// Gets the mail message signature information.
        /// </summary>
        /// <value>
        /// The mail message signature information.
        /// </value>
        public MailSignatureInfo MailSignatureInfo { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MailSignature"/> class.
        /// </summary>
        /// <param name="signature">The base64 decoded pkcs#7 signature.</param>
        public MailSignature(byte[] signature)
        {
            // Decodes a SignedCms from byte array.
            IsDecoded = DecodeSignedCms(signature, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailSignature"/> class.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="mailMessageContent">Content of the mail message.</param>
        public MailSignature(byte[] signature, byte[] mailMessageContent)
        {
            // Decodes a SignedCms from byte array.
            IsDecoded = DecodeSignedCms(signature, mailMessageContent);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailSignature"/> class.
        /// </summary>
        /// <param name="rawMessage">The raw message.</param>
        public MailSignature(string rawMessage)
        {
            IsDecoded = DecodeSignatureFromRawMessage(rawMessage);
        }
        #endregion
        #region Public Functions

        /// <summary>
        /// Verifies that the signed content matches its hash.
        /// </summary>
        /// <returns>true if the hash verifies; otherwise, false.</returns>
        public bool CheckHash()
        {
            // Returns false without touching _signedCms when decoding failed, so no exception
            // reaches the caller.
            if (IsDecoded)
            {
                try
                {
                    _signedCms.CheckHash();
                    return true;
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Mail Signature Hash Detection Failed.", ex);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the integrity of all signatures against the hashed message.
        /// </summary>
        /// <param name="verifySignatureOnly">True to verify the signature only; otherwise, false.</param>
        /// <returns>true if the signature verifies; otherwise, false.</returns>
        public bool CheckSignature(bool verifySignatureOnly)
        {
            if (IsDecoded)
            {
                try
                {
                    // With verifySignatureOnly true, SignedCms checks the signature but skips
                    // certificate chain validation.
                    _signedCms.CheckSignature(verifySignatureOnly);
                    return true;
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Mail Signature Check Failed.", ex);
                    }
                }
            }

            return false;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Decodes the signature from raw message.
        /// </summary>
        /// <param name="rawMessage">The raw message.</param>
        /// <returns></returns>
        private bool DecodeSignatureFromRawMessage(string rawMessage)
        {
            // Returns the result for the first part that is a signature or enveloped attachment;
            // later parts are never looked at.
            if (string.IsNullOrWhiteSpace(rawMessage))
            {
                return false;
            }

            try
            {
                var mimeEntityParser = new MimeEntityParser(Encoding.UTF8.GetBytes(rawMessage));
                if (mimeEntityParser.IsMessageParsed)
                {
                    var message = mimeEntityParser.MailMessage;
                    var attachments = message.FindAllAttachments();
                    foreach (var attachment in attachments)
                    {
                        var isSignedAttachment = attachment.IsSignatureAttachment;
                        var isMimeEncrypted = attachment.IsEnvelopedAttachment;

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Signature Attachment: {0} Enveloped Attachment: {1}", isSignedAttachment, isMimeEncrypted);
                        }

                        if (isSignedAttachment || isMimeEncrypted)
                        {
                            return DecodeSignedCms(attachment.Body, null);
                        }
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("The email does not contain a signature attachment file");
                    }
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to parse raw mail message rfc822");
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to decode signature from raw message.", ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Decodes the signed cms from the specified signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="mailMessageContent">Content of the mail message for a detached signature.</param>
        /// <returns></returns>
        private bool DecodeSignedCms(byte[] signature, byte[] mailMessageContent)
        {
            // Reset first so a failed decode never leaves earlier signer data or info behind.
            _signedCms = new SignedCms();
            MailSignatureInfo = new MailSignatureInfo();

            if (signature == null)
            {
                return false;
            }

            try
            {
                if (mailMessageContent != null)
                {
                    // Supplying the content makes this a detached signature, so Decode attaches
                    // the signature to these bytes.
                    _signedCms = new SignedCms(new ContentInfo(mailMessageContent), true);
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Decoding Signed Cms");
                }

                _signedCms.Decode(signature);

                // Each helper reads the first signer; an empty signer list makes GetSignee and
                // GetCertificateDates throw, which lands in the catch below and gives false.
                Issuer = GetIssuer();
                Signee = GetSignee();

                DateTime validFrom, validUntil;
                GetCertificateDates(out validFrom, out validUntil);
                ValidFrom = validFrom;
                ValidUntil = validUntil;

                Content = GetContent();
                IsDecoded = true;

                MailSignatureInfo = new MailSignatureInfo(Issuer, Signee, ValidFrom, ValidUntil, Content, IsDecoded);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Decoded Signed Cms Successfully.");
                }

                return true;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to Decode Signed Cms.", ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <returns></returns>
        private byte[] GetContent()
        {
            if (_signedCms.ContentInfo == null)
            {
                return null;
            }
            return _signedCms.ContentInfo.Content;
        }

        /// <summary>
        /// Gets the certificate dates.
        /// </summary>
        /// <param name="validFrom">The valid from.</param>
        /// <param name="validUntil">The valid until.</param>
        private void GetCertificateDates(out DateTime validFrom, out DateTime validUntil)
        {
            var signerInfo = GetSignerInfo();
            // Certificate is null when the signature does not embed the signer certificate; both
            // dates then stay at DateTime.MinValue.
            var certificate = signerInfo.Certificate;

            if (certificate == null)
            {
                validFrom = new DateTime();
                validUntil = new DateTime();
                return;
            }

            validFrom = certificate.NotBefore;
            validUntil = certificate.NotAfter;
        }

        /// <summary>
        /// Formats the signee name.
        /// </summary>
        /// <returns></returns>
        private string GetSignee()
        {
            var signerInfo = GetSignerInfo();
            if (signerInfo.Certificate == null)
            {
                return null;
            }

            var subject = signerInfo.Certificate.Subject;
            if (String.IsNullOrEmpty(subject))
            {
                return null;
            }

            var emailIndex = subject.IndexOf(CnEmailIdentifier, StringComparison.InvariantCultureIgnoreCase);
            if (emailIndex >= 0)
            {
                var name = subject.Substring(emailIndex + CnEmailIdentifier.Length);
                var nameEndIndex = name.IndexOf(',');
                // A comma at position 0 is treated as not found, so the rest of the string is
                // returned.
                if (nameEndIndex > 0)
                {
                    return name.Substring(0, nameEndIndex);
                }
                return name;
            }

            // Without an email RDN the full subject distinguished name is returned.
            return subject;
        }

        /// <summary>
        /// Formats the issuer name.
        /// </summary>
        /// <returns></returns>
        private string GetIssuer()
        {
            var signer = GetSignerInfo();
            if (signer != null)
            {
                var subjectIdentifier = signer.SignerIdentifier;
                var subjectIdentifierType = signer.SignerIdentifier.Type;
                // Only issuer-and-serial identifiers give an issuer; subject key identifiers give
                // null.
                switch (subjectIdentifierType)
                {
                    case SubjectIdentifierType.IssuerAndSerialNumber:
                        var issuerAndSerialNumber = (X509IssuerSerial)subjectIdentifier.Value;
                        return issuerAndSerialNumber.IssuerName;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the signer information.
        /// </summary>
        /// <returns></returns>
        private SignerInfo GetSignerInfo()
        {
            var signerInfoCollection = _signedCms.SignerInfos;
            if (signerInfoCollection.Count <= 0)
            {
                return null;
            }
            // Only the first signer is reported, even if the message has several.
            return signerInfoCollection[0];
        }
        #endregion
    }
}
