/*
 * Result of a cloud password reset step. It passes the response token to the base class and
 * carries the password rules for the new password. The base receives null for its other two
 * arguments.
 */
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SendConfirmationResetCloudPasswordResultData : BaseResetCloudPasswordResultData
    {
        public SendConfirmationResetCloudPasswordResultData()
            : base(null, null, null)
        {

        }

        public SendConfirmationResetCloudPasswordResultData(string responseToken, PasswordRules passwordRules)
            : base(responseToken, null, null)
        {
            PasswordRules = passwordRules;
        }

        [DataMember]
        public PasswordRules PasswordRules { get; set; }
    }
}
