using System;
using System.Collections.Generic;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Core.Application.StreamCache
{
    /// <summary>
    /// The attachment data sources open in memory, by token, with a reference count per source.
    /// A source nobody holds and nobody has read for the expiry period is closed and dropped.
    /// Not thread-safe: MailAttachmentCache calls it under its own lock.
    /// </summary>
    internal class MailAttachmentMemoryCache
    {
        private static readonly ILog _log = LogFactory.GetLogger<MailAttachmentMemoryCache>();

        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();

        /// <summary>
        /// How long an unreferenced source stays open after its last use.
        /// </summary>
        public TimeSpan ExpiryPeriod { get; set; }

        public bool HasEntry(string mtoken)
        {
            lock (_entries)
                return _entries.ContainsKey(mtoken);
        }

        /// <summary>
        /// Adds a source held once by the caller; a source already cached under the token is
        /// replaced and closed.
        /// </summary>
        public void AddEntry(string mtoken, ForwardReadDataSource source)
        {
            Entry old;
            lock (_entries)
            {
                _entries.TryGetValue(mtoken, out old);
                _entries[mtoken] = new Entry(source);
            }
            if (old != null && old.Source != source)
            {
                old.Source.Dispose();
            }
        }

        /// <summary>
        /// The cached source, now held once more; null when there is none.
        /// </summary>
        public ForwardReadDataSource GetEntry(string mtoken)
        {
            lock (_entries)
            {
                Entry entry;
                if (!_entries.TryGetValue(mtoken, out entry))
                {
                    return null;
                }
                entry.References++;
                entry.LastAccess = DateTime.UtcNow;
                return entry.Source;
            }
        }

        public void MarkEntryAsAccessed(string mtoken)
        {
            lock (_entries)
            {
                Entry entry;
                if (_entries.TryGetValue(mtoken, out entry))
                {
                    entry.LastAccess = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Lets go of one hold on the source; returns how many holds remain (0 when none, or no
        /// such entry).
        /// </summary>
        public int ReleaseReference(string mtoken)
        {
            lock (_entries)
            {
                Entry entry;
                if (!_entries.TryGetValue(mtoken, out entry))
                {
                    return 0;
                }
                if (entry.References > 0)
                {
                    entry.References--;
                }
                entry.LastAccess = DateTime.UtcNow;
                return entry.References;
            }
        }

        /// <summary>
        /// Closes and drops the sources nobody holds whose last use is older than the expiry
        /// period.
        /// </summary>
        public void RemoveExpiredItems()
        {
            List<KeyValuePair<string, Entry>> expired;
            lock (_entries)
            {
                var threshold = DateTime.UtcNow - ExpiryPeriod;
                expired = _entries.Where(e => e.Value.References <= 0 && e.Value.LastAccess < threshold).ToList();
                foreach (var item in expired)
                {
                    _entries.Remove(item.Key);
                }
            }

            foreach (var item in expired)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Releasing attachment from MEMORY cache. Token = {1}", "CACHE", item.Key);
                try
                {
                    item.Value.Source.Dispose();
                }
                catch (Exception e)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: Unable to close the attachment source. Token = {1}", "CACHE", item.Key, e);
                }
            }
        }

        private class Entry
        {
            public Entry(ForwardReadDataSource source)
            {
                Source = source;
                References = 1;
                LastAccess = DateTime.UtcNow;
            }

            public ForwardReadDataSource Source { get; private set; }

            public int References { get; set; }

            public DateTime LastAccess { get; set; }
        }
    }
}
