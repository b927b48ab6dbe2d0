// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CloudApi
{
    /// <summary>
    /// The client's XML archive query ("&lt;xmlquery&gt;"), read and applied to held messages:
    /// metadata (mailboxes, page size, start row), the text query of &lt;muse&gt;
    /// ("(from: a) (subject: b) words", with &lt;date&gt; and &lt;docs&gt;), and the structured
    /// &lt;search&gt; conditionals (terms on subject, headerfrom, allrecipients, messagebody, …).
    /// </summary>
    internal sealed class ArchiveQuery
    {
        private readonly List<Func<CloudMessage, bool>> _filters = new List<Func<CloudMessage, bool>>();

        public List<string> Mailboxes { get; } = new List<string>();

        public int PageSize { get; private set; } = 100;

        public int StartRow { get; private set; }

        public static ArchiveQuery Parse(string xml)
        {
            XElement root;
            try
            {
                root = XElement.Parse(xml.Trim());
            }
            catch (Exception ex)
            {
                throw new ApiException(400, "err_invalid_search_xml", "0004 Invalid search XML: " + ex.Message);
            }

            var query = new ArchiveQuery();
            var metadata = root.Element("metadata");
            if (metadata != null)
            {
                query.PageSize = Int(metadata, "page-size", 100);
                var pageRow = Int(metadata, "page-row", 0);
                query.StartRow = metadata.Attribute("startrow") != null ? Int(metadata, "startrow", 0) : pageRow * query.PageSize;
                query.Mailboxes.AddRange(metadata.Elements("mailboxes").Elements("mailbox").Select(m => m.Value.Trim()).Where(m => m.Length > 0));
            }

            var muse = root.Element("muse");
            if (muse != null)
            {
                query.AddText(muse.Element("text")?.Value);
                query.AddDate(muse.Element("date"));
                query.AddDocs(muse.Element("docs"));
            }

            foreach (var search in root.Elements("search"))
            {
                foreach (var conditional in search.Elements("conditional"))
                {
                    var test = Conditional(conditional);
                    query._filters.Add(test);
                }
            }

            return query;
        }

        public bool Matches(CloudMessage m) => _filters.All(f => f(m));

        private static int Int(XElement e, string name, int fallback)
        {
            return int.TryParse((string)e.Attribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) && v >= 0 ? v : fallback;
        }

        private static string Field(CloudMessage m, string field)
        {
            switch (field)
            {
                case "from":
                case "headerfrom":
                case "envelopefrom":
                    return m.From == null ? string.Empty : m.From.Name + " " + m.From.Address;
                case "to":
                case "allrecipients":
                    return string.Join(" ", m.To.Concat(m.Cc).Select(r => r.Name + " " + r.Address));
                case "with":
                    return Field(m, "from") + " " + Field(m, "to");
                case "subject":
                    return m.Subject ?? string.Empty;
                case "body":
                case "messagebody":
                    return (m.PlainBody ?? string.Empty) + " " + (m.HtmlBody ?? string.Empty);
                case "attachment":
                case "attachmentname":
                    return string.Join(" ", m.Attachments.Select(a => a.FileName));
                case "attachmentextension":
                    return string.Join(" ", m.Attachments.Select(a => System.IO.Path.GetExtension(a.FileName ?? string.Empty).TrimStart('.')));
                case "attachmentcontent":
                    return string.Join(" ", m.Attachments.Select(a => System.Text.Encoding.UTF8.GetString(a.Content)));
                case "attachmentcount":
                    return m.Attachments.Count.ToString(CultureInfo.InvariantCulture);
                case "messageid":
                    return m.InternetMessageId ?? string.Empty;
                case "smash":
                    return m.Smash ?? string.Empty;
                case "routing":
                    return m.Route ?? string.Empty;
                case "isccm":
                    return m.IsSecure ? "true" : "false";
                case "receiveddate":
                    return Shapes.Date(m.Received);
                default:
                    return Field(m, "from") + " " + Field(m, "to") + " " + Field(m, "subject") + " " + Field(m, "body") + " " + Field(m, "attachment");
            }
        }

        private static bool Contains(string haystack, string needle)
        {
            return haystack.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string[] Words(string text)
        {
            return Regex.Matches(text ?? string.Empty, "\"[^\"]*\"|\\S+").Cast<Match>().Select(w => w.Value.Trim('"')).Where(w => w.Length > 0).ToArray();
        }

        /// <summary>"(field: words)" groups must each match their field; words outside groups
        /// must each occur somewhere in the message.</summary>
        private void AddText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            foreach (Match group in Regex.Matches(text, @"\(\s*([\w-]+)\s*:\s*([^)]*)\)"))
            {
                var field = group.Groups[1].Value.ToLowerInvariant();
                var words = Words(group.Groups[2].Value);
                _filters.Add(m => words.All(w => Contains(Field(m, field), w)));
            }

            var rest = Words(Regex.Replace(text, @"\(\s*[\w-]+\s*:[^)]*\)", " ")).Where(w => w != "(" && w != ")").ToArray();
            if (rest.Length > 0)
            {
                _filters.Add(m => rest.All(w => Contains(Field(m, "any"), w)));
            }
        }

        private void AddDate(XElement date)
        {
            if (date == null)
            {
                return;
            }

            var now = DateTime.UtcNow;
            var today = now.Date;
            DateTime? from = null, to = null;
            switch (((string)date.Attribute("select") ?? string.Empty).ToLowerInvariant())
            {
                case "between":
                    from = Shapes.ParseDate((string)date.Attribute("from"));
                    to = Shapes.ParseDate((string)date.Attribute("to"));
                    break;
                case "today":
                    from = today;
                    break;
                case "yesterday":
                    from = today.AddDays(-1);
                    to = today;
                    break;
                case "last_week":
                    from = now.AddDays(-7);
                    break;
                case "last_month":
                    from = now.AddMonths(-1);
                    break;
                case "last_year":
                    from = now.AddYears(-1);
                    break;
                case "last_5_years":
                    from = now.AddYears(-5);
                    break;
            }

            if (from.HasValue || to.HasValue)
            {
                _filters.Add(m => (!from.HasValue || m.Received >= from.Value) && (!to.HasValue || m.Received <= to.Value));
            }
        }

        private static readonly Dictionary<string, string[]> DocKinds = new Dictionary<string, string[]>
        {
            ["documents"] = new[] { "doc", "docx", "pdf", "odt", "rtf", "txt" },
            ["spreadsheets"] = new[] { "xls", "xlsx", "csv", "ods" },
            ["presentations"] = new[] { "ppt", "pptx", "odp" },
            ["images"] = new[] { "png", "jpg", "jpeg", "gif", "bmp" },
            ["zips"] = new[] { "zip", "7z", "rar", "gz" },
            ["media"] = new[] { "mp3", "mp4", "wav", "avi", "mov" }
        };

        /// <summary>&lt;docs select="kind"&gt;text&lt;/docs&gt;: an attachment of that kind
        /// ("any": of any kind, or no filter when there is no text) whose name or content holds
        /// the text.</summary>
        private void AddDocs(XElement docs)
        {
            if (docs == null)
            {
                return;
            }

            var kind = ((string)docs.Attribute("select") ?? "any").ToLowerInvariant();
            var text = docs.Value.Trim();
            if (kind == "any" && text.Length == 0)
            {
                return;
            }

            DocKinds.TryGetValue(kind, out var extensions);
            _filters.Add(m => m.Attachments.Any(a =>
                (extensions == null || extensions.Contains(System.IO.Path.GetExtension(a.FileName ?? string.Empty).TrimStart('.').ToLowerInvariant()))
                && (text.Length == 0 || Contains(a.FileName ?? string.Empty, text) || Contains(System.Text.Encoding.UTF8.GetString(a.Content), text))));
        }

        private static Func<CloudMessage, bool> Conditional(XElement conditional)
        {
            var or = string.Equals((string)conditional.Attribute("operator"), "or", StringComparison.OrdinalIgnoreCase);
            var tests = conditional.Elements("terms").Elements("term").Select(Term)
                .Concat(conditional.Elements("conditionals").Elements("conditional").Select(Conditional))
                .ToList();
            if (tests.Count == 0)
            {
                return m => true;
            }

            return or ? (Func<CloudMessage, bool>)(m => tests.Any(t => t(m))) : m => tests.All(t => t(m));
        }

        private static Func<CloudMessage, bool> Term(XElement term)
        {
            var field = ((string)term.Attribute("source") ?? string.Empty).ToLowerInvariant();
            var predicate = ((string)term.Attribute("predicate") ?? "contains-all").ToLowerInvariant();
            var value = (string)term.Attribute("value") ?? term.Value;
            var negate = string.Equals((string)term.Attribute("clause"), "is-not", StringComparison.OrdinalIgnoreCase);
            var words = Words(value);
            Func<CloudMessage, bool> test;
            switch (predicate)
            {
                case "contains-exact":
                    test = m => Contains(Field(m, field), value);
                    break;
                case "contains-any":
                    test = m => words.Any(w => Contains(Field(m, field), w));
                    break;
                case "is":
                case "is-exact":
                    test = m => string.Equals(Field(m, field).Trim(), value.Trim(), StringComparison.OrdinalIgnoreCase)
                                || (field.Contains("from") && m.From != null && string.Equals(m.From.Address, value.Trim(), StringComparison.OrdinalIgnoreCase));
                    break;
                case "is-not":
                    test = m => !string.Equals(Field(m, field).Trim(), value.Trim(), StringComparison.OrdinalIgnoreCase);
                    break;
                case "starts-with":
                    test = m => Field(m, field).Trim().StartsWith(value.Trim(), StringComparison.OrdinalIgnoreCase);
                    break;
                case "less-than":
                case "greater-than":
                case "between":
                    test = Compare(field, predicate, value);
                    break;
                default:
                    test = m => words.All(w => Contains(Field(m, field), w));
                    break;
            }

            return negate ? (Func<CloudMessage, bool>)(m => !test(m)) : test;
        }

        /// <summary>Ordering tests on dates (receiveddate) and numbers (size, attachmentcount);
        /// "between" takes "from,to" or "from to".</summary>
        private static Func<CloudMessage, bool> Compare(string field, string predicate, string value)
        {
            var parts = value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (field == "receiveddate")
            {
                var dates = parts.Length > 2 ? new[] { value } : parts;
                var low = Shapes.ParseDate(dates.FirstOrDefault());
                var high = Shapes.ParseDate(dates.LastOrDefault());
                switch (predicate)
                {
                    case "less-than": return m => low.HasValue && m.Received < low.Value;
                    case "greater-than": return m => low.HasValue && m.Received > low.Value;
                    default: return m => low.HasValue && high.HasValue && m.Received >= low.Value && m.Received <= high.Value;
                }
            }

            double Number(CloudMessage m) => field == "size" ? m.Size : m.Attachments.Count;
            var numbers = parts.Select(p => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : double.NaN).ToArray();
            var a = numbers.FirstOrDefault();
            var b = numbers.LastOrDefault();
            switch (predicate)
            {
                case "less-than": return m => Number(m) < a;
                case "greater-than": return m => Number(m) > a;
                default: return m => Number(m) >= a && Number(m) <= b;
            }
        }
    }
}
