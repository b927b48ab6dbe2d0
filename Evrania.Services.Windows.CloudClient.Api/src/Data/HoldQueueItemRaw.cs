/*
 * Data contract for one held message in the hold queue, with sender, recipient and reason fields
 * taken straight from the payload.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class HoldQueueItemRaw
    {
        /// <summary>
        /// The JSON key "id" fills Token, which the caller uses to name this item.
        /// </summary>
        [DataMember(Name = "id")]
        public string Token { get;set; }

        [DataMember(Name = "from")]
        public RcptRaw From { get; set; }

        [DataMember(Name = "to")]
        public RcptRaw To { get; set; }

        /// <summary>
        /// The received date stays an unparsed string, so its format depends on the payload.
        /// </summary>
        [DataMember(Name = "dateReceived")]
        public string ReceivedDateString { get;set; }

        [DataMember(Name = "route")]
        public string Route { get;set; }

        [DataMember(Name = "subject")]
        public string Subject { get;set; }

        [DataMember(Name = "reason")]
        public string Reason { get;set; }

        /// <summary>
        /// The JSON key "reasonId" is read as a string code, alongside the readable Reason text.
        /// </summary>
        [DataMember(Name = "reasonId")]
        public string ReasonCode { get;set; }

        [DataMember(Name = "hasAttachments")]
        public bool HasAttachments { get;set; }

        [DataMember(Name = "policyInfo")]
        public string PolicyInfo { get;set; }

        [DataMember(Name = "size")]
        public int Size { get;set; }
    }
}
