using System.Runtime.Serialization;


namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// Represents an online 'Lost messages' search response and any retrieved messages.
    /// </summary>
    [DataContract]
    public class OnlineItemsResult
    {
        /// <summary>
        /// Metadata to use during a subsequent next page (pagination) request.
        /// </summary>
        [DataMember]
        public NextPageMetadata NextPageMetadata { get; set; }
        
        /// <summary>
        /// The total number of messages found that match the criteria.
        /// </summary>
        [DataMember]
        public long TotalCount { get; set; }

        /// <summary>
        /// The matched messages.
        /// </summary>
        [DataMember]
        public MailMessage[] Messages { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineItemsResult"/> class.
        /// </summary>
        public OnlineItemsResult()
        {
            // An empty array rather than null lets callers enumerate without a null check. No
            // metadata means there is no further page. None of this runs on deserialization.
            Messages = new MailMessage[0];
            TotalCount = 0L;
            NextPageMetadata = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineItemsResult"/> class.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="nextPageMetadata">The next page metadata.</param>
        /// <param name="totalCount">The total count.</param>
        public OnlineItemsResult(MailMessage[] messages, NextPageMetadata nextPageMetadata, long totalCount)
        {
            // The arguments are stored as given. A null array is not replaced with an empty one
            // here.
            Messages = messages;
            TotalCount = totalCount;
            NextPageMetadata = nextPageMetadata;
        }
    }
}
