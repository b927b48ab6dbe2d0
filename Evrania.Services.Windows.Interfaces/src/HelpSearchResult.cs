/*
 * One page of help search results: the items, the paging metadata for moving between pages and a
 * base help URL.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class HelpSearchResult
    {
        [DataMember]
        public HelpSearchNextPageMetadata NextPageMetadata { get; set; }

        [DataMember]
        public HelpSearchResultItem[] Items { get; set; }

        [DataMember]
        public string BaseHelpUrl { get; set; }

        public HelpSearchResult()
        {
            
        }

        /// <summary>
        /// Stores the array and metadata references as given, without copying, so later changes
        /// made through the caller's references show up here.
        /// </summary>
        public HelpSearchResult(HelpSearchResultItem[] helpSearchResultItems, HelpSearchNextPageMetadata helpSearchNextPageMetadata, string baseHelpUrl)
        {
            this.NextPageMetadata = helpSearchNextPageMetadata;
            this.Items = helpSearchResultItems;
            this.BaseHelpUrl = baseHelpUrl;
        }
    }
}
