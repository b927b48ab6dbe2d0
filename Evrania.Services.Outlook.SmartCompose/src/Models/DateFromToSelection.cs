using System;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.SmartCompose.Models
{
    /// <summary>
    /// The from-to period of the attach-from-cloud picker, with its two dates.
    /// </summary>
    public class DateFromToSelection : DateSelectionOptions
    {
        public DateFromToSelection(DateTime from, DateTime to)
        {
            QueryTimePeriodType = QueryTimePeriodType.FromTo;
            From = from;
            To = to;
        }

        public DateTime From { get; set; }

        public DateTime To { get; set; }
    }
}
