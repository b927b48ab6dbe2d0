/*
 * Declares reading each folder's most recent messages of one store; StoreBrowser implements it.
 */
using System.Collections.Generic;

namespace Evrania.Mapi.Utils
{
    public interface IStoreBrowser
    {
        IEnumerable<MapiMessage> GetLastMessagesInAllFolders(string profileName, string storeId, int maxMessagesPerFolder, bool ignoreStubbedMessages);
    }
}
