/*
 * Shows WinForms message boxes owned by one parent window, with captions built from a fixed base
 * caption plus a suffix chosen by icon and buttons. ShowOverwritePrompt, ShowError and the
 * three-argument overload all funnel into the four-argument ShowMessageBox, which builds both the
 * caption and the body text before calling MessageBox.Show.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

namespace MSW_Customization_Tool
{
    /// <summary>
    /// Shows message boxes with common caption strings.
    /// </summary>
    public class MessageBoxFactory
    {
        /// <summary>
        /// Owner window passed to every MessageBox.Show call, so the box is modal to it.
        /// </summary>
        private readonly IWin32Window _parentForm;
        private readonly string _baseCaption;

        public MessageBoxFactory(IWin32Window parentForm, string baseCaption)
        {
            _parentForm = parentForm;
            _baseCaption = baseCaption;
        }

        public DialogResult ShowOverwritePrompt(string filePath)
        {
            return ShowMessageBox("The file '" + filePath + "' already exists." + Environment.NewLine + Environment.NewLine + "Do you want to replace it?", 
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }


        /// <summary>
        /// For AggregateException or TargetInvocationException only the inner exception's message
        /// is shown, one level deep; a wrapper with no inner exception gives no details at all.
        /// </summary>
        public void ShowError(String message, Exception exception = null)
        {
            String details = null;

            if (exception != null)
            {
                if (exception is AggregateException || exception is TargetInvocationException)
                {
                    if (exception.InnerException != null)
                        details = exception.InnerException.Message;
                }
                else
                    details = exception.Message;
            }

            ShowMessageBox(message, details, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public DialogResult ShowMessageBox(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessageBox(message, null, buttons, icon); 
        }

        public DialogResult ShowMessageBox(string message, string details, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var captionBuilder = new StringBuilder(_baseCaption);
            // With base caption "App": Error gives "App - Error", Warning with OK gives "App -
            // Warning", Warning with YesNo gives "App - Confirm", and any other icon leaves "App"
            // unchanged.
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    captionBuilder.Append(" - ").Append("Error");
                    break;

                case MessageBoxIcon.Warning:
                    captionBuilder.Append(" - ").Append(buttons == MessageBoxButtons.OK ? "Warning" : "Confirm");
                    break;
            }

            var messageBuilder = new StringBuilder(message);
            // Details are appended after a colon and a blank line, e.g. "Save failed:" then an
            // empty line then the exception message; null or empty details leave the message as
            // passed.
            if (!string.IsNullOrEmpty(details))
            {
                messageBuilder.Append(':')
                              .Append(Environment.NewLine).Append(Environment.NewLine)
                              .Append(details);
            }

            return MessageBox.Show(
                _parentForm, messageBuilder.ToString(), captionBuilder.ToString(),
                buttons, icon);
        }
      
    }
}
