/*
 * Per-recipient state of a secure message: display name and address, plus flags for expired,
 * recalled, unread and whether a read notification was sent. The parameterless constructor leaves
 * every value at its default; the other assigns all six. SecureMessageDetail.MarkAsRecalled sets
 * IsRecalled and IsExpired on each instance it holds.
 */
using System.Runtime.Serialization;


namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SecureMessageRecipientsStatus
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

        public SecureMessageRecipientsStatus(){}

        public SecureMessageRecipientsStatus(string displayName, string emailAddress, bool isExpired, bool isReadNotificationSent, bool isRecalled, bool isUnread)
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
