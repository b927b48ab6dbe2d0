// Stand-in for Telerik's RadLabel (Telerik.WinControls.UI): a WinForms Label with the RootElement.ForeColor and
// TextWrap that 029 BaseDialog.Designer sets.
namespace Telerik.WinControls.UI
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class RadLabel : Label, ISupportInitialize
    {
        private bool _textWrap = true;

        public RadLabel()
        {
            AutoSize = true;
            RootElement = new RootRadElement(this);
        }

        /// <summary>
        /// The label's visual root; its colours are the label's.
        /// </summary>
        public RootRadElement RootElement { get; private set; }

        /// <summary>
        /// False draws the text on one line, cut with an ellipsis where it does not fit.
        /// </summary>
        public bool TextWrap
        {
            get { return _textWrap; }
            set
            {
                _textWrap = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_textWrap)
            {
                base.OnPaint(e);
                return;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// The root element of a Rad control: its colours are those of the control that owns it.
    /// </summary>
    public class RootRadElement
    {
        private readonly Control _owner;

        internal RootRadElement(Control owner)
        {
            _owner = owner;
        }

        public Color ForeColor
        {
            get { return _owner.ForeColor; }
            set { _owner.ForeColor = value; }
        }
    }
}
