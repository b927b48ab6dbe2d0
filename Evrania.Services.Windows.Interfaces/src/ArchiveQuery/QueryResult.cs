using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// A query result containing messages from a search.
    /// </summary>
    [DataContract]
    public class QueryResult
    {
        /// <summary>
        /// Meta data about the next page of results.
        /// </summary>
        [DataMember]
        public NextPageMetadata NextPageMetadata { get; set; }

        /// <summary>
        /// Total count of results.
        /// </summary>
        [DataMember]
        public long TotalCount { get; set; }

        /// <summary>
        /// The time in milliseconds for the query to run on the data source.
        /// </summary>
        [DataMember]
        public long QueryDuration { get; set; }

        /// <summary>
        /// Results from the search.
        /// </summary>
        [DataMember]
        public ResultMessage[] Results { get; set; }
    }
}
