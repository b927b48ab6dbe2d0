using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Contains query time period types.
    /// </summary>
    [DataContract]
    public enum QueryTimePeriodType
    {
        /// <summary>
        /// Instructs to search for today's matches.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "today")]
        Today,

        /// <summary>
        /// Instructs to search for yesterday's matches.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "yesterday")]
        Yesterday,

        /// <summary>
        /// Instructs to search for last week's matches.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "last_week")]
        LastWeek,

        /// <summary>
        /// Instructs to search fir last month's matches.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "last_month")]
        LastMonth,

        /// <summary>
        /// Instructs to search fir last year's matches.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "last_year")]
        LastYear,

        /// <summary>
        /// Instructs to search fir last five year's matches.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "last_5_years")]
        Last5Years,

        /// <summary>
        /// Instructs to search fir all matches.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "all_time")]
        AllTime,

        /// <summary>
        /// Instructs to search fir matches between dates.
        /// </summary>
        [EnumMember]
        [XmlEnum(Name = "between")]
        Between = 7,

        Any = AllTime,

        CustomRange = Between,

        LastOneYear = LastYear,

        LastTooDays = AllTime,

        // The periods the attach-from-cloud picker (011) offers besides those above.
        ToDate = 8,

        ThisMonth = 9,

        ThisQuarter = 10,

        ThisYear = 11,

        LastQuarter = 12,

        ThisFiscalQuarter = 13,

        FromTo = Between,
    }
}
