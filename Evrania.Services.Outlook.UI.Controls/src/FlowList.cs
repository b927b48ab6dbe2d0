using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// A list whose items flow along the line and wrap to the next one, such as the recipients of a message
    /// (the default style's items panel is a WrapPanel).
    /// </summary>
    public class FlowList : ItemsControl
    {
        static FlowList()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlowList), new FrameworkPropertyMetadata(typeof(FlowList)));
        }
    }
}
