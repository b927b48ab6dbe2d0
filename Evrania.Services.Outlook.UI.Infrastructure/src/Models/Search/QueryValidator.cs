using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// A query can run when it names at least one criterion: text, a sender or recipient, an attachment text, a
    /// smart tag or a folder.
    /// </summary>
    public class QueryValidator : IQueryValidator
    {
        private readonly IQuery _query;

        public QueryValidator(IQuery query)
        {
            _query = query;
        }

        public bool IsValid
        {
            get
            {
                return _query != null &&
                       (!string.IsNullOrWhiteSpace(_query.TextEdit) || !string.IsNullOrWhiteSpace(_query.SentEdit) ||
                        !string.IsNullOrWhiteSpace(_query.DocsEdit) || !string.IsNullOrWhiteSpace(_query.SmartFolder) ||
                        !string.IsNullOrWhiteSpace(_query.FolderId));
            }
        }
    }
}
