namespace Evrania.Services.Outlook.UI.Controls
{
    using System;
    using System.Windows.Controls;
    using mshtml;

    /// <summary>
    ///     The rest of the <see cref="WebControl"/>: it hooks its click, context menu and key press handlers to the events
    ///     of each loaded document, and unhooks them from that document before the next one replaces it.
    /// </summary>
    public partial class WebControl
    {
        /// <summary>
        ///     Adds the click handler to the document the browser has loaded, which becomes the hooked document.
        /// </summary>
        internal void InternalAddClickEventHandler(WebBrowser nativeBrowser)
        {
            HTMLDocumentEvents2_Event documentEvents = this.InternalHookDocument(nativeBrowser);
            if (documentEvents != null)
            {
                documentEvents.onclick += this.NativeBrowser_Onclick;
            }
        }

        /// <summary>
        ///     Removes the click handler from the hooked document.
        /// </summary>
        internal void InternalRemoveClickEventHandler(WebBrowser nativeBrowser)
        {
            if (this._htmlDocumentEvents != null)
            {
                this._htmlDocumentEvents.onclick -= this.NativeBrowser_Onclick;
            }
        }

        /// <summary>
        ///     Adds the context menu handler to the document the browser has loaded.
        /// </summary>
        internal void InternalAddContextMenuEventHandler(WebBrowser nativeBrowser)
        {
            HTMLDocumentEvents2_Event documentEvents = this.InternalHookDocument(nativeBrowser);
            if (documentEvents != null)
            {
                documentEvents.oncontextmenu += this.NativeBrowser_ContextMenuOpening;
            }
        }

        /// <summary>
        ///     Removes the context menu handler from the hooked document.
        /// </summary>
        internal void InternalRemoveContextMenuEventHandler(WebBrowser nativeBrowser)
        {
            if (this._htmlDocumentEvents != null)
            {
                this._htmlDocumentEvents.oncontextmenu -= this.NativeBrowser_ContextMenuOpening;
            }
        }

        /// <summary>
        ///     Adds the key press handler, which passes key presses in the document on as WPF key events.
        /// </summary>
        internal void InternalAddInputBindingHandler(WebBrowser nativeBrowser)
        {
            HTMLDocumentEvents2_Event documentEvents = this.InternalHookDocument(nativeBrowser);
            if (documentEvents != null)
            {
                documentEvents.onkeypress += this.NativeBrowser_OnOnkeypress;
            }
        }

        /// <summary>
        ///     Removes the key press handler from the hooked document.
        /// </summary>
        internal void InternalRemoveInputBindingHandler(WebBrowser nativeBrowser)
        {
            if (this._htmlDocumentEvents != null)
            {
                this._htmlDocumentEvents.onkeypress -= this.NativeBrowser_OnOnkeypress;
            }
        }

        /// <summary>
        ///     Makes the browser's current document the hooked document; null when it has none with document events.
        /// </summary>
        private HTMLDocumentEvents2_Event InternalHookDocument(WebBrowser nativeBrowser)
        {
            try
            {
                HTMLDocumentEvents2_Event documentEvents = nativeBrowser?.Document as HTMLDocumentEvents2_Event;
                if (documentEvents != null)
                {
                    this._htmlDocumentEvents = documentEvents;
                }

                return documentEvents;
            }
            catch (Exception ex)
            {
                if (this.Log.IsErrorEnabled)
                {
                    this.Log.Error("WEBBR: Failed to reach the document events of the webbrowser instance.", ex);
                }

                return null;
            }
        }
    }
}
