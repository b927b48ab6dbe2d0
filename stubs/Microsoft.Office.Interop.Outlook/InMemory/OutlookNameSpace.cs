// Stand-in for the mail client's session and folders (Microsoft.Office.Interop.Outlook): a plain in-memory
// session with stores, folder trees and the items in them, for the example host and the tests. Items are found
// by entry id across all stores; Items collections filter ("[Property] op 'value'" joined by AND) and sort by the
// items' properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook.InMemory
{
    public class OutlookNameSpace : NameSpace
    {
        private readonly OutlookApplication _application;
        private readonly List<OutlookStore> _stores = new List<OutlookStore>();
        private readonly OutlookFolders _rootFolders;
        private readonly Dictionary<OlDefaultFolders, OutlookFolder> _defaultFolders = new Dictionary<OlDefaultFolders, OutlookFolder>();
        private readonly OutlookAccounts _accounts = new OutlookAccounts();
        private readonly OutlookAddressList _globalAddressList = new OutlookAddressList();

        internal OutlookNameSpace(OutlookApplication application)
        {
            _application = application;
            _rootFolders = new OutlookFolders(null, this);
            var store = AddStore("Mailbox", string.Empty);
            var root = store.RootFolder;
            _defaultFolders[OlDefaultFolders.olFolderInbox] = root.AddFolder("Inbox");
            _defaultFolders[OlDefaultFolders.olFolderOutbox] = root.AddFolder("Outbox");
            _defaultFolders[OlDefaultFolders.olFolderSentMail] = root.AddFolder("Sent Items");
            _defaultFolders[OlDefaultFolders.olFolderDrafts] = root.AddFolder("Drafts");
            _defaultFolders[OlDefaultFolders.olFolderDeletedItems] = root.AddFolder("Deleted Items");
            _defaultFolders[OlDefaultFolders.olFolderJunk] = root.AddFolder("Junk Email");
            _defaultFolders[OlDefaultFolders.olFolderCalendar] = root.AddFolder("Calendar");
            ExchangeMailboxServerName = string.Empty;
            ExchangeConnectionMode = OlExchangeConnectionMode.olNoExchange;
        }

        public Application Application => _application;

        internal OutlookApplication OutlookApplication => _application;

        /// <summary>The root folders of the stores.</summary>
        public Folders Folders => _rootFolders;

        /// <summary>The store of the default folders (the first one).</summary>
        public Store DefaultStore => _stores[0];

        /// <summary>Empty for a session without an Exchange server (host side: settable).</summary>
        public string ExchangeMailboxServerName { get; set; }

        /// <summary>olNoExchange for a session without an Exchange server (host side: settable).</summary>
        public OlExchangeConnectionMode ExchangeConnectionMode { get; set; }

        /// <summary>The mail accounts (host side: AddAccount); the first added is the default one.</summary>
        public Accounts Accounts => _accounts;

        /// <summary>Host's part: adds a mail account delivering to the store (the default store when none is given).</summary>
        public OutlookAccount AddAccount(string displayName, string smtpAddress, OlAccountType accountType, OutlookStore deliveryStore = null)
        {
            var account = new OutlookAccount(displayName, smtpAddress, accountType, deliveryStore ?? _stores[0]);
            _accounts.Add(account);
            return account;
        }

        public AddressList GetGlobalAddressList()
        {
            return _globalAddressList;
        }

        /// <summary>The stand-in opens no files as items.</summary>
        public dynamic OpenSharedItem(string Path)
        {
            throw new COMException("The stand-in cannot open " + Path + " as an item.");
        }

        /// <summary>Host's part: opens another store (e.g. a data file at filePath) with an empty root folder.</summary>
        public OutlookStore AddStore(string name, string filePath)
        {
            var store = new OutlookStore(this, name, filePath);
            _stores.Add(store);
            _rootFolders.Add(store.RootFolder);
            return store;
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return _defaultFolders[FolderType];
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore)
        {
            var folder = AllFolders().FirstOrDefault(f => f.EntryID == EntryIDFolder);
            if (folder == null)
            {
                throw new COMException("The folder " + EntryIDFolder + " could not be found.");
            }
            return folder;
        }

        public dynamic GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            foreach (var folder in AllFolders())
            {
                var item = folder.Contents.FirstOrDefault(i => i.EntryID == EntryIDItem);
                if (item != null)
                {
                    return item;
                }
            }
            throw new COMException("The item " + EntryIDItem + " could not be found.");
        }

        internal OutlookFolder DefaultFolder(OlDefaultFolders folderType)
        {
            return _defaultFolders[folderType];
        }

        private IEnumerable<OutlookFolder> AllFolders()
        {
            return _stores.SelectMany(s => s.RootFolder.Tree());
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N").ToUpperInvariant();
        }
    }

    /// <summary>A message store: its root folder, its data file and its rules.</summary>
    public class OutlookStore : Store
    {
        private readonly OutlookRules _rules = new OutlookRules();

        internal OutlookStore(OutlookNameSpace session, string name, string filePath)
        {
            StoreID = OutlookNameSpace.NewId();
            FilePath = filePath;
            RootFolder = new OutlookFolder(session, this, null, name);
        }

        public string FilePath { get; }

        public string StoreID { get; }

        /// <summary>Host side: settable; on by default.</summary>
        public bool IsInstantSearchEnabled { get; set; } = true;

        public OutlookFolder RootFolder { get; }

        public MAPIFolder GetRootFolder()
        {
            return RootFolder;
        }

        public Rules GetRules()
        {
            return _rules;
        }
    }

    public class OutlookFolder : Folder
    {
        private readonly OutlookNameSpace _session;
        private readonly OutlookStore _store;
        private readonly OutlookFolder _parent;
        private readonly OutlookFolders _folders;
        private readonly Dictionary<string, OutlookStorageItem> _storage = new Dictionary<string, OutlookStorageItem>(StringComparer.OrdinalIgnoreCase);

        internal OutlookFolder(OutlookNameSpace session, OutlookStore store, OutlookFolder parent, string name)
        {
            _session = session;
            _store = store;
            _parent = parent;
            _folders = new OutlookFolders(this, session);
            Name = name;
            EntryID = OutlookNameSpace.NewId();
            Contents = new List<OutlookMailItem>();
        }

        /// <summary>The items stored in the folder.</summary>
        internal List<OutlookMailItem> Contents { get; }

        /// <summary>Raised when an item is stored in the folder (the ItemAdd of its Items).</summary>
        internal event ItemsEvents_ItemAddEventHandler ItemAdded;

        internal void RaiseItemAdded(OutlookMailItem item)
        {
            ItemAdded?.Invoke(item);
        }

        internal OutlookApplication Application => _session.OutlookApplication;

        internal OutlookNameSpace Session => _session;

        public string Name { get; set; }

        public string EntryID { get; }

        public string StoreID => _store.StoreID;

        public string FolderPath => (_parent == null ? "\\\\" : _parent.FolderPath + "\\") + Name;

        public Folders Folders => _folders;

        /// <summary>The parent folder; the session for a store's root folder.</summary>
        public dynamic Parent => (object)_parent ?? _session;

        public Store Store => _store;

        public OlItemType DefaultItemType => OlItemType.olMailItem;

        public OlShowItemCount ShowItemCount { get; set; }

        public Items Items => new OutlookItems(this, () => Contents);

        /// <summary>The hidden storage item by that identifier (of whatever kind); made when there is none yet.</summary>
        public StorageItem GetStorage(string StorageIdentifier, OlStorageIdentifierType StorageIdentifierType)
        {
            if (!_storage.TryGetValue(StorageIdentifier, out var item))
            {
                item = new OutlookStorageItem();
                _storage[StorageIdentifier] = item;
            }
            return item;
        }

        internal OutlookFolder AddFolder(string name)
        {
            var folder = new OutlookFolder(_session, _store, this, name);
            _folders.Add(folder);
            return folder;
        }

        internal IEnumerable<OutlookFolder> Tree()
        {
            yield return this;
            foreach (OutlookFolder child in _folders)
            {
                foreach (var folder in child.Tree())
                {
                    yield return folder;
                }
            }
        }
    }

    /// <summary>A hidden item of a folder: only its properties.</summary>
    public class OutlookStorageItem : StorageItem
    {
        public PropertyAccessor PropertyAccessor { get; } = new OutlookPropertyAccessor();

        public void Save()
        {
        }
    }

    public class OutlookAccounts : Accounts
    {
        private readonly List<OutlookAccount> _accounts = new List<OutlookAccount>();

        public int Count => _accounts.Count;

        public Account this[object Index] => _accounts[Convert.ToInt32(Index) - 1];

        internal void Add(OutlookAccount account)
        {
            _accounts.Add(account);
        }

        public IEnumerator GetEnumerator()
        {
            return _accounts.GetEnumerator();
        }
    }

    public class OutlookAccount : Account
    {
        internal OutlookAccount(string displayName, string smtpAddress, OlAccountType accountType, Store deliveryStore)
        {
            DisplayName = displayName;
            SmtpAddress = smtpAddress;
            AccountType = accountType;
            DeliveryStore = deliveryStore;
        }

        public string DisplayName { get; }

        public string SmtpAddress { get; }

        public OlAccountType AccountType { get; }

        public Store DeliveryStore { get; }
    }

    /// <summary>An address list; Item is 1-based or a name (host side: Add).</summary>
    public class OutlookAddressList : AddressList, AddressEntries
    {
        private readonly List<AddressEntry> _entries = new List<AddressEntry>();

        public AddressEntries AddressEntries => this;

        public int Count => _entries.Count;

        public AddressEntry this[object Index] => Index is string name
            ? _entries.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase))
            : _entries[Convert.ToInt32(Index) - 1];

        public void Add(AddressEntry entry)
        {
            _entries.Add(entry);
        }

        public IEnumerator GetEnumerator()
        {
            return _entries.GetEnumerator();
        }
    }

    /// <summary>The folders under a folder (or the stores' root folders); Item is 1-based or a name.</summary>
    public class OutlookFolders : Folders
    {
        private readonly OutlookFolder _parent;
        private readonly OutlookNameSpace _session;
        private readonly List<OutlookFolder> _folders = new List<OutlookFolder>();

        internal OutlookFolders(OutlookFolder parent, OutlookNameSpace session)
        {
            _parent = parent;
            _session = session;
        }

        public int Count => _folders.Count;

        public MAPIFolder this[object Index]
        {
            get
            {
                if (Index is string name)
                {
                    return _folders.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                        ?? throw new COMException("The folder " + name + " could not be found.");
                }
                return _folders[Convert.ToInt32(Index) - 1];
            }
        }

        public MAPIFolder Add(string Name, object Type)
        {
            if (_parent == null)
            {
                throw new COMException("A folder cannot be added at the top of the session.");
            }
            return _parent.AddFolder(Name);
        }

        internal void Add(OutlookFolder folder)
        {
            _folders.Add(folder);
        }

        public IEnumerator GetEnumerator()
        {
            return _folders.GetEnumerator();
        }
    }

    /// <summary>
    /// The items of a folder, or of a Restrict result: a view over the folder's contents with an optional filter and
    /// sort order. Item is 1-based; GetFirst/GetNext walk the view from its start, GetLast/GetPrevious from its end.
    /// </summary>
    public class OutlookItems : Items
    {
        private static readonly Regex Condition = new Regex(@"^\s*\[(?<property>[^\]]+)\]\s*(?<op><>|>=|<=|=|>|<)\s*'(?<value>(?:[^']|'')*)'\s*$");

        private readonly OutlookFolder _folder;
        private readonly Func<IEnumerable<OutlookMailItem>> _source;
        private string _sortProperty;
        private bool _sortDescending;
        private List<OutlookMailItem> _cursorView;
        private int _cursor;

        internal OutlookItems(OutlookFolder folder, Func<IEnumerable<OutlookMailItem>> source)
        {
            _folder = folder;
            _source = source;
        }

        public int Count => View().Count;

        public dynamic this[object Index] => View()[Convert.ToInt32(Index) - 1];

        public bool IncludeRecurrences { get; set; }

        /// <summary>Raised when an item is stored in the folder.</summary>
        public event ItemsEvents_ItemAddEventHandler ItemAdd
        {
            add => _folder.ItemAdded += value;
            remove => _folder.ItemAdded -= value;
        }

        /// <summary>A new item of the message class given (e.g. "IPM.Note", "IPM.Post"); it is stored in the folder when saved or posted.</summary>
        public dynamic Add(object Type)
        {
            var item = new OutlookMailItem(_folder.Application, _folder);
            if (Type is string messageClass)
            {
                item.MessageClass = messageClass;
            }
            return item;
        }

        public dynamic Find(string Filter)
        {
            return View().FirstOrDefault(i => Matches(i, Filter));
        }

        public dynamic GetFirst()
        {
            _cursorView = View();
            _cursor = 0;
            return _cursorView.Count > 0 ? _cursorView[0] : null;
        }

        public dynamic GetNext()
        {
            if (_cursorView == null || _cursor + 1 >= _cursorView.Count)
            {
                return null;
            }
            _cursor++;
            return _cursorView[_cursor];
        }

        public dynamic GetLast()
        {
            _cursorView = View();
            _cursor = _cursorView.Count - 1;
            return _cursor >= 0 ? _cursorView[_cursor] : null;
        }

        public dynamic GetPrevious()
        {
            if (_cursorView == null || _cursor <= 0)
            {
                return null;
            }
            _cursor--;
            return _cursorView[_cursor];
        }

        public Items Restrict(string Filter)
        {
            var matching = View().Where(i => Matches(i, Filter)).ToList();
            return new OutlookItems(_folder, () => matching) { IncludeRecurrences = IncludeRecurrences };
        }

        /// <summary>Sorts by the property named in brackets (e.g. "[ReceivedTime]"); Descending is a bool, ascending when left out.</summary>
        public void Sort(string Property, object Descending)
        {
            _sortProperty = Property.Trim().TrimStart('[').TrimEnd(']');
            _sortDescending = Descending is bool descending && descending;
        }

        public IEnumerator GetEnumerator()
        {
            return View().GetEnumerator();
        }

        private List<OutlookMailItem> View()
        {
            var items = _source().ToList();
            if (_sortProperty != null)
            {
                items = (_sortDescending
                    ? items.OrderByDescending(i => ValueOf(i, _sortProperty))
                    : items.OrderBy(i => ValueOf(i, _sortProperty))).ToList();
            }
            return items;
        }

        private static bool Matches(OutlookMailItem item, string filter)
        {
            if (filter.TrimStart().StartsWith("@SQL=", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("Only [Property] filters are supported by the stand-in: " + filter);
            }
            foreach (var part in Regex.Split(filter, @"\s+AND\s+", RegexOptions.IgnoreCase))
            {
                var match = Condition.Match(part);
                if (!match.Success)
                {
                    throw new COMException("Cannot parse condition: " + part);
                }
                var actual = ValueOf(item, match.Groups["property"].Value);
                var compared = Compare(actual, match.Groups["value"].Value.Replace("''", "'"));
                var holds = false;
                switch (match.Groups["op"].Value)
                {
                    case "=": holds = compared == 0; break;
                    case "<>": holds = compared != 0; break;
                    case ">": holds = compared > 0; break;
                    case ">=": holds = compared >= 0; break;
                    case "<": holds = compared < 0; break;
                    case "<=": holds = compared <= 0; break;
                }
                if (!holds)
                {
                    return false;
                }
            }
            return true;
        }

        private static IComparable ValueOf(OutlookMailItem item, string property)
        {
            var info = typeof(OutlookMailItem).GetProperty(property);
            if (info == null)
            {
                throw new COMException("Unknown property: " + property);
            }
            return info.GetValue(item) as IComparable;
        }

        private static int Compare(IComparable actual, string value)
        {
            switch (actual)
            {
                case null:
                    return value.Length == 0 ? 0 : -1;
                case DateTime time:
                    return time.CompareTo(DateTime.Parse(value, CultureInfo.CurrentCulture));
                case bool flag:
                    return flag.CompareTo(bool.Parse(value));
                case Enum _:
                    return Convert.ToInt32(actual).CompareTo(int.Parse(value, CultureInfo.InvariantCulture));
                default:
                    return string.Compare(actual.ToString(), value, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    public class OutlookRules : Rules
    {
        private readonly List<OutlookRule> _rules = new List<OutlookRule>();

        /// <summary>Whether Save was called after the last change.</summary>
        public bool Saved { get; private set; } = true;

        public Rule this[object Index]
        {
            get
            {
                if (Index is string name)
                {
                    return _rules.FirstOrDefault(r => r.Name == name) ?? throw new COMException("The rule " + name + " could not be found.");
                }
                return _rules[Convert.ToInt32(Index) - 1];
            }
        }

        public Rule Create(string Name, OlRuleType RuleType)
        {
            var rule = new OutlookRule(Name, RuleType);
            _rules.Add(rule);
            Saved = false;
            return rule;
        }

        public void Save(object ShowProgress)
        {
            Saved = true;
        }

        public void Remove(object Index)
        {
            _rules.Remove((OutlookRule)this[Index]);
            Saved = false;
        }

        public IEnumerator GetEnumerator()
        {
            return _rules.GetEnumerator();
        }
    }

    /// <summary>A rule: its message-header condition and its move-to-folder action.</summary>
    public class OutlookRule : Rule, RuleConditions, RuleActions, TextRuleCondition, MoveOrCopyRuleAction
    {
        private bool _headerEnabled;
        private bool _moveEnabled;

        internal OutlookRule(string name, OlRuleType ruleType)
        {
            Name = name;
            RuleType = ruleType;
        }

        public string Name { get; }

        public OlRuleType RuleType { get; }

        public RuleConditions Conditions => this;

        public RuleActions Actions => this;

        public TextRuleCondition MessageHeader => this;

        public MoveOrCopyRuleAction MoveToFolder => this;

        bool TextRuleCondition.Enabled
        {
            get => _headerEnabled;
            set => _headerEnabled = value;
        }

        /// <summary>The header texts the rule looks for.</summary>
        public dynamic Text { get; set; }

        bool MoveOrCopyRuleAction.Enabled
        {
            get => _moveEnabled;
            set => _moveEnabled = value;
        }

        public MAPIFolder Folder { get; set; }
    }
}
