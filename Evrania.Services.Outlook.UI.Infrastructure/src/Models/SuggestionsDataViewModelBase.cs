using System.Collections.ObjectModel;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Suggestions data backing view model
    /// </summary>
    public abstract class SuggestionsDataViewModelBase : ObservableBase, ISuggestionsDataViewModel
    {
        /// <summary>
        /// Backing field for Parent
        /// </summary>
        private IComposerDataViewModel _parent;

        /// <summary>
        /// Backing field for SuggestionItems
        /// </summary>
        private ObservableCollection<ISuggestionItemViewModel> _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="SuggestionsDataViewModelBase"/> class.
        /// </summary>
        protected SuggestionsDataViewModelBase()
        {
            // Created here so that derived constructors, which run after this one, can already
            // build views over Items.
            Items = new ObservableCollection<ISuggestionItemViewModel>();
        }

        /// <summary>
        /// Gets or sets the composer context.
        /// </summary>
        /// <value>The parent.</value>
        public IComposerDataViewModel Parent
        {
            get { return _parent; }
            set { SetProperty(ref _parent, value); }
        }

        /// <summary>
        /// Gets or sets the suggestions collection.
        /// </summary>
        /// <value>The suggestions.</value>
        public ObservableCollection<ISuggestionItemViewModel> Items
        {
            get { return _items; }
            // Replacing the collection raises a change notification, but views and groupings
            // attached to the old collection stay with the old collection.
            set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Gets or sets the active item index.
        /// </summary>
        /// <value>The index of the active item.</value>
        public int ActiveItemIndex
        {
            // -1, from the field initializer, means no item is active.
            get { return _activeItemIndex; }
            set { SetProperty(ref _activeItemIndex, value); }
        }

        /// <summary>
        /// Backing field for _activeItemIndex
        /// </summary>
        private int _activeItemIndex = -1;
    }
}
