/*
 * Holds the reset step's "status" string together with the response token kept by the base type.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public sealed class ResetPasswordResultDataRaw: BaseResetCloudPasswordResultDataRaw
    {
        /// <summary>
        /// The parameterless form passes a null response token to the base type.
        /// </summary>
        public ResetPasswordResultDataRaw(): base(null) { }
        public ResetPasswordResultDataRaw(string responseToken) : base(responseToken) { }

        [DataMember(Name = "status")]
        public string Status { get; set; }
    }
}
