/*
 * Declares the suggestions presenter: an observable list of items and the index of the active one.
 * It exposes PropertyChanged.
 */
using System.Collections.ObjectModel;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface ISuggestionsDataViewModel : System.ComponentModel.INotifyPropertyChanged, IPresenterDataViewModel
    {
        #region Public Properties

        ObservableCollection<ISuggestionItemViewModel> Items { get; set; }

        int ActiveItemIndex { get; set; }

        #endregion
    }
}
