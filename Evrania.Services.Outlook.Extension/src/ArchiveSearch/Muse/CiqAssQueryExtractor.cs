/*
 * Turns an ArchiveQuery into the flat search-form fields of QueryExtractorBase: query type,
 * paging, mailbox, smart folder, text, sender, date range, attachments and sort. The constructor
 * sets the identity fields and then calls Extract. Extract picks the basic or standard path from
 * the query's markup, and a standard query that fits a narrow quick-search shape is routed to
 * StripQuickSearch instead. Each path reads the query through a deconstructor, builds a
 * field-prefixed text expression, and maps periods, dates and attachment types through the Convert
 * overloads. UpdateSent and UpdateDirection append "to:"/"from:" clauses to TextEdit, so they must
 * run after TextEdit is assigned.
 */
using System;
using System.Linq;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    public sealed class CiqAssQueryExtractor : QueryExtractorBase<ArchiveQuery>
    {
        private readonly ILog _log = Log.Default.GetLogger<CiqAssQueryExtractor>();

        /// <summary>
        /// archiveQuery and its Context must be non-null, because Name is read from the Context
        /// directly. Id, Name and Created are set before Extract fills in the query fields. Created
        /// is stored as an ISO 8601 string.
        /// </summary>
        public CiqAssQueryExtractor(ArchiveQuery archiveQuery, string id, DateTime created)
        {
            Id = id;
            Name = archiveQuery.Context.Name;
            Created = created.ToIso8601String();

            Extract(archiveQuery);
        }

        protected override void Extract(ArchiveQuery query)
        {
            // This only warns. Every strip path resets RowNumber to 0 whatever PageRow holds.
            LogRowNumberIfNotZero(query);

            // Basic query-s are marked-up with an opening comment `<!-- C/I/Q -->`.
            if (query.IsBasicSearch())
            {
                // The early return keeps a basic query from also being tested as a standard one. A
                // query that is neither basic nor standard leaves all query fields unset.
                StripBasic(query);
                return;
            }

            // Standard query-s are marked-up with an opening comment `<!-- C/I/Q Standard -->`.
            if (query.IsStandardSearch())
            {
                StripStandard(query);
            }
        }

        private void StripStandard(ArchiveQuery query)
        {
            // The deconstructor throws on non-standard queries, and Extract has already checked
            // for that.
            var std = new StandardSearchDeconstructor(query);
            // A quick search takes only the any-content text and the date range, with no sender or
            // attachment fields.
            if (IsQuickSearch(std))
            {
                StripQuickSearch(query, std);
                return;
            }

            TypeOfQuery = QueryType.Advanced;
            PageSize = SearchesBase.QueryPageSize;
            RowNumber = 0;
            Mailbox = GetMailbox(query);
            // SentMailbox holds just the mailbox address (Item1), or null when the query lists no
            // mailbox.
            SentMailbox = Mailbox == null ? null : Mailbox.Item1;
            SmartFolder = GetSmartFolder(query);

            #region QueryFields

            // GetText must come before UpdateSent, because UpdateSent may append a " to: ..."
            // clause to TextEdit.
            TextEdit = GetText(std);
            UpdateSent(std);

            // DateSelect ... $DATE
            DateSelect = Convert(std.WithSentInPeriod);
            DateFrom = Convert(std.WithSentInPeriodBetweenFrom, DateNormalizationType.Down);
            DateTo = Convert(std.WithSentInPeriodBetweenTo, DateNormalizationType.Up);

            // DocsSelect ... $ATTACH
            DocsSelect = Convert(std.WithAttachmentType);
            // Null parts become empty in the concatenation, and Trim only strips the outer spaces.
            // For example, types "pdf", no name and content "report" give "pdf  report", keeping
            // the double space inside. The full attachment name wins over the plain one when
            // present.
            DocsEdit = (std.WithExtendedAttachmentTypes + " " + (std.WithFullAttachmentName ?? std.WithAttachmentName) + " " + std.WithAttachmentContent).Trim();

            #endregion

            #region SortOn & SortBy

            // Sort values are the enum member names in lower case.
            SortField = std.Query.Metadata.SortOn.ToString().ToLower();
            SortDirection = std.Query.Metadata.SortBy.ToString().ToLower();

            #endregion
            
        }

        private void StripQuickSearch(ArchiveQuery query, StandardSearchDeconstructor std)
        {
            TypeOfQuery = QueryType.Advanced;
            PageSize = SearchesBase.QueryPageSize;
            RowNumber = 0;
            Mailbox = GetMailbox(query);
            SentMailbox = Mailbox == null ? null : Mailbox.Item1;
            SmartFolder = GetSmartFolder(query);

            #region QueryFields

            // Unlike the advanced path, the text is used raw: it is not OR-joined and not wrapped
            // with subject/headers/body prefixes.
            TextEdit = std.WithAnyContent;

            // DateSelect ... $DATE
            DateSelect = Convert(std.WithSentInPeriod);
            DateFrom = Convert(std.WithSentInPeriodBetweenFrom, DateNormalizationType.Down);
            DateTo = Convert(std.WithSentInPeriodBetweenTo, DateNormalizationType.Up);

            #endregion

            #region SortOn & SortBy

            SortField = std.Query.Metadata.SortOn.ToString().ToLower();
            SortDirection = std.Query.Metadata.SortBy.ToString().ToLower();

            #endregion
        }

        /// <summary>
        /// The result is true only when every condition holds. There is no all-content or
        /// without-content text, and the any-content text is non-blank and equal to all five
        /// attachment values. The attachment type is Extended and the period is Between with both
        /// dates set. There are exactly three content fields, the span is 365 whole days, there is
        /// no last-months value, and there is no sender or recipient.
        /// </summary>
        private bool IsQuickSearch(StandardSearchDeconstructor std)
        {
            if (string.IsNullOrWhiteSpace(std.WithAllContent) &&
                string.IsNullOrWhiteSpace(std.WithoutContent) &&
                !string.IsNullOrWhiteSpace(std.WithAnyContent) &&
                std.WithAnyContent == std.WithAttachmentContent &&
                std.WithAnyContent == std.WithAttachmentName &&
                std.WithAnyContent == std.WithExtendedAttachmentTypes &&
                std.WithAnyContent == std.WithFullAttachmentContent &&
                std.WithAnyContent == std.WithFullAttachmentName)
            {
                if (std.WithAttachmentType == null || std.WithAttachmentType.Value != AttachmentType.Extended) return false;

                if (std.WithSentInPeriod == null || std.WithSentInPeriod.Value != SearchPeriod.Between) return false;

                if (std.WithSentInPeriodBetweenFrom == null || std.WithSentInPeriodBetweenTo == null) return false;

				// WithContentFields returns an empty sequence rather than null, so a query with no
				// field list fails here.
				if (std.WithContentFields.Count() != 3) return false;

				var period = std.WithSentInPeriodBetweenTo.Value.Subtract(std.WithSentInPeriodBetweenFrom.Value);
                // TimeSpan.Days counts whole days only. A To that is 365 days and 12 hours after
                // From passes, while 364 or 366 days fail.
                if (period.Days != 365) return false;

                if (std.WithSentInPeriodLastMonths != null) return false;

                if (std.WithSentTo != null || std.WithSentBy != null) return false;

                return true;
            }

            return false;
        }

        private void StripBasic(ArchiveQuery query)
        {
            var basic = new BasicSearchDeconstructor(query);

            TypeOfQuery = QueryType.Basic;
            PageSize = SearchesBase.QueryPageSize;
            RowNumber = 0;
            Mailbox = GetMailbox(query);
            SentMailbox = Mailbox == null ? null : Mailbox.Item1;
            SmartFolder = GetSmartFolder(query);

            #region QueryFields

            // The basic text is searched across all three fields, joined by OR. For example, "a OR
            // b" becomes "subject: a OR b OR headers: a OR b OR body: a OR b".
            TextEdit = WrapQueryFields(GetText(basic), true, true, true, true);

            // SentSelect ... $SENT_FROM_ME and $SENT_TO_ME
            SentSelect = basic.WithSentDirection.HasValue ? (SendDirection) basic.WithSentDirection : SendDirection.From;
            SentEdit = basic.WithSentValue;
            // This runs after TextEdit is set, because it appends the user's own mailbox as a
            // "to:" or "from:" clause.
            UpdateDirection(basic);

            // DateSelect ... $DATE
            DateSelect = Convert(basic.WithSentInPeriod);
            DateFrom = Convert(basic.WithSentInPeriodBetweenFrom, DateNormalizationType.Down);
            DateTo = Convert(basic.WithSentInPeriodBetweenTo, DateNormalizationType.Up);

            // DocsSelect ... $ATTACH
            DocsSelect = Convert(basic.WithAttachmentType);
            // Unlike the standard path, the basic attachment text excludes attachment content.
            DocsEdit = (basic.WithExtendedAttachmentTypes + " " + (basic.WithFullAttachmentName ?? basic.WithAttachmentName)).Trim();

            #endregion

            #region SortOn & SortBy

            SortField = basic.Query.Metadata.SortOn.ToString().ToLower();
            SortDirection = basic.Query.Metadata.SortBy.ToString().ToLower();

            #endregion
        }

        private void UpdateSent(StandardSearchDeconstructor std)
        {
            // From is the default. The direction switches to To only when just a recipient is
            // given (see the last branch).
            SentSelect = SendDirection.From; // specifics: SendDirection.To

            // SentSelect is already From when std is null, but SentEdit is then left unchanged.
            if (std == null) return;

            if (string.IsNullOrWhiteSpace(std.WithSentBy) && string.IsNullOrWhiteSpace(std.WithSentTo))
            {
                SentEdit = null; // Nothing to see here, move-on.
                return;
            }

            if (!string.IsNullOrWhiteSpace(std.WithSentBy) && !string.IsNullOrWhiteSpace(std.WithSentTo))
            {
                // When both are present, the sender fills SentEdit and the recipient goes into the
                // free text. With an empty or null TextEdit, null + " to: x" becomes " to: x", and
                // TrimStart turns that into "to: x".
                SentEdit = std.WithSentBy; // Take the "from" part and...
                TextEdit = TextEdit + " to: " + std.WithSentTo; // ... add a "to" as an aggregate.
                TextEdit = TextEdit.TrimStart();
            }
            else if (!string.IsNullOrWhiteSpace(std.WithSentBy))
            {
                SentEdit = std.WithSentBy; // We can use the "from" as is.
            }
            else
            {
                SentSelect = SendDirection.To; // See "specifics".
                SentEdit = std.WithSentTo; // We can use the "to" as is.
            }
        }

        /// <summary>
        /// Create a text expression with correctly wrapped "fields" for Search Folder.
        /// </summary>
        /// <param name="std"></param>
        /// <returns>An expression.</returns>
        private string GetText(StandardSearchDeconstructor std)
        {
            // Returns null for a null deconstructor, which WrapQueryFields and the callers then
            // treat as no text.
            if (std == null) return null;

            #region Fields
            var hasSubject = true;
            var hasHeader = true;
            var hasBody = true;
            var expression = new StringBuilder();

            // WithContentFields is never null, so this branch always runs. An empty field list
            // sets all three flags to false, and WrapQueryFields then returns the text without
            // field prefixes.
            if (std.WithContentFields != null)
            {
                hasSubject = std.WithContentFields.Contains(QueryableField.Subject);
                hasHeader = std.WithContentFields.Contains(QueryableField.Headers);
                hasBody = std.WithContentFields.Contains(QueryableField.Body);
            }
            #endregion

            // A null all-content wrap still appends a space, and the final Trim removes the stray
            // spaces.
            expression.Append(WrapQueryFields(std.WithAllContent, hasSubject, hasHeader, hasBody, true) + " ");
            if (!string.IsNullOrWhiteSpace(std.WithAnyContent))
            {
                // The words of the any-content text are OR-joined before wrapping; for example, "a
                // b" becomes "a OR b".
                expression.Append(WrapQueryFields(string.Join(" OR ", std.WithAnyContent.Split(' ')), hasSubject, hasHeader, hasBody, true) + " ");
            }
            if (!string.IsNullOrWhiteSpace(std.WithoutContent))
            {
                // The minus sign is prepended once, to the whole without-content string.
                expression.Append(WrapQueryFields("-" + std.WithoutContent, hasSubject, hasHeader, hasBody, true));
            }

            return expression.ToString().Trim();
        }

        private void UpdateDirection(BasicSearchDeconstructor basic)
        {
            // With no "my direction" set, TextEdit is left as it is.
            if (basic == null || basic.WithMyDirection == null) return;

            if (basic.WithMyDirection.Value == SendDirection.To)
            {
                if (Mailbox != null)
                {
                    // The clause uses the first mailbox's address. There is no TrimStart here, so
                    // a null TextEdit yields " to: ..." with a leading space.
                    TextEdit = TextEdit + " to: " + Mailbox.Item1;
                }
                else if (_log.IsWarnEnabled)
                {
                    _log.Warn("SentToMe is populated but could not retrieve the mailbox. Name: {0}.", GetqueryIdentifier(basic.Query));
                }
            }
            else if (basic.WithMyDirection.Value == SendDirection.From)
            {
                if (Mailbox != null)
                {
                    TextEdit = TextEdit + " from: " + Mailbox.Item1;
                }
                else if (_log.IsWarnEnabled)
                {
                    _log.Warn("SentFromMe is populated but could not retrieve the mailbox. Name: {0}.", GetqueryIdentifier(basic.Query));
                }
            }
            else if (_log.IsWarnEnabled)
            {
                _log.Warn("Unexpected 'WithMyDirection': {0}. Name: {1}.", basic.WithMyDirection, GetqueryIdentifier(basic.Query));
            }
        }

        private string GetSmartFolder(ArchiveQuery query)
        {
            // query.Metadata must be non-null here, because it is dereferenced without a check.
            var count = query.Metadata.SmartFolders.Count;

            if (count == 0)
            {
                return null;
            }

            if (count > 1 && _log.IsWarnEnabled)
            {
                // Only the first smart folder is used, and the warning reports how many were
                // dropped; for example, three folders log "Ignoring 2".
                _log.Warn("Ignoring {0} smart folder(s). Name: {1}.", count - 1, GetqueryIdentifier(query));
            }
            return query.Metadata.SmartFolders.First();
        }

        private Tuple<string,bool> GetMailbox(ArchiveQuery query)
        {
            var count = query.Metadata.Mailboxes.Count;

            if (count == 0)
            {
                return null;
            }

            if (count > 1 && _log.IsWarnEnabled)
            {
                _log.Warn("Ignoring {0} mailbox(es). Name: {1}.", count - 1, GetqueryIdentifier(query));
            }
            // Item2 is always false when built here; Item1 is the first listed mailbox.
            return new Tuple<string, bool>(query.Metadata.Mailboxes.First(), false);
        }

        /// <summary>
        /// Create an expression with fields from a text expression.
        /// </summary>
        /// <param name="textExpression"></param>
        /// <param name="hasSubject"></param>
        /// <param name="hasHeader"></param>
        /// <param name="hasBody"></param>
        /// <param name="shouldUseOrOperator"></param>
        /// <returns>A wrapped expression or null.</returns>
        private string WrapQueryFields(string textExpression, bool hasSubject, bool hasHeader, bool hasBody, bool shouldUseOrOperator)
        {
            // Blank or null text yields null, so callers can append the result without producing a
            // field clause.
            if (string.IsNullOrWhiteSpace(textExpression)) return null;

            // With no field selected, the text is returned bare rather than as an empty
            // expression.
            if (!hasSubject && !hasHeader && !hasBody) return textExpression;

            var expression = new StringBuilder();

            if (hasSubject)
            {
                expression.AppendFormat("subject: {0} ", textExpression);
            }

            if (hasHeader)
            {
                // OR goes between field clauses only, never before the first one. Every caller
                // here passes true.
                if (shouldUseOrOperator && hasSubject) expression.Append("OR ");

                expression.AppendFormat("headers: {0} ", textExpression);
            }

            if (hasBody)
            {
                // For example, subject and body with text "x" give "subject: x OR body: x".
                if (shouldUseOrOperator && (hasSubject || hasHeader)) expression.Append("OR ");

                expression.AppendFormat("body: {0} ", textExpression);
            }

            return expression.ToString().Trim();
        }

        private string GetText(BasicSearchDeconstructor basic)
        {
            if (basic == null || string.IsNullOrWhiteSpace(basic.WithTextValue))
            {
                return null;
            }

            // A missing predicate is treated like ContainsAll: the text is passed through as is.
            if (basic.WithTextPredicate == null)
            {
                return basic.WithTextValue;
            }

            switch (basic.WithTextPredicate.Value)
            {
                case TextSearchPredicate.ContainsAll:
                    return basic.WithTextValue;
                case TextSearchPredicate.ContainsAny:
                    // For example, "a b" becomes "a OR b".
                    return string.Join(" OR ", basic.WithTextValue.Split(' '));
                case TextSearchPredicate.ContainsExact:
                    // The whole value is wrapped in double quotes as one exact phrase.
                    return string.Format("{0}{1}{0}", "\"", basic.WithTextValue);
                default:
                    var message = string.Format("Unknown TextSearchPredicate. Name: {0}. Predicate: {1}.", GetqueryIdentifier(basic.Query), basic.WithTextPredicate);
                    // Any predicate value outside the three handled ones aborts extraction with a
                    // plain Exception.
                    throw new Exception(message);
            }
        }

        private QueryTimePeriodType Convert(SearchPeriod? period)
        {
            // No period defaults to LastYear.
            if (period == null)
            {
                return QueryTimePeriodType.LastYear;
            }

            switch (period.Value)
            {
                case SearchPeriod.LastDays:
                case SearchPeriod.LastMonths:
                case SearchPeriod.Before:
                case SearchPeriod.After:
                    // Relative and one-sided periods cannot be expressed directly, so they
                    // collapse to LastYear.
                    return QueryTimePeriodType.LastYear; // forcing Between-date-range
                case SearchPeriod.Between:
                    return QueryTimePeriodType.Between;
                case SearchPeriod.AllTime:
                    return QueryTimePeriodType.AllTime;
                default:
                    return QueryTimePeriodType.LastYear;
            }
        }

        private string Convert(DateTime? dateTime, DateNormalizationType boundType)
        {
            if (dateTime != null)
            {
                // Down normalization is used for lower bounds (DateFrom) and Up for upper bounds
                // (DateTo).
                return MuseTools.ConvertFromDateTime(dateTime.Value, boundType);
            }
            // A missing date stays null, so an open range has no bound string.
            return null;
        }

        private MuseAttachmentType Convert(AttachmentType? attachmentType)
        {
            // With no attachment filter, attachments are Optional rather than Any.
            if (attachmentType == null)
            {
                return MuseAttachmentType.Optional;
            }

            switch (attachmentType.Value)
            {
                case AttachmentType.Documents:
                    return MuseAttachmentType.Documents;
                case AttachmentType.Spreadsheets:
                    return MuseAttachmentType.Spreadsheets;
                case AttachmentType.Presentations:
                    return MuseAttachmentType.Presentations;
                case AttachmentType.Text:
                    return MuseAttachmentType.Text;
                case AttachmentType.Images:
                    return MuseAttachmentType.Images;
                case AttachmentType.Media:
                    return MuseAttachmentType.Media;
                case AttachmentType.Zips:
                    return MuseAttachmentType.Zips;
                // Extended types map to Any. The specific extensions travel separately in
                // DocsEdit.
                case AttachmentType.Extended:
                    return MuseAttachmentType.Any;
                case AttachmentType.Any:
                    return MuseAttachmentType.Any;
                default:
                    // Any other AttachmentType value throws instead of falling back.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void LogRowNumberIfNotZero(ArchiveQuery query)
        {
            if (query.Metadata != null && query.Metadata.PageRow != 0 && _log.IsWarnEnabled)
            {
                _log.Warn("Page-row is not zero. Name: {0}. PageRow: {1}.", GetqueryIdentifier(query), query.Metadata.PageRow);
            }
        }

        private string GetqueryIdentifier(ArchiveQuery query)
        {
            if (query == null || query.Context == null)
            {
                return "<null>";
            }

            // The name is preferred, with a fallback to Context.Id when the name is blank. Logs
            // show "<null>" when there is no query or context.
            return string.IsNullOrWhiteSpace(query.Context.Name) ? query.Context.Id : query.Context.Name;
        }
    }
}
