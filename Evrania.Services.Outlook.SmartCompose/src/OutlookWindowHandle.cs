using System;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// The window of an inspector (or explorer) as an owner for dialogs: its handle comes from the inspector's IOleWindow
    /// (IntPtr.Zero when the inspector offers none).
    /// </summary>
    public class OutlookWindowHandle : IWin32Window
    {
        public OutlookWindowHandle(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            if (inspector is IOleWindow oleWindow)
            {
                oleWindow.GetWindow(out var handle);
                Handle = handle;
            }
        }

        /// <summary>
        /// The window of an explorer (the mail client's main window), from its IOleWindow the same way.
        /// </summary>
        public OutlookWindowHandle(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            if (explorer is IOleWindow oleWindow)
            {
                oleWindow.GetWindow(out var handle);
                Handle = handle;
            }
        }

        public IntPtr Handle { get; }
    }
}
