namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// The <see cref="SearchSuggestionsRequest"/> defines the structure of
    /// search requests to <see cref="ISearchSuggestions2017"/>.
    /// </summary>
    public class SearchSuggestionsRequest
    {
        /// <summary>
        /// The current value being typed in by the user.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The calling composer.
        /// </summary>
        public IComposerDataViewModel Composer { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="SearchSuggestionsRequest"/>.
        /// </summary>
        public SearchSuggestionsRequest()
        {
        }
    }
}
