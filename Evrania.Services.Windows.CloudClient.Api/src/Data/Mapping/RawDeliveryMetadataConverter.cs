/*
 * Converts a raw delivery record for a message into DeliveryMetadata. Most fields are copied
 * directly, while addresses and timestamps are translated.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using Interfaces.Data;

    public class RawDeliveryMetadataConverter : RawClassConverter<DeliveryMetadataRaw, DeliveryMetadata>
    {
        /// <summary>
        /// The raw record is read without a null check, so callers must pass a non-null record.
        /// </summary>
        public override DeliveryMetadata Convert(DeliveryMetadataRaw msgRaw)
        {
            // A missing From or FromEnvelope becomes an empty MailAddress rather than null. Expire
            // and the transmission times use the nullable parser, so a blank Expire gives null
            // rather than DateTime.MinValue.
            var metadata = new DeliveryMetadata
            {
                Encryption = msgRaw.Encryption,
                From = msgRaw.From != null ? msgRaw.From.ToAddress() : new MailAddress(),
                FromEnvelope= msgRaw.FromEnvelope != null ? msgRaw.FromEnvelope.ToAddress():new MailAddress(),
                Acknowledgement = msgRaw.Acknowledgement,
                Recipients = RcptRaw.ToAddress(msgRaw.Recipients),
                RemoteIp = msgRaw.RemoteIp,
                Subject = msgRaw.Subject,
                DeliveryEvent = msgRaw.DeliveryEvent,
                Expire = GetTimeFromApiDateTimeNullable(msgRaw.Expire),
                ProcessingServer = msgRaw.ProcessingServer,
                RemoteGreeting = msgRaw.RemoteGreeting,
                RemoteHost = msgRaw.RemoteHost,
                Route = msgRaw.Route,
                TransmissionDuration = msgRaw.TransmissionDuration,
                TransmissionEnd = GetTimeFromApiDateTimeNullable(msgRaw.TransmissionEnd),
                TransmissionSize = msgRaw.TransmissionSize,
                TransmissionStart = GetTimeFromApiDateTimeNullable(msgRaw.TransmissionStart)
            };
            return metadata;
        }        
    }
}
