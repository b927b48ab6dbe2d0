/*
 * Data contract for a secure message policy: permission flags, expiry and extension periods, and
 * an API token. FromLegacy converts a legacy policy into this shape. IExtensibleDataObject lets
 * the data contract serializer keep members it does not recognize, so they survive a
 * read-and-write round trip.
 */
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.Legacy;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SecureMessagePolicy : IExtensibleDataObject
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ApiToken { get; set; }

        [DataMember]
        public string Description {get;set;}

        [DataMember]
        public int AutoPopulateGroup { get; set; }

        [DataMember]
        public bool CanExtend { get; set; }

        [DataMember]
        public bool Reply { get; set; }

        [DataMember]
        public bool ReplyAll { get; set; }

        [DataMember]
        public bool Forward { get; set; }

        [DataMember]
        public bool Print { get; set; }

        [DataMember]
        public bool Download { get; set; }

        [DataMember]
        public bool NotifyOnRead { get; set; }

        [DataMember]
        public int ExpiryInDays { get; set; }

        [DataMember]
        public int PermittedExtensionInDays { get; set; }

        [DataMember]
        public int Type { get; set; }

        public virtual ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Returns null for null input. Only the id, description, six flags and expiry are copied;
        /// ApiToken, AutoPopulateGroup, CanExtend, PermittedExtensionInDays and Type keep their
        /// defaults.
        /// </summary>
        public static SecureMessagePolicy FromLegacy(SecureMessagePolicyLegacy legacyPolicy)
        {
            if (legacyPolicy == null) { return null; }

            var expiryInDays = 0;
            // A missing legacy expiry becomes 0 days.
            if(legacyPolicy.ExpiryInDays.HasValue)
            {
                expiryInDays = (int)legacyPolicy.ExpiryInDays;
            }

            return new SecureMessagePolicy
            {
                Id = legacyPolicy.ItemId.ToString(),
                Description = legacyPolicy.Description,
                Download = legacyPolicy.IsActivatedOnDownloadAttachments,
                Forward = legacyPolicy.IsActivatedOnForward,
                NotifyOnRead = legacyPolicy.ShouldNotifyOnRead,
                Print = legacyPolicy.IsActivatedOnPrintAttachments,
                Reply = legacyPolicy.IsActivatedOnReply,
                ReplyAll = legacyPolicy.IsActivatedOnReplyAll,
                ExpiryInDays = expiryInDays
            };
        }
    }
}
