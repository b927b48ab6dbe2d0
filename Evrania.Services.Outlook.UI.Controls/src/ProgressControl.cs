using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Progress of a download or an export; a progress bar with the framework's look.
    /// </summary>
    public class ProgressControl : ProgressBar
    {
    }
}
