using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.Forms.Controls {
    /// <summary>
    /// A row of dots in which one bright dot runs from left to right while the control is
    /// animating; shown by the busy overlay of BaseDialog.
    /// </summary>
    public class WaitingDots : Control {

        private const int DotCount = 6;
        private const int DotSize = 9;

        private static readonly SolidBrush s_dot_brush = new SolidBrush(Color.FromArgb(110, Color.White));
        private static readonly SolidBrush s_active_brush = new SolidBrush(Color.White);

        private readonly Timer c_timer;
        private int c_active_dot;

        public WaitingDots() {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;
            c_timer = new Timer { Interval = 150 };
            c_timer.Tick += delegate {
                c_active_dot = (c_active_dot + 1) % DotCount;
                Invalidate();
            };
        }

        /// <summary>
        /// Whether the bright dot is running.
        /// </summary>
        public bool Animating {
            get { return c_timer.Enabled; }
            set {
                c_active_dot = 0;
                c_timer.Enabled = value;
                Invalidate();
            }
        }

        public void ActivateAnimation() {
            Animating = true;
        }

        public void DeactivateAnimation() {
            Animating = false;
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            int gap = (Width - DotCount * DotSize) / DotCount;
            int y = (Height - DotSize) / 2;
            for (int i = 0; i < DotCount; i++) {
                e.Graphics.FillEllipse(Animating && i == c_active_dot ? s_active_brush : s_dot_brush, gap / 2 + i * (DotSize + gap), y, DotSize, DotSize);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                c_timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
