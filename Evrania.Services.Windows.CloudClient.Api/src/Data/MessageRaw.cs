/*
 * Holds one message summary as listed by the API: id, sender, recipient, subject, received-date
 * string, size, legacy smash, attachment count, status string and read, expired, recalled and CCM
 * flags.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class MessageRaw
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "from")]
        public RcptRaw From { get; set; }

        /// <summary>
        /// Unlike MessageDetailRaw, "to" binds a single RcptRaw here, not an array.
        /// </summary>
        [DataMember(Name = "to")]
        public RcptRaw To { get; set; }

        [DataMember(Name = "subject")]
        public string Subject { get; set; }

        [DataMember(Name = "dateReceived")]
        public string DateReceivedString { get; set; }

        /// <summary>
        /// A long, so sizes beyond the int range of MessageDetailRaw.Size still fit.
        /// </summary>
        [DataMember(Name = "size")]
        public long Size { get; set; }

        [DataMember(Name = "smash")]
        public string LegacySmash { get; set; }

        [DataMember(Name = "attachmentCount")]
        public int AttachmentCount { get; set; }

        [DataMember(Name = "isCCM")]
        public bool IsCcm { get; set; }

        [DataMember(Name = "isExpired")]
        public bool IsExpired { get; set; }

        [DataMember(Name = "isRead")]
        public bool IsRead { get; set; }

        [DataMember(Name = "isRecalled")]
        public bool IsRecalled { get; set; }

        [DataMember(Name = "status")]
        public string Status { get; set; }
    }
}
