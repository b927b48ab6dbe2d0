using System.Collections.Generic;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Names a query after its criteria, the way they are typed into the search box: the text, then the sender or
    /// recipient ("from: a@b.example"), then the attachment text ("files: report"). A query with none of them is
    /// named "Search".
    /// </summary>
    public class MuseQueryDescriber
    {
        public string GenerateName(IQuery query)
        {
            if (query == null)
            {
                return null;
            }

            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(query.TextEdit))
            {
                parts.Add(query.TextEdit.Trim());
            }

            if (!string.IsNullOrWhiteSpace(query.SentEdit))
            {
                parts.Add(GetSentQualifier(query.SentSelect) + " " + query.SentEdit.Trim());
            }

            if (!string.IsNullOrWhiteSpace(query.DocsEdit))
            {
                parts.Add("files: " + query.DocsEdit.Trim());
            }

            return parts.Count == 0 ? Resources.Search : string.Join(" ", parts);
        }

        private static string GetSentQualifier(SendDirection direction)
        {
            switch (direction)
            {
                case SendDirection.From:
                    return "from:";
                case SendDirection.To:
                    return "to:";
                default:
                    return "with:";
            }
        }
    }
}
