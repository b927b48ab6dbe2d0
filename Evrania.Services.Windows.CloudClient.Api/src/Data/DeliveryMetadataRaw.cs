/*
 * Carries the delivery record of one message as read from the cloud API: senders, recipients,
 * transport details and timing. Each property is bound to the JSON key named in its DataMember
 * attribute. Nothing here converts or checks values, and times stay as the strings received.
 */
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class DeliveryMetadataRaw
    {
        [DataMember(Name = "encryption")]
        public bool Encryption { get; set; }

        [DataMember(Name = "fromEnvelope")]
        public RcptRaw FromEnvelope { get; set; }

        /// <summary>
        /// Bound to the header sender key, while FromEnvelope above holds the envelope sender; the
        /// two are kept apart and can differ.
        /// </summary>
        [DataMember(Name = "fromHeader")]
        public RcptRaw From { get; set; }

        [DataMember(Name = "receiptAcknowledgement")]
        public string Acknowledgement { get; set; }

        [DataMember(Name = "recipients")]
        public RcptRaw[] Recipients { get; set; }

        [DataMember(Name = "remoteIp")]
        public string RemoteIp { get; set; }

        [DataMember(Name = "subject")]
        public string Subject { get; set; }

        [DataMember(Name = "route")]
        public string Route { get; set; }

        [DataMember(Name = "deliveryEvent")]
        public string DeliveryEvent { get; set; }

        [DataMember(Name = "expire")]
        public string Expire { get; set; }

        [DataMember(Name = "processingServer")]
        public string ProcessingServer { get; set; }

        /// <summary>
        /// Nullable, so an absent size stays null instead of reading as zero; TransmissionDuration
        /// below works the same way.
        /// </summary>
        [DataMember(Name = "transmissionSize")]
        public long? TransmissionSize { get; set; }

        [DataMember(Name = "remoteHost")]
        public string RemoteHost { get; set; }

        [DataMember(Name = "remoteGreeting")]
        public string RemoteGreeting { get; set; }

        /// <summary>
        /// Start and end are kept as raw strings, while the duration arrives as its own number and
        /// is not computed from them here.
        /// </summary>
        [DataMember(Name = "transmissionStart")]
        public string TransmissionStart { get; set; }

        [DataMember(Name = "transmissionEnd")]
        public string TransmissionEnd { get; set; }

        [DataMember(Name = "transmissionDuration")]
        public long? TransmissionDuration { get; set; }
    }
}
