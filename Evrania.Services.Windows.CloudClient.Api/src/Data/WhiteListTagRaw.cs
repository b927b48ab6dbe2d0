/*
 * Holds a whitelist entry keyed by the string "fromEmailId", and its "type" key maps to Kind.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class WhiteListTagRaw
    {
        [DataMember(Name = "fromEmailId")]
        public string FromEmailId { get; set; }

        [DataMember(Name = "from")]
        public string From { get; set; }

        [DataMember(Name = "type")]
        public string Kind { get; set; }
    }
}
