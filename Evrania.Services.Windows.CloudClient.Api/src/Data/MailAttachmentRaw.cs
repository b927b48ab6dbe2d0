/*
 * Describes one attachment of a message as the API reports it: id, file name, extension, MIME
 * content type and content id. The SHA-256 value is kept as a string and the size as a long.
 * BodyType is a plain int with no mapping defined here.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class MailAttachmentRaw
    {
        [DataMember(Name = "bodyType")]
        public int BodyType { get; set; }

        [DataMember(Name = "contentId")]
        public string ContentId { get; set; }

        [DataMember(Name = "contentType")]
        public string ContentType { get; set; }

        [DataMember(Name = "extension")]
        public string Extension { get; set; }

        [DataMember(Name = "fileName")]
        public string Filename { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "sha256")]
        public string Sha256 { get; set; }

        [DataMember(Name = "size")]
        public long Size { get; set; }
    }
}
