using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Shows that work is in progress: a running progress bar above its content, the message.
    /// </summary>
    public class ProgressMessageControl : ContentControl
    {
        static ProgressMessageControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressMessageControl), new FrameworkPropertyMetadata(typeof(ProgressMessageControl)));
        }
    }
}
