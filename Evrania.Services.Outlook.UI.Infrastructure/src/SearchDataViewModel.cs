using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;
using ArchiveQuery = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// Represents a search view model.
    /// </summary>
    public class SearchDataViewModel : ObservableBase, ISearchDataViewModel
    {
        /// <summary>
        /// Holds the search state: the category, two search composers, a filter composer, the sort
        /// direction and the search state.
        /// </summary>
        DataContainerCategoryNames _category;
        /// <summary>
        /// The shell and Outlook composers are separate instances, so each keeps its own query and
        /// options.
        /// </summary>
        ISearchComposerDataViewModel _shellComposer;
        ISearchComposerDataViewModel _outlookComposer;
        IFilterComposerDataViewModel _filterComposer;
        ArchiveQuery.SortDirection _sortDirection;
        Services.SearchDataStateNames _state;
            
        /// <summary>
        /// Set once during setup; like the other commands, assigning it raises no change notice.
        /// </summary>
        ICommand _toggleSortDirectionCommand;

        /// <summary>
        /// See <see cref="ISearchDataViewModel.Category"/> for a description.
        /// </summary>
        public DataContainerCategoryNames Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        /// <summary>
        /// See <see cref="ISearchDataViewModel.ShellComposer"/> for a description.
        /// </summary>
        public ISearchComposerDataViewModel ShellComposer
        {
            get { return _shellComposer; }
            set { SetProperty(ref _shellComposer, value); }
        }

        /// <summary>
        /// See <see cref="ISearchDataViewModel.OutlookComposer"/> for a description.
        /// </summary>
        public ISearchComposerDataViewModel OutlookComposer
        {
            get { return _outlookComposer; }
            set { SetProperty(ref _outlookComposer, value); }
        }

        /// <summary>
        /// See <see cref="ISearchDataViewModel.FilterComposer"/> for a description.
        /// </summary>
        public IFilterComposerDataViewModel FilterComposer
        {
            get { return _filterComposer; }
            set { SetProperty(ref _filterComposer, value); }
        }
            
        /// <summary>
        /// See <see cref="ISearchDataViewModel.SortDirection"/> for a description.
        /// </summary>
        public ArchiveQuery.SortDirection SortDirection
        {
            get { return _sortDirection; }
            // Views bound to the sort direction update when it changes, for example after the
            // toggle command runs.
            set { SetProperty(ref _sortDirection, value); }
        }

        /// <summary>
        /// See <see cref="ISearchDataViewModel.State"/> for a description.
        /// </summary>
        public Services.SearchDataStateNames State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        /// <summary>
        /// See <see cref="ISearchDataViewModel.ToggleSortDirectionCommand"/> for a description.
        /// </summary>
        public ICommand ToggleSortDirectionCommand
        {
            get { return _toggleSortDirectionCommand; }
            set { _toggleSortDirectionCommand = value; }
        }
    }
}
