/*
 * Wraps one identifier serialized as an object under the key "id".
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class IdTagRaw
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        public IdTagRaw() { }

        public IdTagRaw(string id)
        {
            Id = id;
        }
    }
}
