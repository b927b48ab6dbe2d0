using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite type for a search query metadata.
    /// </summary>
    [DataContract]
    public class QueryMetadata
    {
        /// <summary>
        /// Gets or sets the query type.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "query-type")]
        public QuerySource Source { get; set; }

        /// <summary>
        /// Gets or sets the list of mailboxes to search.
        /// </summary>
        [DataMember]
        [XmlArray(ElementName = "mailboxes")]
        [XmlArrayItem(ElementName = "mailbox")]
        public Collection<string> Mailboxes { get; set; }

        /// <summary>
        /// Gets or sets the list of smart folders to search.
        /// </summary>
        [DataMember]
        [XmlArray(ElementName = "smartfolders")]
        [XmlArrayItem(ElementName = "smartfolder")]
        public Collection<string> SmartFolders { get; set; }

        /// <summary>
        /// Gets or sets the field to sort the results by.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "sort-on")]
        public SortField SortOn { get; set; }

        /// <summary>
        /// Gets or sets the direction to sort the results by.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "sort-by")]
        public SortDirection SortBy { get; set; }

        /// <summary>
        /// Gets or sets the results page row to return values for.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "page-row")]
        public int PageRow { get; set; }

        /// <summary>
        /// Gets or sets the size of the results pages.
        /// </summary>
        [DataMember]
        [XmlAttribute(AttributeName = "page-size")]
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the fields to return for the search hits.
        /// </summary>
        [DataMember]
        [XmlArray(ElementName = "return-fields")]
        [XmlArrayItem(ElementName = "return-field")]
        public Collection<DisplayableField> ReturnFields { get; set; }
    }
}
