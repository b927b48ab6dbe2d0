/*
 * A reset result that adds nothing of its own: it only passes an optional response token to the
 * base, with null for the other two arguments.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class SendNotificationResetPasswordResultData : BaseResetCloudPasswordResultData
    {
        public SendNotificationResetPasswordResultData()
            : base(null, null, null)
        {

        }

        public SendNotificationResetPasswordResultData(string responseToken)
            : base(responseToken, null, null)
        {

        }
    }
}
