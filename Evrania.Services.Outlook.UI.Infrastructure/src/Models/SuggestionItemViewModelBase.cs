using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Represents a suggestion item data view model.
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Models.ObservableBase" />
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Models.ISuggestionItemViewModel" />
    public class SuggestionItemViewModelBase : ObservableBase, ISuggestionItemViewModel
    {
        /// <summary>
        /// This is the property the search suggestions list groups by. It is matched through the
        /// string "Category" in SearchSuggestionsDataViewModel, so renaming it breaks that grouping
        /// without a compile error.
        /// </summary>
        private SuggestionCategoryNames _category;
        private ICommand _command;

        /// <summary>
        /// Gets or sets the suggestion category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public SuggestionCategoryNames Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public ICommand Command
        {
            get { return _command; }
            set { SetProperty(ref _command, value); }
        }
    }
}
