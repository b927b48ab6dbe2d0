/*
 * Carries one search request's options as a data contract: page size, highlighting, scoring,
 * sorting, fields, facets, and text, place, type and depth filters. It can also hold paging state
 * of the same type a search result returns.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class JiveSearchParameters
    {
        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public bool Highlight { get; set; }

        [DataMember]
        public bool ReturnScore { get; set; }

        [DataMember]
        public bool SocialSearch { get; set; }

        [DataMember]
        public string SortField { get; set; }

        [DataMember]
        public bool IncludeCategoryFacets { get; set; }

        [DataMember]
        public string Fields { get; set; }

        [DataMember]
        public string Origin { get; set; }

        [DataMember]
        public string FilterText { get; set; }

        [DataMember]
        public string FilterPlace { get; set; }

        [DataMember]
        public string FilterType { get; set; }

        [DataMember]
        public string FilterDepth { get; set; }

        [DataMember]
        public JiveSearchNextPageMetadata NextPageMetadata { get; set; }

        /// <summary>
        /// Turns highlighting on. DataContractSerializer does not run constructors when
        /// deserializing, so this default applies only to instances created in code.
        /// </summary>
        public JiveSearchParameters()
        {
            Highlight = true;
            IncludeCategoryFacets = false;
        }
    }
}
