/*
 * Holds one rejected-mail entry, with times, addresses and the remote host's details kept as raw
 * strings.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class RejectionListItemRaw
    {
        [DataMember(Name = "createTime")]
        public string CreateTime { get; set; }

        [DataMember(Name = "fromAddress")]
        public string From { get; set; }

        [DataMember(Name = "info")]
        public string Info { get; set; }

        [DataMember(Name = "ipAddress")]
        public string IP { get; set; }

        /// <summary>
        /// The numeric code arrives as a long, and its text form comes separately in the
        /// "rejectionTypeDesc" key.
        /// </summary>
        [DataMember(Name = "rejectionType")]
        public long Type { get; set; }

        [DataMember(Name = "rejectionTypeDesc")]
        public string Description { get; set; }

        /// <summary>
        /// Holds the name the remote host gave in its SMTP EHLO greeting.
        /// </summary>
        [DataMember(Name = "remoteEhlo")]
        public string RemoteEhlo { get; set; }

        [DataMember(Name = "remoteName")]
        public string RemoteName { get; set; }

        [DataMember(Name = "toAddress")]
        public string To { get; set; }
    }
}
