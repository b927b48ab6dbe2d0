using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.SmartCompose.Extensions;
using Evrania.Services.Outlook.SmartCompose.Models;
using Evrania.Services.Outlook.SmartCompose.Settings;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// Keeps, of the attachments of the messages found, those of the kind searched for (by their file extension) in
    /// messages received within the period searched.
    /// </summary>
    public static class MailAttachmentFilter
    {
        private static readonly Dictionary<MuseAttachmentType, string[]> KindExtensions = new Dictionary<MuseAttachmentType, string[]>
        {
            { MuseAttachmentType.Documents, new[] { "doc", "docx", "pdf", "odt", "rtf" } },
            { MuseAttachmentType.Spreadsheets, new[] { "xls", "xlsx", "xlsm", "csv", "ods" } },
            { MuseAttachmentType.Presentations, new[] { "ppt", "pptx", "pps", "odp" } },
            { MuseAttachmentType.Text, new[] { "txt", "log" } },
            { MuseAttachmentType.Images, SmartComposeSettings.ImageFileExtensions.Split(',') },
            { MuseAttachmentType.Media, new[] { "mp3", "mp4", "wav", "wma", "wmv", "avi", "mov" } },
            { MuseAttachmentType.Zips, new[] { "zip", "7z", "rar", "gz" } }
        };

        public static IEnumerable<AttachmentItemModel> ApplyFilter(IEnumerable<AttachmentItemModel> attachments, DocumentSearchParameters documentSearchParameters)
        {
            if (attachments == null)
            {
                return Enumerable.Empty<AttachmentItemModel>();
            }

            string[] extensions;
            KindExtensions.TryGetValue(documentSearchParameters.AttachmentType, out extensions);

            DateTime? from;
            DateTime? to;
            GetPeriod(documentSearchParameters, out from, out to);

            return attachments.Where(attachment =>
                (extensions == null || extensions.Contains(attachment.AttachmentName.GetFileExtension()))
                && (from == null || attachment.MailMessage?.ReceivedDate >= from)
                && (to == null || attachment.MailMessage?.ReceivedDate <= to));
        }

        /// <summary>
        /// The bounds of the period searched (null: open); the period "between" takes the given days whole.
        /// </summary>
        private static void GetPeriod(DocumentSearchParameters documentSearchParameters, out DateTime? from, out DateTime? to)
        {
            var now = DateTime.Now;
            from = null;
            to = null;

            switch (documentSearchParameters.DocumentSearchPeriodPeriod)
            {
                case SmartComposeSearchQueryPeriod.Today:
                    from = now.Date;
                    break;
                case SmartComposeSearchQueryPeriod.Yesterday:
                    from = now.Date.AddDays(-1);
                    to = now.Date.AddTicks(-1);
                    break;
                case SmartComposeSearchQueryPeriod.LastWeek:
                    from = now.AddDays(-7);
                    break;
                case SmartComposeSearchQueryPeriod.LastMonth:
                    from = now.AddMonths(-1);
                    break;
                case SmartComposeSearchQueryPeriod.LastThreeMonths:
                    from = now.AddMonths(-3);
                    break;
                case SmartComposeSearchQueryPeriod.LastYear:
                    from = now.AddYears(-1);
                    break;
                case SmartComposeSearchQueryPeriod.Last5Years:
                    from = now.AddYears(-5);
                    break;
                case SmartComposeSearchQueryPeriod.Between:
                    if (documentSearchParameters.FromPeriod != default(DateTime))
                    {
                        from = documentSearchParameters.FromPeriod.Date;
                    }

                    if (documentSearchParameters.ToPeriod != default(DateTime))
                    {
                        to = documentSearchParameters.ToPeriod.Date.AddDays(1).AddTicks(-1);
                    }

                    break;
            }
        }
    }
}
