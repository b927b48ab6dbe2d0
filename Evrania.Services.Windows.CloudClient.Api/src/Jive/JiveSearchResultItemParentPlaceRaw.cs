/*
 * Holds the parentPlace object of a result item; the converter copies all three fields.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    [DataContract]
    public class JiveSearchResultItemParentPlaceRaw
    {
        [DataMember(Name="name")]
        public string Name { get; set; }

        [DataMember(Name="uri")]
        public string Uri { get; set; }

        [DataMember(Name="html")]
        public string Html { get; set; }
    }
}
