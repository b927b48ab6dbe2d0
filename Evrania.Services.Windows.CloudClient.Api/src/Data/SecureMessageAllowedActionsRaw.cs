/*
 * Holds the actions a secure message allows, with both expiry limits kept as raw strings that
 * SecureMessageDetailRaw parses into UTC dates.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SecureMessageAllowedActionsRaw
    {
        [DataMember(Name = "canDownload")]
        public bool CanDownload { get; set; }

        [DataMember(Name = "canExtend")]
        public bool CanExtend { get; set; }

        [DataMember(Name = "canForward")]
        public bool CanForward { get; set; }

        [DataMember(Name = "canPrint")]
        public bool CanPrint { get; set; }

        [DataMember(Name = "canRecall")]
        public bool CanRecall { get; set; }

        [DataMember(Name = "canReply")]
        public bool CanReply { get; set; }

        [DataMember(Name = "canReplyAll")]
        public bool CanReplyAll { get; set; }

        /// <summary>
        /// Blank text here makes SecureMessageDetailRaw use the current UTC time instead.
        /// </summary>
        [DataMember(Name = "earliestNewExpiryDatePossible")]
        public string EarliestNewExpiryDatePossible { get; set; }

        /// <summary>
        /// Text that does not parse ends up as DateTime.MinValue in SecureMessageDetailRaw.
        /// </summary>
        [DataMember(Name = "maxExpiryDate")]
        public string MaxExpiryDate { get; set; }
    }
}
