/*
 * Holds one recipient's delivery state for a secure message, and SecureMessageDetailRaw copies it
 * field by field into a SecureMessageRecipientsStatus.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SecureMessageRecipientsStatusRaw
    {
        [DataMember(Name = "displayName")]
        public string DisplayName { get; set; }

        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        /// <summary>
        /// All four state flags read false when their keys are absent, as false is the default for
        /// bool.
        /// </summary>
        [DataMember(Name = "isExpired")]
        public bool IsExpired { get; set; }

        [DataMember(Name = "isReadNotificationSent")]
        public bool IsReadNotificationSent { get; set; }

        [DataMember(Name = "isRecalled")]
        public bool IsRecalled { get; set; }

        [DataMember(Name = "isUnread")]
        public bool IsUnread { get; set; }
    }
}
