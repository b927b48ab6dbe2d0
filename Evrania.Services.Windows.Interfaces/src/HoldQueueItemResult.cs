/*
 * One page of hold-queue items with a total count and next-page metadata, all set once by the
 * constructor.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class HoldQueueItemResult
    {
        /// <summary>
        /// Passed separately from Items, so it can exceed the number of items in this page.
        /// </summary>
        [DataMember]
        public long TotalCount { get; private set; }

        [DataMember]
        public HoldQueueItem[] Items { get; private set; }

        [DataMember]
        public NextPageMetadata NextPageMetadata { get; private set; }

        public HoldQueueItemResult(HoldQueueItem[] items, long totalCount, NextPageMetadata nextPageMetadata)
        {
            this.Items = items;
            this.NextPageMetadata = nextPageMetadata;
            this.TotalCount = totalCount;
        }
    }
}
