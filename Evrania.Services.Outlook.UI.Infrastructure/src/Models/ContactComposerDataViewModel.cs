namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// A composer for one address of a search (its From or To field): the typed text is its Context, and its
    /// suggestions are contacts.
    /// </summary>
    public interface IContactComposerDataViewModel : IComposerDataViewModel
    {
    }

    /// <summary>
    /// The From or To field of the search options.
    /// </summary>
    public class ContactComposerDataViewModel : ComposerDataViewModelBase, IContactComposerDataViewModel
    {
    }

    /// <summary>
    /// The contacts offered while an address is typed.
    /// </summary>
    public class ContactSuggestionsDataViewModel : SuggestionsDataViewModelBase
    {
    }

    /// <summary>
    /// One offered contact: its name and address, and Data, the text that goes into the composer when it is chosen.
    /// </summary>
    public class ContactSuggestionItemViewModel : SuggestionItemViewModelBase
    {
        private string _data;
        private string _displayName;
        private string _address;

        public string Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { SetProperty(ref _displayName, value); }
        }

        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }
    }
}
