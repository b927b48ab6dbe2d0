/*
 * Classifies the kind of value a search term holds, each with a lowercase wire name. Values run 0
 * to 4 in order, so And is 4.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    [DataContract]
    public enum TermType
    {
        [EnumMember, XmlEnum(Name = "boolean")]
        Boolean,
        [EnumMember, XmlEnum(Name = "date")]
        Date,
        [EnumMember, XmlEnum(Name = "text")]
        Text,
        [EnumMember, XmlEnum(Name = "numeric")]
        Numeric,
        // Names the callers in the other parts use.
        [EnumMember, XmlEnum(Name = "and")]
        And
    }
}
