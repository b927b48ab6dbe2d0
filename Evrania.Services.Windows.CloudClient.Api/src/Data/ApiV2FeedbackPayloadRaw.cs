/*
 * Builds the request body for user feedback about a message. The feedback sits in a one-element
 * "data" array under a "feedback" member. The inherited message fields are filled from the
 * feedback's MailXSmash record, and the feedback's own fields come from the UserFeedback itself.
 * Free-text fields are cut to a fixed maximum length, and serialization runs at the end of the
 * outer constructor, after all nested objects are built.
 */
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ApiV2FeedbackPayloadRaw : ApiV2PayloadSerializer
    {
        [DataMember(Name = "data")]
        public FeedbackData[] Payload;

        public ApiV2FeedbackPayloadRaw(UserFeedback userFeedback)
        {
            Payload = new[] {new FeedbackData(userFeedback)};

            Serialize(this);
        }
    }

    [DataContract]
    public class FeedbackData
    {
        [DataMember(Name = "feedback")]
        public FeedbackPayloadData Payload;
        public FeedbackData(UserFeedback userFeedback)
        {
            Payload = new FeedbackPayloadData(userFeedback);
        }
    }

    /// <summary>
    /// The message fields it fills, such as From, Subject and HeaderDate, are inherited from
    /// MailXSmashRaw.
    /// </summary>
    [DataContract]
    public class FeedbackPayloadData : MailXSmashRaw
    {
        const int MaxKeySize = 20;
        const int MaxValueSize = 256;

        [DataMember(Name = "response")]
        public string Response;

        /// <summary>
        /// Type, context and token are left out of the output when null; response, mailbox and date
        /// are always written.
        /// </summary>
        [DataMember(Name = "type", EmitDefaultValue = false)]
        public string Type;

        [DataMember(Name = "context", EmitDefaultValue = false)]
        public string Context;

        [DataMember(Name = "mailbox")]
        public string Mailbox;

        [DataMember(Name = "feedbackDate")]
        public string Date;

        [DataMember(Name = "token", EmitDefaultValue = false)]
        public string Token;

        public FeedbackPayloadData(UserFeedback userFeedback)
        {
            if (userFeedback == null)
            {
                throw new ArgumentNullException("userFeedback");
            }

            var mailXSmash = userFeedback.MailXSmash;

            // Without a MailXSmash record the inherited message fields stay unset, and only the
            // feedback's own fields are filled.
            if (mailXSmash != null)
            {
                var headerDate = mailXSmash.HeaderDate.ToApiDateTimeLookup();
                // A blank display name sends the address alone. Otherwise the sender is written as
                // "N <A>", for display name N and address A.
                var from = string.IsNullOrWhiteSpace(mailXSmash.From?.DisplayName) ?
                    mailXSmash.From?.Address : $"{mailXSmash.From?.DisplayName} <{mailXSmash.From?.Address}>";

                ExchangeThreadId = mailXSmash.ExchangeThreadId;
                From = from;
                HeaderDate = headerDate;
                InternetMessageId = mailXSmash.InternetMessageId;
                LegacySmash = mailXSmash.LegacySmash;
                // Among the message fields, only the subject is length-limited.
                Subject = LimitFieldSize(mailXSmash.Subject);
            }

            Token = userFeedback.Token;
            // Response, type and context are length-limited; mailbox and token are passed as they
            // are.
            Response = LimitFieldSize(userFeedback.Response);
            Type = LimitFieldSize(userFeedback.Type);
            Context = LimitFieldSize(userFeedback.Context);
            Mailbox = userFeedback.Mailbox;
            Date = userFeedback.Date.ToApiDateTime();
        }

        /// <summary>
        /// Returns null, empty or whitespace-only text unchanged, as well as anything up to
        /// MaxValueSize characters. Longer text is cut to its first 256 characters, so a
        /// 300-character response is sent as 256.
        /// </summary>
        private string LimitFieldSize(string value)
        {
            if(string.IsNullOrWhiteSpace(value) || value.Length <= MaxValueSize)
            {
                return value;
            }

            return value.Substring(0, MaxValueSize);
        }
    }
}
