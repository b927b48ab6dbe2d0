/*
 * Declares a data container view model for one category. It holds its context, a list of items
 * with its own load state, a details item with a separate state, the selected item and a
 * multi-selection list, the reading pane position and search data. Only the two commands are
 * settable; every other member is read-only through this interface.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IDataContainerViewModel
    {
        #region Public Properties

        DataContainerCategoryNames Category { get; }

        IContext Context { get; }

        IDataItemViewModel Details { get; }

        DataContainerStateNames DetailsState { get; }

        ObservableCollection<IDataItemViewModel> ListItems { get; }

        DataContainerStateNames ListItemsState { get; }

        ICommand PopOutCommand { get; set; }

        PanePositionNames ReadingPanePosition { get; }

        ICommand RequestNextPageCommand { get; set; }

        ISearchDataViewModel SearchData { get; }

        IDataItemViewModel SelectedItem { get; }

        ObservableCollection<IDataItemViewModel> SelectedListItems { get; }

        #endregion
    }
}
