using System.Windows.Input;

using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The <see cref="SearchSuggestionItemViewModel"/> is the model of
    /// a suggestible item used to track and review query related entries.
    /// <para></para>
    /// Context is used to identify and decide how this item may be used.
    /// </summary>
    public class SearchSuggestionItemViewModel : SuggestionItemViewModelBase
    {
        private IQuery _query;
        private ICommand _deleteCommand;

        public IQuery Query
        {
            get
            {
                return _query;
            }
            set
            {
                // The property name is passed as a literal, so renaming Query means updating this
                // string or the notification will carry a stale name.
                this.SetProperty(ref _query, value, "Query");
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand;
            }
            set
            {
                // nameof keeps the notification name in step with the property name.
                this.SetProperty(ref _deleteCommand, value, nameof(DeleteCommand));
            }
        }
    }
}
