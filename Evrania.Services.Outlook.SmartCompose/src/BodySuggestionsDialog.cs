using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Evrania.Services.Outlook.SmartCompose.Controls;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// The small window Smart Compose shows at the text cursor of the message body: the mails and attachments found
    /// for the keyword just typed. A click on a suggestion goes to Smart Compose as a click in its pane does.
    /// </summary>
    public class BodySuggestionsDialog : Form, IBodySuggestionsView
    {
        private readonly InspectorWrapper _inspectorWrapper;
        private readonly FlowLayoutPanel _suggestionsPanel;
        private readonly Label _progressLabel;

        public event SuggestionItemClickHandler SuggestionItemClick;
        public event SuggestionItemContextMenuClickHandler SuggestionItemContextMenuClick;

        public BodySuggestionsDialog(InspectorWrapper inspectorWrapper)
        {
            _inspectorWrapper = inspectorWrapper;

            SuspendLayout();
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Size = new Size(300, 260);
            Text = "Evrania Smart Compose";

            _suggestionsPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoScroll = true
            };
            _progressLabel = new Label { Dock = DockStyle.Bottom, Height = 18, Text = "...", Visible = false };
            var header = new BodySuggestionHeader { Dock = DockStyle.Top, Height = 18 };

            Controls.Add(_suggestionsPanel);
            Controls.Add(_progressLabel);
            Controls.Add(header);
            ResumeLayout(false);
        }

        public IEnumerable<BodyKeyword> BodyKeywords { get; set; }

        /// <summary>
        /// Shows the window under the text cursor of the inspector, owned by it.
        /// </summary>
        public void ShowSuggestionsDialog(IWin32Window owner)
        {
            var caretPosition = _inspectorWrapper.CaretPosition;
            Location = new Point(caretPosition.X, caretPosition.Y + 20);
            Show(owner);
        }

        public void AddSuggestion<T>(IEnumerable<SuggestionItem<T>> suggestionItems) where T : class
        {
            foreach (var suggestionItem in suggestionItems.ToArray())
            {
                suggestionItem.BackColor = BackColor;
                suggestionItem.Width = _suggestionsPanel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
                suggestionItem.Margin = new Padding(0);
                suggestionItem.Visible = true;
                suggestionItem.SuggestionItemClick += SuggestionItemClicked;

                _suggestionsPanel.Controls.Add(suggestionItem);
            }
        }

        public void RemoveSuggestion<T>(SuggestionItem<T> suggestionItem) where T : class
        {
            _suggestionsPanel.Controls.Remove(suggestionItem);
        }

        public void RemoveAll()
        {
            _suggestionsPanel.Controls.Clear();
        }

        public void ShowProgressAnimation(bool show)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => _progressLabel.Visible = show));
                return;
            }

            _progressLabel.Visible = show;
        }

        private void SuggestionItemClicked(object sender, MouseEventArgs e)
        {
            if (sender is SuggestionItem<MailMessage>)
            {
                SuggestionItemClick?.Invoke(sender, SuggestionItemType.Email, e);
            }
            else if (sender is SuggestionItem<MailAttachment>)
            {
                SuggestionItemClick?.Invoke(sender, SuggestionItemType.Attachment, e);
            }
            else if (sender is PictureBox)
            {
                SuggestionItemClick?.Invoke(sender, SuggestionItemType.PictureBox, e);
            }
        }
    }
}
