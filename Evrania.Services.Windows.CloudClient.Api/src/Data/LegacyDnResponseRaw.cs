/*
 * Pairs a legacy DN with an address, bound to the "legacydn" and "address" keys.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class LegacyDnResponseRaw
    {
        [DataMember(Name = "legacydn")]
        public string LegacyDn { get; set; }

        [DataMember(Name = "address")]
        public string Address { get; set; }
    }
}
