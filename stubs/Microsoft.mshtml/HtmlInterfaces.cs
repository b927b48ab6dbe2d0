// Stub: stands in for the MSHTML interop interfaces (namespace mshtml) that part 025 calls: the document, its
// selection and text ranges, elements and event objects. They are the MSHTML dispatch interfaces by IID; members are
// bound by name through IDispatch, so only the members the callers use are declared.
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        string title { get; }

        IHTMLSelectionObject selection { get; }
    }

    [ComImport]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        string innerText { get; }

        IHTMLElement parentElement { get; }
    }

    [ComImport]
    [Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEventObj
    {
        IHTMLElement srcElement { get; }

        int keyCode { get; }
    }

    [ComImport]
    [Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLSelectionObject
    {
        object createRange();

        void empty();
    }

    [ComImport]
    [Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLTxtRange
    {
        bool findText(string String, int count, int Flags);

        bool execCommand(string cmdID, bool showUI, object value);

        void collapse(bool Start);
    }
}
