/*
 * Wraps one page of bounce items with the metadata for fetching the next page.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class BouncedItemsResult
    {
        [DataMember]
        public NextPageMetadata NextPageMetadata { get; set; }

        /// <summary>
        /// The private setter means Items is set only by the constructor or by the data contract
        /// serializer when reading.
        /// </summary>
        [DataMember]
        public BounceListItem[] Items { get; private set; }

        public BouncedItemsResult(BounceListItem[] items, NextPageMetadata nextPageMetadata)
        {
            this.Items = items;
            this.NextPageMetadata = nextPageMetadata;
        }
    }
}
