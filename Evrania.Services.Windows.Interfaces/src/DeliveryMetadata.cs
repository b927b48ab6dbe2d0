/*
 * Serializable description of one message delivery: envelope and header senders, recipients,
 * remote endpoint details, route, and transmission timing and size. The nullable members (expiry,
 * transmission start, end, size and duration) can hold null. Encryption always holds true or
 * false.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class DeliveryMetadata
    {
        [DataMember]
        public Boolean Encryption { get; set; }

        [DataMember]
        public MailAddress FromEnvelope { get; set; }

        [DataMember]
        public MailAddress From { get; set; }

        [DataMember]
        public String Acknowledgement { get; set; }

        [DataMember]
        public MailAddress[] Recipients { get; set; }

        [DataMember]
        public String RemoteIp { get; set; }

        [DataMember]
        public String Subject { get; set; }

        [DataMember]
        public String Route { get; set; }

        [DataMember]
        public String DeliveryEvent { get; set; }

        [DataMember]
        public DateTime? Expire { get; set; }

        [DataMember]
        public String ProcessingServer { get; set; }

        [DataMember]
        public long? TransmissionSize { get; set; }

        [DataMember]
        public String RemoteHost { get; set; }

        [DataMember]
        public String RemoteGreeting { get; set; }

        [DataMember]
        public DateTime? TransmissionStart { get; set; }

        [DataMember]
        public DateTime? TransmissionEnd { get; set; }

        /// <summary>
        /// Stored separately from TransmissionStart and TransmissionEnd rather than computed from
        /// them, and no unit is stated here.
        /// </summary>
        [DataMember]
        public long? TransmissionDuration { get; set; }
    }
}
