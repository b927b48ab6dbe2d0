/*
 * Adds secure-message rules to the "policyId" and "description" keys inherited from PolicyRaw:
 * reply, forward, print and download flags, read notification, and expiry limits counted in days.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SecureMessagePolicyRaw : PolicyRaw
    {
        [DataMember(Name = "autoPopulateGroup")]
        public int AutoPopulateGroup { get; set; }

        [DataMember(Name = "canExtend")]
        public bool CanExtend { get; set; }

        [DataMember(Name = "reply")]
        public bool Reply { get; set; }

        [DataMember(Name = "replyAll")]
        public bool ReplyAll { get; set; }

        [DataMember(Name = "forward")]
        public bool Forward { get; set; }

        [DataMember(Name = "print")]
        public bool Print { get; set; }

        [DataMember(Name = "download")]
        public bool Download { get; set; }

        [DataMember(Name = "notifyOnRead")]
        public bool NotifyOnRead { get; set; }

        /// <summary>
        /// A whole number of days taken from the "expiry" key.
        /// </summary>
        [DataMember(Name = "expiry")]
        public int ExpiryInDays { get; set; }

        /// <summary>
        /// Also a count of days, read from the "permittedExtension" key.
        /// </summary>
        [DataMember(Name = "permittedExtension")]
        public int PermittedExtensionInDays { get; set; }

        [DataMember(Name = "type")]
        public int Type { get; set; }

        /// <summary>
        /// The "id" key is mapped separately from the inherited "policyId", so each object carries
        /// two identifiers.
        /// </summary>
        [DataMember(Name = "id")]
        public string ApiToken { get; set; }
    }
}
