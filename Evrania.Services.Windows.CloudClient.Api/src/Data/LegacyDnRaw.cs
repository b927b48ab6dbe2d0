/*
 * Wraps a single legacy DN string under the "legacydn" key.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class LegacyDnRaw
    {
        [DataMember(Name = "legacydn")]
        public string LegacyDn { get; set; }
    }
}
