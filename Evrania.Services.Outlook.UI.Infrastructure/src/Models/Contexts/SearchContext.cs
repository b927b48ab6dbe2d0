using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The query a search list runs and the kind of search it came from.
    /// </summary>
    public class SearchContext : ISearchContext
    {
        public IQuery Query { get; set; }

        public SearchCategoryNames Category { get; set; }
    }
}
