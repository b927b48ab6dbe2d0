using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite type for a container for a <see cref="QueryConditional">conditional</see> search query element.
    /// </summary>
    [DataContract]
    public class QueryConditionalContainer
    {
        /// <summary>
        /// Gets or sets the <see cref="QueryConditional">query conditional</see>.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "conditional")]
        public QueryConditional Conditional { get; set; }

        /// <summary>
        /// Gets or sets the C-I-C ASS meta.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "cicass-meta")]
        public string CicAssMeta { get; set; }
    }
}
