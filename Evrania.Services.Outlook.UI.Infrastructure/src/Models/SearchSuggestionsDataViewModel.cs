using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;


namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Represents a search suggestions data view model.
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Models.SuggestionsDataViewModelBase" />
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Models.ISearchSuggestionsDataViewModel" />
    public class SearchSuggestionsDataViewModel : SuggestionsDataViewModelBase, ISearchSuggestionsDataViewModel
    {
        private ICommand _toggleOptionsCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchSuggestionsDataViewModel"/> class.
        /// </summary>
        public SearchSuggestionsDataViewModel()
        {
            // Grouping is attached to the default view of the collection created by the base
            // constructor, which runs first. A collection assigned to Items later has its own
            // default view without this grouping.
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(Items);
            // Cleared first so the shared default view groups only by Category.
            collectionView.GroupDescriptions.Clear();
            // "Category" is resolved by name on each item and must match
            // SuggestionItemViewModelBase.Category.
            collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
        }

        /// <summary>
        /// Gets or sets the toggles filter view open/close command.
        /// </summary>
        /// <value>
        /// The toggle filter view command.
        /// </value>
        public ICommand ToggleOptionsCommand
        {
            get { return _toggleOptionsCommand; }
            // No change notification is raised, so the command must be set before a binding first
            // reads it.
            set { _toggleOptionsCommand = value; }
        }
    }
}
