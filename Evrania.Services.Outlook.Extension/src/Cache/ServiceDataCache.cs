using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.Extension.Cache
{
    using Logging;
    using ArchiveFolders;
    using Capabilities;
    using Server;
    using Windows.Interfaces.Data;
    using Windows.Interfaces.Data.ArchiveFolders;

    /// <summary>
    /// Purpose of this class is to cache data for use locally when data isn't available or hasn't been
    /// queried for from the service.
    /// </summary>
    public class ServiceDataCache
    {
        /// <summary>
        /// Pattern colution to make the object a singleton
        /// </summary>
        private static ServiceDataCache _instance;

        /// <summary>
        /// These flags record whether a load from the service succeeded. They stay false after a
        /// failure, so the load is retried on a later access.
        /// </summary>
        private bool _contactsDataCached;
        private bool _foldersDataCached;

        static ServiceDataCache()
        {
            // Automatic loading is on unless turned off before first use.
            AutoCacheDataFromService = true;
        }

        /// <summary>
        /// A log for this data cache.
        /// </summary>
        private readonly ILog LOG = Log.Default.GetLogger<ServiceDataCache>();

        /// <summary>
        /// Stores recently typed subjects.
        /// </summary>
        private readonly FixedSizeQueue<string> _subjects = new FixedSizeQueue<string>(100);

        /// <summary>
        /// Stores recently typed email addresses. 
        /// </summary>
        private readonly FixedSizeQueue<MailAddress> _contacts = new FixedSizeQueue<MailAddress>(100);

        /// <summary>
        /// Stores the archive folders retrieved from the service.
        /// </summary>
        private readonly List<ArchiveFoldersFolder> _folders = new List<ArchiveFoldersFolder>();

        /// <summary>
        /// Prevents a default instance of the <see cref="ServiceDataCache"></see> class from being created.
        /// </summary>
        private ServiceDataCache() { }

        /// <summary>
        /// Pattern solution for getting an instance of this class in a singleton pattern
        /// </summary>
        /// <value>
        /// The get only instance of this data cache object.
        /// </value>
        public static ServiceDataCache Instance
        {
            get
            {
                // The instance is created lazily without any locking.
                if (_instance == null)
                {
                    _instance = new ServiceDataCache();
                }

                // If caching is turned on, then ensure the contacts are cached from the service
                if (AutoCacheDataFromService && !_instance._contactsDataCached)
                {
                    // Every access retries the contact load until one succeeds, and each attempt
                    // may call the service.
                    _instance._contactsDataCached = _instance.CacheContactsFromService();
                }

                // If caching is turned on, then ensure the folders are cached from the service
                if (AutoCacheDataFromService && !_instance._foldersDataCached)
                {
                    // Folders are always loaded from the archive tree here.
                    _instance._foldersDataCached = _instance.CacheFoldersFromService(true);
                }

                return _instance;
            }
        }

        /// <summary>
        /// Purpose of this property is to determine whether data should be retrieved from the
        /// service automatically for contacts and folders when the <see cref="ServiceDataCache"/> instance
        /// is first created and queried.
        /// </summary>
        /// <value>
        ///   <c>true</c> if automatic caching is turned on, else <c>false</c>.
        /// </value>
        internal static bool AutoCacheDataFromService { get; set; }

        /// <summary>
        /// Purpose of this property is to force the folders to be repulled from the service
        /// on the next invocation. This marks the folders data as not cached and forces
        /// them to be repopulated. The value of <see cref="AutoCacheDataFromService"/> is
        /// kept intact during this execution.
        /// </summary>
        /// <value>
        ///   <c>true</c> to force a refresh of the folders contents on next invocation, else <c>false</c>.
        /// </value>
        public static bool ForceRefresh
        {
            set
            {
                if (value)
                {
                    // The current setting is kept so that it can be restored after the flag is
                    // reset.
                    bool caching = AutoCacheDataFromService;

                    // Turn off caching so that the next invocation
                    // of Instance does not automatically populate the folder
                    // contents.
                    AutoCacheDataFromService = false;

                    // Now that Instance can be invoked without auto cache action,
                    // mark the folders as not cached. Upon next invocation
                    // of any call that checks the <see cref="AutoCacheDataFromService"/>
                    // the folder contents will be re-populated.
                    Instance._foldersDataCached = false;

                    // Finally, restore the original auto cache intent
                    AutoCacheDataFromService = caching;
                }
                
            }
        }

        /// <summary>
        /// Purpose of this method is to clear the cache.
        /// </summary>
        public void Clear()
        {
            // Only subjects and contacts are cleared. The folder list is kept.
            _subjects.Clear();
            _contacts.Clear();
        }

        /// <summary>
        /// Purpose of this method is to add a subject to the subject cache.
        /// </summary>
        /// <param name="subject">The subject.</param>
        public void AddSubject(string subject)
        {
            // Blank and already-present subjects are skipped. Once 100 are held, the oldest is
            // evicted to make room.
            if (!string.IsNullOrWhiteSpace(subject) && !_subjects.Contains(subject))
            {
                _subjects.Enqueue(subject);
            }
        }

        /// <summary>
        /// Purpose of this method is to add a contact to the contacts cache.
        /// </summary>
        /// <param name="mailAddress">The email mailAddress.</param>
        public void AddContact(MailAddress mailAddress)
        {
            if (mailAddress != null && !string.IsNullOrWhiteSpace(mailAddress.Address) && !_contacts.Contains(mailAddress))
            {
                _contacts.Enqueue(mailAddress);
            }
        }

        /// <summary>
        /// Purpose of this method is to add a contact to the contacts cache.
        /// </summary>
        /// <param name="address">The email address.</param>
        public void AddContact(string address)
        {
            // The address is used as both address and display name. Duplicates are detected
            // through the MailAddress type's Contains comparison.
            this.AddContact(new MailAddress(address, address));
        }

        /// <summary>
        /// Purpose of this method is to cache all of the -from- addresses from the given list of online messages.
        /// </summary>
        /// <param name="messages">The messages.</param>
        public void CacheOnlineMessagesData(IEnumerable<MailMessage> messages)
        {
            CacheMessagesData(messages, true);
        }

        /// <summary>
        /// Purpose of this method is to cache all of the -to- addresses from the given list of message sent items.
        /// </summary>
        /// <param name="messages">The messages.</param>
        public void CacheSentItemMessagesData(IEnumerable<MailMessage> messages)
        {
            CacheMessagesData(messages, false);
        }

        /// <summary>
        /// Purpose of this method is to cache the -to- and subject of archived messages.
        /// </summary>
        /// <param name="messages">The messages.</param>
        public void CacheArchiveMessagesData(IEnumerable<ArchiveFoldersMessage> messages)
        {
            if (messages == null)
            {
                return;
            }

            try
            {
                foreach (ArchiveFoldersMessage message in messages)
                {
                    this.AddSubject(message.Subject);
                    this.AddContact(message.From);

                    // Only the first recipient is cached.
                    if (message.To != null && message.To.Any())
                    {
                        AddContact(CleanIndexedContact(message.To[0].Address));
                    }
                }
            }
            catch (Exception exc)
            {
                if(LOG.IsErrorEnabled)
                    LOG.Error("CacheArchiveMessagesData: Unable to add messages ", exc);
            }
        }

        /// <summary>
        /// Purpose of this method is to return the current set of subjects.
        /// </summary>
        /// <value>
        /// The subjects.
        /// </value>
        public List<string> Subjects
        {
            get
            {
                // A copy is returned in queue order, oldest first, so callers cannot change the
                // cache.
                return _subjects.ToList();
            }
        }

        /// <summary>
        /// Purpose of this method is to return the current set of mail addresses.
        /// </summary>
        /// <value>
        /// The contacts.
        /// </value>
        public List<MailAddress> Contacts
        {
            get
            {
                return _contacts.ToList();
            }
        }

        /// <summary>
        /// Purpose of this method is to return the collection of top level archive folders.
        /// </summary>
        /// <value>
        /// The folders.
        /// </value>
        public List<ArchiveFoldersFolder> Folders
        {
            get
            {
                // The live list is returned, not a copy. It is cleared and refilled when the
                // folders are refreshed.
                return _folders;
            }
        }

        /// <summary>
        /// Purpose of this method is to add a messages data to cache.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="useFromAddress">if set to <c>true</c> then the -from- of the messages will be cached, otherwise <c>false</c> and the -to- is used instead.</param>
        private void CacheMessagesData(IEnumerable<MailMessage> messages, bool useFromAddress)
        {
            if (messages == null)
            {
                return;
            }

            try
            {
                foreach (MailMessage message in messages)
                {
                    this.AddSubject(message.Subject);

                    if (useFromAddress)
                    {
                        AddContact(CleanIndexedContact(message.From?.Address));
                    }
                    else
                    {
                        // For sent items, the whole indexed "to" text is cleaned and cached as one
                        // contact.
                        AddContact(CleanIndexedContact(message.IndexedToString));
                    }
                }
            }
            catch (Exception exc)
            {
                if (LOG.IsErrorEnabled)
                    LOG.Error("CacheMessagesData(useFromAddress={0}): Unable to add messages ", useFromAddress, exc);
            }
        }

        /// <summary>
        /// Purpose of this method is to attempt to cache the contacts from the remote service.
        /// </summary>
        /// <returns>true if data was cached, else false</returns>
        private bool CacheContactsFromService()
        {
            // No call to the service is made while it is not connected, and the load is reported
            // as not done so that it is retried.
            if(!IsServiceStatusValid())
                return false;

            var contacts = ServiceAgent.Instance.GetRecentContacts();
            foreach (MailAddress contact in contacts)
            {
                AddContact(contact);
            }
            return true;
        }

        /// <summary>
        /// Attempts to cache the top level folders from the service.
        /// </summary>
        /// <param name="archive">if set to <c>true</c> [archive].</param>
        /// <returns></returns>
        private bool CacheFoldersFromService(bool archive)
        {
            if (!IsServiceStatusValid())
                return false;

            // Check the client capability
            if (!ArchiveSearch.Muse.QueryCapabilities.Instance.IsArchiveFoldersEnabled)
            {
                return false;
            }

            // The old folders are dropped before the fetch. If the fetch returns nothing, the list
            // stays empty and false is returned.
            _folders.Clear();

            // Retrieve the folders and store the name, id pair
            var results = new ArchiveFoldersDataAdapter(ServiceAgent.Instance).GetCompleteFolderTree(archive);

            // A tree with no top-level folders counts as not cached, so the load is tried again
            // later.
            if (results != null && results.Folders != null && results.TopLevelCount > 0)
            {
                _folders.AddRange(results.Folders);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Attempts to cache data from the remote service uncluding contacts and folders.
        /// </summary>
        /// <param name="archive">if set to <c>true</c> then cache archive folders, else just cache mailbox folders.</param>
        /// <returns>true if data was cached, else false</returns>
        private bool CacheDataFromService(bool archive)
        {
            if (!IsServiceStatusValid())
                return false;

            bool cached = true;
            if (!_contactsDataCached)
            {
                cached = CacheContactsFromService();
            }

            if (!_foldersDataCached)
                cached &= CacheFoldersFromService(archive);

            return cached;
        }

        /// <summary>
        /// Normalize indexed contact address of the contact contains an '[index]' name-value pair appended to the end.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        private string CleanIndexedContact(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return address;
            }

            int indexOfIndex = address.IndexOf("[", StringComparison.InvariantCultureIgnoreCase);
            if (indexOfIndex == -1)
            {
                return address;
            }

            return address.Substring(0, indexOfIndex).Trim();
        }

        private bool IsServiceStatusValid()
        {
            return ServiceAgent.GetServiceAgentStatus().Connected;
        }
    }
}
