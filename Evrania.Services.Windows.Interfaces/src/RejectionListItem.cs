/*
 * Data contract for one rejection list entry: creation time, From and To, the remote IP, name and
 * EHLO greeting, a numeric Type with its description, and extra info. It holds no logic.
 */
using System;
using System.Runtime.Serialization;


namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class RejectionListItem
    {
        [DataMember]
        public DateTime CreateTime { get; set; }
        [DataMember]
        public string From { get; set; }
        [DataMember]
        public string Info { get; set; }
        [DataMember]
        public string IP { get; set; }
        [DataMember]
        public long Type { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string RemoteEhlo { get; set; }
        [DataMember]
        public string RemoteName { get; set; }
        [DataMember]
        public string To { get; set; }
    }
}
