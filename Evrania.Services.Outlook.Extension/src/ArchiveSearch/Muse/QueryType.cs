using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Contains query types.
    /// </summary>
    [DataContract]
    public enum QueryType
    {
        /// <summary>
        /// Instructs to use quick search query.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "quick")]
        Quick = 0,

        /// <summary>
        /// Instructs to use basic search query.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "basic")]
        Basic = 1,

        /// <summary>
        /// Instructs to use advanced search query.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "advanced")]
        Advanced = 2,

        /// <summary>
        /// The UI's name for a query composed field by field (a basic query).
        /// </summary>
        Standard = Basic,

        /// <summary>
        /// The UI's name for a query of the archive search composer (an advanced query).
        /// </summary>
        Archive = Advanced,
    }
}
