/*
 * Holds a secure message's sender-side settings, where both the expiry date and the extension
 * length arrive as strings that SecureMessageDetailRaw parses.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SecureMessageSettingsRaw
    {
        [DataMember(Name = "canDownload")]
        public bool CanDownload { get; set; }

        [DataMember(Name = "canForward")]
        public bool CanForward { get; set; }

        [DataMember(Name = "canPrint")]
        public bool CanPrint { get; set; }

        [DataMember(Name = "canReply")]
        public bool CanReply { get; set; }

        [DataMember(Name = "canReplyAll")]
        public bool CanReplyAll { get; set; }

        /// <summary>
        /// Parsed as a UTC date, and text that does not parse becomes DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "expiryDate")]
        public string ExpiryDate { get; set; }

        /// <summary>
        /// A number sent as text, which SecureMessageDetailRaw turns into 0 when it does not parse
        /// as an int.
        /// </summary>
        [DataMember(Name = "extendByDays")]
        public string ExtendByDays { get; set; }

        [DataMember(Name = "notifyOnRead")]
        public bool NotifyOnRead { get; set; }
    }
}
