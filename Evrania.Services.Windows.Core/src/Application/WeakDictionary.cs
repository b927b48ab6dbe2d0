/*
 * Implements a size-capped dictionary that drops its least recently accessed entries. Each key in
 * the value map has a matching WeakToken in a second map holding its last access time; adds create
 * a token, reads through TryGetValue or the indexer refresh it, and removals delete from both
 * maps. When Add(key, value) brings the count to the cap or above, Cleanup removes the
 * oldest-accessed keys until the count equals the cap. Mutations and enumeration lock one shared
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Evrania.Services.Windows.Core.Application
{
    internal class WeakDictionary<TKey, TValue> : IDictionary<TKey, TValue> {
        private readonly Dictionary<TKey, TValue> _map = new Dictionary<TKey, TValue>();

        /// <summary>
        /// Holds only a UTC timestamp, set at creation and on Refresh; Cleanup orders keys by it.
        /// </summary>
        class WeakToken {
            private DateTime _lastAccess;

            public WeakToken() {
                _lastAccess = DateTime.UtcNow;
            }

            public void Refresh() {
                _lastAccess = DateTime.UtcNow;
            }

            public DateTime LastAccessTime {
                get {
                    return _lastAccess;
                }
            }
        }

        private readonly Dictionary<TKey, WeakToken> _weakMap = new Dictionary<TKey, WeakToken>();

        private readonly int _maxCachedElements;
        private readonly object _lockRoot = new object();

        /// <summary>
        /// The default cap is 1000 entries.
        /// </summary>
        public WeakDictionary(int maxCachedElements = 1000)
        {
            _maxCachedElements = maxCachedElements;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Enumeration walks a copy taken under the lock, so later changes do not affect a loop
            // already running.
            lock (_lockRoot)
            {
                var copy = new Dictionary<TKey, TValue>(_map);
                return copy.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Duplicate keys are ignored rather than throwing, and this overload never runs Cleanup.
        /// </summary>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            lock (_lockRoot) {
                if (!_map.ContainsKey(item.Key)) {
                    _map.Add(item.Key, item.Value);
                    _weakMap.Add(item.Key, new WeakToken());
                }
            }
        }

        public void Clear()
        {
            lock (_lockRoot) {
                _map.Clear();
                _weakMap.Clear();
            }
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches key and value together, without taking the lock.
            return _map.Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes by key alone; the pair's value is not compared.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (_lockRoot) {
                _weakMap.Remove(item.Key);
                return _map.Remove(item.Key);
            }
        }

        public int Count
        {
            get { return _map.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool ContainsKey(TKey key)
        {
            return _map.ContainsKey(key);
        }

        /// <summary>
        /// Cleanup runs after the lock block; with a cap of 1000, adding the 1001st key removes the
        /// one key with the oldest access time, while reaching exactly 1000 removes none.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (_lockRoot) {
                if (!_map.ContainsKey(key)) {
                    _map.Add(key, value);
                    _weakMap.Add(key, new WeakToken());
                }
            }
            if (_map.Count >= _maxCachedElements) {
                Cleanup();
            }
        }

        public bool Remove(TKey key)
        {
            lock (_lockRoot) {
                _weakMap.Remove(key);
                return _map.Remove(key);
            }
        }

        /// <summary>
        /// A hit refreshes the key's access time, keeping it out of the next Cleanup.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_lockRoot) {
                bool result =  _map.TryGetValue(key, out value);
                if (result) {
                    if (_weakMap.ContainsKey(key)) {
                        _weakMap[key].Refresh();
                    }
                }
                return result;
            }
        }

        public TValue this[TKey key]
        {
            // Returns default(TValue) for a missing key instead of throwing.
            get
            {
                TValue value;
                if (TryGetValue(key, out value)) {
                    return value;
                }
                return default(TValue);
            }
            set
            {
                // Existing keys get the new value and a fresh token; new keys go through Add,
                // which may run Cleanup. Add re-enters the same lock, which Monitor allows.
                lock (_lockRoot) {
                    if (_map.ContainsKey(key)) {
                        _map[key] = value;
                    }
                    Add(key, value);
                    _weakMap[key] = new WeakToken();
                }
            }
        }

        /// <summary>
        /// Keys and Values return the inner dictionary's live collections, not snapshots.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get { return _map.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return _map.Values; }
        }

        /// <summary>
        /// Take gets the count minus the cap, so nothing is removed at or below the cap; the list
        /// is materialized first because Remove changes the map being ordered.
        /// </summary>
        private void Cleanup() {
            lock (_lockRoot) {
                var toDelete =
                    _weakMap.OrderBy(pair => pair.Value.LastAccessTime).Take(_weakMap.Count - _maxCachedElements).
                        ToList();
                foreach (var pair in toDelete) {
                    Remove(pair.Key);
                }
            }
        }
    }
}
