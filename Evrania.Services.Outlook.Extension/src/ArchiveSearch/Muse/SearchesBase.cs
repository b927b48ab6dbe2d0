using System;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// A search query held as plain values; the extractors fill it from saved queries.
    /// </summary>
    public abstract class SearchesBase : IQuery
    {
        /// <summary>
        /// The page size a query runs with unless it names its own.
        /// </summary>
        public static int QueryPageSize
        {
            get { return ArchiveQueryFactory.DEFAULT_PAGE_SIZE; }
        }

        public QueryType TypeOfQuery { get; protected set; }

        public Tuple<string, bool> Mailbox { get; protected set; }

        public string SentMailbox { get; protected set; }

        public string SmartFolder { get; protected set; }

        public string TextEdit { get; protected set; }

        public SendDirection SentSelect { get; protected set; }

        public string SentEdit { get; protected set; }

        public QueryTimePeriodType DateSelect { get; protected set; }

        public string DateFrom { get; protected set; }

        public string DateTo { get; protected set; }

        public MuseAttachmentType DocsSelect { get; protected set; }

        public string DocsEdit { get; protected set; }

        public MailRoute RouteSelect { get; protected set; }

        public string Name { get; protected set; }

        public string Created { get; protected set; }

        public string Id { get; protected set; }

        public string SortField { get; protected set; }

        public string SortDirection { get; protected set; }

        public int RowNumber { get; protected set; }

        public int PageSize { get; protected set; }

        public string FolderId { get; protected set; }

        /// <summary>
        /// A query needs at least one thing to search for: text, a sender, attachment names, a smart folder or a folder.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                return !string.IsNullOrWhiteSpace(TextEdit) || !string.IsNullOrWhiteSpace(SentEdit) || !string.IsNullOrWhiteSpace(DocsEdit) ||
                       !string.IsNullOrWhiteSpace(SmartFolder) || !string.IsNullOrWhiteSpace(FolderId);
            }
        }
    }
}
