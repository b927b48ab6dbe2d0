/*
 * Holds a search query and its category for IContext.Search; both are settable.
 */
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISearchContext
    {
        #region Public Properties

        IQuery Query { get; set; }

        SearchCategoryNames Category { get; set; }

        #endregion
    }

}
