/*
 * Adds nothing to the base type and only passes the response token on, with null coming from the
 * parameterless form.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class SendNotificationResetPasswordResultDataRaw : BaseResetCloudPasswordResultDataRaw
    {
        public SendNotificationResetPasswordResultDataRaw() : base(null)
        {

        }

        public SendNotificationResetPasswordResultDataRaw(string responseToken) : base(responseToken)
        {
        }
    }
}
