using System;
using System.Drawing;
using System.Windows.Forms;
using Evrania.Services.Outlook.SmartCompose.Controls;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.SmartCompose.Extensions
{
    /// <summary>
    /// The suggestion pane's controls as Smart Compose handles them.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Gives every occurrence of the text (ignoring case) the background colour.
        /// </summary>
        public static void HighlightText(this RichTextBox richTextBox, string text, Color color)
        {
            if (richTextBox == null || string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            var index = richTextBox.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                richTextBox.Select(index, text.Length);
                richTextBox.SelectionBackColor = color;
                index = richTextBox.Text.IndexOf(text, index + text.Length, StringComparison.OrdinalIgnoreCase);
            }

            richTextBox.Select(0, 0);
        }

        /// <summary>
        /// The kind of suggestion a control shows: an email row, an attachment row (files and the image strip), a
        /// picture box of the strip; anything else counts as a header.
        /// </summary>
        public static SuggestionItemType GetSuggestionItemType(this object suggestion)
        {
            if (suggestion is SuggestionItem<MailMessage>)
            {
                return SuggestionItemType.Email;
            }

            if (suggestion is SuggestionItem<MailAttachment>)
            {
                return SuggestionItemType.Attachment;
            }

            if (suggestion is PictureBox)
            {
                return SuggestionItemType.PictureBox;
            }

            return SuggestionItemType.Header;
        }
    }
}
