using System;
using System.Runtime.InteropServices;

namespace Evrania.Mapi.Utils
{
    /// <summary>
    /// Entry points of the native mapiutils.dll (loaded from its full path by LibraryLoader, so these
    /// imports bind to that copy). Each call returns false on failure and hands back an ANSI error
    /// text allocated with the COM allocator; callers free every returned string and block with
    /// FreeCoTaskMem.
    /// </summary>
    internal static class Imports
    {
        private const string MapiUtilsDll = "mapiutils.dll";

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool get_stores(string profileName, string profilePassword, out int numStores, out IntPtr stores, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool add_account(string profileName, string profilePassword, string evraniaId, string msgServiceName, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool remove_account(string profileName, string profilePassword, string smartId, bool byEvraniaId, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool get_padea(string profileName, string profilePassword, out IntPtr emailAddress, out IntPtr displayName, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool get_exchange_server_name(string profileName, string profilePassword, out IntPtr serverName, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool get_smtp_address_from_legacy_dn(string profileName, string profilePassword, string legacyDn, string addrType, out IntPtr smtpAddress, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool create_one_off_address(string profileName, string profilePassword, string displayName, string addrType, string address, out IntPtr oneOffHex, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool set_props(string profileName, string profilePassword, string storeEntryId, string msgEntryId, int[] tags, string[] values, int size, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool delete_profile(string profileName, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool list_profiles(out int numProfiles, out IntPtr profiles, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool install_formserver(string cfgPath, uint option, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool uninstall_formserver(string messageClass, uint option, out IntPtr error);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool message_entry_id_exists(string profileName, string storeEntryId, string entryId);

        [DllImport(MapiUtilsDll, CharSet = CharSet.Ansi)]
        public static extern bool browser_get_last_messages_in_all_folders(string profileName, string storeId, int maxMessagesPerFolder, bool ignoreStubbedMessages, out IntPtr messages, out int numMessages, out IntPtr error);
    }
}
