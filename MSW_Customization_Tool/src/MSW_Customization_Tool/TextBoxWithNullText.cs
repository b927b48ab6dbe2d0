using System;

namespace MSW_Customization_Tool
{
    public class TextBoxWithNullText : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Placeholder text shown in gray while the box is empty; OnEnter compares Text against it
        /// to tell the placeholder from real input.
        /// </summary>
        private string _nullText;
        private bool _supressEvent = false;

        public TextBoxWithNullText()
        {
            InitializeComponent();
        }

        public string NullText
        {
            get
            {
                return _nullText;
            }
            set
            {
                _nullText = value;
                UpdateNullText();
            }
        }
        
        protected override void OnLeave(System.EventArgs e)
        {
            base.OnLeave(e);
            // Runs after the base handler so that a box left empty gets the placeholder back when
            // focus moves away.
            UpdateNullText();
        }

        protected override void OnEnter(System.EventArgs e)
        {
           // Clears the placeholder on entry so the user types into an empty box in normal color;
           // typed text that happens to equal NullText is cleared the same way.
           if ( Text ==  NullText )
            {
                Text = string.Empty; // clear
                ForeColor = System.Drawing.SystemColors.WindowText;
            }
            base.OnEnter(e);
        }

        /// <summary>
        /// Example: with NullText "Search" and Text "", Text becomes "Search" in GrayText; with
        /// Text "abc", the color turns to WindowText; with Text "Search", nothing changes.
        /// </summary>
        private void UpdateNullText()
        {
            if ( Text.Length == 0 )
            {
                Text = _nullText;
                ForeColor = System.Drawing.SystemColors.GrayText;
            }
            else if ( Text != _nullText )
            {
                ForeColor = System.Drawing.SystemColors.WindowText;
            }
        }

        public bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;

                // Showing the box re-applies the placeholder rule.
                if ( base.Visible )
                    UpdateNullText();
            }
        }

        public bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;

                // Enabling the box re-applies the placeholder rule.
                if ( base.Enabled )
                    UpdateNullText();
            }
        }

        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The components container is disposed only when disposing is true.
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
