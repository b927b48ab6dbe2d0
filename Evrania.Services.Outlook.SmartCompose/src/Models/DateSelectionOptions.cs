using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.SmartCompose.Models
{
    /// <summary>
    /// A period the attach-from-cloud picker offers.
    /// </summary>
    public class DateSelectionOptions
    {
        public QueryTimePeriodType QueryTimePeriodType { get; set; }
    }
}
