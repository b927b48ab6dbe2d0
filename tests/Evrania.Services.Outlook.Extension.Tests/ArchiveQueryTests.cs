using System;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Xunit;

namespace Evrania.Services.Outlook.Extension.Tests
{
    /// <summary>
    /// Saved archive searches read back as queries the search views fill their forms from.
    /// </summary>
    public class ArchiveQueryTests
    {
        private const string MuseSearch =
            "<xmlquery><metadata page-size=\"50\" page-row=\"0\" query-type=\"emailarchive\" edit-type=\"basic\" sort-field=\"senddate\" sort-direction=\"descending\">" +
            "<mailboxes><mailbox include-aliases=\"true\">me@example.com</mailbox></mailboxes></metadata>" +
            "<muse><text>subject: budget</text><sent select=\"to\">boss@example.com</sent>" +
            "<date select=\"between\" from=\"2020-01-01 00:00:00Z\" to=\"2020-02-01 23:59:59Z\"/><docs select=\"spreadsheets\">q1</docs><route select=\"inbound\"/></muse></xmlquery>";

        private const string BasicSearch =
            "<xmlquery><metadata query-type=\"emailarchive\" sort-on=\"receiveddate\" sort-by=\"desc\" page-row=\"0\" page-size=\"25\">" +
            "<mailboxes><mailbox>me@example.com</mailbox></mailboxes><smartfolders /></metadata>" +
            "<context name=\"Budget\" structure=\"basic\" />" +
            "<filter cicass-meta=\"bsc::Filter\"><conditional cicass-meta=\"bsc::Filter\"><conditionals /></conditional></filter>" +
            "<search cicass-meta=\"bsc::Search\"><conditional cicass-meta=\"bsc::Search\"><conditionals>" +
            "<conditional cicass-meta=\"bsc::WithText?type=ContainsAny?value=budget report\" />" +
            "<conditional cicass-meta=\"bsc::WithMe?type=To\" />" +
            "</conditionals></conditional></search></xmlquery>";

        [Fact]
        public void AMuseSearchIsReadFromItsXml()
        {
            var query = ArchiveQueryFactory.ConvertRetainedQuery(new RetainedQuery("q1", "Budget to boss", MuseSearch, new DateTime(2020, 3, 4, 5, 6, 7)));

            Assert.IsType<MuseQueryExtractor>(query);
            Assert.Equal("q1", query.Id);
            Assert.Equal("Budget to boss", query.Name);
            Assert.Equal("20200304050607000", query.Created);
            Assert.Equal(QueryType.Basic, query.TypeOfQuery);
            Assert.Equal(50, query.PageSize);
            Assert.Equal(Tuple.Create("me@example.com", true), query.Mailbox);
            Assert.Equal("subject: budget", query.TextEdit);
            Assert.Equal(SendDirection.To, query.SentSelect);
            Assert.Equal("boss@example.com", query.SentEdit);
            Assert.Equal(QueryTimePeriodType.Between, query.DateSelect);
            Assert.Equal("2020-01-01 00:00:00Z", query.DateFrom);
            Assert.Equal(MuseAttachmentType.Spreadsheets, query.DocsSelect);
            Assert.Equal("q1", query.DocsEdit);
            Assert.Equal(MailRoute.Inbound, query.RouteSelect);
            Assert.Equal("senddate", query.SortField);
            Assert.True(query.IsValid);
        }

        [Fact]
        public void ABasicSearchBecomesAFieldSearchOfItsWords()
        {
            var query = ArchiveQueryFactory.ConvertRetainedQuery(new RetainedQuery("q2", "Budget", BasicSearch, new DateTime(2020, 3, 4)));

            Assert.IsType<CiqAssQueryExtractor>(query);
            Assert.Equal(QueryType.Basic, query.TypeOfQuery);
            Assert.Equal("subject: budget OR report OR headers: budget OR report OR body: budget OR report to: me@example.com", query.TextEdit);
            Assert.Equal(SearchesBase.QueryPageSize, query.PageSize);
        }

        [Fact]
        public void AStandardSearchLooksOnlyInItsChosenFields()
        {
            const string standardSearch =
                "<xmlquery><metadata query-type=\"emailarchive\" sort-on=\"receiveddate\" sort-by=\"desc\" page-row=\"0\" page-size=\"25\">" +
                "<mailboxes><mailbox>me@example.com</mailbox></mailboxes><smartfolders /></metadata>" +
                "<context name=\"Budget\" structure=\"standard\" />" +
                "<filter cicass-meta=\"std::Filter\"><conditional cicass-meta=\"std::Filter\"><conditionals /></conditional></filter>" +
                "<search cicass-meta=\"std::Search\"><conditional cicass-meta=\"std::Search\"><conditionals>" +
                "<conditional cicass-meta=\"std::WithAnyContent?field=Subject,Headers?value=budget\" />" +
                "</conditionals></conditional></search></xmlquery>";

            var query = ArchiveQueryFactory.ConvertRetainedQuery(new RetainedQuery("q3", "Budget", standardSearch, new DateTime(2020, 3, 4)));

            Assert.Equal("subject: budget OR headers: budget", query.TextEdit);
        }

        [Fact]
        public void SavedSearchesKeepTheNewestOfEachNameAndSkipUnreadableOnes()
        {
            var queries = ArchiveQueryFactory.ConvertRetainedQueries(new[]
            {
                new RetainedQuery("old", "Budget", MuseSearch, new DateTime(2020, 1, 1)),
                new RetainedQuery("new", "BUDGET", MuseSearch, new DateTime(2021, 1, 1)),
                new RetainedQuery("broken", "Other", "<xmlquery", new DateTime(2021, 1, 1)),
            });

            Assert.Equal("new", Assert.Single(queries).Id);
        }
    }
}
