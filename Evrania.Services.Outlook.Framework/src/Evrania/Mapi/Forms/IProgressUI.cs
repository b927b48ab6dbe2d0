using System;
using System.Runtime.InteropServices;

namespace Evrania.Mapi.Forms
{
    /// <summary>
    /// A progress window the form server drives while it works on a message.
    /// </summary>
    [ComVisible(true)]
    [Guid("9272E39B-66EF-43F6-8842-F5EBBB4F814D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IProgressUI
    {
        bool AllowCancel { get; set; }

        string Caption { get; set; }

        string ProgressMessage { get; set; }

        void Show(IntPtr hwndParent);

        void Hide();

        /// <summary>
        /// Shows the window modally until <see cref="EndModal"/> or the user cancels; true when the operation completed.
        /// </summary>
        bool ShowModal(IntPtr hwndParent);

        void EndModal(bool result);
    }
}
