using System;
using System.Collections.Generic;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// Reads the subject, body and attachment names of the message being written in an inspector as they stand now
    /// (the body from the Word editor when the inspector has one). The field whose text changed last is the active
    /// one, and the user counts as typing in a field until its text has stayed the same for a second.
    /// </summary>
    public class MailFieldReader : IDisposable
    {
        private const int TypingPauseMilliseconds = 1000;

        private readonly ILog _log = Log.Default.GetLogger(typeof(MailFieldReader));
        private readonly Inspector _inspector;
        private string _subjectText;
        private string _bodyText;
        private DateTime _subjectChangedTime;
        private DateTime _bodyChangedTime;

        public MailFieldReader(Inspector inspector)
        {
            _inspector = inspector;
            ActiveMailReaderField = ActiveMailReaderField.Subject;
        }

        public ActiveMailReaderField ActiveMailReaderField { get; private set; }

        public string LiveSubjectText
        {
            get
            {
                var text = ReadItem(mailItem => mailItem.Subject);
                if (!string.Equals(text, _subjectText))
                {
                    _subjectText = text;
                    _subjectChangedTime = DateTime.Now;
                    ActiveMailReaderField = ActiveMailReaderField.Subject;
                }

                return text;
            }
        }

        public string LiveBodyText
        {
            get
            {
                var text = ReadItem(ReadBody);
                if (!string.Equals(text, _bodyText))
                {
                    _bodyText = text;
                    _bodyChangedTime = DateTime.Now;
                    ActiveMailReaderField = ActiveMailReaderField.Body;
                }

                return text;
            }
        }

        /// <summary>
        /// The names of the message's attachments, separated by spaces.
        /// </summary>
        public string LiveAttachmentsText
        {
            get
            {
                return ReadItem(mailItem =>
                {
                    var names = new List<string>();
                    var attachments = mailItem.Attachments;
                    for (var i = 1; i <= attachments.Count; i++)
                    {
                        names.Add(attachments[i].FileName);
                    }

                    return string.Join(" ", names);
                });
            }
        }

        public bool IsUserTypingSubject => (DateTime.Now - _subjectChangedTime).TotalMilliseconds < TypingPauseMilliseconds;

        public bool IsUserTypingBody => (DateTime.Now - _bodyChangedTime).TotalMilliseconds < TypingPauseMilliseconds;

        public void Dispose()
        {
            _subjectText = null;
            _bodyText = null;
        }

        private string ReadBody(MailItem mailItem)
        {
            if (_inspector.IsWordMail() && _inspector.EditorType == OlEditorType.olEditorWord)
            {
                dynamic wordEditor = null;
                try
                {
                    wordEditor = _inspector.WordEditor;
                    if (wordEditor != null)
                    {
                        return (string)wordEditor.Content.Text;
                    }
                }
                finally
                {
                    ComObj<object>.SafeRelease(wordEditor, false);
                }
            }

            return mailItem.Body;
        }

        private string ReadItem(Func<MailItem, string> read)
        {
            object currentItem = null;
            try
            {
                currentItem = _inspector.CurrentItem;
                if (currentItem is MailItem mailItem)
                {
                    return read(mailItem);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to read the message being written. {0}", ex.Message);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(currentItem, false);
            }

            return null;
        }
    }
}
