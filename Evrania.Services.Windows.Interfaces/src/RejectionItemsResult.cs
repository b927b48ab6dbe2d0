/*
 * Pairs one page of rejection list items with the metadata needed to request the next page;
 * outside this class, Items is set only through the constructor.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class RejectionItemsResult
    {
        [DataMember]
        public NextPageMetadata NextPageMetadata { get; set; }

        [DataMember]
        public RejectionListItem[] Items { get; private set; }

        public RejectionItemsResult(RejectionListItem[] items, NextPageMetadata nextPageMetadata)
        {
            this.Items = items;
            this.NextPageMetadata = nextPageMetadata;
        }
    }
}
