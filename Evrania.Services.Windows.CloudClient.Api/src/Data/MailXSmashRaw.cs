/*
 * Builds the wire form of a message lookup record from a MailXSmash. It copies the fields across
 * and turns the header date into the API's string form with ToApiDateTimeLookup. The two-argument
 * constructor runs the one-argument one first and then adds a message id, and that id is left out
 * of the output while it is null.
 */
using System;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class MailXSmashRaw
    {
        public MailXSmashRaw()
        {
        }

        /// <summary>
        /// A null input returns early and leaves every property null; a null From becomes a null
        /// sender instead of an exception.
        /// </summary>
        public MailXSmashRaw(MailXSmash mailXSmash)
        {
            if (mailXSmash == null)
            {
                return;
            }

            LegacySmash = mailXSmash.LegacySmash;
            Subject = mailXSmash.Subject;
            HeaderDate = mailXSmash.HeaderDate.ToApiDateTimeLookup();
            From = mailXSmash.From?.Address;
            RecipientAddress = mailXSmash.RecipientAddress;
            ExchangeThreadId = mailXSmash.ExchangeThreadId;
            InternetMessageId = mailXSmash.InternetMessageId;
        }

        /// <summary>
        /// Id is set even when mailXSmash is null, because the chained constructor only returns
        /// from its own body.
        /// </summary>
        public MailXSmashRaw(MailXSmash mailXSmash, string messageId) : this(mailXSmash)
        {
            Id = messageId;
        }

        /// <summary>
        /// EmitDefaultValue = false drops the "id" key from serialized output while Id is null, so
        /// instances built without a message id carry no id field.
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "smash")]
        public string LegacySmash { get; set; }

        [DataMember(Name = "subject")]
        public string Subject { get; set; }

        [DataMember(Name = "date")]
        public string HeaderDate { get; set; }

        [DataMember(Name = "sender")]
        public string From { get; set; }

        [DataMember(Name = "recipientAddress")]
        public string RecipientAddress { get; set; }

        [DataMember(Name = "xChangeThreadId")]
        public string ExchangeThreadId { get; set; }

        [DataMember(Name = "internetMessageId")]
        public string InternetMessageId { get; set; }
    }
}
