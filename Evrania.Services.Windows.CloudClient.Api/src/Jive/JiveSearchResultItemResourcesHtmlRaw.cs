/*
 * Holds the ref link of a resource's html entry.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    [DataContract]
    public class JiveSearchResultItemResourcesHtmlRaw
    {
        [DataMember(Name="ref")]
        public string HtmlRef { get; set; }
    }
}
