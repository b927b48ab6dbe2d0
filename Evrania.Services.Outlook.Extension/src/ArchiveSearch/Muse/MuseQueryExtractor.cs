using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// Reads a saved query kept in the muse form (the form the searches send to the archive):
    /// <code>
    /// &lt;xmlquery&gt;
    ///   &lt;metadata page-size="25" page-row="0" edit-type="basic" sort-field="senddate" sort-direction="descending"&gt;
    ///     &lt;mailboxes&gt;&lt;mailbox include-aliases="true"&gt;me@example.com&lt;/mailbox&gt;&lt;/mailboxes&gt;
    ///     &lt;smartfolders&gt;&lt;smartfolder&gt;id&lt;/smartfolder&gt;&lt;/smartfolders&gt;
    ///   &lt;/metadata&gt;
    ///   &lt;muse&gt;
    ///     &lt;text&gt;subject: report&lt;/text&gt;
    ///     &lt;sent select="from"&gt;boss@example.com&lt;/sent&gt;
    ///     &lt;date select="between" from="2020-01-01 00:00:00Z" to="2020-02-01 23:59:59Z"/&gt;
    ///     &lt;docs select="documents"&gt;budget&lt;/docs&gt;
    ///     &lt;route select="inbound"/&gt;
    ///     &lt;folder&gt;folder id&lt;/folder&gt;
    ///   &lt;/muse&gt;
    /// &lt;/xmlquery&gt;
    /// </code>
    /// Absent parts keep their defaults: all dates, any attachment, all routes, sent from.
    /// </summary>
    public sealed class MuseQueryExtractor : QueryExtractorBase<RetainedQuery>
    {
        private readonly ILog _log = Log.Default.GetLogger<MuseQueryExtractor>();

        public MuseQueryExtractor(RetainedQuery retainedQuery)
        {
            Id = retainedQuery.Id;
            Name = retainedQuery.Name;
            Created = retainedQuery.Created.ToIso8601String();

            Extract(retainedQuery);
        }

        protected override void Extract(RetainedQuery query)
        {
            var root = XElement.Parse(query.SearchXml);
            var metadata = root.Element("metadata");
            var muse = root.Element("muse");

            TypeOfQuery = Parse(Attribute(metadata, "edit-type"), QueryType.Advanced);
            PageSize = int.TryParse(Attribute(metadata, "page-size"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var pageSize) && pageSize > 0
                ? pageSize : SearchesBase.QueryPageSize;
            RowNumber = 0;
            SortField = Attribute(metadata, "sort-field");
            SortDirection = Attribute(metadata, "sort-direction");

            var mailboxes = metadata?.Element("mailboxes")?.Elements("mailbox").ToList();
            if (mailboxes != null && mailboxes.Count > 0)
            {
                if (mailboxes.Count > 1 && _log.IsWarnEnabled)
                {
                    _log.Warn("Ignoring {0} mailbox(es). Name: {1}.", mailboxes.Count - 1, Name);
                }
                Mailbox = new Tuple<string, bool>(mailboxes[0].Value.Trim(), string.Equals(Attribute(mailboxes[0], "include-aliases"), "true", StringComparison.OrdinalIgnoreCase));
            }
            SentMailbox = Mailbox == null ? null : Mailbox.Item1;
            SmartFolder = metadata?.Element("smartfolders")?.Elements("smartfolder").Select(e => e.Value.Trim()).FirstOrDefault();

            TextEdit = Text(muse?.Element("text"));

            var sent = muse?.Element("sent");
            SentSelect = Parse(Attribute(sent, "select"), SendDirection.From);
            SentEdit = Text(sent);

            var date = muse?.Element("date");
            DateSelect = Parse(Attribute(date, "select"), QueryTimePeriodType.AllTime);
            DateFrom = Attribute(date, "from");
            DateTo = Attribute(date, "to");

            var docs = muse?.Element("docs");
            DocsSelect = Parse(Attribute(docs, "select"), MuseAttachmentType.Optional);
            DocsEdit = Text(docs);

            RouteSelect = Parse(Attribute(muse?.Element("route"), "select"), MailRoute.All);
            FolderId = Text(muse?.Element("folder"));
        }

        private static string Attribute(XElement element, string name)
        {
            return element?.Attribute(name)?.Value;
        }

        private static string Text(XElement element)
        {
            return element == null || string.IsNullOrWhiteSpace(element.Value) ? null : element.Value.Trim();
        }

        private static T Parse<T>(string value, T fallback) where T : struct, IComparable, IFormattable, IConvertible
        {
            return string.IsNullOrWhiteSpace(value) ? fallback : value.Trim().TryParseEnum<T>(true) ?? fallback;
        }
    }
}
