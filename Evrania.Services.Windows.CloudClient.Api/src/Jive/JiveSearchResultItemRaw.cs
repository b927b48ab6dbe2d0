/*
 * Holds one search result item as deserialized, with nested objects left raw. GetContent also
 * builds one by hand from its separate out parameters so that both paths share the converter.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Jive
{
    [DataContract]
    public class JiveSearchResultItemRaw
    {
        [DataMember(Name="subject")]
        public string Subject { get; set; }

        [DataMember(Name="published")]
        public string Published { get; set; }

        [DataMember(Name="updated")]
        public string Updated { get; set; }

        [DataMember(Name="parent")]
        public string Parent { get; set; }

        /// <summary>
        /// Search fills this from the highlightBody member, while GetContent puts the content text
        /// here.
        /// </summary>
        [DataMember(Name="highlightBody")]
        public string HighlightBody { get; set; }

        [DataMember(Name="author")]
        public JiveSearchResultItemAuthorRaw Author { get; set; }

        [DataMember(Name="parentPlace")]
        public JiveSearchResultItemParentPlaceRaw ParentPlace { get; set; }

        [DataMember(Name="resources")]
        public JiveSearchResultItemResourcesRaw Resources { get; set; }
    }
}
