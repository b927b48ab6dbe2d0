/*
 * Holds the paging links of a search response; Search reads startIndex from the next link.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    [DataContract]
    public class JiveSearchLinksRaw
    {
        [DataMember(Name="next")]
        public string Next { get; set; }

        [DataMember(Name="previous")]
        public string Previous { get; set; }
    }
}
