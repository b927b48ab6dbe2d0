/*
 * Describes one message attachment as a serializable contract with lowercase wire names such as
 * "filename" and "content-type". Two properties classify it as S/MIME by looking for the pkcs7
 * marker texts in its content type.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class MailAttachment
    {
        public const string SMimeP7SSignatureType = "pkcs7-signature";
        public const string SMimeP7MMimeType = "pkcs7-mime";

        /// <summary>
        /// Database ID of message
        /// </summary>
        [DataMember(Name = "dbid")]
        public long Id { get; set; }

        /// <summary>
        /// MTOKEN of message
        /// </summary>
        [DataMember(Name = "token")]
        public string Token { get; set; }

        [DataMember]
        public Guid MapiId { get; set; }

        [DataMember(Name = "filename")]
        public string Name { get; set; }

        [DataMember(Name = "content-type")]
        public string ContentType { get; set; }

        [DataMember(Name = "content-id")]
        public string ContentId { get; set; }

        [DataMember(Name = "sha256")]
        public string Sha256 { get; set; }

        [DataMember(Name = "size")]
        public long Size { get; set; }

        public MailAttachment()
        {
            // required for serialization
        }

        public bool IsMimeEncrypted => ValidateContentType(MailAttachment.SMimeP7MMimeType);

        public bool IsMimeSignature => ValidateContentType(MailAttachment.SMimeP7SSignatureType);

        public MailAttachment(string mtoken, string name, string contentType, string contentId, string sha256, long size)
        {
            Token = mtoken;
            Name = name;
            ContentType = contentType;
            ContentId = contentId;
            Sha256 = sha256;
            Size = size;
        }

        public override string ToString()
        {
            // ?? binds more loosely than +, so the whole fallback is used only when Name is null.
            // For example, Size 1024 gives "<untitled> (1024b)".
            return Name ?? "<untitled> (" + Size + "b)";
        }

        private bool ValidateContentType(string contentText)
        {
            // This is a case-insensitive substring test, so "application/x-pkcs7-signature" counts
            // as a signature. A blank or null ContentType counts as neither encrypted nor a
            // signature.
            return !String.IsNullOrWhiteSpace(ContentType) && ContentType.ToLowerInvariant().Contains(contentText);
        }
    }
}
