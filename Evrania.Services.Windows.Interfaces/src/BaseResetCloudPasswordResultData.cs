/*
 * Abstract base for reset-cloud-password results, carrying a response token and an error code and
 * message. Success is derived from the token alone, not from the error fields.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public abstract class BaseResetCloudPasswordResultData
    {
        protected BaseResetCloudPasswordResultData(string responseToken, string errorCode, string errorMessage)
        {
            ResponseToken = responseToken;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        [DataMember]
        public string ResponseToken { get; internal set; }

        /// <summary>
        /// Not a data member, so it is recomputed from ResponseToken rather than serialized. Any
        /// non-blank token counts, e.g. "abc" gives true and " " gives false, whatever ErrorCode
        /// holds.
        /// </summary>
        public virtual bool Success
        {
            get { return !string.IsNullOrWhiteSpace(ResponseToken); }
        }

        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
