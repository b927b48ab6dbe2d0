/*
 * Response shapes for user discovery. Each entry gives an email token and address, a region, and a
 * list of raw authentication method strings. WebUserDiscoveryApi uses the region's api value as
 * the service address and its name as the grid name.
 */
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ApiV2DiscoveryResponseRaw
    {
        [DataMember(Name = "emailToken")]
        public string EmailToken { get; set; }

        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        [DataMember(Name = "region")]
        public ApiV2DiscoveryResponseRegionRaw Region { get; set; }

        /// <summary>
        /// Each string starts with a method name, optionally followed by a space and one parameter;
        /// GetAuthenticationMethods parses them.
        /// </summary>
        [DataMember(Name = "authenticate")]
        public IEnumerable<string> AuthenticationMethods { get; set; }
    }

    [DataContract]
    public class ApiV2DiscoveryResponseRegionRaw
    {
        [DataMember(Name = "adminConsole")]
        public string AdminConsole { get; set; }

        [DataMember(Name = "api")]
        public string Api { get; set; }

        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataMember(Name = "mpp")]
        public string Mpp { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
