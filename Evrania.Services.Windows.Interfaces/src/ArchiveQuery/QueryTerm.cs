using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite type for a <see cref="QueryableField">query term</see>.
    /// </summary>
    [DataContract]
    public class QueryTerm
    {
        /// <summary>
        /// Gets or sets the boolean (and/or) clause.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "clause")]
        public TermClause Clause { get; set; }

        /// <summary>
        /// Gets or sets the field to use.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "source")]
        public QueryableField Field { get; set; }

        /// <summary>
        /// Gets or sets whether to negate the term.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "predicate")]
        public TermPredicate Predicate { get; set; }

        /// <summary>
        /// Gets or sets whether this term is free text.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "type")]
        public TermType Type { get; set; }

        /// <summary>
        /// Gets or sets the value term.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "value")]
        public string Value { get; set; }
    }
}
