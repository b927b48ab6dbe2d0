/*
 * Stores values under a pair of keys by keeping one inner Dictionary for each high key inside an
 * outer Dictionary. The indexer setter creates the inner dictionary on first use. The getter
 * throws ArgumentOutOfRangeException naming whichever key level is missing, while TryGetValue and
 * SafeGetValue do the same lookup without throwing. No locking is done.
 */
using System;
using System.Collections.Generic;

namespace Evrania.Services.Outlook.AddIn.Common
{
    public class MultiKeyDictionary<H, L, V> where H : IComparable where L : IComparable
    {
        /// <summary>
        /// The IComparable constraints play no part in lookups; keys are matched through Dictionary
        /// hashing and equality.
        /// </summary>
        private Dictionary<H, Dictionary<L, V>> c_dictionary;

        public MultiKeyDictionary()
        {
            c_dictionary = new Dictionary<H, Dictionary<L, V>>();
        }

        /// <summary>
        /// Example: setting [1, "a"] and then [1, "b"] fills one inner dictionary with two entries.
        /// Reading [2, "a"] throws for hiKey, and reading [1, "c"] throws for loKey.
        /// </summary>
        public V this[H hiKey, L loKey]
        {
            get
            {
                Dictionary<L, V> lowDictionary;
                if (c_dictionary.TryGetValue(hiKey, out lowDictionary))
                {
                    V value;
                    if (lowDictionary.TryGetValue(loKey, out value))
                    {
                        return value;
                    }
                    throw new ArgumentOutOfRangeException("loKey");
                }
                throw new ArgumentOutOfRangeException("hiKey");
            }
            set
            {
                Dictionary<L, V> lowDictionary;
                if (c_dictionary.TryGetValue(hiKey, out lowDictionary))
                {
                    lowDictionary[loKey] = value;
                    return;
                }
                lowDictionary = new Dictionary<L, V>();
                lowDictionary[loKey] = value;
                c_dictionary[hiKey] = lowDictionary;
            }
        }

        public bool ContainsKey(H hiKey)
        {
            return c_dictionary.ContainsKey(hiKey);
        }

        public bool ContainsKey(H hiKey, L loKey)
        {
            return c_dictionary.ContainsKey(hiKey) && c_dictionary[hiKey].ContainsKey(loKey);
        }

        /// <summary>
        /// Returns fallback only when either key is missing; a stored default(V) is still returned
        /// as found.
        /// </summary>
        public V SafeGetValue(H hiKey, L loKey, V fallback = default(V))
        {
            var value = default(V);
            if (TryGetValue(hiKey, loKey, out value))
            {
                return value;
            }
            return fallback;
        }

        public bool TryGetValue(H hiKey, L loKey, out V value)
        {
            Dictionary<L, V> lowDictionary;
            if (c_dictionary.TryGetValue(hiKey, out lowDictionary))
            {
                if (lowDictionary.TryGetValue(loKey, out value))
                {
                    return true;
                }
                return false;
            }
            value = default(V);
            return false;
        }

        public bool Remove(H hiKey)
        {
            return c_dictionary.Remove(hiKey);
        }

        /// <summary>
        /// Leaves an emptied inner dictionary in place, so ContainsKey(hiKey) stays true and Count
        /// is unchanged after the last low key is removed.
        /// </summary>
        public bool Remove(H hiKey, L loKey)
        {
            Dictionary<L, V> lowDictionary;
            return c_dictionary.TryGetValue(hiKey, out lowDictionary) && lowDictionary.Remove(loKey);
        }

        public void Clear()
        {
            c_dictionary.Clear();
        }

        /// <summary>
        /// Counts high keys, not stored values: [1,"a"] and [1,"b"] give a Count of 1.
        /// </summary>
        public int Count { get { return c_dictionary.Count; } }
    }
}
