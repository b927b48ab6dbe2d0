/*
 * Returns one page of search hits as a data contract, pairing the item array with its paging
 * state. An Error member can carry an exception back with the reply.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class JiveSearchResult
    {
        [DataMember]
        public JiveSearchNextPageMetadata NextPageMetadata { get; set; }

        [DataMember]
        public JiveSearchResultItem[] Items { get; set; }

        [DataMember]
        public Exception Error { get; set; }

        public JiveSearchResult()
        {
        }

        /// <summary>
        /// Leaves Error null.
        /// </summary>
        public JiveSearchResult(JiveSearchResultItem[] jiveSearchResultItems, JiveSearchNextPageMetadata jiveSearchNextPageMetadata)
        {
            NextPageMetadata = jiveSearchNextPageMetadata;
            Items = jiveSearchResultItems;
        }
    }
}
