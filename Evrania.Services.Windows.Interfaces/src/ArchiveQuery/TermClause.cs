using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// Serialized as "is" or "is-not"; the same strings also appear in TermPredicate.
    /// </summary>
    [DataContract]
    public enum TermClause
    {
        [EnumMember, XmlEnum(Name = "is")]
        Is,
        [EnumMember, XmlEnum(Name = "is-not")]
        IsNot,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Posit = Is,
        Remove = IsNot
    }
}
