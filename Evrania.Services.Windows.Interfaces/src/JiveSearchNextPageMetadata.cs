/*
 * Holds a search's paging state as a serializable data contract: start index, page size, and the
 * next and previous page URLs. The search parameters and the search result both carry this same
 * type.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class JiveSearchNextPageMetadata
    {
        [DataMember]
        public int StartIndex { get; set; }

        [DataMember]
        public string NextPageUrl { get; set; }

        [DataMember]
        public string PreviousPageUrl { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        public JiveSearchNextPageMetadata()
        {
        }

        /// <summary>
        /// Sets all four members at once and stores the values exactly as given, with no range or
        /// null checks.
        /// </summary>
        public JiveSearchNextPageMetadata(string nextPageUrl, string previousPageUrl, int pageSize, int startIndex)
        {
            NextPageUrl = nextPageUrl;
            PreviousPageUrl = previousPageUrl;
            PageSize = pageSize;
            StartIndex = startIndex;
        }
    }
}
