/*
 * Holds one named profile link, with the HTTP method and URL kept as raw strings.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class UserProfileLinksRaw
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "method")]
        public string Method { get; set; }

        [DataMember(Name = "url")]
        public string Url { get; set; }
    }
}
