/*
 * Carries the filters for an attachment document search: name and content text, attachment type,
 * and a period with optional from and to bounds. It also maps a query period type onto the search
 * period by enum name.
 */
using System;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.SmartCompose
{
    public struct DocumentSearchParameters
    {
        public string Name { get; set; }

        public string Content { get; set; }

        public string ExtendedAttachmentType { get; set; }

        public MuseAttachmentType AttachmentType { get; set; }

        public SmartComposeSearchQueryPeriod DocumentSearchPeriodPeriod { get; set; }

        public DateTime FromPeriod { get; set; }

        public DateTime ToPeriod { get; set; }

        public DocumentSearchParameters(string name, string documentContent, MuseAttachmentType attachmentType,
            string extendedAttachmentType, SmartComposeSearchQueryPeriod documentSearchPeriod, DateTime fromPeriod = default(DateTime), DateTime toPeriod = default(DateTime))
        {
            // Zeroes every field first, because C# versions before 11 require a struct to be fully
            // assigned before its auto-property setters can be called.
            this = new DocumentSearchParameters();
            // Blank or whitespace-only text becomes null, so "  " counts as no name; content is
            // handled the same way on the next line.
            this.Name = string.IsNullOrWhiteSpace(name) ? null : name;
            this.Content = string.IsNullOrWhiteSpace(documentContent) ? null : documentContent;
            this.AttachmentType = attachmentType;
            this.ExtendedAttachmentType = extendedAttachmentType;
            this.DocumentSearchPeriodPeriod = documentSearchPeriod;
            this.FromPeriod = fromPeriod;
            this.ToPeriod = toPeriod;
        }

        public static SmartComposeSearchQueryPeriod FromQueryTimePeriodType(QueryTimePeriodType period)
        {
            // Matches by member name, ignoring case; a name with no counterpart in
            // SmartComposeSearchQueryPeriod falls back to LastMonth.
            var isParsedCorrectly = Enum.TryParse(period.ToString(), ignoreCase: true, out SmartComposeSearchQueryPeriod searchPeriod);

            return isParsedCorrectly ? searchPeriod : SmartComposeSearchQueryPeriod.LastMonth;
        }
    }
}
