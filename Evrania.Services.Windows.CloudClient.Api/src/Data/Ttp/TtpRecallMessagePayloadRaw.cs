/*
 * Defines the JSON request for recalling a message and the reply shapes for recall and scanned-URL
 * results. The request type serializes itself on construction through ApiV2PayloadSerializer, so
 * its JsonPayload is ready as soon as it exists.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Ttp
{
    using Mapping;
    using System.Runtime.Serialization;

    #region Request

    [DataContract]
    public class TtpRecallMessagePayloadRaw : ApiV2PayloadSerializer
    {
        public TtpRecallMessagePayloadRaw(Interfaces.Data.MailXSmash mailXSmash, string messageId)
        {
            // Payload must be set before Serialize runs, because serialization reads the field at
            // that moment. The single item is wrapped in a one-element array written under the
            // data member name.
            Payload = new[] {new MailXSmashRaw(mailXSmash, messageId)};
            Serialize(this);
        }

	    [DataMember(Name = Api.DataContract.DataContractParameters.ParameterData)] 
        public MailXSmashRaw[] Payload;
    }

    #endregion

    #region Responses

    [DataContract]
    public class TtpRecallMessageResponseRaw
    {
        /// <summary>
        /// The reply's id member is read into SecureRequestId.
        /// </summary>
        [DataMember(Name = Api.DataContract.DataContractParameters.ParameterId)]
        public string SecureRequestId { get; set; }

        [DataMember(Name = Api.DataContract.DataContractParameters.ParameterSuccess)]
        public bool Success { get; set; }
    }

    [DataContract]
    public class TtpScannedUrlRaw
    {
        [DataMember(Name = Api.DataContract.DataContractParameters.ParameterUrl)]
        public string Url { get; set; }

        [DataMember(Name = Api.DataContract.DataContractParameters.ParameterSafeUrl)]
        public bool SafeUrl { get; set; }    
    }
    

    #endregion
}
