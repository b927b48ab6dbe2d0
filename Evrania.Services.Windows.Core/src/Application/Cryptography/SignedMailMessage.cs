/*
 * Builds a read-only view of a signed mail message. MailSignatureReader supplies the signature
 * details, and MailMimeEntityReader supplies the subject, bodies, content type and attachments.
 * When the parsed message has an enveloped attachment, GetSignedMailInformation decodes it as CMS
 * SignedData and calls itself on the inner content, so the properties end up describing the
 * innermost message. The last reader is kept in a field so that GetAttachmentContent can fetch
 * attachment bytes later.
 */
namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    using System.Security.Cryptography;
    using System.Security.Cryptography.Pkcs;
    using Evrania.Logging;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Interfaces.Data.Cryptography;
    using Evrania.Services.Windows.Interfaces.Data;

    public class SignedMailMessage : ISignedMailMessage
    {
        private readonly ILog _log = LogFactory.GetLogger<SignedMailMessage>();

        /// <summary>
        /// Each recursive pass replaces this reader, so it ends up holding the innermost message
        /// that was parsed.
        /// </summary>
        private MailMimeEntityReader _mailMimeEntityReader;

        public bool IsDecoded { get; private set; }

        public bool HasAttachments { get; private set; }

        public string ContentType { get; private set; }

        public string PlainBody { get; private set; }

        public string HtmlBody { get; private set; }

        public string Subject { get; private set; }

        public MailAttachment[] Attachments { get; private set; }

        public MailSignatureInfo MailSignatureInfo { get; private set; }

        public SignedMailMessageInfo SignedMailMessageInfo { get; private set; }

        public SignedMailMessage(byte[] mailMessageContent)
        {
            var mailSignatureReader = new MailSignatureReader();

            MailSignatureInfo = mailSignatureReader.GetMailSignature(mailMessageContent).MailSignatureInfo;

            // MailSignatureInfo has to be set first, because GetSignedMailInformation copies it
            // into the info it returns.
            SignedMailMessageInfo = GetSignedMailInformation(mailMessageContent);
        }

        public SignedMailMessage(string rawMessage)
        {
            // For blank text MailSignatureInfo stays null here, and GetSignedMailInformation then
            // replaces it with an empty instance.
            GetSignatureFromRawMessage(rawMessage);

            SignedMailMessageInfo = GetSignedMailInformation(System.Text.Encoding.UTF8.GetBytes(rawMessage));
        }

        private SignedMailMessageInfo GetSignedMailInformation(byte[] mailMessageContent)
        {
            // This gives every returned info a signature object, including on the early returns
            // below.
            if (MailSignatureInfo == null)
            {
                MailSignatureInfo = new MailSignatureInfo();
            }

            if (mailMessageContent == null)
            {
                return new SignedMailMessageInfo();
            }
            _mailMimeEntityReader = new MailMimeEntityReader(mailMessageContent);

            // If this fails on a recursive pass, the public properties keep the outer message's
            // values while an empty info is returned.
            if (!_mailMimeEntityReader.IsMessageParsed)
            {
                return new SignedMailMessageInfo();
            }

            _mailMimeEntityReader.GetMessageBody(out var plainMessageBody, out var htmlMessageBody);

            HtmlBody = htmlMessageBody;
            PlainBody = plainMessageBody;
            Subject = _mailMimeEntityReader.Subject;
            ContentType = _mailMimeEntityReader.ContentType;
            IsDecoded = _mailMimeEntityReader.IsMessageParsed;
            HasAttachments = _mailMimeEntityReader.HasAttachments;
            Attachments = _mailMimeEntityReader.MailAttachments;

            // A non-null result means another signed layer wraps the real message.
            var envelopedAttachment = _mailMimeEntityReader.GetEnvelopedAttachmentContent();

            if (envelopedAttachment != null)
            {
                // A failed decode gives null, and the recursive call then returns an empty
                // SignedMailMessageInfo at its null check.
                var decodedMailMessage = DecodeSignedCms(envelopedAttachment);

                // Each call removes one layer, and the recursion stops at the first message that
                // has no enveloped attachment.
                return GetSignedMailInformation(decodedMailMessage);
            }

            return new SignedMailMessageInfo(MailSignatureInfo, IsDecoded, HasAttachments, ContentType, Subject, PlainBody, HtmlBody, Attachments);
        }

        private byte[] DecodeSignedCms(byte[] envelopedAttachmentContent)
        {
            if (envelopedAttachmentContent == null)
            {
                return null;
            }

            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Decoding enveloped attachment content.");
                }

                var signedCms = new SignedCms();

                signedCms.Decode(envelopedAttachmentContent);

                // The encapsulated content is returned as bytes for the next parse.
                return signedCms.ContentInfo.Content;
            }
            catch (CryptographicException cryptographicException)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to decode enveloped attachment.", cryptographicException);
                }
            }

            return null;
        }

        private void GetSignatureFromRawMessage(string rawMessage)
        {
            if (string.IsNullOrWhiteSpace(rawMessage))
            {
                return;
            }

            var mailSignatureReader = new MailSignatureReader();

            MailSignatureInfo = mailSignatureReader.GetMailSignature(rawMessage).MailSignatureInfo;
        }

        public byte[] GetAttachmentContent(string sha2565)
        {
            // This returns null when no bytes were ever parsed, because the reader field is then
            // unset.
            return _mailMimeEntityReader?.GetAttachmentContent(sha2565);
        }
    }
}
