using System.Windows;
using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Host of the side panels in the shell: it holds every panel view as an item, laid over each other in one
    /// cell (the default style's items panel is a Grid), so an open panel lies over the content beneath.
    /// </summary>
    public class ViewBase : ItemsControl
    {
        static ViewBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewBase), new FrameworkPropertyMetadata(typeof(ViewBase)));
        }
    }
}
