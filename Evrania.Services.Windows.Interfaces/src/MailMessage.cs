using System;
using System.Runtime.Serialization;
using System.Linq;
using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data.Cryptography;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Wire contract for a message; ExtensionData keeps unknown members so that round trips through
    /// older contracts do not lose them.
    /// </summary>
    [DataContract]
    public class MailMessage : System.ICloneable, IExtensibleDataObject
    {
        private bool? _isSigned;
        private bool? _isEncrypted;
        private string _sMimeAttachmentContentType;
        private string _sMimeAttachmentMToken;

        // Headers found in emails
        public const string ImportanceHeader = "Importance";
        public const string XPriorityHeader = "X-Priority";
        public const string ThreadTopicHeader = "Thread-Topic";
        public const string ThreadIdHeader = "Thread-Index";
        public const string RequestReadReceiptHeader = "Disposition-Notification-To";
        public const string RequestDeliveryReportHeader = "Return-Receipt-To";
        public const string DateHeader = "date";
        public const string ContinuityHeader = "x-mc-mso-continuity";
        public const string SecureMessagePolicyHeader = "x-mc-isccm";
        public const string TtpPolicyKeyHeader = "X-Evrania-Impersonation-Protect";
        public const string TtpKeyValueSuspiciousIdentifier = "suspicious";
        public const string TtpKeyNameExternal = "external";
        public const string TtpAdlpPrefix = "X-Evrania-ADLP";

        // SMimeP7M Encoding types
        public const string SMimeP7SSignatureType = "pkcs7-signature";
        public const string SMimeP7MMimeType = "pkcs7-mime";
        public const string SMimeTypeSignedData = "signed-data";

        /// <summary>
        /// Equality and hashing use Token alone, so messages with a null Token all compare equal.
        /// </summary>
        public virtual ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Database ID of message
        /// </summary>
        [DataMember]
        public long Id { get; set; }

        /// <summary>
        /// Mtoken of message
        /// </summary>
        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public string StubToken { get; set; }

        [DataMember]
        public string InternetMessageId { get; set; }

        /// <summary>
        /// A clipped version of the body for searching purposes
        /// </summary>
        [DataMember]
        public string BodyPreview { get; set; }

        /// <summary>
        /// Mail message status
        /// </summary>
        [DataMember]
        public MailMessageStatus Status { get; set; }

        /// <summary>
        /// Subject of message
        /// </summary>
        [DataMember]
        public string Subject { get; set; }

        /// <summary>
        /// Date message was received
        /// </summary>
        [DataMember]
        public System.DateTime ReceivedDate { get; set; }

        /// <summary>
        /// Date in the header of the email
        /// </summary>
        [DataMember]
        public string HeaderDate { get; set; }

        /// <summary>
        /// Date we processesed it
        /// </summary>
        [DataMember]
        public System.DateTime ProcessedDate { get; set; }

        /// <summary>
        /// Date used when we cached this message
        /// </summary>
        [DataMember]
        public System.DateTime CachedDate { get; set; }

        /// <summary>
        /// From address
        /// </summary>
        [DataMember]
        public MailAddress From { get; set; }

        /// <summary>
        /// Profile information about the user
        /// </summary>
        [DataMember]
        public UserProfile FromUserProfile { get; set; }

        /// <summary>
        /// On behalf of address
        /// </summary>
        [DataMember]
        public MailAddress OnBehalfOf { get; set; }

        /// <summary>
        /// Provides an additional way to filter messages.
        /// </summary>
        [DataMember]
        public string IndexedToString { get; set; }

        /// <summary>
        /// To
        /// </summary>
        [DataMember]
        public MailAddress[] To { get; set; }

        /// <summary>
        /// Cc
        /// </summary>
        [DataMember]
        public MailAddress[] Cc { get; set; }

        /// <summary>
        /// Bcc
        /// </summary>
        [DataMember]
        public MailAddress[] Bcc { get; set; }

        /// <summary>
        /// Size of message
        /// </summary>
        [DataMember]
        public long Size { get; set; }

        /// <summary>
        /// Attachments
        /// </summary>
        [DataMember]
        public MailAttachment[] Attachments { get; set; }

        /// <summary>
        /// Body types provided in the email (e.g. Html, RTF, Plain Text)
        /// </summary>
        [DataMember]
        public BodyType[] BodyTypes { get; set; }

        /// <summary>
        /// SMASH assigned to the mail message (legacy)
        /// </summary>
        [DataMember]
        public string LegacySmash { get; set; }

        /// <summary>
        /// Headers from the RFC822 source
        /// </summary>
        [DataMember]
        public StringMap Headers { get; set; }

        /// <summary>
        /// Headers from the RFC822 source in a key/value pair
        /// </summary>
        [DataMember]
        public KeyValuePairList AllHeaders { get; set; }

        [DataMember]
        public string RawHeaders { get; set; }

        /// <summary>
        /// Email Importance
        /// </summary>
        [DataMember]
        public MessageImportance Importance { get; set; }

        /// <summary>
        /// Conversation Thread Identifier
        /// </summary>
        [DataMember]
        public string ConversationThreadId { get; set; }

        /// <summary>
        /// Address a delivery report is requested to
        /// </summary>
        [DataMember]
        public string RequestDeliveryReportTo { get; set; }

        /// <summary>
        /// Address a read receipt is requested to
        /// </summary>
        [DataMember]
        public string RequestReadReceiptTo { get; set; }

        /// <summary>
        /// An exception trapped while building the message
        /// </summary>
        [DataMember]
        public string Exception { get; set; }

        /// <summary>
        /// Secure Message Policy Applied
        /// </summary>
        [DataMember]
        public bool IsSecureMessage { get; set; }

        [DataMember]
        public bool IsSecureMessageExpired { get; set; }

        [DataMember]
        public bool IsSecureMessageRead { get; set; }

        [DataMember]
        public bool IsSecureMessageRecalled { get; set; }

        /// <summary>
        /// If this message is a secure message, this property details that information.
        /// </summary>
        [DataMember]
        public SecureMessageDetail SecureMessageDetail { get; set; }

        [DataMember]
        public SignedMailMessageInfo SignedMailMessageInfo { get; set; }

        [DataMember]
        public EncryptedMailMessageInfo EncryptedMailMessageInfo { get; set; }

        /// <summary>
        /// Returns whether or not the underlying mail message is S/MIME encrypted
        /// </summary>
        [DataMember]
        public bool IsEncrypted
        {
            get
            {
                // Detection runs lazily once; an explicit set, including one by deserialization,
                // bypasses it. The first read after deserialization may still detect when no value
                // was sent.
                if (_isEncrypted == null)
                {
                    DetectMessageEncryption();
                }
                // Detection fills whichever flags are still unset, so reading either one also fixes the other.
                return _isEncrypted == true;
            }

            set => _isEncrypted = value;
        }

        /// <summary>
        /// Number of attachments
        /// </summary>
        [DataMember]
        public int AttachmentCount { get; set; }

        /// <summary>
        /// Returns whether or not the underlying mail message is S/MIME signed
        /// </summary>
        [DataMember]
        public bool IsSigned
        {
            get
            {
                if (_isSigned == null)
                {
                    DetectMessageEncryption();
                }
                return _isSigned == true;
            }

            set => _isSigned = value;
        }

        /// <summary>
        /// Whether the item is suspicious or not
        /// </summary>
        [DataMember]
        public bool IsSuspicious { get; set; }

        /// <summary>
        /// Whether the item has been identified as external or not
        /// </summary>
        [DataMember]
        public bool IsExternal { get; set; }

        /// <summary>
        /// Whether the item has been recalled or not
        /// </summary>
        [DataMember]
        public bool IsRecalled { get; set; }

        public void RebuildRawHeaders()
        {
            if (Headers != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Header order follows the dictionary; lines are joined with CRLF and no trailing
                // CRLF.
                var dictionary = Headers.ToDictionary(false);
                bool first = true;
                foreach (var kvp in dictionary)
                {
                    if (!first)
                    {
                        sb.Append("\r\n");
                    }
                    else
                    {
                        first = false;
                    }
                    sb.Append(kvp.Key);
                    sb.Append(": ");
                    sb.Append(kvp.Value);
                }
                RawHeaders = sb.ToString();
            }
            else
            {
                RawHeaders = null;
            }
        }

        /// <summary>
        /// Both info objects are created so that they are never null for callers using either
        /// constructor.
        /// </summary>
        public MailMessage()
        {
            _isSigned = null;
            _isEncrypted = null;
            _sMimeAttachmentContentType = null;
            _sMimeAttachmentMToken = null;

            EncryptedMailMessageInfo = new EncryptedMailMessageInfo();
            SignedMailMessageInfo = new SignedMailMessageInfo();
            Exception = null;
        }

        public MailMessage(
            MailMessageStatus status,
            string subject,
            System.DateTime receivedDate,
            System.DateTime processedDate,
            string headerDate,
            int size,
            string legacySmash)
        {
            _isSigned = null;
            _isEncrypted = null;
            _sMimeAttachmentContentType = null;
            _sMimeAttachmentMToken = null;

            Status = status;
            Subject = subject;
            ReceivedDate = receivedDate;
            ProcessedDate = processedDate;
            HeaderDate = headerDate;
            Size = size;
            LegacySmash = legacySmash;

            EncryptedMailMessageInfo = new EncryptedMailMessageInfo();
            SignedMailMessageInfo = new SignedMailMessageInfo();
            Exception = null;
        }

        /// <summary>
        /// Uses the Content-Type header, looked up without regard to case; only when it is blank
        /// does the first S/MIME attachment's type stand in.
        /// </summary>
        private void DetectMessageEncryption()
        {
            bool keepEncrypted = _isEncrypted.HasValue;
            bool keepSigned = _isSigned.HasValue;
            if (!keepEncrypted) _isEncrypted = false;
            if (!keepSigned) _isSigned = false;

            string contentType = null;
            if (Headers != null)
            {
                System.Collections.Generic.Dictionary<string, string> headers = Headers.ToDictionary(false);
                headers.TryGetValue("Content-Type", out contentType);
            }

            // mtoken stays empty here, so a pkcs7-mime type that contains "signed-data" always
            // counts as signed, and any other pkcs7-mime counts as encrypted.
            string mtoken = string.Empty;

            if (String.IsNullOrWhiteSpace(contentType))
            {
                DetectContentTypeFromAttachments();
                if (!String.IsNullOrWhiteSpace(_sMimeAttachmentContentType))
                {
                    contentType = _sMimeAttachmentContentType;
                }
            }

            if (String.IsNullOrWhiteSpace(contentType))
            {
                return;
            }

            contentType = contentType.ToLowerInvariant();

            // pkcs7-mime is tested before pkcs7-signature; a type naming both is decided by the
            // mime branch.
            if (contentType.Contains(SMimeP7MMimeType))
            {
                if (String.IsNullOrWhiteSpace(mtoken) && contentType.Contains(SMimeTypeSignedData))
                {
                    if (!keepSigned) _isSigned = true;
                }
                else
                {
                    if (!keepEncrypted) _isEncrypted = true;
                }
            }
            else if (contentType.Contains(SMimeP7SSignatureType))
            {
                if (!keepSigned) _isSigned = true;
            }
        }

        public string SMimeMToken
        {
            get
            {
                // After the first scan the token is empty rather than null, so the scan is not
                // repeated when no S/MIME attachment exists.
                if (_sMimeAttachmentMToken == null)
                    DetectContentTypeFromAttachments();
                return _sMimeAttachmentMToken;
            }
        }

        /// <summary>
        /// Stops at the first pkcs7 attachment; when none matches, the content type is left holding
        /// the last attachment's lowercased value, or an empty string.
        /// </summary>
        private void DetectContentTypeFromAttachments()
        {
            _sMimeAttachmentMToken = string.Empty;
            _sMimeAttachmentContentType = string.Empty;

            if (Attachments == null || !Attachments.Any())
            {
                return;
            }

            foreach (MailAttachment attachment in Attachments)
            {
                _sMimeAttachmentContentType = attachment.ContentType;

                if (!String.IsNullOrWhiteSpace(_sMimeAttachmentContentType))
                {
                    _sMimeAttachmentContentType = _sMimeAttachmentContentType.ToLowerInvariant();

                    if (_sMimeAttachmentContentType.Contains(SMimeP7MMimeType) || _sMimeAttachmentContentType.Contains(SMimeP7SSignatureType))
                    {
                        _sMimeAttachmentMToken = attachment.Token;

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Used for filtering the results
        /// </summary>
        /// <returns>searchable strings</returns>
        public virtual IEnumerable<string> GetFilterStrings()
        {
            // Subject and IndexedToString are added even when null; callers must tolerate null
            // entries.
            List<string> texts = new List<string>() { Subject, IndexedToString };

            if (From != null)
            {
                texts.Add(From.DisplayName);
                texts.Add(From.Address);
            }

            if (!string.IsNullOrWhiteSpace(BodyPreview))
            {
                texts.Add(BodyPreview);
            }

            return texts;
        }

        /// <summary>
        /// Returns a summary of the message
        /// </summary>
        /// <returns>A string summarizing the message</returns>
        public override string ToString()
        {
            return string.Format("{0}: {1}", From, Subject);
        }

        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns>A clone of this message</returns>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Make sure GetHashCode and Equals are consistent with each other
        /// </summary>
        /// <returns>The hash code based off of the Token property</returns>
        public override int GetHashCode()
        {
            if (Token != null)
            {
                return Token.GetHashCode();
            }
            // A null Token gives a constant hash, matching Equals, which treats all null-token
            // messages as equal.
            return 1;
        }

        /// <summary>
        /// Make sure GetHashCode and Equals are consistent with each other
        /// </summary>
        /// <param name="obj">Object we are comparing to (must be an mailMessage)</param>
        /// <returns>Whether or not this is equal to obj</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj == this)
            {
                return true;
            }
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            // Comparison requires the exact runtime type, so a HoldQueueItem never equals a
            // MailMessage that has the same Token.
            var mm = (MailMessage)obj;
            return Token == mm.Token;
        }
    }
}
