using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// WCF composite type for a search result message.
    /// </summary>
    [DataContract]
    public class ResultMessage : MailMessage
    {
        /// <summary>
        /// Gets or sets the smash value for this message.
        /// </summary>
        [DataMember]
        public string EvraniaSmash { get; set; }

        /// <summary>
        /// Gets or sets the display from.
        /// </summary>
        [DataMember]
        public string DisplayFrom { get; set; }

        /// <summary>
        /// Gets or sets the display to.
        /// </summary>
        [DataMember]
        public string DisplayTo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether there are attachments on this message.
        /// </summary>
        [DataMember]
        public bool HasAttachments { get; set; }

        /// <summary>
        /// Gets or sets the routing for this message.
        /// </summary>
        public MailRoute Routing { get; set; }

        /// <summary>
        /// Gets or sets type of the event associated with this message.
        /// </summary>
        [DataMember]
        public string EventType { get; set; }
    }
}
