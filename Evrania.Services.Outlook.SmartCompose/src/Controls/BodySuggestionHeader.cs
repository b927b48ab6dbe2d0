/*
 * A label that draws the fixed caption "Smart Compose" in black near its top-left corner after its
 * normal painting.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public class BodySuggestionHeader : Label
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString("Smart Compose", this.Font, Brushes.Black, 2, 1);
        }
    }
}
