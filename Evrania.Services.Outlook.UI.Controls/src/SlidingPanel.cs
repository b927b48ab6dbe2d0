using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Base of the side panel views. The default style shows the panel while the IsOpen of its view model (a
    /// sliding panel view model) is true, and collapses it otherwise; the panel's content is the view.
    /// </summary>
    public class SlidingPanel : ContentControl
    {
        static SlidingPanel()
        {
            // Views derive from this class and inherit this key, so the one theme style serves every panel.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SlidingPanel), new FrameworkPropertyMetadata(typeof(SlidingPanel)));
        }
    }
}
