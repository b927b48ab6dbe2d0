/*
 * Holds the password rules returned with the response token when a cloud password reset is
 * confirmed.
 */
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SendConfirmationResetCloudPasswordResultDataRaw : BaseResetCloudPasswordResultDataRaw
    {
        public SendConfirmationResetCloudPasswordResultDataRaw() : base(null) { }
        /// <summary>
        /// The token goes to the base type, and the rules are stored here unchanged.
        /// </summary>
        public SendConfirmationResetCloudPasswordResultDataRaw(string responseToken, PasswordRules passwordRules) : base(responseToken)
        {
            PasswordRules = passwordRules;
        }

        /// <summary>
        /// Deserialized as the PasswordRules type itself, so its own data contract has to match the
        /// nested JSON object.
        /// </summary>
        [DataMember(Name = "passwordRules")]
        public PasswordRules PasswordRules { get; set; }
    }
}
