using System;
using System.Windows.Input;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// Represents a data view model for a search composer.
    /// </summary>
    public class SearchComposerDataViewModel : ComposerDataViewModelBase, ISearchComposerDataViewModel
    {
        /// <summary>
        /// Adds a category, options and a query on top of the shared composer state.
        /// </summary>
        SearchComposerCategoryNames _category;
        ISearchOptionsDataViewModel _options;
        ICommand _toggleOptionsCommand;
        IQuery _query;

        /// <summary>
        /// See <see cref="ISearchComposerDataViewModel.Category"/> for details.
        /// </summary>
        public SearchComposerCategoryNames Category
        {
            get { return _category; }
            set { SetProperty(ref _category, value); }
        }

        /// <summary>
        /// Query raises no change notice, so bindings will not see later assignments.
        /// </summary>
        public IQuery Query { get { return _query; } set { _query = value; } }

        /// <summary>
        /// See <see cref="ISearchComposerDataViewModel.Options"/> for details.
        /// </summary>
        public ISearchOptionsDataViewModel Options
        {
            get { return _options; }
            set { SetProperty(ref _options, value); }
        }

        /// <summary>
        /// The owner assigns a callback used to move focus into the composer; it may be null until
        /// assigned.
        /// </summary>
        public Action Focus { get; set; }

        /// <summary>
        /// See <see cref="ISearchComposerDataViewModel.ToggleOptionsCommand"/> for details.
        /// </summary>
        public ICommand ToggleOptionsCommand
        {
            get { return _toggleOptionsCommand; }
            set { _toggleOptionsCommand = value; }
        }
    }
}
