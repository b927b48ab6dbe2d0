/*
 * Supplies the form factory used by the MAPI forms layer. Message display is passed on to whoever
 * subscribes to a static event, and progress reporting is given a dialog-backed MapiProgressUI.
 */
using System;

using Evrania.Mapi.Forms;

namespace Evrania.Services.Outlook.Framework.Mapi.FormServer
{
    /// <summary>
    /// Implementation of a <see cref="FormFactory"/>, adding a progress dialog
    /// </summary>
    public class MapiFormFactory : FormFactory
    {
        /// <inheritdoc />
        public override void ShowMessage(IntPtr hwndParent, ImageIcon alert, string title, string message, string detail, string helpurl)
        {
            // Copying the delegate to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation; with no subscriber, no
            // message is shown.
            var temp = DisplayMessageDialogEvent;
            if(temp != null)
                temp(this, new DisplayMessageDialogEventArgs(hwndParent, title, message, detail, helpurl));
        }

        /// <inheritdoc />
        public override IProgressUI CreateProgressUI()
        {
            // Each call returns a new progress UI that owns its own dialog.
            return new MapiProgressUI();
        }

        /// <summary>
        /// Event data describing a message dialog that should be displayed
        /// </summary>
        public class DisplayMessageDialogEventArgs : EventArgs 
        {
            public IntPtr HwndParent { get; private set; }
            public string Title { get; private set; }
            public string Message { get; private set; }
            public string Details { get; private set; }
            public string HelpUrl { get; private set; }

            /// <summary>
            /// Leaves the handle at IntPtr.Zero and every text property null.
            /// </summary>
            public DisplayMessageDialogEventArgs()
            {
            }

            public DisplayMessageDialogEventArgs(IntPtr hwndParent, string title, string message, string details, string helpUrl)
            {
                HwndParent = hwndParent;
                Title = title;
                Message = message;
                Details = details;
                HelpUrl = helpUrl;
            }
        }

        /// <summary>
        /// Static, so handlers are attached to the class rather than to any one factory, and they
        /// stay referenced until they are removed.
        /// </summary>
        public static event EventHandler<DisplayMessageDialogEventArgs> DisplayMessageDialogEvent;
    }
}
