/*
 * Routes archive searches and retained queries either to the MSO service or to local persistence.
 * Saved searches live on the service. Every other RetainType, recent searches included, is stored
 * through IPersistence under the session id captured at construction and the service's current
 * mailbox name. On delete, local ids are told apart from remote ones by DbIdPrefix at the start of
 * the id string. Saved-search caching and recent contacts are handed to an
 * ArchiveSearchCacheManager owned by this repository.
 */
using System;
using System.Collections.Generic;

using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Model;

using ArchiveQuery = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery.ArchiveQuery; //conflict in namespaces

namespace Evrania.Services.Windows.Core.Application.Repositories
{
    /// <summary>
    /// Archive Search Repository, key for RecentSeach/RentedSearch Ids is "RC#" prefix so be aware
    /// of this in client code when reading saved search id to work with both MSO and local saved searches
    /// </summary>
    internal class ArchiveSearchRepository : IArchiveSearchRepository
    {
        private const string DbIdPrefix = "RC#";
        private readonly IMsoService _msoService;
        private readonly IPersistence _persistence;
        /// <summary>
        /// One cache manager per repository, sharing the same service instance, so its caches live
        /// as long as this object.
        /// </summary>
        private ArchiveSearchCacheManager _archiveSearchCacheManager;
        private readonly ClientSessionId _sessionId;

        public ArchiveSearchRepository(IMsoService msoService, IPersistence persistence)
        {
            if (msoService == null) throw new ArgumentNullException("msoService");
            if (persistence == null) throw new ArgumentNullException("persistence");

            _msoService = msoService;
            _persistence = persistence;

            _archiveSearchCacheManager = new ArchiveSearchCacheManager(_msoService);
            // Read once from the constructing thread's context; every later call uses this id,
            // whatever thread it runs on.
            _sessionId = TlsContext<MswContext>.Current.SessionId;
        }

        /// <summary>
        /// The recent entry is saved only after the search returns, so a search that throws records
        /// nothing. The raw query string is what gets stored, and the RetainedQuery returned by
        /// SaveSearch is discarded.
        /// </summary>
        public QueryResult Search(string query, string name, NextPageMetadata nextPageMetadata, bool saveAsRecent)
        {
            // Perform the search and return the result
            var result = _msoService.Search(query, nextPageMetadata);

            // Save the recent search query
            if (saveAsRecent) SaveSearch(RetainType.RecentSearch, name, query);

            return result;
        }

        /// <summary>
        /// Secure-message searches are never recorded as recent searches.
        /// </summary>
        public QueryResult SearchSecureMessages(string query, string name, NextPageMetadata nextPageMetadata)
        {
            // Perform the search and return the result
            return _msoService.SearchSecureMessages(query, nextPageMetadata);
        }

        /// <summary>
        /// Only RetainType.SavedSearch reads from the service, and it calls the service directly
        /// rather than going through the cache manager. Any other type lists local rows for this
        /// session and mailbox, with DbIdPrefix passed along.
        /// </summary>
        public IEnumerable<RetainedQuery> GetSavedSearces(RetainType type)
        {
            if (type == RetainType.SavedSearch)
            {
                return _msoService.GetSavedSearches();
            }
            else
            {
                return _persistence.GetRetainedSearches(_sessionId, _msoService.MailboxName, DbIdPrefix);
            }
        }

        public RetainedQuery SaveSearch(RetainType type, string name, Interfaces.Data.ArchiveQuery.ArchiveQuery query)
        {
            // The query is stored in its ToString form and saved through the string overload.
            return SaveSearch(type, name, query.ToString());
        }

        public RetainedQuery SaveSearch(RetainType type, string name, string searchXml)
        {
            if (type == RetainType.SavedSearch)
            {
                return _msoService.AddSavedSearch(name, searchXml);
            }
            else
            {
                // save it in the db
                var dbId = _persistence.SaveRetainedSearch(_sessionId, _msoService.MailboxName, name, searchXml);
                // The row is read back by its new id rather than built here, so the caller gets
                // the record exactly as persistence returns it.
                return _persistence.GetRetainedSearch(_sessionId, dbId, DbIdPrefix);
            }
        }

        private static long MakeDbId(string rid)
        {
            // Example: "RC#42" becomes "42" and then 42. An id whose remainder is not a valid
            // Int64 makes Parse throw FormatException or OverflowException.
            return Int64.Parse(rid.Substring(DbIdPrefix.Length)); ; // cut off prefix
        }

        public void DeleteSavedSearch(string id)
        {            
            // Ids that are null or lack the prefix are treated as remote and passed to the service
            // as they are.
            if (id != null && id.StartsWith(DbIdPrefix))
            {
                // it's from DB (starts with prefix)                
                _persistence.DeleteRetainedSearch(_sessionId, MakeDbId(id));
            }
            else
            {                
                // remote
                _msoService.DeleteSavedSearch(id);
            }           
        }

        public void DeleteAllSavedSearches(RetainType type)
        {
            // Only local recent searches can be cleared, for this session and mailbox; every other
            // type throws.
            if (type == RetainType.RecentSearch)
            {
                _persistence.DeleteAllRetainedSearches(_sessionId, _msoService.MailboxName);
            }

            else
            {
                throw new NotImplementedException("delete for " + type.ToString() + " is not implemented on service layer side, you can only delete Recent searches");
            }
        }

        public void CacheSavedSearches(ClientSessionId sessionId)
        {
            _archiveSearchCacheManager.CacheSavedSearches(sessionId);
        }

        /// <summary>
        /// Goes through the cache manager, so the first call may wait up to its timeout for the
        /// service.
        /// </summary>
        public IEnumerable<MailAddress> GetRecentContacts() 
        {
            return _archiveSearchCacheManager.GetRecentContacts();
        }

        public void CacheRecentContacts(ClientSessionId sessionId) 
        {
            _archiveSearchCacheManager.CacheRecentContacts(sessionId);
        }
    }
}
