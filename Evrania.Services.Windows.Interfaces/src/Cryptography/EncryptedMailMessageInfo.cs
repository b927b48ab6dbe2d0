using System;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.Exceptions;

namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    /// <summary>
    /// Class that contains encrypted message data.
    /// </summary>
    [DataContract]
    public class EncryptedMailMessageInfo : IEncryptedMailMessageInfo
    {
        /// <summary>
        /// Gets a value indicating whether the event is decrypted.
        /// </summary>
        [DataMember]
        public bool IsDecrypted { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the event is decoded.
        /// </summary>
        [DataMember]
        public bool IsDecoded { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the event has attachments.
        /// </summary>
        [DataMember]
        public bool HasAttachments { get; private set; }

        /// <summary>
        /// Gets the content type.
        /// </summary>
        [DataMember]
        public string ContentType { get; private set; }

        /// <summary>
        /// Gets the plain text body of the message.
        /// </summary>
        [DataMember]
        public string PlainBody { get; private set; }

        /// <summary>
        /// Gets the HTML body of the message.
        /// </summary>
        [DataMember]
        public string HtmlBody { get; private set; }

        /// <summary>
        /// Gets the subject of the message.
        /// </summary>
        [DataMember]
        public string Subject { get; private set; }

        /// <summary>
        /// Gets the attachments from the message.
        /// </summary>
        [DataMember]
        public MailAttachment[] Attachments { get; private set; }

        /// <summary>
        /// Construct an instance
        /// </summary>
        public EncryptedMailMessageInfo()
        {
        }

        /// <summary>
        /// Construct an instance
        /// </summary>
        /// <param name="isDecrypted">Whether this message has been decrypted</param>
        /// <param name="isDecoded">Whether this message is encoded</param>
        /// <param name="hasAttachments">Whether this message has attachments</param>
        /// <param name="contentType">The content type of this message</param>
        /// <param name="subject">The subject of this message</param>
        /// <param name="plainTextBody">The plaintext body of the message</param>
        /// <param name="htmlBody">The HTML body of the message</param>
        /// <param name="attachments">The attachments on the message</param>
        public EncryptedMailMessageInfo(bool isDecrypted, bool isDecoded, bool hasAttachments, string contentType, string subject, string plainTextBody, string htmlBody, MailAttachment[] attachments)

        {
            // Values are taken as given. HasAttachments is not checked against Attachments, and
            // Attachments may be null or empty. The setters are private, so after construction
            // only DataContractSerializer, which does not run constructors, fills these in.
            IsDecrypted = isDecrypted;
            IsDecoded = isDecoded;
            HasAttachments = hasAttachments;
            // Subject comes before the two bodies in the argument list, unlike the property order.
            // All four are strings, so a swapped argument still compiles.
            ContentType = contentType;
            Subject = subject;
            PlainBody = plainTextBody;
            HtmlBody = htmlBody;
            // The array reference is stored, not copied, so later changes by the caller show
            // through.
            Attachments = attachments;
        }
    }

    /// <summary>
    /// Exception that involves an encrypted mail message.
    /// </summary>
    [Serializable]
    public class EncryptedMailMessageException : Exception
    {
        /// <summary>
        /// Gets the error id.
        /// </summary>
        [DataMember]
        public EncryptionErrorId ErrorId { get; private set; }

        public EncryptedMailMessageException(Exception innerException, string message, EncryptionErrorId errorId)
            : base(message, innerException)
        {
            // The error id is fixed at construction and is the only extra member on the contract.
            // The message and inner exception go to the Exception base.
            ErrorId = errorId;
        }

        protected EncryptedMailMessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ErrorId = (EncryptionErrorId)info.GetValue("ErrorId", typeof(EncryptionErrorId));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorId", ErrorId, typeof(EncryptionErrorId));
        }
    }
}
