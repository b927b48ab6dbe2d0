using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    /// <summary>
    /// First reset step. The base receives only the response token, and its other two values are
    /// null.
    /// </summary>
    [DataContract]
    public class RequestResetCloudPasswordResultData : BaseResetCloudPasswordResultData
    {
        public RequestResetCloudPasswordResultData()
            : base(null, null, null)
        {

        }

        /// <summary>
        /// The captcha arrives as a base64-encoded PNG for the user to read and answer.
        /// </summary>
        public RequestResetCloudPasswordResultData(string responseToken, string captchaImageBase64)
            : base(responseToken, null, null)
        {
            CaptchaBase64 = captchaImageBase64;
        }

        /// <summary>
        /// For the per region request codes, a captcha string is required which is encoded as a base64-encoded PNG image.
        /// </summary>
        [DataMember]
        public string CaptchaBase64 { get; set; }
    }
}
