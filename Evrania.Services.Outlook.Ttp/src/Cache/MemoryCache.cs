using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    /// <summary>
    /// Thread-safe cache keyed by string token. Entries are evicted when Count exceeds
    /// MaximumCacheSize (oldest LastAccessed first) and by RemoveExpiredItems once older than
    /// ExpiryPeriod. When Enabled is false, writes are ignored and reads return default or null.
    /// </summary>
    public class MemoryCache<T> : IMemoryCache<T>
    {
        private const int DefaultExpiryPeriodInMinutes = 15; // default expiry time in minutes for cache entries
        private const int DefaultMaximumCacheSize = 100;    // default maximum cache size

        private readonly ILog _log = Log.Default.GetLogger(typeof(MemoryCache<T>));

        // Internal cache object to store values
        protected readonly ConcurrentDictionary<string, MemoryCacheEntry<T>> _cache =
            new ConcurrentDictionary<string, MemoryCacheEntry<T>>();

        protected readonly object _sync = new object();

        public bool Enabled { get; set; }

        // Maximum number of entries to cache - calls Cleanup when reached
        public int MaximumCacheSize { get; }

        // Time span a cache object is valid
        public TimeSpan ExpiryPeriod { get; set; }

        /// <summary>
        /// Determines if the cache is empty
        /// </summary>
        public bool IsEmpty { get { return !_cache.Any(); } }

        /// <summary>
        /// Returns the number of currently available items
        /// </summary>
        public int Count { get { return _cache.Count; } }

        /// <summary>
        /// Defaults give a 15-minute expiry and room for 100 entries.
        /// </summary>
        public MemoryCache() : this(DefaultExpiryPeriodInMinutes, DefaultMaximumCacheSize)
        {
        }

        /// <summary>
        /// Initializes the memory cache
        /// </summary>
        /// <param name="expiryPeriodInMinutes">Expiry time in minutes for cache items</param>
        /// <param name="maxCacheSize">Maximum number of cache entries stored</param>
        public MemoryCache(int expiryPeriodInMinutes, int maxCacheSize)
        {
            Enabled = true;

            MaximumCacheSize = maxCacheSize;

            ExpiryPeriod = TimeSpan.FromMinutes(expiryPeriodInMinutes);
        }

        /// <summary>
        /// Keeps the default 15-minute expiry and only changes the size limit.
        /// </summary>
        public MemoryCache(int maxCacheSize)
        {
            Enabled = true;

            MaximumCacheSize = maxCacheSize;

            ExpiryPeriod = TimeSpan.FromMinutes(DefaultExpiryPeriodInMinutes);
        }

        /// <summary>
        /// Adds an entry to the cache
        /// </summary>
        /// <param name="token">A token identifying the entry</param>
        /// <param name="entry">The entry to be stored.</param>
        public void AddEntry(string token, T entry)
        {
            // Bail immediately if not enabled
            if (!Enabled || string.IsNullOrWhiteSpace(token))
                return;

            // Overwrites any existing entry for the same token, which resets its access time.
            _cache[token] = new MemoryCacheEntry<T>(entry);

            // if too many items in the cache call cleanup
            if (_cache.Count > MaximumCacheSize)
                Cleanup();
        }

        /// <summary>
        /// Removes an entry from the cache
        /// </summary>
        public void RemoveEntry(string token)
        {
            // Bail immediately if not enabled
            if (!Enabled || string.IsNullOrWhiteSpace(token))
                return;

            _cache.TryRemove(token, out MemoryCacheEntry<T> _);
        }

        /// <summary>
        /// Returns an entry from the cache.
        /// </summary>
        public virtual T GetEntry(string token)
        {
            // Bail immediately if not enabled
            if (!Enabled || string.IsNullOrWhiteSpace(token))
                return default(T);

            // A read does not refresh LastAccessed, so eviction and expiry order follow insertion
            // or overwrite time, not use.
            if (_cache.TryGetValue(token, out MemoryCacheEntry<T> memoryCacheEntry))
                return memoryCacheEntry.Entry;

            return default(T);
        }

        /// <summary>
        /// Returns null rather than an empty list when disabled or when tokens is null. Tokens with
        /// no entry are skipped, so the result can be shorter than the input.
        /// </summary>
        public IEnumerable<T> GetEntries(IEnumerable<string> tokens)
        {
            // Bail immediately if not enabled
            if (!Enabled || tokens == null)
                return null;

            // The lock only serialises this method with Cleanup and RemoveExpiredItems. AddEntry
            // and RemoveEntry can still change the dictionary meanwhile.
            lock (_sync)
            {
                var entries = new List<T>();

                foreach (var token in tokens)
                {
                    if (_cache.TryGetValue(token, out MemoryCacheEntry<T> memoryCacheEntry))
                        entries.Add(memoryCacheEntry.Entry);
                }

                return entries;
            }
        }

        /// <summary>
        /// Checks if an entry for the given token exists
        /// </summary>
        public bool HasEntry(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                return false;

            // Unlike the other members, this checks the token before Enabled. Either way a
            // disabled cache reports no entries.
            return Enabled && _cache.ContainsKey(token);
        }

        /// <summary>
        /// Clears all cached data.
        /// </summary>
        public void Clear()
        {
            // Bail immediately if not enabled
            if (!Enabled)
                return;

            _cache.Clear();
        }

        /// <summary>
        /// Removes all items over the maximum cache count
        /// </summary>
        private void Cleanup()
        {
            lock (_sync)
            {
                // The count is re-read under the lock because another thread may already have
                // trimmed the cache since AddEntry checked it.
                var currentCount = _cache.Count;

                if (currentCount <= MaximumCacheSize)
                    return;

                // For example, 503 entries with a limit of 500 removes the 3 with the earliest
                // LastAccessed.
                var removeCount = currentCount - MaximumCacheSize;

                // sort entries ascending on last access time, oldest first
                var cacheEnum = _cache
                    .OrderBy(pair => pair.Value.LastAccessed)
                    .Take(removeCount);

                // The query is materialised first so that removal does not run while the
                // dictionary is being enumerated.
                var itemsToRemove = cacheEnum.ToList();
                if (!itemsToRemove.Any()) return;

                // Remove the oldest entries
                foreach (var pair in itemsToRemove)
                    _cache.TryRemove(pair.Key, out MemoryCacheEntry<T> _);
            }
        }

        /// <summary>
        /// Nothing calls this within the cache itself, so expiry happens only when an owner calls
        /// it. It returns how many entries were removed.
        /// </summary>
        public virtual int RemoveExpiredItems()
        {
            if (!Enabled || IsEmpty)
                return 0;

            var numberOfItemsRemoved = 0;

            lock (_sync)
            {
                // Works on a snapshot so entries can be removed from _cache while it iterates.
                var itemsToEvaluate = new ConcurrentDictionary<string, MemoryCacheEntry<T>>(_cache);

                foreach (var pair in itemsToEvaluate)
                {
                    // Age is measured from LastAccessed. With the 15-minute default, an entry last
                    // touched 16 minutes ago is removed.
                    var shouldRemoveItem = pair.Value.Age > ExpiryPeriod;

                    if (shouldRemoveItem)
                    {
                        _cache.TryRemove(pair.Key, out MemoryCacheEntry<T> _);

                        numberOfItemsRemoved++;

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("RemoveExpiredItems: EXPIRE entry from MEMORY cache. Age = {0}, Id = {1}.", pair.Value.Age,
                                pair.Key);
                        }
                    }
                }

            }

            return numberOfItemsRemoved;
        }

        /// <summary>
        /// Clear does nothing while Enabled is false, so disposing a disabled cache leaves its
        /// entries in place.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
    }

    /// <summary>
    /// Class that holds the actually cached object
    /// </summary>
    public class MemoryCacheEntry<T>
    {
        /// <summary>
        /// The actual instance of the object to be cached
        /// </summary>
        public T Entry { get; private set; }

        /// <summary>
        /// Starts at 1 and never goes below 0 (ReleaseRef stops at zero). No cache code shown here
        /// reads it.
        /// </summary>
        private int _refCount;
        private DateTime _lastAccessed;

        public DateTime LastAccessed => _lastAccessed;

        /// <summary>
        /// Initializes a cache packet
        /// </summary>
        /// <param name="entry">The entry to be cached</param>
        public MemoryCacheEntry(T entry)
        {
            Entry = entry;
            _refCount = 1;
            _lastAccessed = DateTime.Now;
        }

        /// <summary>
        /// Increments the reference counter and updates the last access time.
        /// </summary>
        public void AddRef()
        {
            _refCount++;
            _lastAccessed = DateTime.Now;
        }

        public int ReleaseRef()
        {
            if (_refCount > 0)
                _refCount--;

            return _refCount;
        }

        /// <summary>
        /// Returns whether this cache item is referenced or not.
        /// </summary>
        public bool IsReferenced => _refCount > 0;

        /// <summary>
        /// Uses local time, so a clock or daylight-saving change can shift ages and the eviction
        /// order.
        /// </summary>
        public TimeSpan Age => DateTime.Now - _lastAccessed;

        public void MarkEntryAsAccessed()
        {
            _lastAccessed = DateTime.Now;
        }
    }
}
