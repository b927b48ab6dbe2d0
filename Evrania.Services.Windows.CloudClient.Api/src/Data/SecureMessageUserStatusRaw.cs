/*
 * Holds the calling user's own state on a secure message, using the same keys as
 * SecureMessageRecipientsStatusRaw but filled from a separate reply part.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SecureMessageUserStatusRaw
    {
        [DataMember(Name = "displayName")]
        public string DisplayName { get; set; }

        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        /// <summary>
        /// The four flags each default to false when their keys are absent.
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
