/*
 * Reads recent messages from the folders of one store by passing the profile, store id, per-folder
 * limit and stub flag to a native export, once the constructor has made sure the library is
 * loaded. The export returns a count and a task-memory array of message structures, which are
 * copied into MapiMessage objects and then freed. Errors arrive as a task-memory string that
 * becomes an ApplicationException, and a success with a negative count returns null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Evrania.Logging;


namespace Evrania.Mapi.Utils
{
    public class StoreBrowser : IStoreBrowser
    {
        private readonly ILog _log = Log.Default.GetLogger<StoreBrowser>();

        public StoreBrowser()
        {
            LibraryLoader.Initialize();
        }

        public IEnumerable<MapiMessage> GetLastMessagesInAllFolders(string profileName, string storeId, int maxMessagesPerFolder, bool ignoreStubbedMessages)
        {
            IntPtr mapiMessagesPtr;
            int nMessages;
            IntPtr error;
            var res = Imports.browser_get_last_messages_in_all_folders(profileName, storeId, maxMessagesPerFolder, ignoreStubbedMessages, out mapiMessagesPtr, out nMessages, out error);
            if (!res || nMessages < 0)
            {
                if (res == false)
                {
                    var e = "";
                    if (error != IntPtr.Zero)
                    {
                        e = Marshal.PtrToStringAnsi(error);
                        Marshal.FreeCoTaskMem(error);
                    }
                    throw new ApplicationException("failed to get last messages in all folders, error: " + e);
                }
                return null;
            }
            List<MapiMessage> mapiMessages = new List<MapiMessage>();
            var ptr = mapiMessagesPtr;
            // Unlike GetStores, this builds the list eagerly. The element at mapiMessagesPtr + i ×
            // Marshal.SizeOf(MMessage) becomes a MapiMessage before DestroyStructure releases the
            // strings it referenced.
            for (int i = 0; i < nMessages; i++)
            {
                var messagesInfo = (MMessage)Marshal.PtrToStructure(ptr, typeof(MMessage));
                mapiMessages.Add(new MapiMessage(messagesInfo.EntryId, messagesInfo.InternetId, messagesInfo.SmtpHeaders, messagesInfo.Subject, messagesInfo.DeliveryTimeUtc));
                Marshal.DestroyStructure(ptr, typeof(MMessage));
                ptr = (IntPtr)((long)ptr + Marshal.SizeOf(messagesInfo));
            }
            Marshal.FreeCoTaskMem(mapiMessagesPtr);
            return mapiMessages;
        }
    }
}
