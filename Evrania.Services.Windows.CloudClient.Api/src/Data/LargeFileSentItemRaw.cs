/*
 * Describes one large-file transfer the user has sent, as listed by the API: status, password and
 * notification choices, sender, subject, recipients, sizes and counts. The wire key "status" is
 * read into StatusTag, and dates stay as strings.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class LargeFileSentItemRaw
    {
        [DataMember(Name = "status")]
        public string StatusTag { get; set; }

        [DataMember(Name = "sendPassword")]
        public bool ShouldSendPassword { get; set; }

        [DataMember(Name = "passwordType")]
        public string PasswordType { get; set; }

        [DataMember(Name = "downloadNotification")]
        public bool DownloadNotification { get; set; }

        [DataMember(Name = "sendReceipt")]
        public bool SendReceipt { get; set; }

        [DataMember(Name = "sender")]
        public string Sender { get; set; }

        [DataMember(Name = "subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Kept as the raw string, as is CreatedDate; this type does no date parsing.
        /// </summary>
        [DataMember(Name = "expiryDate")]
        public string ExpiryDate { get; set; }

        /// <summary>
        /// Counts and the total size are non-nullable longs, so an absent key deserializes to 0
        /// rather than null.
        /// </summary>
        [DataMember(Name = "recipientCount")]
        public long RecipientCount { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "accessCount")]
        public long AccessCount { get; set; }

        [DataMember(Name = "totalFileSize")]
        public long TotalFileSize { get; set; }

        [DataMember(Name = "createdDate")]
        public string CreatedDate { get; set; }

        /// <summary>
        /// Recipient addresses come as plain strings, unlike the RcptRaw objects used by the
        /// message types.
        /// </summary>
        [DataMember(Name = "toRecipients")]
        public string[] ToRecipients { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; }
    }
}
