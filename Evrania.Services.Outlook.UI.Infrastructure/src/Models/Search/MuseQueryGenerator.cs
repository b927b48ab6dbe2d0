using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Writes a query as the archive's XML search request (&lt;xmlquery&gt;): the metadata (page, query and edit
    /// type, sort, mailbox, smart tag, the fields to return) and the muse criteria (text, sender or recipient,
    /// period, attachments, route, folder). Criteria the query leaves blank are left out.
    /// </summary>
    public class MuseQueryGenerator : QueryBase
    {
        private static readonly string[] DefaultReturnFields =
        {
            "id", "displayfrom", "displayto", "attachmentcount", "receiveddate", "subject", "size"
        };

        private readonly string[] _returnFields;

        public MuseQueryGenerator(IQuery editor, string[] returnFields = null)
            : base(editor)
        {
            _returnFields = returnFields ?? DefaultReturnFields;
        }

        /// <summary>
        /// The number of results already fetched; the request starts after them.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// The page size; 0 takes the query's own.
        /// </summary>
        public int NumberOfResults { get; set; }

        public XElement Generate()
        {
            var pageSize = NumberOfResults > 0 ? NumberOfResults : Editor.PageSize;
            var metadata = new XElement("metadata",
                new XAttribute("page-size", pageSize),
                new XAttribute("page-row", pageSize > 0 ? PageNumber / pageSize : 0),
                new XAttribute("query-type", "emailarchive"),
                new XAttribute("edit-type", XmlName(Editor.TypeOfQuery)));

            if (!string.IsNullOrWhiteSpace(Editor.SortField))
            {
                metadata.Add(new XAttribute("sort-field", Editor.SortField));
            }

            if (!string.IsNullOrWhiteSpace(Editor.SortDirection))
            {
                metadata.Add(new XAttribute("sort-direction", Editor.SortDirection));
            }

            var mailbox = Editor.Mailbox?.Item1 ?? Editor.SentMailbox;
            if (!string.IsNullOrWhiteSpace(mailbox))
            {
                metadata.Add(new XElement("mailboxes",
                    new XElement("mailbox", new XAttribute("include-aliases", Editor.Mailbox?.Item2 ?? true ? "true" : "false"), mailbox)));
            }

            if (!string.IsNullOrWhiteSpace(Editor.SmartFolder))
            {
                metadata.Add(new XElement("smartfolders", new XElement("smartfolder", Editor.SmartFolder)));
            }

            metadata.Add(new XElement("return-fields", _returnFields.Select(f => new XElement("return-field", f))));

            var muse = new XElement("muse");
            if (!string.IsNullOrWhiteSpace(Editor.TextEdit))
            {
                muse.Add(new XElement("text", Editor.TextEdit.Trim()));
            }

            if (!string.IsNullOrWhiteSpace(Editor.SentEdit))
            {
                muse.Add(new XElement("sent", new XAttribute("select", Editor.SentSelect.ToString().ToLowerInvariant()), Editor.SentEdit.Trim()));
            }

            var date = new XElement("date", new XAttribute("select", XmlName(Editor.DateSelect)));
            if (Editor.DateSelect == QueryTimePeriodType.Between)
            {
                date.Add(new XAttribute("from", Editor.DateFrom ?? string.Empty), new XAttribute("to", Editor.DateTo ?? string.Empty));
            }
            muse.Add(date);

            muse.Add(new XElement("docs", new XAttribute("select", XmlName(Editor.DocsSelect)), Editor.DocsEdit?.Trim() ?? string.Empty));

            if (Editor.RouteSelect != Windows.Interfaces.Data.MailRoute.All)
            {
                muse.Add(new XElement("route", new XAttribute("select", Editor.RouteSelect.ToString().ToLowerInvariant())));
            }

            if (!string.IsNullOrWhiteSpace(Editor.FolderId))
            {
                muse.Add(new XElement("folder", Editor.FolderId));
            }

            return new XElement("xmlquery", metadata, muse);
        }

        /// <summary>
        /// The name the request uses for an enum value: its XmlEnum name (one value may stand under several member
        /// names; the one with the XmlEnum name counts), else the member name in lower case.
        /// </summary>
        private static string XmlName<T>(T value) where T : struct
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var xmlEnum = field.GetCustomAttribute<XmlEnumAttribute>();
                if (xmlEnum != null && Equals(field.GetValue(null), value))
                {
                    return xmlEnum.Name;
                }
            }

            return value.ToString().ToLowerInvariant();
        }
    }
}
