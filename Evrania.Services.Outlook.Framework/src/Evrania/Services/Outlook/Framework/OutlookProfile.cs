using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// The mail client's session for one mail profile: its primary account (the padea), its folders and items, and
    /// the Exchange connection state (through <see cref="ExchangeStatus"/>).
    /// </summary>
    public class OutlookProfile : IExchangeRepository, IDisposable
    {
        private static readonly ILog _log = Log.Default.GetLogger<OutlookProfile>();
        private const string AutocompleteMessageClass = "IPM.Configuration.Autocomplete";
        private const string ExchangeStoreProvider = "emsmdb.dll";

        private readonly Application _application;
        private readonly string _profileName;
        private readonly CultureInfo _officeCultureInfo;
        private readonly ExchangeStatus _exchangeStatus;
        private MailAddress _padea;
        private OutlookNicknameCacheReader _nicknameCache;

        public OutlookProfile(object hostApplication, string profileName, CultureInfo officeCultureInfo)
        {
            _application = hostApplication as Application;
            if (_application == null)
            {
                throw new ArgumentException(Resources.OutlookProfile_NoApp, "hostApplication");
            }

            _profileName = profileName;
            _officeCultureInfo = officeCultureInfo;
            _exchangeStatus = new ExchangeStatus(_application.Session);
        }

        public NameSpace Session => _application.Session;

        public string MapiProfileName => _profileName;

        public CultureInfo OfficeCultureInfo => _officeCultureInfo;

        public OutlookVersion OutlookVersion => _exchangeStatus.OutlookVersion;

        #region Primary account (padea)

        /// <summary>
        /// The default account: the one delivering to the default store, else the first one; null when the profile
        /// has none.
        /// </summary>
        private Account DefaultAccount
        {
            get
            {
                var accounts = Session.Accounts.Cast<Account>().ToList();
                var defaultStoreId = Session.DefaultStore.StoreID;
                return accounts.FirstOrDefault(a => a.DeliveryStore != null && a.DeliveryStore.StoreID == defaultStoreId)
                    ?? accounts.FirstOrDefault();
            }
        }

        /// <summary>
        /// The primary account's address (set by <see cref="ForcePadea"/> where a setting names it); null when the
        /// profile has no account.
        /// </summary>
        public MailAddress Padea
        {
            get
            {
                if (_padea == null)
                {
                    var account = DefaultAccount;
                    if (account != null)
                    {
                        _padea = new MailAddress(account.DisplayName, account.SmtpAddress);
                    }
                }

                return _padea;
            }
        }

        /// <summary>
        /// Uses the address given as the primary account's, whatever the profile holds.
        /// </summary>
        public MailAddress ForcePadea(string address)
        {
            _padea = MailAddress.FromAddress(address);
            return _padea;
        }

        /// <summary>
        /// The primary account is an Exchange, IMAP or POP3 account.
        /// </summary>
        public bool IsPadeaValid
        {
            get
            {
                try
                {
                    var account = DefaultAccount;
                    return account != null && (account.AccountType == OlAccountType.olExchange
                                               || account.AccountType == OlAccountType.olImap
                                               || account.AccountType == OlAccountType.olPop3);
                }
                catch (Exception e)
                {
                    _log.Error("Unable to read the primary account.", e);
                    return false;
                }
            }
        }

        /// <summary>
        /// The kind of the primary account ("Exchange", "Imap", "Pop3", ...); empty when the profile has none.
        /// </summary>
        public string DefaultAccountTypeName
        {
            get
            {
                var account = DefaultAccount;
                return account == null ? string.Empty : account.AccountType.ToString().Substring(2);
            }
        }

        /// <summary>
        /// Continuity (the cloud mailbox while Exchange is out of reach) serves Exchange accounts.
        /// </summary>
        public bool IsContinuitySupported
        {
            get
            {
                var account = DefaultAccount;
                return account != null && account.AccountType == OlAccountType.olExchange;
            }
        }

        private Store PadeaStore => DefaultAccount?.DeliveryStore ?? Session.DefaultStore;

        public string PadeaStoreId => PadeaStore.StoreID;

        /// <summary>
        /// The root folder of the primary account's store; the caller disposes it.
        /// </summary>
        public SafeFolder PadeaRootFolder => new SafeFolder(PadeaStore.GetRootFolder());

        #endregion

        #region Stores and folders

        public Store DefaultStore => Session.DefaultStore;

        public bool IsInstantSearchEnabled => Session.DefaultStore.IsInstantSearchEnabled;

        /// <summary>
        /// The folder of the active explorer; null when no explorer is open.
        /// </summary>
        public SafeFolder CurrentFolder
        {
            get
            {
                var explorer = _application.ActiveExplorer();
                return explorer == null ? null : new SafeFolder(explorer.CurrentFolder);
            }
        }

        /// <summary>
        /// A default folder of the profile; null when the profile has none of that kind.
        /// </summary>
        public SafeFolder GetKnownFolder(OlDefaultFolders folder)
        {
            try
            {
                return new SafeFolder(Session.GetDefaultFolder(folder));
            }
            catch (Exception e)
            {
                _log.Error(string.Format("Unable to get the default folder {0}.", folder), e);
                return null;
            }
        }

        public string SentItemsFolderEntryId
        {
            get
            {
                using (var sentItems = GetKnownFolder(OlDefaultFolders.olFolderSentMail))
                {
                    return sentItems?.EntryId;
                }
            }
        }

        /// <summary>
        /// A store holds an Exchange mailbox when its entry id names the Exchange store provider.
        /// </summary>
        public static bool IsExchangeStore(string storeId)
        {
            if (string.IsNullOrEmpty(storeId) || storeId.Length % 2 != 0)
            {
                return false;
            }

            try
            {
                var bytes = new byte[storeId.Length / 2];
                for (var i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = Convert.ToByte(storeId.Substring(i * 2, 2), 16);
                }

                var text = new string(bytes.Select(b => (char)b).ToArray());
                return text.IndexOf(ExchangeStoreProvider, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion

        #region Items

        /// <summary>
        /// The mail item with that entry id (in the store given, or any); null when there is none or it is no mail item.
        /// </summary>
        public MailItem OpenMailItemRaw(string storeId, string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                return null;
            }

            object item = null;
            try
            {
                item = storeId == null ? Session.GetItemFromID(entryId) : Session.GetItemFromID(entryId, storeId);
            }
            catch (COMException e)
            {
                _log.Warn(string.Format("Unable to open the item {0}.", entryId), e);
            }

            if (item is MailItem mailItem)
            {
                return mailItem;
            }

            ComObj<object>.SafeRelease(item);
            return null;
        }

        public SafeMailItem OpenMailItem(string entryId)
        {
            var item = OpenMailItemRaw(null, entryId);
            return item == null ? null : new SafeMailItem(this, item);
        }

        /// <summary>
        /// The mail item with that entry id in the folder's store; null when there is none.
        /// </summary>
        public SafeMailItem FindByEntryId(SafeFolder folder, string entryId)
        {
            var item = OpenMailItemRaw(folder?.StoreId, entryId);
            return item == null ? null : new SafeMailItem(this, item);
        }

        /// <summary>
        /// Opens a file (a saved message or a calendar file) as an item.
        /// </summary>
        public object OpenSharedItem(string path)
        {
            return Session.OpenSharedItem(path);
        }

        /// <summary>
        /// A new, unsent mail item; blank values are left unset. The body is HTML when isHtml is set.
        /// </summary>
        public MailItem CreateNewMailItem(string to, string cc, string subject, string body, bool isHtml)
        {
            MailItem item = _application.CreateItem(OlItemType.olMailItem);
            if (!string.IsNullOrEmpty(to))
            {
                item.To = to;
            }

            if (!string.IsNullOrEmpty(cc))
            {
                item.CC = cc;
            }

            if (!string.IsNullOrEmpty(subject))
            {
                item.Subject = subject;
            }

            if (body != null)
            {
                if (isHtml)
                {
                    item.BodyFormat = OlBodyFormat.olFormatHTML;
                    item.HTMLBody = body;
                }
                else
                {
                    item.BodyFormat = OlBodyFormat.olFormatPlain;
                    item.Body = body;
                }
            }

            return item;
        }

        /// <summary>
        /// A new mail item shown in its own window.
        /// </summary>
        public MailItem DisplayNewItemDialog(string to = null, string cc = null, string subject = null, string body = null, bool isHtml = true)
        {
            var item = CreateNewMailItem(to, cc, subject, body, isHtml);
            item.Display();
            return item;
        }

        /// <summary>
        /// Sends a plain-text message from the profile.
        /// </summary>
        public void SendTextMessage(string to, string subject, string body)
        {
            var item = CreateNewMailItem(to, null, subject, body, false);
            try
            {
                item.Send();
            }
            finally
            {
                ComObj<MailItem>.SafeRelease(item);
            }
        }

        #endregion

        #region Address book

        public AddressList GetGlobalAddressList()
        {
            return Session.GetGlobalAddressList();
        }

        /// <summary>
        /// The autocomplete cache of the profile, read once from the Inbox's autocomplete storage item.
        /// </summary>
        private OutlookNicknameCacheReader NicknameCache
        {
            get
            {
                if (_nicknameCache == null)
                {
                    var reader = new OutlookNicknameCacheReader();
                    try
                    {
                        using (var inbox = GetKnownFolder(OlDefaultFolders.olFolderInbox))
                        using (var storage = new SafeStorageItem(((MAPIFolder)inbox.UnsafeItem).GetStorage(AutocompleteMessageClass, OlStorageIdentifierType.olIdentifyByMessageClass)))
                        {
                            var content = storage.Nk2BinaryContent;
                            if (content != null)
                            {
                                reader.Read(new MemoryStream(content));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Warn("Unable to read the autocomplete cache.", e);
                    }

                    _nicknameCache = reader;
                }

                return _nicknameCache;
            }
        }

        public IEnumerable<MailAddress> GetCachedContacts()
        {
            return NicknameCache.GetCachedContactsList();
        }

        /// <summary>
        /// The SMTP addresses the autocomplete cache holds for an Exchange (legacy DN) address.
        /// </summary>
        public IEnumerable<string> ResolveAddressFromNk2LegacyDn(string legacyDn)
        {
            var cache = NicknameCache;
            return cache.IsParsed ? cache.GetEmailAddressFromLegacyDn(legacyDn) : new List<string>();
        }

        #endregion

        #region Exchange status

        public ExchangeValidationOptions ExchangeValidation => _exchangeStatus.Validation;

        public string ExchangeMailboxServerName => _exchangeStatus.ExchangeMailboxServerName;

        public bool IsExchangeOnline => _exchangeStatus.IsExchangeOnline;

        public bool IsExchangeNetworkOffline => _exchangeStatus.IsExchangeNetworkOffline;

        public bool IsCachedExchangeMode => _exchangeStatus.IsCachedExchangeMode;

        #endregion

        #region Commands

        /// <summary>
        /// Whether the built-in toggle command of the active explorer is pressed.
        /// </summary>
        public bool GetPressedMso(string idMso)
        {
            return _application.ActiveExplorer().CommandBars.GetPressedMso(idMso);
        }

        /// <summary>
        /// Runs the built-in command of the active explorer.
        /// </summary>
        public void ExecuteMso(string idMso)
        {
            _application.ActiveExplorer().CommandBars.ExecuteMso(idMso);
        }

        #endregion

        public void Dispose()
        {
            _nicknameCache = null;
            _padea = null;
        }
    }
}
