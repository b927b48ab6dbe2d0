using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Outlook.Extension.Gateway
{
    /// <summary>
    /// Contains Closed Circuit Messaging policies.
    /// </summary>
    public enum ClosedCircuitMessagingPolicy
    {
        /// <summary>
        /// Closed Circuit Messaging is not enabled.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "none")]
        None,

        /// <summary>
        /// Instructs to block all recipients of a message when one of the recipients is Closed Circuit Message (CCM) enabled.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "all-recipients")]
        AllRecipients,

        /// <summary>
        /// Only block external recipients of a message when one of the recipients is CCM enabled.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "external-recipients")]
        ExternalRecipients,
    }
}
