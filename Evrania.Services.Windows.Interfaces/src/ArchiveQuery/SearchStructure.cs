using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// XmlEnum names, including the hyphenated ones, are the serialized forms; keep them stable.
    /// </summary>
    [DataContract]
    public enum SearchStructure
    {
        [EnumMember, XmlEnum(Name = "quick")]
        Quick,
        [EnumMember, XmlEnum(Name = "basic")]
        Basic,
        [EnumMember, XmlEnum(Name = "standard")]
        Standard,
        [EnumMember, XmlEnum(Name = "advanced")]
        Advanced,
        [EnumMember, XmlEnum(Name = "from-sender")]
        FromSender,
        [EnumMember, XmlEnum(Name = "from-subject")]
        FromSubject,
        [EnumMember, XmlEnum(Name = "unknown")]
        Unknown,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        BasicSearch = Basic,
        StandardSearch = Standard
    }
}
