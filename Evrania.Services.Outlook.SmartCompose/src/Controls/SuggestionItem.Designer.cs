using System;
using System.Windows.Forms;
using Evrania.Services.Outlook.SmartCompose.Extensions;
using Evrania.Services.Outlook.SmartCompose.Settings;

namespace Evrania.Services.Outlook.SmartCompose.Controls
{
    public partial class SuggestionItem : UserControl
    {
        private System.ComponentModel.IContainer components;
        protected HighlightLabel lbl_subject;
        protected HighlightLabel lbl_header;
        protected HighlightLabel lbl_attachment;
        protected RichTextBox ui_rich_textbo_body_preview;
        private ContextMenuStrip ui_context_menu_rich_textbox;
        private ToolStripMenuItem ui_context_menu_copy_text;

        public SuggestionItem()
        {
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }

        private void ui_context_menu_copy_text_Click(object sender, EventArgs e)
        {
            try
            {
                var selectedText = ui_rich_textbo_body_preview.SelectedText;

                if (string.IsNullOrWhiteSpace(selectedText))
                    selectedText = ui_rich_textbo_body_preview.Text;

                Clipboard.SetText(selectedText);
            }
            catch (Exception)
            {
            }
        }
    }
}
