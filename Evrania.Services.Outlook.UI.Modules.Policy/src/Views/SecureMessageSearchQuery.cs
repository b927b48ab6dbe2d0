using System.Collections.ObjectModel;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    /// <summary>
    /// The secure message search for a sent message the smash alone could not resolve: the sender's mailbox, the
    /// message's exact subject, as the archive's XML query. The caller matches the send time among the results.
    /// </summary>
    public class SecureMessageSearchQuery
    {
        public SecureMessageSearchQuery(MailXSmash mailXSmash, string mailboxAddress)
        {
            var query = new ArchiveQuery
            {
                Metadata = new QueryMetadata
                {
                    Source = QuerySource.EmailArchive,
                    Mailboxes = new Collection<string> { mailboxAddress },
                    PageSize = ArchiveQueryFactory.DEFAULT_PAGE_SIZE
                },
                Search = new QueryConditionalContainer
                {
                    Conditional = new QueryConditional
                    {
                        Operator = ConditionalOperator.And,
                        Terms = new Collection<QueryTerm>(new System.Collections.Generic.List<QueryTerm>(
                            SearchExpressionFactory.WithSubject(mailXSmash?.Subject, TextSearchPredicate.ContainsExact)))
                    }
                }
            };

            Name = mailXSmash?.Subject ?? string.Empty;
            XmlQuery = query.ToString();
        }

        public string XmlQuery { get; }

        public string Name { get; }
    }
}
