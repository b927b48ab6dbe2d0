/*
 * Holds the notification option returned with the response token after a password-reset captcha is
 * validated.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class ValidateCaptchaResetCloudPasswordResultDataRaw : BaseResetCloudPasswordResultDataRaw
    {
        public ValidateCaptchaResetCloudPasswordResultDataRaw(): base(null) { }
        public ValidateCaptchaResetCloudPasswordResultDataRaw(string responseToken, string passwordResetOption) : base(responseToken)
        {
            NotificationType = passwordResetOption;
        }

        /// <summary>
        /// The setter is internal, so code outside this assembly can only read the value.
        /// </summary>
        [DataMember(Name = "notificationType")]
        public string NotificationType { get; internal set; }
    }
}
