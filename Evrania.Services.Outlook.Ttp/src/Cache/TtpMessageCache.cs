namespace Evrania.Services.Outlook.Ttp.Cache
{
    using System.Linq;
    using Evrania.Services.Outlook.Ttp.Model;

    /// <summary>
    /// Cache for storing TTP message status data.
    /// </summary>
    public class TtpMessageCache : MemoryCache<TtpMessageData>, ITtpMessageCache
    {
        #region ITtpMessageCache Members

        /// <summary>
        /// Attempts to retrieves an entry via the provided binary search key.
        /// </summary>
        /// <param name="searchKey">The binary search key.</param>
        /// <returns>The TTP message data or <c>null</c>.</returns>
        public TtpMessageData GetEntry(byte[] searchKey)
        {
            // A disabled cache or a null key misses without taking the lock.
            if (!Enabled || searchKey == null)
            {
                return null;
            }

            lock (_sync)
            {
                // A linear scan under the lock. Keys are compared by content, so a different array
                // with the same bytes matches. Entries without a SearchKey are skipped, and the
                // first match in enumeration order wins.
                foreach (var cachedMessageData in _cache.Values)
                {
                    TtpMessageData cachedMessage = cachedMessageData.Entry;

                    if (cachedMessage.SearchKey != null && cachedMessage.SearchKey.SequenceEqual(searchKey))
                    {
                        return cachedMessage;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Attempts to retrieves an entry via the provided conversation index.
        /// </summary>
        /// <param name="conversationIndex">The conversation index.</param>
        /// <returns>The TTP message data or <c>null</c>.</returns>
        public TtpMessageData GetEntryByConversationIndex(string conversationIndex)
        {
            if (!Enabled || conversationIndex == null)
            {
                return null;
            }

            lock (_sync)
            {
                foreach (var cachedMessageData in _cache.Values)
                {
                    TtpMessageData cachedMessage = cachedMessageData.Entry;

                    // Prefix match that ignores case: the requested index must start with the
                    // cached one. A cached "01AB" matches a request for "01AB0C", but not the
                    // other way round.
                    if (cachedMessage.ConversationIndex != null && conversationIndex.StartsWith(cachedMessage.ConversationIndex, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return cachedMessage;
                    }
                }
            }

            return null;
        }

        #endregion ITtpMessageCache Members
    }
}
