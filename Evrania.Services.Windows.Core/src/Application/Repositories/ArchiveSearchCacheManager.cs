/*
 * Keeps two in-memory caches fed by the MSO service, one of saved searches and one of recent
 * contacts, and builds both the same way. A ManualResetEvent created on first use marks a cache as
 * started. A background task fetches the list, under an MswContext for the given session, and adds
 * the results only if the list is still empty. The event is set when the fetch ends, whether it
 * succeeded or threw. Readers start that fetch if needed, wait up to CallTimeout for the event,
 * retry on their own thread when the list is still empty, and return an array copy.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Evrania.Services.Windows.Model;

using ILog = Evrania.Logging.ILog;
using LogFactory = Evrania.Services.Windows.Common.LogFactory;

namespace Evrania.Services.Windows.Core.Application.Repositories
{
    /// <summary>
    /// This class only contains the functions required to interact with the MSO Web Service. 
    /// </summary>
    internal class ArchiveSearchCacheManager
    {
        /// <summary>
        /// Both caches below are filled by the first fill to return and never cleared; a later
        /// fill finds them filled and adds nothing.
        /// </summary>
        private readonly IMsoService _msoService;
        /// <summary>
        /// Milliseconds, as passed to WaitOne(int), so readers wait at most 5 seconds for a
        /// background fill before going on without it.
        /// </summary>
        private const int CallTimeout = 5000;

        private readonly ILog _log = LogFactory.GetLogger(typeof(ArchiveSearchCacheManager));

        public ArchiveSearchCacheManager(IMsoService msoService)
        {
            _msoService = msoService;
        }

        #region SavedSearches

        /// <summary>
        /// The list object is also the lock for fills and reads. It is created once and only ever
        /// appended to, either by a fill or by AddSavedSearch.
        /// </summary>
        private readonly List<Interfaces.Data.ArchiveQuery.RetainedQuery> _savedSearches = new List<Interfaces.Data.ArchiveQuery.RetainedQuery>();
        
        /// <summary>
        /// The cache counts as initialised as soon as its event exists, before any data arrives. So
        /// GetSavedSearches only starts a fetch when no event exists yet, and later readers wait on
        /// the existing one.
        /// </summary>
        private bool IsSavedSearchesCacheInitialised { get { return _savedSearchesCachingCompleted != null; } }
        /// <summary>
        /// Created unsignalled and never reset, so once any fill has finished every later wait
        /// returns at once.
        /// </summary>
        private ManualResetEvent _savedSearchesCachingCompleted;

        private void InitialiseSavedSearchesCache()
        {
            // Repeated calls keep the first event, so a fill that has already signalled is not
            // undone by a new CacheSavedSearches call.
            if (IsSavedSearchesCacheInitialised == false)
            {
                _savedSearchesCachingCompleted = new ManualResetEvent(false);
                if (_log.IsDebugEnabled) _log.Debug("IntialiseSavedSearchesCache: Initialising cache.");
            }
        }

        private bool WaitOnSavedSearchesTask(int timeout)
        {
            // Without an event there is no fill to wait for, and returning false sends the caller
            // on to its timeout log and synchronous retry.
            if (IsSavedSearchesCacheInitialised == false) return false;
            return _savedSearchesCachingCompleted.WaitOne(timeout);
        }

        /// <summary>
        /// Returns immediately. Each call starts its own background task even when a fill has
        /// already completed, and that task's results only go in if the list is still empty.
        /// </summary>
        public void CacheSavedSearches(ClientSessionId sessionId)
        {
            InitialiseSavedSearchesCache();

            Task.Factory.StartNew(() => CacheSavedSearchesTask(sessionId));
        }

        public Interfaces.Data.ArchiveQuery.RetainedQuery AddSavedSearch(string name, string searchXml)
        {
            // The service call comes first, so a call that throws adds nothing. The returned query
            // is then appended so readers see it without another fetch.
            var savedQuery = _msoService.AddSavedSearch(name, searchXml);
            _savedSearches.Add(savedQuery);    // add it to our cache
            return savedQuery;
        }

        /// <summary>
        /// A null session id, as used by the synchronous retry in GetSavedSearches, skips creating
        /// an MswContext and runs under whatever context the calling thread already has.
        /// </summary>
        private void CacheSavedSearchesTask(ClientSessionId sessionId = null)
        {
            if (_log.IsDebugEnabled) _log.Debug("CacheSavedSearchesTask: Started");
            
            try
            {
                // When starting a new task for a cache refresh in the background thread, we need to set the MSW context to the correct threadID.
                IEnumerable<Interfaces.Data.ArchiveQuery.RetainedQuery> queries;
                if (sessionId != null)
                {
                    using (new MswContext(sessionId))
                    {
                        queries = _msoService.GetSavedSearches();
                        // A null or empty result leaves the list empty, so the next reader's retry
                        // fetches again.
                        if (queries != null)
                            lock (_savedSearches) if (_savedSearches.Count == 0) _savedSearches.AddRange(queries);
                    }
                }
                else
                {
                    queries = _msoService.GetSavedSearches();
                    if (queries != null)
                        lock (_savedSearches) if (_savedSearches.Count == 0) _savedSearches.AddRange(queries);
                }

                if (_log.IsDebugEnabled) _log.Debug("CacheSavedSearchesTask: Completed.  Found {0} saved searches.", _savedSearches.Count);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("CacheSavedSearchesTask: Unexpected exception ", ex);
            }
            finally
            {
                // Set in finally so a fetch that throws still releases waiters, rather than making
                // every reader sit out the full timeout.
                _savedSearchesCachingCompleted.Set();
            }
        }

        public IEnumerable<Interfaces.Data.ArchiveQuery.RetainedQuery> GetSavedSearches()
        {
            // The first reader starts the fill with the session id of the context on its own
            // thread.
            if (IsSavedSearchesCacheInitialised == false)
            {
                CacheSavedSearches(TlsContext<MswContext>.Current.SessionId);
            }
            // A timeout is only logged; the method then carries on with whatever the list holds.
            if (WaitOnSavedSearchesTask(CallTimeout) == false && _log.IsErrorEnabled)
                _log.Error("GetSavedSearches: Service call did not complete within timeout ({0}).", CallTimeout);

            // Sometimes the client calls GetSavedSearches quickly again, but our background thread CacheSavedSearchesTask didn't finish last time
            if (_savedSearches.Count == 0) CacheSavedSearchesTask();

            if (_log.IsDebugEnabled) _log.Debug("GetSavedSearches: Found {0} saved searches.", _savedSearches.Count);

            // Returns a copy taken under the cache lock.
            lock (_savedSearches) return _savedSearches.ToArray();
        }
        #endregion //SavedSearches

        #region RecentContacts

        /// <summary>
        /// Same scheme as the saved-search cache, with this list as its own lock; nothing here adds
        /// single entries to it.
        /// </summary>
        private readonly List<Interfaces.Data.MailAddress> _recentContacts = new List<Interfaces.Data.MailAddress>();
        
        private bool IsRecentContactsCacheInitialised { get { return _recentContactsCachingCompleted != null; } }
        private ManualResetEvent _recentContactsCachingCompleted;

        private void InitialiseRecentContactsCache()
        {
            if (IsRecentContactsCacheInitialised == false)
            {
                _recentContactsCachingCompleted = new ManualResetEvent(false);
                if (_log.IsDebugEnabled) _log.Debug("InitialiseRecentContactsCache: Initialising cache.");
            }
        }
        private bool WaitOnRecentContactsTask(int timeout)
        {
            if (IsRecentContactsCacheInitialised == false) return false;
            return _recentContactsCachingCompleted.WaitOne(timeout);
        }

        /// <summary>
        /// Like CacheSavedSearches, every call starts a new background task, but the event is
        /// created only once.
        /// </summary>
        public void CacheRecentContacts(ClientSessionId sessionId)
        {
            InitialiseRecentContactsCache();

            Task.Factory.StartNew(() => CacheRecentContactsTask(sessionId));
        }

        private void CacheRecentContactsTask(ClientSessionId sessionId = null)
        {
            if (_log.IsDebugEnabled) _log.Debug("CacheRecentContactsTask: Started");
            try
            {
                // When starting a new task for a cache refresh in the background thread, we need to set the MSW context to the correct threadID.
                IEnumerable<Interfaces.Data.MailAddress> contacts;
                if (sessionId != null)
                {
                    using (new MswContext(sessionId))
                    {
                        contacts = _msoService.GetRecentContacts();
                        if (contacts != null)
                            lock (_recentContacts) if (_recentContacts.Count == 0) _recentContacts.AddRange(contacts);
                    }
                }
                else
                {
                    contacts = _msoService.GetRecentContacts();
                    if (contacts != null)
                        lock (_recentContacts) if (_recentContacts.Count == 0) _recentContacts.AddRange(contacts);
                }

                if (_log.IsDebugEnabled) _log.Debug("CacheRecentContactsTask: Completed.  Found {0} recent contacts.", _recentContacts.Count);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("CacheRecentContactsTask: Unexpected exception ", ex);
            }
            finally
            {
                // Set in finally so readers are released even when the service call throws.
                _recentContactsCachingCompleted.Set();
            }
        }

        public IEnumerable<Interfaces.Data.MailAddress> GetRecentContacts()
        {
            if (IsRecentContactsCacheInitialised == false)
            {
                CacheRecentContacts(TlsContext<MswContext>.Current.SessionId);
            }

            // Example: if the background fetch takes 8 seconds, this wait returns false after 5
            // seconds. The list is still empty, so the retry below fetches again on the caller's
            // thread.
            if (WaitOnRecentContactsTask(CallTimeout) == false && _log.IsErrorEnabled) 
                _log.Error("GetRecentContacts: Service call did not complete within timeout ({0}).", CallTimeout);
            
            // Sometimes the client calls GetRecentContacts quickly again, but our background thread CacheRecentContactsTask didn't finish last time
            if (_recentContacts.Count == 0) CacheRecentContactsTask();

            if (_log.IsDebugEnabled) _log.Debug("GetRecentContacts: Found {0} recent contacts.", _recentContacts.Count);
            // Returning an array means callers do not see entries appended later.
            lock (_recentContacts) return _recentContacts.ToArray();
        }

        #endregion //RecentContacts
    }
}
