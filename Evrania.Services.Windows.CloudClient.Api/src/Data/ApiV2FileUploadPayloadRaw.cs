/*
 * Builds the request body that describes a file to upload by its SHA-256 hash and size. The
 * details are wrapped in a one-element "data" array and serialized at construction.
 */
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ApiV2FileUploadPayloadRaw : ApiV2PayloadSerializer
    {
        [DataMember(Name = "data")]
        public ApiV2FileUploadDetailsRaw[] Payload;

        public ApiV2FileUploadPayloadRaw(string sha256, long fileSize)
        {
            // A blank hash or a size of zero or less (for example fileSize 0) leaves Payload null
            // and skips serialization.
            if (string.IsNullOrWhiteSpace(sha256) || fileSize <= 0)
            {
                return;
            }

            Payload = new[] { new ApiV2FileUploadDetailsRaw(sha256, fileSize) };

            Serialize(this, true);
        }
    }

    [DataContract]
    public class ApiV2FileUploadDetailsRaw
    {
        [DataMember(Name = "sha256", EmitDefaultValue = true)]
        public string Sha256;

        [DataMember(Name = "fileSize", EmitDefaultValue = true)]
        public long FileSize;

        public ApiV2FileUploadDetailsRaw(string sha256, long fileSize)
        {
            Sha256 = sha256;
            FileSize = fileSize;
        }
    }
}
