/*
 * Carries the full detail of one message as returned by the API: identity, status, dates, senders
 * and recipients, body flags and preview, attachments, headers, multilingual data and the
 * secure-message sub-records. Values are only bound to JSON keys. Dates remain strings, and nested
 * objects are the other raw types, filled in by the same deserialization.
 */
using System.Runtime.Serialization;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class MessageDetailRaw
    {
        /// <summary>
        /// The wire key "id" is read into Token, while MessageRaw binds the same key to Id.
        /// </summary>
        [DataMember(Name = "id")]
        public string Token { get; set; }

        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DataMember(Name = "subject")]
        public string Subject { get; set; }

        [DataMember(Name = "dateReceived")]
        public string DateReceivedString { get; set; }

        [DataMember(Name = "dateHeader")]
        public string HeaderDate { get; set; }

        /// <summary>
        /// Header sender from "headerFromAddress"; the envelope sender is a separate key and
        /// property below.
        /// </summary>
        [DataMember(Name = "headerFromAddress")]
        public RcptRaw From { get; set; }

        [DataMember(Name = "envelopeFromAddress")]
        public RcptRaw FromEnvelope { get; set; }

        [DataMember(Name = "replyTo")]
        public RcptRaw ReplyTo { get; set; }

        [DataMember(Name = "dateProcessed")]
        public string DateProcessedString { get; set; }

        [DataMember(Name = "hasTextBody")]
        public bool HasTextBody { get; set; }

        [DataMember(Name = "hasHtmlBody")]
        public bool HasHtmlBody { get; set; }

        [DataMember(Name = "isCCM")]
        public bool IsCcm { get; set; }

        [DataMember(Name = "isPassthrough")]
        public bool IsPassthrough { get; set; }

        /// <summary>
        /// An int here but a long in MessageRaw, so a size above int.MaxValue fits there but not
        /// here.
        /// </summary>
        [DataMember(Name = "size")]
        public int Size { get; set; }

        /// <summary>
        /// When the To or Cc key is absent, these arrays stay null, not empty.
        /// </summary>
        [DataMember(Name = "to")]
        public RcptRaw[] To { get; set; }

        [DataMember(Name = "cc")]
        public RcptRaw[] Cc { get; set; }

        [DataMember(Name = "smash")]
        public string LegacySmash { get; set; }

        [DataMember(Name = "messageBodyPreview")]
        public string BodyPreview { get; set; }

        [DataMember(Name = "mimeMessageId")]
        public string InternetMessageId { get; set; }

        /// <summary>
        /// Bound to "multilingualMsgs"; IsMultilingual below is its own key and is not derived from
        /// this dictionary.
        /// </summary>
        [DataMember(Name = "multilingualMsgs")]
        public RawJsonDictionary MultilingualTokens { get; set; }

        [DataMember(Name = "attachments")]
        public MailAttachmentRaw[] Attachments { get; set; }

        [DataMember(Name = "isMultilingual")]
        public bool IsMultilingual { get; set; }

        [DataMember(Name = "headers")]
        public KeyValuesPairRaw[] Headers { get; set; }

        /// <summary>
        /// Each secure-message member binds one key; recipient statuses and user policy tags arrive
        /// as arrays, the rest as single objects.
        /// </summary>
        [DataMember(Name = "allowedActions")]
        public SecureMessageAllowedActionsRaw SecureMessageAllowedActionsRaw { get; set; }

        [DataMember(Name = "messageSettings")]
        public SecureMessageSettingsRaw SecureMessageSettingsRaw { get; set; }

        [DataMember(Name = "recipientsStatus")]
        public SecureMessageRecipientsStatusRaw[] SecureMessageRecipientsStatusRaw { get; set; }

        [DataMember(Name = "userPolicyTags")]
        public SecureMessageUserPolicyTagsRaw[] SecureMessageUserPolicyTagsRaw { get; set; }

        [DataMember(Name = "userStatus")]
        public SecureMessageUserStatusRaw SecureMessageUserStatusRaw { get; set; }
    }
}
