using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// A horizontal bar showing a value within its range, such as a risk score; a progress bar with the framework's look.
    /// </summary>
    public class LinearProgressBar : ProgressBar
    {
    }
}
