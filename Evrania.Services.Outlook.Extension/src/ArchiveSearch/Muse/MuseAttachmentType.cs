using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Contains search attachment types.
    /// </summary>
    [DataContract]
    public enum MuseAttachmentType
    {
        /// <summary>
        /// Instructs to search messages with documents.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "documents")]
        Documents,

        /// <summary>
        /// Instructs to search messages with spreadsheets.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "spreadsheets")]
        Spreadsheets,

        /// <summary>
        /// Instructs to search messages with presentations.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "presentations")]
        Presentations,

        /// <summary>
        /// Instructs to search messages with text documents.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "text")]
        Text,

        /// <summary>
        /// Instructs to search messages with images.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "images")]
        Images,

        /// <summary>
        /// Instructs to search messages with media files.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "media")]
        Media,

        /// <summary>
        /// Instructs to search messages with archives.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "zips")]
        Zips,

        /// <summary>
        /// Instructs to search messages with extended types.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "optional")]
        Optional,

        /// <summary>
        /// Instructs to search messages with any attachment.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "any")]
        Any,

        /// <summary>
        /// Instructs to search messages with no attachments.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "none")]
        None,

        SearchAll = Any,

        SpecifiedFile = Optional,

        DocumentsButSpecifiedFile = Documents,

        // The names Smart Compose (011) uses for the same kinds.
        Document = Documents,

        Spreadsheet = Spreadsheets,

        Presentation = Presentations,

        TextFile = Text,

        Image = Images,

        Multimedia = Media,

        Compressed = Zips,

        All = Any,

        AnyFile = Any,

        NotSet = None,
    }
}
