using System.Windows.Forms;

namespace Evrania.Services.Outlook.AddIn.Common
{
    /// <summary>
    /// Finds the window of the mail client's main window (explorer) in front, to own the add-in's dialogs.
    /// </summary>
    public interface IFindExplorerHandle
    {
        IWin32Window GetCurrentExplorerHandle();
    }
}
