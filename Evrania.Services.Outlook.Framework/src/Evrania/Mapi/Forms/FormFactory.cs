using System;
using System.Runtime.InteropServices;

namespace Evrania.Mapi.Forms
{
    /// <summary>
    /// Base of the add-in's <see cref="IFormFactory"/>, handed to the form server as a COM object.
    /// </summary>
    [ComVisible(true)]
    [Guid("FD54EF9B-5EC4-4D72-93CD-00038A696CEF")]
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class FormFactory : IFormFactory
    {
        public abstract void ShowMessage(IntPtr hwndParent, ImageIcon alert, string title, string message, string detail, string helpurl);

        public abstract IProgressUI CreateProgressUI();
    }
}
