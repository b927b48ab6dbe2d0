/*
 * Serializable record of a message's identifying fields: subject, sender, one recipient address,
 * and several message and thread IDs. Unlike the full message contract, HeaderDate here is a
 * DateTime rather than header text.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class MailXSmash
    {
        [DataMember]
        public string LegacySmash { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public System.DateTime HeaderDate { get; set; }

        [DataMember]
        public MailAddress From { get; set; }

        [DataMember]
        public string RecipientAddress { get; set; }

        [DataMember]
        public string ExchangeThreadId { get; set; }

        [DataMember]
        public string InternetMessageId { get; set; }

        [DataMember]
        public string EvraniaId { get; set; }
    }
}
