using System.Windows.Controls;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// A small icon beside a line of text; its content is the icon (a shape, an image or a symbol).
    /// </summary>
    public class Glyph : ContentControl
    {
    }
}
