/*
 * Builds the request body for user discovery. The email address sits in a one-element "data" array
 * and is serialized at construction, and WebUserDiscoveryApi posts the resulting JSON.
 */
using System.Runtime.Serialization;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    class ApiV2DiscoveryPayloadRaw : ApiV2PayloadSerializer
    {
        [DataMember(Name = "data")]
        public Data[] Payload;

        public ApiV2DiscoveryPayloadRaw(string emailAddress)
        {
            Payload = new[] { new Data(emailAddress) };

            // Called after Payload is set so the serialized text contains the address.
            Serialize(this);
        }

        [DataContract]
        public class Data
        {
            [DataMember(Name = "emailAddress")]
            public string EmailAddress;

            public Data(string emailAddress)
            {
                EmailAddress = emailAddress;
            }
        }
    }
}
