/*
 * Keeps string keys with the local time each was last added, so callers can test whether a key was
 * seen recently. Entries older than the time-to-live, five minutes by default, are dropped only by
 * RemoveExpiredEntries, which Add also runs when autoExpire is set.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Evrania.Services.Windows.Core
{
    internal class TimeBoundList
    {
        private readonly TimeSpan _timeToLive;
        private bool _autoExpire;
        private ConcurrentDictionary<string, DateTime> _items = new ConcurrentDictionary<string, DateTime>();
        private object _lock = new object();

        public TimeBoundList() : this(5, false)
        {
        }

        public TimeBoundList(int minutes, bool autoExpire)
        {
            _autoExpire = autoExpire;
            _timeToLive = TimeSpan.FromMinutes(minutes);
        }

        public void Add(string item)
        {
            lock (_lock)
            {
                // Adding an existing key resets its time, restarting its lifetime.
                _items.AddOrUpdate(item, DateTime.Now, (s, d) => DateTime.Now);
                if (_autoExpire)
                {
                    RemoveExpiredEntries();
                }
            }
        }

        public bool Contains(string item)
        {
            return _items.ContainsKey(item);
        }

        public void Remove(string item)
        {
            DateTime date;
            _items.TryRemove(item, out date);
        }

        public void RemoveExpiredEntries()
        {
            // Contains ignores age, so an expired key still reports true until this runs. With
            // five minutes, an entry added at 10:00 is removed by any run from 10:05 on.
            var forDeletion = _items.Where(item => DateTime.Now - item.Value >= _timeToLive).Select(item => item.Key);
            foreach (var remove in forDeletion)
            {
                DateTime time;
                _items.TryRemove(remove, out time);
            }
        }
    }
}
