/*
 * Paging state for help searches: URLs of the next and previous pages plus the current page number
 * and size. HelpSearchParameters carries it in a request and HelpSearchResult returns it.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class HelpSearchNextPageMetadata
    {
        [DataMember]
        public string NextPageUrl { get; set; }

        [DataMember]
        public string PreviousPageUrl { get; set; }

        [DataMember]
        public int PageNumber { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        public HelpSearchNextPageMetadata()
        {
        }

        public HelpSearchNextPageMetadata(string nextPageUrl, string previousPageUrl, int pageNumber, int pageSize)
        {
            this.NextPageUrl = nextPageUrl;
            this.PreviousPageUrl = previousPageUrl;
            this.PageNumber = pageNumber;
            this.PageSize = pageSize;
        }
    }
}
