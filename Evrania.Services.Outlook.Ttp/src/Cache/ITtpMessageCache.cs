/*
 * Adds two lookups to the token-keyed message cache: one by a byte-array search key and one by a
 * conversation index.
 */
using Evrania.Services.Outlook.Ttp.Model;
using System;

namespace Evrania.Services.Outlook.Ttp.Cache
{
    public interface ITtpMessageCache: IMemoryCache<TtpMessageData>, IDisposable
    {
        TtpMessageData GetEntry(byte[] searchKey);
        TtpMessageData GetEntryByConversationIndex(string conversationIndex);
    }
}
