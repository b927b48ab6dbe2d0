/*
 * Declares the administrative operations over MAPI profiles, stores, accounts, addresses, message
 * properties and form servers that StoreAdmin carries out through the native library. Most members
 * take an optional profile name and password, which StoreAdmin passes as empty strings when null.
 * Most failures surface as an ApplicationException rather than a return code, while
 * MessageEntryIdExists simply returns a bool.
 */
using System.Collections.Generic;

namespace Evrania.Mapi.Utils
{
    public interface IStoreAdmin
    {
        IEnumerable<MapiStore> GetStores(string profileName = null, string profilePassword = null);
        void AddAccount(string evraniaId, string msgServiceName, string profileName = null, string profilePassword = null);
        void DeleteAccount(string smartId, bool byEvraniaId, string profileName = null, string profilePassword = null);
        void GetPadea(out string emailAddress, out string displayName, string profileName = null, string profilePassword = null);
        string GetExchangeServerName(string profileName = null, string profilePassword = null);
        string GetSmtpAddressFromLegacyDn(string legacyDn, string addrType = null, string profileName = null, string profilePassword = null);
        byte[] CreateOneOffAddress(string address, string displayName = null, string addrType = null, string profileName = null, string profilePassword = null);
        void SetProps(string profileName, string password, string storeEntryid, string msgEntryId, int[] tags, string[] values, int size);
        void DeleteProfile(string profileName);
        IEnumerable<string> GetProfiles();
        void InstallFormServer(string cfgPath, FormOption option);
        void UnInstallFormServer(string messageClass, FormOption option);
        bool MessageEntryIdExists(string profileName, string storeEntryid, string entryId);
    }
}
