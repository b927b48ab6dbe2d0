namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    /// <summary>
    /// Contains search period types.
    /// </summary>
    public enum SearchPeriod
    {
        /// <summary>
        /// Instructs to search messages for all time.
        /// </summary>
        AllTime,

        /// <summary>
        /// Instructs to search messages for last days.
        /// </summary>
        LastDays,

        /// <summary>
        /// Instructs to search messages for last months.
        /// </summary>
        LastMonths,

        /// <summary>
        /// Instructs to search messages before specified date.
        /// </summary>
        Before,

        /// <summary>
        /// Instructs to search messages after specified date.
        /// </summary>
        After,

        /// <summary>
        /// Instructs to search messages between specified dates.
        /// </summary>
        Between,
    }
}
