/*
 * Holds a whitelist entry whose "id" key is an int, unlike WhiteListTagRaw, which has no "id" key.
 */
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class WhiteListTag2Raw
    {
        [DataMember(Name = "id")]
        public int Id { get; set; }

        [DataMember(Name = "from")]
        public string From { get; set; }

        [DataMember(Name = "type")]
        public string Kind { get; set; }
    }
}
