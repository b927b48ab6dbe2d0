using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// Serialized as "asc" or "desc" through the XmlEnum names.
    /// </summary>
    [DataContract]
    public enum SortDirection
    {
        [EnumMember, XmlEnum(Name = "asc")]
        Asc,
        [EnumMember, XmlEnum(Name = "desc")]
        Desc,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Ascending = Asc,
        Descending = Desc
    }
}
