/*
 * Holds the captcha image returned with the response token when a cloud password reset is
 * requested.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class RequestResetCloudPasswordResultDataRaw: BaseResetCloudPasswordResultDataRaw
    {
        /// <summary>
        /// The parameterless form passes a null token to the base type.
        /// </summary>
        public RequestResetCloudPasswordResultDataRaw(): base(null) { }
        public RequestResetCloudPasswordResultDataRaw(string responseToken, string captchaImageBase64) : base(responseToken)
        {
            // The image stays base64 text and is not decoded here.
            CaptchaBase64 = captchaImageBase64;
        }

        [DataMember(Name = "captcha")]
        public string CaptchaBase64 { get; set; }
    }
}
