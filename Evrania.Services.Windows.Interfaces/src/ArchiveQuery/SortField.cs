using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.ArchiveQuery
{
    /// <summary>
    /// Sort keys as sent over the wire; changing a Name string breaks existing queries.
    /// </summary>
    [DataContract]
    public enum SortField
    {
        [EnumMember, XmlEnum(Name = "receiveddate")]
        ReceivedDate,
        [EnumMember, XmlEnum(Name = "displayfrom")]
        DisplayFrom,
        [EnumMember, XmlEnum(Name = "displayto")]
        DisplayTo,
        [EnumMember, XmlEnum(Name = "subject")]
        Subject,
        [EnumMember, XmlEnum(Name = "size")]
        Size,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        [EnumMember, XmlEnum(Name = "senddate")]
        SendDate,
        Received = ReceivedDate,
        From = DisplayFrom,
        DateSent = SendDate
    }
}
