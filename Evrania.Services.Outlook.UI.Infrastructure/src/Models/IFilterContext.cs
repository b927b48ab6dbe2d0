/*
 * Holds the filter state kept in IContext: filter text, a separator string, the chosen option as
 * object, and a default-state flag.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IFilterContext
    {
        #region Public Properties

        string Filter { get; set; }

        string FilterSeparator { get; set; }

        object FilterOption { get; set; }

        bool IsDefaultState { get; set; }

        #endregion
    }
}
