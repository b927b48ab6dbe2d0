using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite type for a search query context.
    /// </summary>
    [DataContract]
    public class QueryContext
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this context should be retained.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "retained")]
        public RetainType Retained { get; set; }

        /// <summary>
        /// Gets or sets the structure.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "structure")]
        public SearchStructure Structure { get; set; }

        /// <summary>
        /// Gets or sets the create date.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "created")]
        public string Created { get; set; }
    }
}
