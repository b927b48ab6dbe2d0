/*
 * Declares local COM definitions for the few Outlook object-model members this assembly uses:
 * attachments, folders, recipients, selections, the application's active windows and the rules
 * collection. [TypeIdentifier] with each GUID lets the runtime treat a declaration as equivalent
 * to the Outlook type with the same GUID. Objects that Outlook hands over can therefore be cast to
 * these interfaces without shipping the full interop assembly. The members have no bodies, because
 * the runtime forwards each call to the COM object. Each DispId names the matching member on the
 * Outlook side.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// The Outlook attachment object, reduced to its file name and a save call.
    /// </summary>
    [ComImport]
    [Guid("00063007-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Attachment
    {
        [DispId(14084)]
        string FileName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(14084)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Writes the attachment to the given path, with the path marshalled as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(104)]
        void SaveAsFile([In] [MarshalAs(UnmanagedType.BStr)] string Path);
    }

    /// <summary>
    /// Attachment collection that can be enumerated through IEnumerable or read with the indexer.
    /// </summary>
    [ComImport]
    [Guid("0006303C-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Attachments : IEnumerable
    {
        [DispId(80)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(80)]
            get;
        }

        /// <summary>
        /// DispId 0 makes this the collection's default member; the index is marshalled as a
        /// VARIANT (UnmanagedType.Struct), not as a typed integer.
        /// </summary>
        [DispId(0)]
        Attachment this[[In] [MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// Folder object, exposing only its Items collection.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("00063006-0000-0000-C000-000000000046")]
    public interface MAPIFolder
    {
        [DispId(12544)]
        Microsoft.Office.Interop.Outlook.Items Items
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(12544)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// The TypeIdentifier arguments tie this enum to the Outlook type of that name in the type
    /// library with that GUID; _Rules.Create takes it.
    /// </summary>
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlRuleType")]
    public enum OlRuleType
    {
        /// <summary>
        /// The values follow declaration order, 0 and then 1, and are passed to Outlook unchanged,
        /// so the order must not change.
        /// </summary>
        olRuleReceive,
        olRuleSend
    }

    /// <summary>
    /// Recipient collection; only its count and enumeration are declared.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("0006303B-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    public interface Recipients : IEnumerable
    {
        [DispId(80)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(80)]
            get;
        }
    }

    /// <summary>
    /// Items selected in an explorer window, with a count and an index lookup.
    /// </summary>
    [Guid("00063087-0000-0000-C000-000000000046")]
    [ComImport]
    [TypeIdentifier]
    public interface Selection : IEnumerable
    {
        [DispId(80)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(80)]
            get;
        }

        /// <summary>
        /// Each item comes back as an untyped IDispatch object, so callers must test which Outlook
        /// type it is before using it.
        /// </summary>
        [DispId(0)]
        object this[[In] [MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    /// <summary>
    /// Outlook application object, limited to looking up its active explorer, inspector and window.
    /// </summary>
    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface _Application
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(273)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Outlook.Explorer ActiveExplorer();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(274)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Outlook.Inspector ActiveInspector();

        /// <summary>
        /// Returns the active window as an untyped IDispatch object, so the caller has to check
        /// which window type it received.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(287)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object ActiveWindow();
    }

    /// <summary>
    /// Rules collection: rules are created, looked up and removed here, and changes are committed
    /// with Save.
    /// </summary>
    [TypeIdentifier]
    [ComImport]
    [Guid("000630CC-0000-0000-C000-000000000046")]
    public interface _Rules : IEnumerable
    {
        [DispId(0)]
        Microsoft.Office.Interop.Outlook.Rule this[[In] [MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Creates a rule with the given name and an OlRuleType value, marshalled as a BSTR and an
        /// enum.
        /// </summary>
        [DispId(64266)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Outlook.Rule Create([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] Microsoft.Office.Interop.Outlook.OlRuleType RuleType);

        /// <summary>
        /// ShowProgress is optional and, when given, is marshalled as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(61512)]
        void Save([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object ShowProgress);

        /// <summary>
        /// Removes a rule, with the index marshalled as a VARIANT.
        /// </summary>
        [DispId(82)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove([In] [MarshalAs(UnmanagedType.Struct)] object Index);
    }
}
