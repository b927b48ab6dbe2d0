/*
 * Holds the per-address permission flags of a secure message policy tag, which
 * SecureMessageDetailRaw copies into a SecureMessageUserPolicyTags.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SecureMessageUserPolicyTagsRaw
    {
        [DataMember(Name = "canBeExtended")]
        public bool CanBeExtended { get; set; }

        [DataMember(Name = "canDownload")]
        public bool CanDownload { get; set; }

        [DataMember(Name = "canPrint")]
        public bool CanPrint { get; set; }

        [DataMember(Name = "canReply")]
        public bool CanReply { get; set; }

        [DataMember(Name = "canReplyAll")]
        public bool CanReplyAll { get; set; }

        /// <summary>
        /// Ties this set of flags to one recipient address, as the wire key holds a single address
        /// per entry.
        /// </summary>
        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Taken from the "sendReadNotification" key, while SecureMessageSettingsRaw uses
        /// "notifyOnRead" for the same idea.
        /// </summary>
        [DataMember(Name = "sendReadNotification")]
        public bool SendReadNotification { get; set; }
    }
}
