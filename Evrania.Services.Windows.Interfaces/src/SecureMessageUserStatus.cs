/*
 * A user's status on a secure message, with the same members as the per-recipient status type.
 * SecureMessageDetail.MarkAsRecalled sets IsExpired and IsRecalled to true on it. Otherwise values
 * come from the setters or from the constructor, which assigns all six.
 */
using System.Runtime.Serialization;


namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SecureMessageUserStatus
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public bool IsExpired { get; set; }

        [DataMember]
        public bool IsReadNotificationSent { get; set; }

        [DataMember]
        public bool IsRecalled { get; set; }

        [DataMember]
        public bool IsUnread { get; set; }

        public SecureMessageUserStatus() { }

        public SecureMessageUserStatus(string displayName, string emailAddress, bool isExpired, bool isReadNotificationSent, bool isRecalled, bool isUnread)
        {
            DisplayName = displayName;
            EmailAddress = emailAddress;
            IsExpired = isExpired;
            IsReadNotificationSent = isReadNotificationSent;
            IsRecalled = isRecalled;
            IsUnread = isUnread;
        }
    }
}
