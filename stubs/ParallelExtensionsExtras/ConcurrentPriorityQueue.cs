// Stub: stands in for System.Collections.Concurrent.ConcurrentPriorityQueue<TKey, TValue> (a thread-safe priority
// queue: TryDequeue takes the entry with the lowest key, entries of equal key in the order they came).
using System.Collections.Generic;

namespace System.Collections.Concurrent
{
    public class ConcurrentPriorityQueue<TKey, TValue> where TKey : IComparable<TKey>
    {
        private readonly object _sync = new object();
        // A binary min-heap on (key, arrival number).
        private readonly List<Entry> _heap = new List<Entry>();
        private long _arrivals;

        public void Enqueue(TKey priority, TValue value)
        {
            lock (_sync)
            {
                _heap.Add(new Entry(priority, value, _arrivals++));
                SiftUp(_heap.Count - 1);
            }
        }

        public bool TryDequeue(out KeyValuePair<TKey, TValue> result)
        {
            lock (_sync)
            {
                if (_heap.Count == 0)
                {
                    result = default(KeyValuePair<TKey, TValue>);
                    return false;
                }

                result = new KeyValuePair<TKey, TValue>(_heap[0].Key, _heap[0].Value);
                RemoveAt(0);
                return true;
            }
        }

        /// <summary>
        /// Removes the first queued entry with this key and value; returns whether there was one.
        /// </summary>
        public bool Remove(TKey priority, TValue value)
        {
            lock (_sync)
            {
                var index = _heap.FindIndex(e => e.Key.CompareTo(priority) == 0 && EqualityComparer<TValue>.Default.Equals(e.Value, value));
                if (index < 0)
                {
                    return false;
                }

                RemoveAt(index);
                return true;
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                _heap.Clear();
            }
        }

        private void RemoveAt(int index)
        {
            var last = _heap.Count - 1;
            _heap[index] = _heap[last];
            _heap.RemoveAt(last);
            if (index < _heap.Count)
            {
                SiftUp(index);
                SiftDown(index);
            }
        }

        private void SiftUp(int index)
        {
            while (index > 0)
            {
                var parent = (index - 1) / 2;
                if (!Less(_heap[index], _heap[parent]))
                {
                    return;
                }

                Swap(index, parent);
                index = parent;
            }
        }

        private void SiftDown(int index)
        {
            while (true)
            {
                var smallest = index;
                var left = 2 * index + 1;
                var right = left + 1;
                if (left < _heap.Count && Less(_heap[left], _heap[smallest]))
                {
                    smallest = left;
                }

                if (right < _heap.Count && Less(_heap[right], _heap[smallest]))
                {
                    smallest = right;
                }

                if (smallest == index)
                {
                    return;
                }

                Swap(index, smallest);
                index = smallest;
            }
        }

        private static bool Less(Entry a, Entry b)
        {
            var byKey = a.Key.CompareTo(b.Key);
            return byKey < 0 || (byKey == 0 && a.Arrival < b.Arrival);
        }

        private void Swap(int i, int j)
        {
            var entry = _heap[i];
            _heap[i] = _heap[j];
            _heap[j] = entry;
        }

        private struct Entry
        {
            public Entry(TKey key, TValue value, long arrival)
            {
                Key = key;
                Value = value;
                Arrival = arrival;
            }

            public TKey Key { get; }

            public TValue Value { get; }

            public long Arrival { get; }
        }
    }
}
