using System;
using System.Runtime.InteropServices;

namespace Evrania.Mapi.Forms
{
    /// <summary>
    /// What the form server asks of the add-in: messages and progress windows in the mail client's process.
    /// </summary>
    [ComVisible(true)]
    [Guid("E8326146-4AAF-4C1E-948A-3042F1CE8CE3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFormFactory
    {
        void ShowMessage(IntPtr hwndParent, ImageIcon alert, string title, string message, string detail, string helpurl);

        IProgressUI CreateProgressUI();
    }
}
