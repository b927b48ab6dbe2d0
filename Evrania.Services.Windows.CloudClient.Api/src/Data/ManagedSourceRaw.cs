/*
 * Describes one managed sender source from the API: from and to values, an id, a type string, and
 * a trusted flag bound to IsTrusted.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ManagedSourceRaw
    {
        [DataMember(Name = "from")]
        public string From { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "to")]
        public string To { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; }

        [DataMember(Name = "trusted")]
        public bool IsTrusted { get; set; }
    }
}
