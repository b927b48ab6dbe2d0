using System;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Provides access to the Help Contents.
    /// </summary>
    public interface IHelpService : IDisposable
    {
        /// <summary>
        /// Perform a full text search on the Help Contents.
        /// </summary>
        /// <param name="helpSearchParameters">The help search parameters.</param>
        /// <returns>The results</returns>
        HelpSearchResult Search(HelpSearchParameters helpSearchParameters);

        /// <summary>
        /// Gets the help content for a given content ID and language.
        /// </summary>
        /// <param name="contentId">The content id</param>
        /// <param name="language">The localized language</param>
        /// <returns> A search result set containing the single item</returns>
        HelpSearchResult GetContent(string contentId, string language);
    }
}
