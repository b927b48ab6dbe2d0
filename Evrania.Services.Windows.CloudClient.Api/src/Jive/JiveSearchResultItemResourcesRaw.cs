/*
 * Wraps the html entry of an item's resources object.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    [DataContract]
    public class JiveSearchResultItemResourcesRaw
    {
        [DataMember(Name="html")]
        public JiveSearchResultItemResourcesHtmlRaw Html { get; set; }
    }
}
