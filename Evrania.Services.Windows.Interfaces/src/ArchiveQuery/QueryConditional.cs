using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite type for a <see cref="ConditionalOperator">conditional</see> search query element.
    /// </summary>
    [DataContract]
    public class QueryConditional
    {
        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "operator")]
        public ConditionalOperator Operator { get; set; }

        /// <summary>
        /// Gets or sets the list of <see cref="QueryTerm">query terms</see>.
        /// </summary>
        [DataMember]
        [XmlArray(ElementName = "terms")]
        [XmlArrayItem(ElementName = "term")]
        public Collection<QueryTerm> Terms { get; set; }

        /// <summary>
        /// Gets or sets the list of <see cref="QueryConditional">conditionals</see>.
        /// </summary>
        [DataMember]
        [XmlArray(ElementName = "conditionals")]
        [XmlArrayItem(ElementName = "conditional")]
        public Collection<QueryConditional> Conditionals { get; set; }

        /// <summary>
        /// Gets or sets the C-I-C ASS meta.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "cicass-meta")]
        public string CicAssMeta { get; set; }
    }
}
