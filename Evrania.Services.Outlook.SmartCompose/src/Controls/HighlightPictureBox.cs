/*
 * A picture box that draws a two-pixel border straight onto the screen. The border is white while
 * the mouse is over the box, black and royal blue once the mouse leaves, and all black when the
 * background image changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public class HighlightPictureBox : PictureBox
    {
        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            // The border is drawn through CreateGraphics rather than in OnPaint, so the control's
            // next repaint draws over it.
            using (var g = this.CreateGraphics())
            {
                g.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
                g.DrawRectangle(Pens.Black, 1, 1, Width - 3, Height - 3);
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            UpdateBorder(true);
            base.OnMouseHover(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            UpdateBorder(true);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            UpdateBorder(true);
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            UpdateBorder(false);
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// The outer rectangle sits on the edge pixels and the inner one is inset by one pixel,
        /// which gives a two-pixel frame.
        /// </summary>
        private void UpdateBorder(bool isMouseOver)
        {
            using (var g = this.CreateGraphics())
            {
                if (isMouseOver)
                {
                    g.DrawRectangle(Pens.White, 0, 0, Width - 1, Height - 1);
                    g.DrawRectangle(Pens.White, 1, 1, Width - 3, Height - 3);
                }
                else
                {
                    g.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
                    g.DrawRectangle(Pens.RoyalBlue, 1, 1, Width - 3, Height - 3);
                }
            }
        }
    }
}
