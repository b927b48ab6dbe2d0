using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// Wire values are the lowercase XmlEnum names; changing them breaks stored XML.
    /// </summary>
    [DataContract]
    public enum RetainType
    {
        [EnumMember, XmlEnum(Name = "recent")]
        Recent,
        [EnumMember, XmlEnum(Name = "saved")]
        Saved,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        RecentSearch = Recent,
        History = Recent,
        SavedSearch = Saved,
        Save = Saved
    }
}
