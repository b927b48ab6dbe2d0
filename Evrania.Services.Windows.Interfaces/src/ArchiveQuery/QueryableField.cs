/*
 * Names the message fields an archive search can target, giving each one a lowercase wire name for
 * both WCF data contracts and XML serialization. Members take numeric values in declaration order
 * from 0, so EvraniaMessageId is 0 and Content is 17. Inserting a member above another shifts
 * every later value. The alias members at the end add no new values.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    [DataContract]
    public enum QueryableField
    {
        [EnumMember, XmlEnum(Name = "messageid")]
        EvraniaMessageId,
        [EnumMember, XmlEnum(Name = "receiveddate")]
        ReceivedDate,
        [EnumMember, XmlEnum(Name = "subject")]
        Subject,
        [EnumMember, XmlEnum(Name = "headerfrom")]
        HeaderFrom,
        [EnumMember, XmlEnum(Name = "envelopefrom")]
        EnvelopeFrom,
        [EnumMember, XmlEnum(Name = "allrecipients")]
        AllRecipients,
        [EnumMember, XmlEnum(Name = "attachmentname")]
        AttachmentName,
        [EnumMember, XmlEnum(Name = "attachmentcontent")]
        AttachmentContent,
        [EnumMember, XmlEnum(Name = "attachmentextension")]
        AttachmentExtension,
        /// <summary>
        /// The wire name is "attachmentcount", not a spelling of HasAttachments, so code matching
        /// serialized text must use that string.
        /// </summary>
        [EnumMember, XmlEnum(Name = "attachmentcount")]
        HasAttachments,
        [EnumMember, XmlEnum(Name = "messagebody")]
        MessageBody,
        [EnumMember, XmlEnum(Name = "headers")]
        Headers,
        [EnumMember, XmlEnum(Name = "tags")]
        Tags,
        [EnumMember, XmlEnum(Name = "expirydate")]
        ExpiryDate,
        [EnumMember, XmlEnum(Name = "smash")]
        EvraniaSmash,
        [EnumMember, XmlEnum(Name = "routing")]
        Routing,
        [EnumMember, XmlEnum(Name = "isccm")]
        IsCcm,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        [EnumMember, XmlEnum(Name = "content")]
        Content,
        /// <summary>
        /// Each alias has the same integer as its target, so at runtime MsgId and EvraniaMessageId
        /// cannot be told apart.
        /// </summary>
        MsgId = EvraniaMessageId,
        AttachmentNames = AttachmentName,
        AttachmentExtensions = AttachmentExtension,
        Attachments = HasAttachments,
        Body = MessageBody
    }
}
