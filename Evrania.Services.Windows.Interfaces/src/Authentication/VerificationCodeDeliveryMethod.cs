using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// Unknown has no EnumMember attribute, so a DataContract serializer cannot send it; Email
    /// therefore starts at 0.
    /// </summary>
    [DataContract]
    public enum VerificationCodeDeliveryMethod
    {
        Unknown = -1,
        [EnumMember] Email,
        [EnumMember] Sms,
        [EnumMember] Prompt,
        [EnumMember] Auto,
        // Names the callers in the other parts use.
        [EnumMember] Unavailable
    }
}
