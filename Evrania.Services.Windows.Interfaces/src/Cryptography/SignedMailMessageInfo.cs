using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    /// <summary>
    /// Class that contains signed message data.
    /// </summary>
    [DataContract]
    public class SignedMailMessageInfo : ISignedMailMessageInfo
    {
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
        /// Gets the mail signature info from the message.
        /// </summary>
        [DataMember]
        public MailSignatureInfo MailSignatureInfo { get; private set; }

        /// <summary>
        /// Gets the attachments from the message.
        /// </summary>
        [DataMember]
        public MailAttachment[] Attachments { get; private set; }

        /// <summary>
        /// Construct an instance
        /// </summary>
        public SignedMailMessageInfo()
        {
            // This constructor gives a non-null MailSignatureInfo, empty and with default dates.
            // DataContractSerializer does not run it, so a received message missing that member
            // has null here.
            MailSignatureInfo = new MailSignatureInfo();
        }

        /// <summary>
        /// Construct an instance
        /// </summary>
        /// <param name="mailSignatureInfo">Signature Info</param>
        public SignedMailMessageInfo(MailSignatureInfo mailSignatureInfo)
        {
            // Null is accepted here. All other members keep their defaults: false flags, null
            // strings and null Attachments.
            MailSignatureInfo = mailSignatureInfo;
        }

        /// <summary>
        /// Construct an instance
        /// </summary>
        /// <param name="mailSignatureInfo">Signature Info</param>
        /// <param name="isDecoded">Whether this message is encoded</param>
        /// <param name="hasAttachments">Whether this message has attachments</param>
        /// <param name="contentType">The content type of this message</param>
        /// <param name="subject">The subject of this message</param>
        /// <param name="plainTextBody">The plaintext body of the message</param>
        /// <param name="htmlBody">The HTML body of the message</param>
        /// <param name="attachments">The attachments on the message</param>
        public SignedMailMessageInfo(MailSignatureInfo mailSignatureInfo, bool isDecoded, bool hasAttachments, string contentType, string subject, string plainTextBody, string htmlBody, MailAttachment[] attachments)

        {
            // Argument order matches EncryptedMailMessageInfo, with the signature info first and
            // subject before the two bodies. HasAttachments is not checked against attachments.
            MailSignatureInfo = mailSignatureInfo;
            IsDecoded = isDecoded;
            HasAttachments = hasAttachments;
            ContentType = contentType;
            Subject = subject;
            PlainBody = plainTextBody;
            HtmlBody = htmlBody;
            // The array is stored by reference, not copied.
            Attachments = attachments;
        }
    }
}
