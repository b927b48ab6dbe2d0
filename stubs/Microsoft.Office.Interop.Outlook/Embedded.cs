// Stand-in for the mail client's object model (Microsoft.Office.Interop.Outlook): the interfaces the first
// commit carries as embedded copies (Evrania.Services.Outlook.Framework/src/Microsoft/Office/Interop/Outlook and
// Evrania.Services.Outlook.Ttp/src/Microsoft/Office/Interop/Outlook), with their GUIDs and dispatch ids, plus the
// members the add-in parts call on them beyond those copies. Those copies are left out of their parts' builds:
// one definition of each type, here, is what every part (024, 015, 011, 022) binds to.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>Only Execute is declared: it runs the action (reply, reply all, forward...) and returns the new item.</summary>
    [Guid("00063043-0000-0000-C000-000000000046")]
    public interface Action
    {
        [DispId(106)]
        dynamic Execute();
    }

    /// <summary>The item's actions; the index is 1-based or a name.</summary>
    [Guid("0006303E-0000-0000-C000-000000000046")]
    public interface Actions : IEnumerable
    {
        [DispId(0)]
        Action this[object Index] { get; }
    }

    [Guid("0006304A-0000-0000-C000-000000000046")]
    public interface AddressEntries : IEnumerable
    {
        [DispId(80)]
        int Count { get; }

        /// <summary>The index is 1-based or a name.</summary>
        [DispId(0)]
        AddressEntry this[object Index] { get; }
    }

    [Guid("0006304B-0000-0000-C000-000000000046")]
    public interface AddressEntry
    {
        [DispId(12291)]
        string Address { get; set; }

        [DispId(12289)]
        string Name { get; set; }

        [DispId(12290)]
        string Type { get; set; }

        /// <summary>The Exchange user behind the entry; null for other entries.</summary>
        [DispId(64241)]
        ExchangeUser GetExchangeUser();

        [DispId(64242)]
        OlAddressEntryUserType AddressEntryUserType { get; }

        [DispId(64253)]
        PropertyAccessor PropertyAccessor { get; }
    }

    [Guid("00063049-0000-0000-C000-000000000046")]
    public interface AddressList
    {
        [DispId(256)]
        AddressEntries AddressEntries { get; }
    }

    /// <summary>FileName and Type are read-only; DisplayName can be set.</summary>
    [Guid("00063007-0000-0000-C000-000000000046")]
    public interface Attachment
    {
        [DispId(12289)]
        string DisplayName { get; set; }

        [DispId(14084)]
        string FileName { get; }

        [DispId(14085)]
        OlAttachmentType Type { get; }

        /// <summary>The size in bytes.</summary>
        int Size { get; }

        [DispId(105)]
        void Delete();

        [DispId(104)]
        void SaveAsFile(string Path);
    }

    /// <summary>An item's attachments; the index is 1-based.</summary>
    [Guid("0006303C-0000-0000-C000-000000000046")]
    public interface Attachments : IEnumerable
    {
        [DispId(80)]
        int Count { get; }

        [DispId(0)]
        Attachment this[object Index] { get; }

        /// <summary>Attaches the file at Source (a path) or the item given as Source.</summary>
        Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName);

        void Remove(int Index);
    }

    [Guid("00063006-0000-0000-C000-000000000046")]
    public interface MAPIFolder
    {
        [DispId(12544)]
        Items Items { get; }

        string Name { get; set; }

        string EntryID { get; }

        string StoreID { get; }

        /// <summary>The folder's path: "\\store\\folder\\subfolder".</summary>
        string FolderPath { get; }

        Folders Folders { get; }

        /// <summary>The parent folder, or the session for a store's root folder.</summary>
        dynamic Parent { get; }

        Store Store { get; }

        OlItemType DefaultItemType { get; }

        OlShowItemCount ShowItemCount { get; set; }

        /// <summary>The folder's hidden storage item with that message class (or entry id, or subject); a new one when there is none.</summary>
        StorageItem GetStorage(string StorageIdentifier, OlStorageIdentifierType StorageIdentifierType);
    }

    /// <summary>Receive is 0 and send is 1.</summary>
    public enum OlRuleType
    {
        olRuleReceive,
        olRuleSend
    }

    [Guid("0006303B-0000-0000-C000-000000000046")]
    public interface Recipients : IEnumerable
    {
        [DispId(80)]
        int Count { get; }

        Recipient this[object Index] { get; }

        /// <summary>Adds a recipient (of type To) by address or name.</summary>
        Recipient Add(string Name);

        void Remove(int Index);

        /// <summary>Resolves every recipient against the address book; true when all resolved.</summary>
        bool ResolveAll();
    }

    /// <summary>The selected items of an explorer (objects to cast to the item type); the index is 1-based.</summary>
    [Guid("00063087-0000-0000-C000-000000000046")]
    public interface Selection : IEnumerable
    {
        [DispId(80)]
        int Count { get; }

        [DispId(0)]
        dynamic this[object Index] { get; }
    }

    [Guid("00063001-0000-0000-C000-000000000046")]
    public interface _Application
    {
        [DispId(273)]
        Explorer ActiveExplorer();

        [DispId(274)]
        Inspector ActiveInspector();

        [DispId(287)]
        dynamic ActiveWindow();

        NameSpace Session { get; }

        string Version { get; }

        Explorers Explorers { get; }

        Inspectors Inspectors { get; }

        Microsoft.Office.Core.COMAddIns COMAddIns { get; }

        dynamic CreateItem(OlItemType ItemType);
    }

    /// <summary>Rule changes take effect only after Save.</summary>
    [Guid("000630CC-0000-0000-C000-000000000046")]
    public interface _Rules : IEnumerable
    {
        [DispId(0)]
        Rule this[object Index] { get; }

        [DispId(64266)]
        Rule Create(string Name, OlRuleType RuleType);

        [DispId(61512)]
        void Save([Optional] object ShowProgress);

        [DispId(82)]
        void Remove(object Index);
    }
}
