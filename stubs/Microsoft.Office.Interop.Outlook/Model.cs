// Stand-in for the mail client's object model (Microsoft.Office.Interop.Outlook): the application, its session,
// windows, folders, items and their parts, with the members the add-in parts call (and, marked so, the few a
// host needs to deliver the application's and windows' events). Collections are 1-based, as in the mail client.
// Results the mail client hands out untyped are `dynamic`, as they were to the parts, which were built with the
// mail client's interop types embedded (the compiler reads those as dynamic).
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ApplicationEvents_ItemSendEventHandler(object Item, ref bool Cancel);

    public delegate void ApplicationEvents_NewMailExEventHandler(string EntryIDCollection);

    public delegate void ApplicationEvents_QuitEventHandler();

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);

    public delegate void InspectorEvents_ActivateEventHandler();

    public delegate void InspectorEvents_DeactivateEventHandler();

    public delegate void InspectorEvents_CloseEventHandler();

    public delegate void ExplorerEvents_ActivateEventHandler();

    public delegate void ExplorerEvents_SelectionChangeEventHandler();

    public delegate void ItemEvents_10_ReplyEventHandler(object Response, ref bool Cancel);

    public delegate void ItemEvents_10_ReplyAllEventHandler(object Response, ref bool Cancel);

    public delegate void ItemEvents_10_ForwardEventHandler(object Forward, ref bool Cancel);

    /// <summary>The application's events (host side): a send about to happen (cancellable), new mail, closing.</summary>
    public interface ApplicationEvents
    {
        event ApplicationEvents_ItemSendEventHandler ItemSend;

        event ApplicationEvents_NewMailExEventHandler NewMailEx;

        event ApplicationEvents_QuitEventHandler Quit;
    }

    /// <summary>The running mail client.</summary>
    public interface Application : _Application, ApplicationEvents
    {
    }

    /// <summary>The open main windows; a new one raises NewExplorer (host side).</summary>
    public interface Explorers : IEnumerable
    {
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    /// <summary>The open item windows; Item is 1-based; a new one raises NewInspector (host side).</summary>
    public interface Inspectors : IEnumerable
    {
        int Count { get; }

        Inspector this[object Index] { get; }

        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    /// <summary>A main window's events (host side).</summary>
    public interface ExplorerEvents
    {
        event ExplorerEvents_ActivateEventHandler Activate;

        event ExplorerEvents_SelectionChangeEventHandler SelectionChange;
    }

    /// <summary>An item window's events (host side).</summary>
    public interface InspectorEvents
    {
        event InspectorEvents_ActivateEventHandler Activate;

        event InspectorEvents_DeactivateEventHandler Deactivate;

        event InspectorEvents_CloseEventHandler Close;
    }

    /// <summary>A main window: the folder it shows and the items selected in it.</summary>
    public interface Explorer : ExplorerEvents
    {
        MAPIFolder CurrentFolder { get; set; }

        Selection Selection { get; }

        /// <summary>The window's command bars (built-in commands by id).</summary>
        Microsoft.Office.Core.CommandBars CommandBars { get; }
    }

    /// <summary>An item window: the item it shows, its editor, its place on the screen.</summary>
    public interface _Inspector
    {
        dynamic CurrentItem { get; }

        OlEditorType EditorType { get; }

        /// <summary>The Word document of the body editor (when IsWordMail); used late-bound.</summary>
        dynamic WordEditor { get; }

        /// <summary>The HTML document of the body editor; null when the editor is not HTML.</summary>
        dynamic HTMLEditor { get; }

        bool IsWordMail();

        int Left { get; set; }

        int Top { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        void Close(OlInspectorClose SaveMode);
    }

    public interface Inspector : _Inspector, InspectorEvents
    {
    }

    /// <summary>The mail session: folders, stores and items by id, the Exchange connection.</summary>
    public interface NameSpace
    {
        Application Application { get; }

        Folders Folders { get; }

        Store DefaultStore { get; }

        string ExchangeMailboxServerName { get; }

        OlExchangeConnectionMode ExchangeConnectionMode { get; }

        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);

        MAPIFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore);

        dynamic GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore);

        /// <summary>The mail accounts of the profile; the first is the default one.</summary>
        Accounts Accounts { get; }

        /// <summary>The global address list of the Exchange organisation.</summary>
        AddressList GetGlobalAddressList();

        /// <summary>Opens a file (.msg, .ics, .vcf) as an item without storing it.</summary>
        dynamic OpenSharedItem(string Path);
    }

    /// <summary>The mail accounts of a profile; Item is 1-based.</summary>
    public interface Accounts : IEnumerable
    {
        int Count { get; }

        Account this[object Index] { get; }
    }

    /// <summary>A mail account: its address, its kind and the store mail is delivered to.</summary>
    public interface Account
    {
        string DisplayName { get; }

        string SmtpAddress { get; }

        OlAccountType AccountType { get; }

        Store DeliveryStore { get; }
    }

    /// <summary>A hidden item of a folder (settings, caches), read and written through its properties.</summary>
    public interface StorageItem
    {
        PropertyAccessor PropertyAccessor { get; }

        void Save();
    }

    /// <summary>The folders under a folder or a session; Item is 1-based or a name.</summary>
    public interface Folders : IEnumerable
    {
        int Count { get; }

        MAPIFolder this[object Index] { get; }

        MAPIFolder Add(string Name, [Optional] object Type);
    }

    /// <summary>A folder as the folder collections hand it out.</summary>
    public interface Folder : MAPIFolder
    {
    }

    /// <summary>A message store (mailbox or data file) and its rules.</summary>
    public interface Store
    {
        /// <summary>The data file of the store; empty for a server mailbox.</summary>
        string FilePath { get; }

        string StoreID { get; }

        bool IsInstantSearchEnabled { get; }

        MAPIFolder GetRootFolder();

        Rules GetRules();
    }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);

    /// <summary>A folder's items events (host side): an item was stored in the folder.</summary>
    public interface ItemsEvents_Event
    {
        event ItemsEvents_ItemAddEventHandler ItemAdd;
    }

    /// <summary>The items of a folder; Item is 1-based.</summary>
    public interface Items : IEnumerable, ItemsEvents_Event
    {
        int Count { get; }

        dynamic this[object Index] { get; }

        bool IncludeRecurrences { get; set; }

        /// <summary>Creates an item of the given message class (or OlItemType) in the folder.</summary>
        dynamic Add([Optional] object Type);

        /// <summary>The first item matching the filter ("[Property] = 'value'", "and"-joined); null when none.</summary>
        dynamic Find(string Filter);

        dynamic GetFirst();

        dynamic GetNext();

        dynamic GetLast();

        dynamic GetPrevious();

        /// <summary>The items matching the filter, as a new collection.</summary>
        Items Restrict(string Filter);

        void Sort(string Property, [Optional] object Descending);
    }

    /// <summary>A mail message.</summary>
    public interface _MailItem
    {
        Actions Actions { get; }

        Attachments Attachments { get; }

        Recipients Recipients { get; }

        Recipients ReplyRecipients { get; }

        UserProperties UserProperties { get; }

        PropertyAccessor PropertyAccessor { get; }

        /// <summary>The folder holding the item.</summary>
        dynamic Parent { get; }

        Inspector GetInspector { get; }

        string EntryID { get; }

        string MessageClass { get; set; }

        string Subject { get; set; }

        string Body { get; set; }

        string HTMLBody { get; set; }

        OlBodyFormat BodyFormat { get; set; }

        string To { get; set; }

        string CC { get; set; }

        string BCC { get; set; }

        OlImportance Importance { get; set; }

        OlSensitivity Sensitivity { get; set; }

        string ConversationIndex { get; }

        AddressEntry Sender { get; set; }

        string SenderName { get; }

        string SenderEmailAddress { get; }

        string SenderEmailType { get; }

        bool Sent { get; }

        bool Saved { get; }

        bool UnRead { get; set; }

        bool ReadReceiptRequested { get; set; }

        bool OriginatorDeliveryReportRequested { get; set; }

        DateTime CreationTime { get; }

        DateTime LastModificationTime { get; }

        DateTime ReceivedTime { get; }

        DateTime SentOn { get; }

        DateTime DeferredDeliveryTime { get; set; }

        void Send();

        void Save();

        void SaveAs(string Path, [Optional] object Type);

        void Delete();

        void Display([Optional] object Modal);

        void Close(OlInspectorClose SaveMode);

        dynamic Copy();

        dynamic Move(MAPIFolder DestFldr);

        MailItem Reply();

        MailItem ReplyAll();

        MailItem Forward();
    }

    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);

    /// <summary>
    /// An item's events (host side): the user replies, replies to all or forwards it; the item is saved (Write). A
    /// handler may cancel.
    /// </summary>
    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_ReplyEventHandler Reply;

        event ItemEvents_10_ReplyAllEventHandler ReplyAll;

        event ItemEvents_10_ForwardEventHandler Forward;

        event ItemEvents_10_WriteEventHandler Write;
    }

    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    /// <summary>A meeting request or response.</summary>
    public interface _MeetingItem
    {
        Attachments Attachments { get; }

        Recipients Recipients { get; }

        PropertyAccessor PropertyAccessor { get; }

        /// <summary>The folder holding the item.</summary>
        dynamic Parent { get; }

        string EntryID { get; }

        string MessageClass { get; set; }

        string Subject { get; set; }

        string Body { get; set; }

        string SenderName { get; }

        string SenderEmailAddress { get; }

        bool Sent { get; }

        void Send();

        void Save();

        void Delete();

        void Display([Optional] object Modal);

        void Close(OlInspectorClose SaveMode);

        dynamic Move(MAPIFolder DestFldr);

        /// <summary>The calendar appointment of the meeting; with AddToCalendar, one is made when there is none.</summary>
        AppointmentItem GetAssociatedAppointment(bool AddToCalendar);
    }

    public interface MeetingItem : _MeetingItem
    {
    }

    /// <summary>A calendar appointment.</summary>
    public interface AppointmentItem
    {
        Attachments Attachments { get; }

        Recipients Recipients { get; }

        /// <summary>The folder holding the item.</summary>
        dynamic Parent { get; }

        string EntryID { get; }

        string Subject { get; set; }

        string Body { get; set; }

        OlImportance Importance { get; set; }

        DateTime Start { get; set; }

        DateTime End { get; set; }

        void Save();

        void SaveAs(string Path, [Optional] object Type);

        void Display([Optional] object Modal);

        /// <summary>A new mail with the appointment attached as a vCalendar file.</summary>
        MailItem ForwardAsVcal();
    }

    /// <summary>A post in a folder.</summary>
    public interface PostItem
    {
        string EntryID { get; }

        string MessageClass { get; set; }

        OlSensitivity Sensitivity { get; set; }

        void Save();

        void Post();
    }

    /// <summary>A recipient of an item; Type is an OlMailRecipientType value.</summary>
    public interface Recipient
    {
        string Name { get; }

        string Address { get; }

        int Type { get; set; }

        AddressEntry AddressEntry { get; }

        bool Resolved { get; }

        bool Resolve();
    }

    /// <summary>An item's named custom properties; Item is 1-based or a name.</summary>
    public interface UserProperties : IEnumerable
    {
        /// <summary>The property with that name (or 1-based index); null when the item has none.</summary>
        UserProperty this[object Index] { get; }

        UserProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat);
    }

    public interface UserProperty
    {
        dynamic Value { get; set; }

        void Delete();
    }

    /// <summary>
    /// Reads and writes an object's properties by schema name (e.g. "http://schemas.microsoft.com/mapi/proptag/0x0037001F"
    /// or a named-property path). GetProperties/SetProperties/DeleteProperties take arrays of names (and values)
    /// and return an array of the per-property results (an error object, or null for success).
    /// </summary>
    public interface PropertyAccessor
    {
        dynamic GetProperty(string SchemaName);

        void SetProperty(string SchemaName, object Value);

        dynamic GetProperties(object SchemaNames);

        dynamic SetProperties(object SchemaNames, object Values);

        void DeleteProperty(string SchemaName);

        dynamic DeleteProperties(ref object SchemaNames);

        DateTime LocalTimeToUTC(DateTime Value);

        DateTime UTCToLocalTime(DateTime Value);
    }

    public interface ExchangeUser : AddressEntry
    {
        string PrimarySmtpAddress { get; }
    }

    /// <summary>The rules of a store.</summary>
    public interface Rules : _Rules
    {
    }

    public interface Rule
    {
        RuleConditions Conditions { get; }

        RuleActions Actions { get; }
    }

    public interface RuleConditions
    {
        TextRuleCondition MessageHeader { get; }
    }

    public interface TextRuleCondition
    {
        bool Enabled { get; set; }

        /// <summary>The words to look for: an array of strings.</summary>
        dynamic Text { get; set; }
    }

    public interface RuleActions
    {
        MoveOrCopyRuleAction MoveToFolder { get; }
    }

    public interface MoveOrCopyRuleAction
    {
        bool Enabled { get; set; }

        MAPIFolder Folder { get; set; }
    }

    public enum OlAccountType
    {
        olExchange,
        olImap,
        olPop3,
        olHttp,
        olEas,
        olOtherAccount,
    }

    public enum OlStorageIdentifierType
    {
        olIdentifyByEntryID,
        olIdentifyByMessageClass,
        olIdentifyBySubject,
    }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry,
        olExchangeDistributionListAddressEntry,
        olExchangeRemoteUserAddressEntry,
        olOutlookContactAddressEntry,
        olOutlookDistributionListAddressEntry,
        olSmtpAddressEntry,
    }

    public enum OlAttachmentType
    {
        olByValue,
        olEmbeddeditem,
        olOLE,
    }

    public enum OlBodyFormat
    {
        olFormatPlain,
        olFormatHTML,
        olFormatRichText,
    }

    public enum OlDefaultFolders
    {
        olFolderInbox,
        olFolderOutbox,
        olFolderSentMail,
        olFolderDrafts,
        olFolderDeletedItems,
        olFolderJunk,
        olFolderCalendar,
    }

    public enum OlEditorType
    {
        olEditorHTML,
        olEditorWord,
    }

    public enum OlExchangeConnectionMode
    {
        olNoExchange,
        olOffline,
        olCachedOffline,
        olDisconnected,
        olCachedDisconnected,
        olCachedConnectedHeaders,
        olCachedConnectedDrizzle,
        olCachedConnectedFull,
        olOnline,
    }

    public enum OlImportance
    {
        olImportanceLow,
        olImportanceNormal,
        olImportanceHigh,
    }

    public enum OlInspectorClose
    {
        olSave,
        olDiscard,
    }

    public enum OlItemType
    {
        olMailItem,
    }

    public enum OlMailRecipientType
    {
        olTo,
        olCC,
        olBCC,
    }

    public enum OlSaveAsType
    {
        olMSG,
        olICal,
    }

    public enum OlSensitivity
    {
        olNormal,
        olPersonal,
        olPrivate,
        olConfidential,
    }

    public enum OlShowItemCount
    {
        olShowTotalItemCount,
    }

    public enum OlUserPropertyType
    {
        olText,
    }
}
