// Stub: stands in for the MSHTML document events interface mshtml.HTMLDocumentEvents2_Event and its handler delegates
// (click, context menu and key press on the document; a handler returns false to cancel the browser's own handling).
namespace mshtml
{
    public delegate bool HTMLDocumentEvents2_onclickEventHandler(IHTMLEventObj pEvtObj);

    public delegate bool HTMLDocumentEvents2_oncontextmenuEventHandler(IHTMLEventObj pEvtObj);

    public delegate bool HTMLDocumentEvents2_onkeypressEventHandler(IHTMLEventObj pEvtObj);

    public interface HTMLDocumentEvents2_Event
    {
        event HTMLDocumentEvents2_onclickEventHandler onclick;

        event HTMLDocumentEvents2_oncontextmenuEventHandler oncontextmenu;

        event HTMLDocumentEvents2_onkeypressEventHandler onkeypress;
    }
}
