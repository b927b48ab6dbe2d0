/*
 * Describes one large file to the service by type, size, token, checksum and name, all set through
 * the single constructor.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class LargeFileItemRaw
    {
        /// <summary>
        /// The wire key is spelled "mimeytype", and the other side must use that exact key.
        /// </summary>
        [DataMember(Name = "mimeytype")]
        public string MimeType { get; set; }

        [DataMember(Name = "fileSize")]
        public long FileSize { get; set; }

        [DataMember(Name = "fileToken")]
        public string FileToken { get;set; }

        /// <summary>
        /// The JSON key is "fileCheckSum", while the property name marks it as a SHA-256 value.
        /// </summary>
        [DataMember(Name = "fileCheckSum")]
        public string FileSha256 { get;set; }

        [DataMember(Name = "fileName")]
        public string FileName { get;set; }

        public LargeFileItemRaw(string mimeType, long fileSize, string fileToken, string fileSha256, string fileName )
        {
            MimeType = mimeType;
            FileSize = fileSize;
            FileToken = fileToken;
            FileSha256 = fileSha256;
            FileName = fileName;
        }
    }
}
