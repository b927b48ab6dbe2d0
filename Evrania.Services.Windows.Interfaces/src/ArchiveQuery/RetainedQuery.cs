using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite class for a retained query.
    /// </summary>
    [DataContract]
    public class RetainedQuery
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// The XML of the <see cref="ArchiveQuery">query</see>.
        /// </summary>
        [DataMember]
        public string SearchXml { get; set; }

        /// <summary>
        /// Gets or sets the date when the query was created.
        /// </summary>
        [DataMember]
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        public RetainedQuery()
        {
        }

        /// <summary>
        /// Constructs an instance
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="name">The retained search name</param>
        /// <param name="searchXml">The xml</param>
        /// <param name="created">The date/time created</param>
        public RetainedQuery(string id, string name, string searchXml, DateTime created)
        {
            // Argument order is id, name, searchXml. All three are strings, so swapping name and
            // searchXml still compiles. SearchXml is kept as text and is only parsed when passed
            // to ArchiveQuery.FromString, which rejects null or empty input.
            Id = id;
            Name = name;
            SearchXml = searchXml;
            Created = created;
        }
    }
}
