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

    

    /// <summary>
    /// Add = 0 is the default of an unset field.
    /// </summary>
    public enum SearchCategoryNames
    {
        Add,

        Execute,

        Update
    }
}
