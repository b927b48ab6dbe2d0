/*
 * Serializable record of one bounced message. It combines identifiers (archive id, email id,
 * token), envelope fields (from, to, subject, size, remote IP and name) and queue, route and type
 * values held as raw longs. All members are plain auto-properties with public setters and there is
 * only the default constructor, so the serializer fills them directly.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class BounceListItem
    {
        [DataMember]
        public string ArchiveId { get; set; }

        [DataMember]
        public bool HasAttachments { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public long EmailId { get; set; }

        [DataMember]
        public string From { get; set; }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public string Info { get; set; }

        [DataMember]
        public string QueueDescription { get; set; }

        /// <summary>
        /// QueueType is kept as a plain number, and QueueDescription is a separate string; nothing
        /// here keeps the two consistent.
        /// </summary>
        [DataMember]
        public long QueueType { get; set; }

        [DataMember]
        public string RemoteIp { get; set; }

        [DataMember]
        public string RemoteName { get; set; }

        [DataMember]
        public long Route { get; set; }

        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public DateTime Time { get; set; }

        [DataMember]
        public string To { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public long Type { get; set; }
    }
}
