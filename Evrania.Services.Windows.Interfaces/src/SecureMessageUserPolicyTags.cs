/*
 * Policy tags for one address on a secure message: whether the message may be extended,
 * downloaded, printed, replied to or replied to all, and whether a read notification is sent. It
 * holds no logic. The parameterless constructor leaves every flag false and the address null,
 * while the other constructor sets all seven members.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SecureMessageUserPolicyTags
    {
        [DataMember]
        public bool CanBeExtended { get; set; }

        [DataMember]
        public bool CanDownload { get; set; }

        [DataMember]
        public bool CanPrint { get; set; }

        [DataMember]
        public bool CanReply { get; set; }

        [DataMember]
        public bool CanReplyAll { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public bool SendReadNotification { get; set; }

        public SecureMessageUserPolicyTags() { }

        public SecureMessageUserPolicyTags(bool canBeExtended, bool canDownload, bool canPrint, bool canReply, bool canReplyAll, string emailAddress, bool sendREadNotification)
        {
            CanBeExtended = canBeExtended;
            CanDownload = canDownload;
            CanPrint = canPrint;
            CanReply = canReply;
            CanReplyAll = canReplyAll;
            EmailAddress = emailAddress;
            SendReadNotification = sendREadNotification;
        }
    }
}
