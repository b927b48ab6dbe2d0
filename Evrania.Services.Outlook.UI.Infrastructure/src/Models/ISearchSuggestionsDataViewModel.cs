/*
 * Adds a settable options toggle command to the suggestions view model used for search.
 */
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISearchSuggestionsDataViewModel : ISuggestionsDataViewModel
    {
        #region Public Properties

        ICommand ToggleOptionsCommand { get; set; }

        #endregion
    }
}
