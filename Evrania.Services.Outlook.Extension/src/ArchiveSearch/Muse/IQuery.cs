namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Defines search query.
    /// </summary>
    public interface IQuery : IQueryValidator
    {
        /// <summary>
        /// Gets <see cref="QueryType"/>.
        /// </summary>
        QueryType TypeOfQuery { get; }

        /// <summary>
        /// Gets query in box mailbox address and wildcard flag.
        /// </summary>
        System.Tuple<string, bool> Mailbox { get; }

        /// <summary>
        /// Gets query sent mailbox.
        /// </summary>
        string SentMailbox { get; }

        /// <summary>
        /// Gets query smart folder identifier.
        /// </summary>
        string SmartFolder { get; }

        /// <summary>
        /// Gets query text.
        /// </summary>
        string TextEdit { get; }

        /// <summary>
        /// Gets <see cref="SendDirection"/>.
        /// </summary>
        ArchiveSearch.SendDirection SentSelect { get; }

        /// <summary>
        /// Gets query sent email addresses.
        /// </summary>
        string SentEdit { get; }

        /// <summary>
        /// Gets <see cref="QueryTimePeriodType"/>.
        /// </summary>
        QueryTimePeriodType DateSelect { get; }

        /// <summary>
        /// Gets query date period from.
        /// </summary>
        string DateFrom { get; }

        /// <summary>
        /// Gets query date period to.
        /// </summary>
        string DateTo { get; }

        /// <summary>
        /// Gets <see cref="MuseAttachmentType"/>.
        /// </summary>
        MuseAttachmentType DocsSelect { get; }

        /// <summary>
        /// Gets query file extensions.
        /// </summary>
        string DocsEdit { get; }        

        /// <summary>
        /// Gets query mail route.
        /// </summary>
        Windows.Interfaces.Data.MailRoute RouteSelect { get; }

        /// <summary>
        /// Gets query name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets query creation date.
        /// </summary>
        string Created { get; }

        /// <summary>
        /// Gets query identifier.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets query sort field.
        /// </summary>
        string SortField { get; }

        /// <summary>
        /// Gets query sort direction.
        /// </summary>
        string SortDirection { get; }

        /// <summary>
        /// Gets query row number.
        /// </summary>
        int RowNumber { get; }

        /// <summary>
        /// Gets query page size.
        /// </summary>
        int PageSize { get; }

        /// <summary>
        /// Gets query folder id.
        /// </summary>
        string FolderId { get; }
    }
}
