/*
 * Describes one search hit as a data contract: subject, publish and update values kept as strings,
 * parent, highlighted body and link. Nested author and parent-place records are serialized along
 * with it.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class JiveSearchResultItem
    {
        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Published { get; set; }

        [DataMember]
        public string Updated { get; set; }

        [DataMember]
        public string Parent { get; set; }

        [DataMember]
        public string HighlightBody { get; set; }

        [DataMember]
        public string HtmlRef { get; set; }

        [DataMember]
        public JiveSearchResultItemAuthor Author { get; set; }

        [DataMember]
        public JiveSearchResultItemParentPlace ParentPlace { get; set; }
    }
}
