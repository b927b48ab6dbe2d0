using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application.Cryptography.MimeProtocol;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Core.Application.Cryptography
{
    /// <summary>
    /// Wraps a parsed MIME message and caches its attachments keyed by SHA-256 for content lookup.
    /// </summary>
    public class MailMimeEntityReader : MailMimeStreamReader
    {
        private readonly ILog _log = LogFactory.GetLogger<MailMimeEntityReader>();

        private MimeEntityMailMessage _message;
        private ConcurrentDictionary<string, MailAttachment> _mailAttachments;

        /// <summary>
        /// Initializes a new instance of the <see cref="MailMimeEntityReader"/> class.
        /// </summary>
        public MailMimeEntityReader()
        {
            _message = null;
            _mailAttachments = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailMimeEntityReader"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MailMimeEntityReader(MimeEntityMailMessage message)
        {
            // A null message is allowed; every member then reports no content instead of throwing.
            _message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailMimeEntityReader"/> class.
        /// </summary>
        /// <param name="rawMessage">The raw message.</param>
        public MailMimeEntityReader(byte[] rawMessage)
        {
            // Parse failures leave _message null rather than throwing.
            ParseMessage(rawMessage); 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailMimeEntityReader"/> class.
        /// </summary>
        /// <param name="rawMessage">The raw message.</param>
        public MailMimeEntityReader(string rawMessage)
        {
            GetMailMessageFromRawString(rawMessage);
        }

        /// <summary>
        /// Parses the message.
        /// </summary>
        /// <param name="rawMessage">The raw message.</param>
        /// <returns></returns>
        public MimeEntityMailMessage ParseMessage(byte[] rawMessage)
        {
            try
            {
                var mailMessage = new MimeEntityParser(rawMessage);
                if (mailMessage.IsMessageParsed)
                {
                    _message = mailMessage.MailMessage;
                    return _message;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to parse raw mail message rfc822.", ex);
                }
            }

            // Any failure, parse or exception, resets a previously parsed message to null.
            _message = null;
            return _message;
        }

        /// <summary>
        /// Gets the MailMessage.
        /// </summary>
        /// <value>
        /// The MailMessage.
        /// </value>
        public MimeEntityMailMessage MailMessage => _message;

        /// <summary>
        /// Gets the attachments.
        /// </summary>
        /// <value>
        /// The attachments.
        /// </value>
        public List<MimeEntityMessagePart> Attachments => _message == null ? new List<MimeEntityMessagePart>() : _message.FindAllAttachments();

        /// <summary>
        /// Collects the message attachments.
        /// </summary>
        public MailAttachment[] MailAttachments
        {
            get
            {
                // The cache is built on first access only, so later changes to the message are not
                // reflected.
                if(_mailAttachments == null)
                {
                    if (!Attachments.Any())
                    {
                        // Returns null rather than an empty array when there are no attachments;
                        // the cache stays null and is rechecked on each access.
                        return null;
                    }

                    _mailAttachments = new ConcurrentDictionary<string, MailAttachment>();
                    foreach (var attachment in Attachments)
                    {
                        var sha256 = attachment.Sha256;
                        // Attachments with identical content share a hash, so only the first one
                        // is kept; duplicates disappear from the result.
                        if (!_mailAttachments.ContainsKey(sha256))
                        {
                            // The content is passed as null; bytes are fetched separately through
                            // GetAttachmentContent.
                            _mailAttachments.TryAdd(sha256, new MailAttachment(null, attachment.FileName, (attachment.ContentType != null) ? attachment.ContentType.MediaType : string.Empty, attachment.ContentId, attachment.Sha256, attachment.Size));
                        }
                    }
                }

                return _mailAttachments.Values.ToArray();
            }
        }

        /// <summary>
        /// Finds the enveloped attachment.
        /// </summary>
        /// <returns>The enveloped attachment.</returns>
        public MailAttachment FindEnvelopedAttachment()
        {
            var attachments = MailAttachments;
            // Only a message with exactly one attachment counts as an enveloped wrapper.
            if (attachments == null || attachments.Length != 1)
            {
                return null;
            }

            var attachment = attachments.First();
            if (!attachment.IsMimeEncrypted)
            {
                return null;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Found enveloped attachment {0}", attachment.Name);
            }

            return attachment;
        }

        /// <summary>
        /// Gets the enveloped attachment content.
        /// </summary>
        /// <returns></returns>
        public byte[] GetEnvelopedAttachmentContent()
        {
            var attachment = FindEnvelopedAttachment();
            if (attachment == null)
            {
                return null;
            }
            return GetAttachmentContent(attachment.Sha256);
        }

        /// <summary>
        /// Gets the attachment content.
        /// </summary>
        /// <param name="sha256">The attachment sha256.</param>
        /// <returns></returns>
        public byte[] GetAttachmentContent(string sha256)
        {
            // Relies on MailAttachments having been read first, since that fills the cache; before
            // that this returns null.
            if (string.IsNullOrWhiteSpace(sha256) || _mailAttachments == null || !_mailAttachments.ContainsKey(sha256))
            {
                return null;
            }

            // Returns the body of the first part with a matching hash, so duplicates resolve to
            // the earliest part.
            return Attachments.Where(attachment => attachment.Sha256 == sha256).Select(attachment => attachment.Body).FirstOrDefault();
        }

        /// <summary>
        /// Gets whether the MailMessage has attachments.
        /// </summary>
        /// <value>
        /// true if the mail message has attachments.
        /// </value>
        public bool HasAttachments => Attachments.Any();

        /// <summary>
        /// Gets the rfc822 message subject.
        /// </summary>
        public string Subject
        {
            get
            {
                if (_message != null && _message.Headers != null)
                {
                    return _message.Headers.Subject;
                }

                return string.Empty;
            }
        }

        public string ContentType
        {
            get
            {
                if (_message != null && _message.Headers != null)
                {
                    // Assumes ContentType is set whenever Headers is; a null ContentType would
                    // throw here.
                    return _message.Headers.ContentType.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets all text versions of the message, two versions might exist,
        /// that is the text/plain version and the text/html version.
        /// </summary>
        /// <param name="plainTextBody"></param>
        /// <param name="htmlBody"></param>
        /// <returns></returns>
        public void GetMessageBody(out string plainTextBody, out string htmlBody)
        {
            plainTextBody = string.Empty;
            htmlBody = string.Empty;

            if (_message == null)
            {
                return;
            }

            var textParts = _message.FindAllTextVersions();
            if (textParts != null && textParts.Any())
            {
                // Only the first text version is used as the plain body.
                plainTextBody = textParts.First().GetBodyAsText();
            }

            var htmlPart = _message.FindFirstHtmlVersion();
            if (htmlPart != null)
            {
                htmlBody = htmlPart.GetBodyAsText();
            }
        }

        /// <summary>
        /// Gets whether this mail message was successfully parsed.
        /// </summary>
        /// <value>true if the message has been successfully parsed.</value>
        public bool IsMessageParsed => _message != null;

        /// <summary>
        /// Gets the mail message from raw string.
        /// </summary>
        /// <param name="rawMessage">The raw message.</param>
        private void GetMailMessageFromRawString(string rawMessage)
        {
            ParseMessage(GetBytesFromString(rawMessage));
        }
    }
}
