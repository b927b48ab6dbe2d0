/*
 * Holds one message row from a search or log reply, whose wire keys are all lowercase and are
 * matched exactly as written in each DataMember name.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ResultMessageRaw
    {
        [DataMember(Name="subject")]
        public string Subject { get; set; }

        /// <summary>
        /// The "id" key lands in Token.
        /// </summary>
        [DataMember(Name="id")]
        public string Token { get; set; }

        /// <summary>
        /// The "smash" key lands in EvraniaSmash, while PitsItemRaw maps the same key to
        /// LegacySmash.
        /// </summary>
        [DataMember(Name="smash")]
        public string EvraniaSmash { get; set; }

        [DataMember(Name="status")]
        public string Status { get; set; }

        /// <summary>
        /// The date stays as a raw string and is not parsed here.
        /// </summary>
        [DataMember(Name="receiveddate")]
        public string ReceivedDate { get; set; }

        [DataMember(Name="displayfrom")]
        public string DisplayFrom { get; set; }

        [DataMember(Name="displayto")]
        public string DisplayTo { get; set; }

        /// <summary>
        /// The recipients, as the reply gives them in "displayto".
        /// </summary>
        public string RcptTo => DisplayTo;

        /// <summary>
        /// Only a count arrives here, not the attachments themselves.
        /// </summary>
        [DataMember(Name="attachmentcount")]
        public int AttachmentCount { get; set; }

        [DataMember(Name="size")]
        public long Size { get; set; }

        [DataMember(Name="routing")]
        public string Routing { get; set; }

        [DataMember(Name="eventtype")]
        public string EventType { get; set; }

        /// <summary>
        /// The "isccm" key, like the other flags, maps to a bool.
        /// </summary>
        [DataMember(Name="isccm")]
        public bool IsCcm { get; set; }

        [DataMember(Name="isexpired")]
        public bool IsExpired { get; set; }

        [DataMember(Name="internetmessageid")]
        public string InternetMessageId { get; set; }
    }
}
