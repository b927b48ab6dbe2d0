using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    /// <summary>
    /// Class that contains signed message information.
    /// </summary>
    [DataContract]
    public class MailSignatureInfo : IMailSignatureInfo
    {
        /// <summary>
        /// The Issuer of the signed message signature.
        /// </summary>
        [DataMember]
        public string Issuer { get; set; }

        /// <summary>
        /// The Signee of the signed message signature.
        /// </summary>
        [DataMember]
        public string Signee { get; set; }

        /// <summary>
        /// The date/time the signed message is valid from.
        /// </summary>
        [DataMember]
        public DateTime ValidFrom { get; set; }

        /// <summary>
        /// The date/time the signed message is valid until.
        /// </summary>
        [DataMember]
        public DateTime ValidUntil { get; set; }

        /// <summary>
        /// The signed message's content.
        /// </summary>
        [DataMember]
        public byte[] Content { get; set; }

        /// <summary>
        /// Whether the signed message content is decoded or not.
        /// </summary>
        [DataMember]
        public bool IsDecoded { get; set; }

        /// <summary>
        /// Construct an instance
        /// </summary>
        public MailSignatureInfo()
        {
        }

        /// <summary>
        /// Construct an instance
        /// </summary>
        /// <param name="issuer">The issuer</param>
        /// <param name="signee">The signee</param>
        /// <param name="validFrom">Valid from date</param>
        /// <param name="validUntil">Valid until date</param>
        /// <param name="content">The content</param>
        /// <param name="isDecoded">Whether the content is decoded or not</param>
        public MailSignatureInfo(string issuer, string signee, DateTime validFrom, DateTime validUntil, byte[] content, bool isDecoded)
        {
            // No checks are made. ValidFrom may be later than ValidUntil, and either string may be
            // null. The parameterless constructor leaves both dates at DateTime.MinValue and
            // Content null.
            Issuer = issuer;
            Signee = signee;
            // DateTime Kind is kept as passed; nothing converts these to UTC or local time.
            ValidFrom = validFrom;
            ValidUntil = validUntil;
            // The byte array reference is kept, not copied. With public setters, any holder can
            // also replace it.
            Content = content;
            IsDecoded = isDecoded;
        }
    }
}
