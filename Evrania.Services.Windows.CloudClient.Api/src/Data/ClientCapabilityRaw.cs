/*
 * Data contract for one capability entry from the service: a name paired with an enabled flag.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ClientCapabilityRaw
    {
        [DataMember(Name = "name")]
        public string Name { get;set; }

        [DataMember(Name = "enabled")]
        public bool Enabled { get;set; }
    }    
}
