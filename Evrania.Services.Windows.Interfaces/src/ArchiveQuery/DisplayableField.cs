/*
 * Names the message fields an archive query can return for display. XmlSerializer writes each
 * member under its lowercase XmlEnum name, while the data contract writes the member name as it
 * stands.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract]
    public enum DisplayableField
    {
        [EnumMember]
        [XmlEnum(Name = "subject")]
        Subject,

        /// <summary>
        /// The members with the Evrania prefix go out under the short XML names messageid, mtoken
        /// and smash.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "messageid")]
        EvraniaMessageId,

        [EnumMember]
        [XmlEnum(Name = "mtoken")]
        EvraniaToken,

        [EnumMember]
        [XmlEnum(Name = "smash")]
        EvraniaSmash,

        [EnumMember]
        [XmlEnum(Name = "status")]
        Status,

        [EnumMember]
        [XmlEnum(Name = "receiveddate")]
        ReceivedDate,

        [EnumMember]
        [XmlEnum(Name = "displayfrom")]
        DisplayFrom,

        [EnumMember]
        [XmlEnum(Name = "displayto")]
        DisplayTo,

        /// <summary>
        /// HasAttachments goes out under the XML name attachmentcount, so the XML value names a
        /// count although the member reads like a flag.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "attachmentcount")]
        HasAttachments,

        [EnumMember]
        [XmlEnum(Name = "size")]
        Size,

        [EnumMember]
        [XmlEnum(Name = "routing")]
        Routing,

        [EnumMember]
        [XmlEnum(Name = "eventtype")]
        EventType,

        [EnumMember]
        [XmlEnum(Name = "isccm")]
        IsCcm,

        [EnumMember]
        [XmlEnum(Name = "internetmessageid")]
        InternetMessageId
    }
}
