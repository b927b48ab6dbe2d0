/*
 * Time ranges a search can cover, from today to all time, plus Between. XmlEnum gives each member
 * the lowercase name that XML serialization writes and reads, such as last_three_months, and
 * EnumMember includes each member in data contract serialization.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Outlook.SmartCompose
{
    public enum SmartComposeSearchQueryPeriod
    {
        [EnumMember]
        [XmlEnum(Name = "today")]
        Today,
        [EnumMember]
        [XmlEnum(Name = "yesterday")]
        Yesterday,
        [EnumMember]
        [XmlEnum(Name = "last_week")]
        LastWeek,
        [EnumMember]
        [XmlEnum(Name = "last_month")]
        LastMonth,
        [EnumMember]
        [XmlEnum(Name = "last_three_months")]
        LastThreeMonths,
        [EnumMember]
        [XmlEnum(Name = "last_year")]
        LastYear,
        [EnumMember]
        [XmlEnum(Name = "last_5_years")]
        Last5Years,
        [EnumMember]
        [XmlEnum(Name = "all_time")]
        AllTime,
        [EnumMember]
        [XmlEnum(Name = "between")]
        Between
    }
}
