/*
 * Data contracts for the V2 binding JSON reply. BindingResponseRawV2 is the envelope, holding data
 * and fail arrays plus meta. BindingResponseRaw carries one binding's keys and delivery details.
 * Every field is a string, including duration, bindingType and extendOnValidate, so consumers must
 * parse them.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
    using System.Runtime.Serialization;

    [DataContract()]
    internal class BindingResponseRawV2
    {
        /// <summary>
        /// If a key is absent from the JSON, the matching property is left null, so callers must
        /// check for null before enumerating.
        /// </summary>
        [DataMember(Name = "data")]
        public BindingResponseRaw[] DataRaw { get; set; }

        [DataMember(Name = "fail")]
        public BindingResponseFailRaw[] FailRaw { get; set; }

        [DataMember(Name = "meta")]
        public BindingResponseMetaRaw MetaRaw { get; set; }
    }

    [DataContract()]
    internal class BindingResponseRaw
    {
        [DataMember(Name = "accessKey")]
        public string AccessKey { get; set; }

        [DataMember(Name = "secretKey")]
        public string SecretKey { get; set; }

        [DataMember(Name = "verificationCodeDeliveryMethod")]
        public string VerificationCodeDeliveryMethod { get; set; }

        [DataMember(Name = "verificationCodeDeliveryAddress")]
        public string VerificationCodeDeliveryAddress { get; set; }

        [DataMember(Name = "duration")]
        public string Duration { get; set; }

        [DataMember(Name = "bindingType")]
        public string BindingType { get; set; }

        [DataMember(Name = "extendOnValidate")]
        public string ExtendOnValidate { get; set; }

        [DataMember(Name = "registrationUrl")]
        public string RegistrationUrl { get; set; }

        [DataMember(Name = "otpToken")]
        public string OtpToken { get; set; }
    }
}
