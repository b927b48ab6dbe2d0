using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// The quick searches the mail client's context menu starts on the selected mail: by its addresses in a send
    /// direction, or by its subjects. Both search the user's primary mailbox (with its aliases) over all time.
    /// </summary>
    public sealed class QuickSearches : SearchesBase
    {
        private QuickSearches(IEnumerable<string> primaryAddresses)
        {
            var primary = primaryAddresses?.FirstOrDefault();
            TypeOfQuery = QueryType.Quick;
            Mailbox = primary == null ? null : new Tuple<string, bool>(primary, true);
            SentMailbox = primary;
            SentSelect = SendDirection.Any;
            DateSelect = QueryTimePeriodType.AllTime;
            DocsSelect = MuseAttachmentType.Optional;
            RouteSelect = MailRoute.All;
            PageSize = QueryPageSize;
        }

        /// <summary>Mail sent in the direction given with any of the addresses (e.g. From the sender of a received mail).</summary>
        public static IQuery GetMailAddressDirectionQuery(IEnumerable<string> primaryAddresses, IEnumerable<string> addresses, SendDirection direction)
        {
            return new QuickSearches(primaryAddresses)
            {
                SentSelect = direction,
                SentEdit = string.Join(" ", addresses.Where(a => !string.IsNullOrWhiteSpace(a)).Select(a => a.Trim()))
            };
        }

        /// <summary>Mail whose text holds any of the subjects, each searched as a phrase.</summary>
        public static IQuery GetSubjectQuery(IEnumerable<string> primaryAddresses, IEnumerable<string> subjects)
        {
            return new QuickSearches(primaryAddresses)
            {
                TextEdit = string.Join(" ", subjects.Where(s => !string.IsNullOrWhiteSpace(s)).Select(s => "\"" + s.Trim() + "\""))
            };
        }
    }
}
