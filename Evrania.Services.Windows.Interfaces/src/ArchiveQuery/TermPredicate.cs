/*
 * Lists the comparison a search term applies, with the lowercase wire name of each. Date and
 * numeric comparisons are separate members but reuse the same XML names. The lowercase aliases at
 * the end map onto existing values and add none.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    [DataContract]
    public enum TermPredicate
    {
        [EnumMember, XmlEnum(Name = "contains-exact")]
        ContainsExact,
        [EnumMember, XmlEnum(Name = "contains-any")]
        ContainsAny,
        [EnumMember, XmlEnum(Name = "contains-all")]
        ContainsAll,
        /// <summary>
        /// IsBefore and IsLessThan share the XML name "less-than" but hold different integers (3
        /// and 6), as do IsAfter and IsMoreThan (4 and 7).
        /// </summary>
        [EnumMember, XmlEnum(Name = "less-than")]
        IsBefore,
        [EnumMember, XmlEnum(Name = "greater-than")]
        IsAfter,
        [EnumMember, XmlEnum(Name = "between")]
        IsBetween,
        [EnumMember, XmlEnum(Name = "less-than")]
        IsLessThan,
        [EnumMember, XmlEnum(Name = "greater-than")]
        IsMoreThan,
        [EnumMember, XmlEnum(Name = "is-exact")]
        IsEqualTo,
        [EnumMember, XmlEnum(Name = "is")]
        Is,
        [EnumMember, XmlEnum(Name = "is-not")]
        IsNot,
        [EnumMember, XmlEnum(Name = "starts-with")]
        StartsWith,    
        // Names the callers in the other parts use; "A = B" names the existing value B.
        And = ContainsAll,
        Or = ContainsAny,
        Equal = ContainsExact,
        /// <summary>
        /// Case matters here: Contains maps to StartsWith while the lowercase contains maps to
        /// ContainsAny, and notEmpty maps to ContainsExact.
        /// </summary>
        Contains = StartsWith,
        contains = ContainsAny,
        startsWith = StartsWith,
        notEmpty = ContainsExact
    }
}
