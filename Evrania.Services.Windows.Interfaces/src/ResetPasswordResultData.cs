/*
 * A reset-password result whose Success comes from Status and is not passed to the base class. It
 * is true only when Status is exactly "SUCCESS", so null or "success" gives false.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public sealed class ResetPasswordResultData : BaseResetCloudPasswordResultData
    {
        public ResetPasswordResultData()
            : base(null, null, null)
        {

        }

        public ResetPasswordResultData(string status)
            : base(null, null, null)
        {
            Status = status;
        }

        [DataMember]
        public string Status { get; set; }

        public override bool Success { get { return Status == "SUCCESS"; } }
    }
}
