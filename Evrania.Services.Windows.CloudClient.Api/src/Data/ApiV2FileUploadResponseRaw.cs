/*
 * Reads the service's reply to a file upload request, keeping only its id.
 */
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ApiV2FileUploadResponseRaw : ApiV2ResponseDeserializer
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        public ApiV2FileUploadResponseRaw()
        {
        }

        public ApiV2FileUploadResponseRaw(string response)
        {
            if (response == null)
            {
                return;
            }

            // The base deserializer builds a separate instance from the JSON, and its Id is copied
            // over because a constructor cannot replace itself. A null input or a null result
            // leaves Id null.
            var responseObject = Deserialize<ApiV2FileUploadResponseRaw>(response);

            if (responseObject == null)
            {
                return;
            }

            Id = responseObject.Id;
        }
    }
}
