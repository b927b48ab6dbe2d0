/*
 * Settings of one secure message: allowed actions, expiry date, days to extend by, and whether to
 * notify on read. SecureMessageDetail writes ExpiryDate when an expiry is marked and when the
 * message is recalled. All other members change only through their setters or the full
 * constructor, which assigns every field.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SecureMessageSettings
    {
        [DataMember]
        public bool CanDownload { get; set; }

        [DataMember]
        public bool CanForward { get; set; }

        [DataMember]
        public bool CanPrint { get; set; }

        [DataMember]
        public bool CanReply { get; set; }

        [DataMember]
        public bool CanReplyAll { get; set; }

        [DataMember]
        public DateTime ExpiryDate { get; set; }

        [DataMember]
        public int ExtendByDays { get; set; }

        [DataMember]
        public bool NotifyOnRead { get; set; }

        public SecureMessageSettings() { }

        public SecureMessageSettings(bool canDownload, bool canForward, bool canPrint, bool canReply, bool canReplyAll, DateTime expiryDate, int extendByDays, bool notifyOnRead)
        {
            CanDownload = canDownload;
            CanForward = canForward;
            CanPrint = canPrint;
            CanReply = canReply;
            CanReplyAll = canReplyAll;
            ExpiryDate = expiryDate;
            ExtendByDays = extendByDays;
            NotifyOnRead = notifyOnRead;
        }
    }
}
