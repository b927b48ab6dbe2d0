// Stand-in for Telerik's toggle controls (Telerik.WinControls.UI): RadToggleButton, RadCheckBox and
// RadRadioButton. 029 MainForm passes the check boxes and radio buttons where a RadToggleButton is expected and
// uses Checked, IsChecked and the ToggleStateChanged event; each derives from WinForms' CheckBox (a toggle
// button is a CheckBox drawn as a button).
namespace Telerik.WinControls.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);

    public class StateChangedEventArgs : EventArgs
    {
    }

    public class RadToggleButton : CheckBox, ISupportInitialize
    {
        public RadToggleButton()
        {
            Appearance = Appearance.Button;
        }

        /// <summary>
        /// Raised whenever Checked changes, by the user or by code.
        /// </summary>
        public event StateChangedEventHandler ToggleStateChanged;

        public bool IsChecked
        {
            get { return Checked; }
            set { Checked = value; }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            var handler = ToggleStateChanged;
            if (handler != null)
            {
                handler(this, new StateChangedEventArgs());
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RadCheckBox : RadToggleButton
    {
        public RadCheckBox()
        {
            Appearance = Appearance.Normal;
        }
    }

    /// <summary>
    /// Checked by a click, never unchecked by one; checking it unchecks the other radio buttons of its parent.
    /// </summary>
    public class RadRadioButton : RadToggleButton
    {
        private const int GlyphSize = 13;

        public RadRadioButton()
        {
            Appearance = Appearance.Normal;
            AutoCheck = false;
        }

        protected override void OnClick(EventArgs e)
        {
            if (!Checked)
            {
                Checked = true;
            }
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && Parent != null)
            {
                foreach (Control sibling in Parent.Controls)
                {
                    var radio = sibling as RadRadioButton;
                    if (radio != null && radio != this)
                    {
                        radio.Checked = false;
                    }
                }
            }
            base.OnCheckedChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var glyph = new Rectangle(0, (Height - GlyphSize) / 2, GlyphSize, GlyphSize);
            ControlPaint.DrawRadioButton(e.Graphics, glyph,
                (Checked ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? ButtonState.Normal : ButtonState.Inactive));
            var text = new Rectangle(GlyphSize + 3, 0, Math.Max(0, Width - GlyphSize - 3), Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, text, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }
}
