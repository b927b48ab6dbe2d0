/*
 * Implements IStoreAdmin by calling exports of the native mapiutils library through Imports, after
 * the constructor has run LibraryLoader.Initialize. Each export that can fail follows one
 * protocol: it returns false and may hand back an ANSI error string in COM task memory, which the
 * method copies, frees with FreeCoTaskMem and puts into an ApplicationException. Results arrive
 * the same way, as task-memory strings, arrays of structures or arrays of string pointers. Each
 * result is copied into managed objects and then freed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evrania.Logging;
using System.Runtime.InteropServices;

namespace Evrania.Mapi.Utils
{
    public class StoreAdmin : IStoreAdmin
    {
        private readonly ILog Log = Evrania.Logging.Log.Default.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public StoreAdmin()
        {
            // Makes sure mapiutils.dll is extracted and loaded before any export below is called;
            // the returned handle is discarded.
            LibraryLoader.Initialize();
        }

        public IEnumerable<MapiStore> GetStores(string profileName = null, string profilePassword = null)
        {
            int numStores;
            IntPtr storesPtr;
            var error = new IntPtr();
            // A null profile name or password is passed as an empty string, and most methods below
            // do the same.
            var res = Imports.get_stores(profileName ?? "", profilePassword ?? "",
                out numStores, out storesPtr, out error);
            // A success with a negative count is not treated as an error: the method returns null
            // instead of a sequence.
            if (!res || numStores < 0)
            {
                if (res == false)
                {
                    var e = "";
                    if (error != IntPtr.Zero)
                    {
                        e = Marshal.PtrToStringAnsi(error);
                        Marshal.FreeCoTaskMem(error);
                    }
                    throw new ApplicationException("failed to get stores, error: " + e);
                }
                return null;
            }
            // numStores is non-negative here, so the array is sized by it directly; a count of
            // zero gives an empty array.
            var storesInfo = new MStore[numStores];
            var ptr = storesPtr;
            // Walks the native array one element at a time. Element i starts at storesPtr + i ×
            // Marshal.SizeOf(MStore) and is copied into a managed struct before DestroyStructure
            // releases what its fields point to, so the copy must come first.
            for (int i = 0; i < numStores; i++)
            {
                storesInfo[i] = new MStore();
                storesInfo[i] = (MStore)Marshal.PtrToStructure(ptr, typeof(MStore));
                Marshal.DestroyStructure(ptr, typeof(MStore));
                ptr = (IntPtr)((long)ptr + Marshal.SizeOf(storesInfo[i]));
            }
            // The array block itself is freed only after every element is read; with a count of
            // zero no element is touched and the block is still freed.
            Marshal.FreeCoTaskMem(storesPtr);

            // Select is deferred, so each enumeration builds new MapiStore objects from the
            // managed copies; is_default maps to true only when it equals 1.
            return storesInfo.Select((m) => new MapiStore(m.id, m.display_name, m.is_default == 1, m.mdb_provider_id, m.service_uid, m.evrania_id));
        }

        public void AddAccount(string evraniaId, string msgServiceName, string profileName = null, string profilePassword = null)
        {
            IntPtr error;
            // evraniaId and msgServiceName are handed over unchanged, including null.
            var res = Imports.add_account(profileName ?? "", profilePassword ?? "", evraniaId, msgServiceName, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to add account, error: " + e);
            }
        }

        public void DeleteAccount(string smartId, bool byEvraniaId, string profileName = null, string profilePassword = null)
        {
            IntPtr error;
            var res = Imports.remove_account(profileName ?? "", profilePassword ?? "", smartId, byEvraniaId, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to remove account, error " + e);
            }
        }

        public void GetPadea(out string emailAddress, out string displayName, string profileName = null, string profilePassword = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("getting padea, profile name: {0}", profileName);
            }
            IntPtr error;
            IntPtr emailPtr = IntPtr.Zero;
            IntPtr displayNamePtr = IntPtr.Zero;
            // The outputs start as empty strings, so a successful call that returns no pointer for
            // a value yields "" for it rather than null.
            emailAddress = "";
            displayName = "";
            var res = Imports.get_padea(profileName ?? "", profilePassword ?? "", out emailPtr, out displayNamePtr, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to get padea, error : " + e);
            }
            if (emailPtr != IntPtr.Zero)
            {
                emailAddress = Marshal.PtrToStringAnsi(emailPtr);
                // Each output string has its own task-memory buffer, and each is freed on its own.
                Marshal.FreeCoTaskMem(emailPtr);
            }
            if (displayNamePtr != IntPtr.Zero)
            {
                displayName = Marshal.PtrToStringAnsi(displayNamePtr);
                Marshal.FreeCoTaskMem(displayNamePtr);
            }
        }

        public string GetExchangeServerName(string profileName = null, string profilePassword = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("getting exchange server name for profile {0}", profileName);
            }
            IntPtr error;
            IntPtr serverNamePtr = IntPtr.Zero;
            // Stays empty when the export succeeds but returns no name pointer.
            var serverName = "";
            var res = Imports.get_exchange_server_name(profileName ?? "", profilePassword ?? "", out serverNamePtr, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to get exchange server name, error : " + e);
            }
            if (serverNamePtr != IntPtr.Zero)
            {
                serverName= Marshal.PtrToStringAnsi(serverNamePtr);
                Marshal.FreeCoTaskMem(serverNamePtr);
            }
            return serverName;
        }

        public string GetSmtpAddressFromLegacyDn(string legacyDn, string addrType = null, string profileName = null, string profilePassword = null)
        {
            // Only legacyDn is required; a null addrType becomes an empty string before the call.
            if (legacyDn == null)
            {
                throw new ArgumentNullException("legacyDn");
            }
            IntPtr error;
            IntPtr outAddressPtr = IntPtr.Zero;
            var outAddress = "";
            var res = Imports.get_smtp_address_from_legacy_dn(profileName ?? "", profilePassword ?? "", legacyDn, addrType ?? "", out outAddressPtr, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to get smtp address from legacy dn, error: " + e);
            }
            if (outAddressPtr != IntPtr.Zero)
            {
                outAddress = Marshal.PtrToStringAnsi(outAddressPtr);
                Marshal.FreeCoTaskMem(outAddressPtr);
            }
            return outAddress;
        }

        /// <summary>
        /// Turns a hex string into bytes two characters at a time: for "0A1B" it reads indices 0
        /// and 2 and yields bytes 0x0A and 0x1B. Null or empty input gives null, and an odd length
        /// makes the last Substring throw ArgumentOutOfRangeException.
        /// </summary>
        private byte[] StringToByteArray(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return null;
            }
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        public byte[] CreateOneOffAddress(string address, string displayName = null, string addrType = null, string profileName = null, string profilePassword = null)
        {
            // An empty address is rejected the same way as a null one.
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException("address");
            }
            var error = new IntPtr();
            IntPtr smtpPtr = IntPtr.Zero;
            // Unlike the other inputs, displayName is passed on without replacing null.
            var res = Imports.create_one_off_address(profileName ?? "", profilePassword ?? "", displayName, addrType ?? "", address, out smtpPtr, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to create one of address, error: " + e);
            }
            if (smtpPtr != IntPtr.Zero)
            {
                // The entry id comes back as a hex string, which is copied and freed before being
                // decoded to bytes; an empty string decodes to null.
                var smtpStr = Marshal.PtrToStringAnsi(smtpPtr);
                Marshal.FreeCoTaskMem(smtpPtr);
                return StringToByteArray(smtpStr);
            }
            return null;
        }

        public void SetProps(string profileName, string password, string storeEntryid, string msgEntryId, int[] tags, string[] values, int size)
        {
            // Both entry ids must be non-empty; either failure throws ArgumentNullException before
            // the arrays are looked at.
            if (string.IsNullOrEmpty(storeEntryid))
            {
                throw new ArgumentNullException("address");
            }
            if (string.IsNullOrEmpty(msgEntryId))
            {
                throw new ArgumentNullException("address");
            }
            // An empty tag or value array makes the method return without calling the export; a
            // null array throws NullReferenceException here.
            if (tags.Length == 0 || values.Length == 0)
            {
                return;
            }
            if (tags.Length != values.Length && tags.Length != size)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            var error = new IntPtr();
            var res = Imports.set_props(profileName ?? "", password ?? "", storeEntryid ?? "", msgEntryId ?? "", tags, values, size, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to create one of address, error: " + e);
            }
        }

        public void DeleteProfile(string profileName)
        {
            IntPtr error;
            // profileName is handed over as given, without the empty-string substitution used
            // elsewhere.
            var res = Imports.delete_profile(profileName, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to delete profile, error: " + e);
            }
        }

        public IEnumerable<string> GetProfiles()
        {
            int numProfiles = 0;
            IntPtr profiles = IntPtr.Zero;
            IntPtr error;
            // Takes no profile and returns a count and a task-memory array of pointers to ANSI
            // profile names.
            var res = Imports.list_profiles(out numProfiles, out profiles, out error);
            if (!res || numProfiles < 0)
            {
                if (res == false)
                {
                    var e = "";
                    if (error != IntPtr.Zero)
                    {
                        e = Marshal.PtrToStringAnsi(error);
                        Marshal.FreeCoTaskMem(error);
                    }
                    throw new ApplicationException("failed to delete profile, error: " + e);
                }
                // A success with a negative count returns null rather than an empty sequence.
                return null;
            }
            var ret = new string[numProfiles];
            var pointers = new IntPtr[numProfiles];
            // Copies numProfiles pointers out of the native array; each name is then copied into a
            // managed string and its own buffer freed, and the pointer array is freed last.
            Marshal.Copy(profiles, pointers, 0, numProfiles);
            for (var i = 0; i < numProfiles; i++)
            {
                ret[i] = Marshal.PtrToStringAnsi(pointers[i]);
                Marshal.FreeCoTaskMem(pointers[i]);
            }
            Marshal.FreeCoTaskMem(profiles);
            return ret;
        }

        public void InstallFormServer(string cfgPath, FormOption option)
        {
            IntPtr error;
            // The enum value is passed as its number, so FORM_SERVER_OPTION_LENIENT sends 0, just
            // as eDefault does.
            var res = Imports.install_formserver(cfgPath, (uint)option, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to install form server, error: " + e);
            }
        }

        public void UnInstallFormServer(string messageClass, FormOption option)
        {
            IntPtr error;
            // Takes a message class rather than a configuration path, with the same numeric option
            // encoding as InstallFormServer.
            var res = Imports.uninstall_formserver(messageClass, (uint)option, out error);
            if (!res)
            {
                var e = "";
                if (error != IntPtr.Zero)
                {
                    e = Marshal.PtrToStringAnsi(error);
                    Marshal.FreeCoTaskMem(error);
                }
                throw new ApplicationException("failed to delete profile, error: " + e);
            }
        }

        public bool MessageEntryIdExists(string profileName, string storeEntryid, string entryId)
        {
            // Reports existence directly as a bool, with no error string; only profileName gets
            // the null-to-empty substitution.
            return Imports.message_entry_id_exists(profileName ?? "", storeEntryid, entryId);
        }
    }
}
