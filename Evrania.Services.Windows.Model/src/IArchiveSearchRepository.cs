using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Reads / writes Archive Search data.
    /// </summary>
    internal interface IArchiveSearchRepository
    {
        /// <summary>
        /// Performs a search using a Evrania Cloud mail archive search.
        /// </summary>
        /// <param name="query">The XML query</param>
        /// <param name="name">The search name</param>
        /// <param name="nextPageMetadata">Next page metadata to be included in the request</param>
        /// <param name="saveAsRecent">Save this as a recent search</param>
        /// <returns>The results of the search</returns>
        QueryResult Search(string query, string name, NextPageMetadata nextPageMetadata, bool saveAsRecent);

        /// <summary>
        /// Performs a search using a Evrania Cloud mail archive search.
        /// </summary>
        /// <param name="query">The XML query</param>
        /// <param name="name">The search name</param>
        /// <param name="nextPageMetadata">Next page metadata to be included in the request</param>
        /// <returns>The results of the search</returns>
        QueryResult SearchSecureMessages(string query, string name, NextPageMetadata nextPageMetadata);

        /// <summary>
        /// Gets saved searches.
        /// </summary>
        /// <param name="type">The type of searches to get.</param>
        /// <returns>The saved searches.</returns>
        IEnumerable<RetainedQuery> GetSavedSearces(RetainType type);

        /// <summary>
        /// Saves a search.
        /// </summary>
        /// <param name="type">The type of search to save.</param>
        /// <param name="name">The name of the search.</param>
        /// <param name="searchXml">The search as XML.</param>
        /// <returns>The saved search.</returns>
        RetainedQuery SaveSearch(RetainType type, string name, string searchXml);

        /// <summary>
        /// Saves a search.
        /// </summary>
        /// <param name="type">The type of search to save.</param>
        /// <param name="name">The name of the search.</param>
        /// <param name="query">The search query.</param>
        /// <returns>The saved search.</returns>
        RetainedQuery SaveSearch(RetainType type, string name, ArchiveQuery query);

        /// <summary>
        /// Deletes a saved search.
        /// </summary>
        /// <param name="id">The id of the saved search.</param>
        void DeleteSavedSearch(string id);

        /// <summary>
        /// Deletes all saved searches matching type.
        /// </summary>
        /// <param name="type">The type of the save searches.</param>
        void DeleteAllSavedSearches(RetainType type);
        
        /// <summary>
        /// Caches the saved searches data items.
        /// </summary>
        void CacheSavedSearches(ClientSessionId sessionId);

        /// <summary>
        /// Gets the contacts from the archive.
        /// </summary>
        /// <returns>The contacts</returns>
        IEnumerable<MailAddress> GetRecentContacts();

        /// <summary>
        /// Gets the contacts from the archive and saves them to the cache.
        /// </summary>
        void CacheRecentContacts(ClientSessionId sessionId);
    }
}
