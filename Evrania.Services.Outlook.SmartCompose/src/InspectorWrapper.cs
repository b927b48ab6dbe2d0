using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.SmartCompose
{
    /// <summary>
    /// Wrapper around Outlook inspector.
    /// </summary>
    public class InspectorWrapper : IDisposable
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(InspectorWrapper));

        private readonly Microsoft.Office.Interop.Outlook.Inspector _inspector;
        private readonly ADXRibbonButton _adxRibbonButtonSmartCompose;

        private IntPtr _inspectorHandle;
        private IWin32Window _win32Window;
        private System.Drawing.Point _lastCaretPosition;

        /// <summary>
        /// Wraps the inspector Smart Compose runs beside, with its id and the ribbon button that toggles Smart
        /// Compose; the inspector's closing raises InspectorClose.
        /// </summary>
        /// <param name="inspector">Outlook inspector.</param>
        /// <param name="inspectorId">Inspector id.</param>
        /// <param name="adxRibbonButtonSmartCompose">Smart compose ribbon button.</param>
        public InspectorWrapper(Microsoft.Office.Interop.Outlook.Inspector inspector, string inspectorId, ADXRibbonButton adxRibbonButtonSmartCompose)
        {
            _inspector = inspector;
            InspectorId = inspectorId;
            _adxRibbonButtonSmartCompose = adxRibbonButtonSmartCompose;

            ((InspectorEvents)_inspector).Close += InspectorEventsClose;
        }

        /// <summary>
        /// Structure containing window rectangle.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            /// <summary>
            /// Left edge.
            /// </summary>
            public int Left;

            /// <summary>
            /// Top edge.
            /// </summary>
            public int Top;

            /// <summary>
            /// Right edge.
            /// </summary>
            public int Right;

            /// <summary>
            /// Bottom edge.
            /// </summary>
            public int Bottom;
        }

        /// <summary>
        /// Outlook inspector instance.
        /// </summary>
        public Microsoft.Office.Interop.Outlook.Inspector Inspector
        {
            get
            {
                return _inspector;
            }
        }

        /// <summary>
        /// Inspector Id.
        /// </summary>
        public string InspectorId
        {
            get;
            private set;
        }

        /// <summary>
        /// Smart compose ribbon button pressed or not.
        /// </summary>
        public bool SmartComposeRibbonButtonPressed
        {
            get
            {
                // With no ribbon button the property reads false, and setting it does nothing.
                return _adxRibbonButtonSmartCompose != null && _adxRibbonButtonSmartCompose.Pressed;
            }

            set
            {
                if (_adxRibbonButtonSmartCompose != null)
                {
                    _adxRibbonButtonSmartCompose.Pressed = value;
                }
            }
        }

        /// <summary>
        /// Inspector window handle.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // The handle is looked up once and cached. A zero result is not cached, so the
                // lookup runs again on the next call.
                if (_inspectorHandle != IntPtr.Zero)
                {
                    return _inspectorHandle;
                }

                OutlookWindowHandle outlookWindowHandle = new OutlookWindowHandle(_inspector);
                _inspectorHandle = outlookWindowHandle.Handle;

                return _inspectorHandle;
            }
        }

        /// <summary>
        /// Win32 Window.
        /// </summary>
        public IWin32Window Win32Window
        {
            get
            {
                // This is cached separately from Handle, so the two properties each build their
                // own OutlookWindowHandle.
                if (_win32Window != null)
                {
                    return _win32Window;
                }

                _win32Window = new OutlookWindowHandle(Inspector);
                return _win32Window;
            }
        }

        /// <summary>
        /// Inspector window location.
        /// </summary>
        public System.Drawing.Point Location
        {
            get
            {
                return new System.Drawing.Point(_inspector.Left, _inspector.Top);
            }

            set
            {
                _inspector.Left = value.X;
                _inspector.Top = value.Y;
            }
        }

        /// <summary>
        /// Inspector caret position.
        /// </summary>
        public System.Drawing.Point CaretPosition
        {
            get
            {
                System.Drawing.Point caretPosition;

                // When GetCaretPos fails, the point keeps its default of (0,0) and is still stored
                // and returned. It is not converted to screen coordinates.
                bool success = GetCaretPos(out caretPosition);
                if (success)
                {
                    // GetCaretPos reports client coordinates, so they are converted against the
                    // inspector handle to give a screen position.
                    ClientToScreen(Handle, ref caretPosition);
                }

                _lastCaretPosition = caretPosition;
                return caretPosition;
            }

            set
            {
                // SetCaretPos takes client coordinates, so a value read from the getter, which is
                // in screen coordinates, does not map back to the same spot.
                SetCaretPos(value.X, value.Y);
            }
        }

        /// <summary>
        /// Inspector window size.
        /// </summary>
        public System.Drawing.Size Size
        {
            get
            {
                return new System.Drawing.Size(_inspector.Width, _inspector.Height);
            }
        }

        /// <summary>
        /// Inspector close event handler.
        /// </summary>
        public event EventHandler InspectorClose;

        /// <summary>
        /// Raises InspectorClose once, when the inspector closes.
        /// </summary>
        private void InspectorEventsClose()
        {
            ((InspectorEvents)_inspector).Close -= InspectorEventsClose;
            InspectorClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Attach a document to current mail item in inspector.
        /// </summary>
        /// <param name="documentPath">Document path.</param>
        public void AttachDocument(string documentPath)
        {
            // Null, empty or whitespace paths return without any message. Other failures, such as
            // a missing file, land in the catch and show a dialog.
            if (string.IsNullOrWhiteSpace(documentPath))
            {
                return;
            }

            try
            {
                dynamic currentItem = _inspector.CurrentItem;
                if (currentItem == null)
                {
                    return;
                }

                object missing = Type.Missing;
                Attachments attachments = currentItem.Attachments;
                // olByValue adds a copy of the file to the item, so the file on disk is not linked
                // to the attachment.
                Microsoft.Office.Interop.Outlook.Attachment attachment = attachments.Add(
                    documentPath,
                    OlAttachmentType.olByValue,
                    missing,
                    missing);

                // Each COM object is released in the reverse order it was obtained. These releases
                // run only on success; if Add throws, they are skipped.
                ComObj<object>.SafeRelease(attachment);
                ComObj<object>.SafeRelease(attachments);
                ComObj<object>.SafeRelease(currentItem);
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to attach document to inspector. {0}", e.Message);
                }

                MessageBox.Show(
                    "Unable to attach the document.\n\n" + e.Message,
                    "Evrania Smart Compose",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Insert an image in word editor.
        /// </summary>
        /// <param name="documentPath">Image path.</param>
        public void InsertImage(string documentPath)
        {
            if (string.IsNullOrWhiteSpace(documentPath))
            {
                return;
            }

            // A missing file returns quietly without logging, unlike an insertion failure, which
            // is logged.
            if (!File.Exists(documentPath))
            {
                return;
            }

            // Both the Word-mail check and the editor-type check must pass before WordEditor is
            // read. WordEditor is only a Word document under the Word editor.
            if (!_inspector.IsWordMail())
            {
                return;
            }

            if (_inspector.EditorType != OlEditorType.olEditorWord)
            {
                return;
            }

            dynamic wordEditor = null;
            dynamic inlineShapes = null;
            dynamic selection = null;
            dynamic wordApp = null;

            try
            {
                wordEditor = _inspector.WordEditor;
                wordApp = wordEditor.Application;
                selection = wordApp.Selection;
                // The picture goes in at the current selection in the draft, which replaces any
                // selected text.
                inlineShapes = selection.InlineShapes;
                object imgPointer = inlineShapes.AddPicture(documentPath);

                if (imgPointer != null)
                {
                    // The returned inline shape is released straight away because nothing keeps
                    // it.
                    Marshal.ReleaseComObject(imgPointer);
                }
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to insert image. {0}", e.Message);
                }
            }
            finally
            {
                // The finally block releases every COM reference even if an earlier step threw;
                // the locals start as null for that reason.
                ComObj<object>.SafeRelease(inlineShapes);
                ComObj<object>.SafeRelease(selection);
                ComObj<object>.SafeRelease(wordEditor);
                ComObj<object>.SafeRelease(wordApp);
            }
        }

        /// <summary>
        /// Insert a text document in word editor.
        /// </summary>
        /// <param name="documentPath">Document path.</param>
        public void InsertTextDocument(string documentPath)
        {
            if (string.IsNullOrWhiteSpace(documentPath))
            {
                return;
            }

            if (!File.Exists(documentPath))
            {
                return;
            }

            if (!_inspector.IsWordMail())
            {
                return;
            }

            if (_inspector.EditorType != OlEditorType.olEditorWord)
            {
                return;
            }

            dynamic wordEditor = null;
            dynamic selection = null;
            dynamic wordApp = null;

            try
            {
                wordEditor = _inspector.WordEditor;
                wordApp = wordEditor.Application;
                selection = wordApp.Selection;

                // The whole file is read as text and inserted after the selection, so the caret's
                // selected text is kept and the new text follows it.
                string textBody = File.ReadAllText(documentPath);
                selection.InsertAfter(textBody);
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to insert text. {0}", e.Message);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(selection);
                ComObj<object>.SafeRelease(wordEditor);
                ComObj<object>.SafeRelease(wordApp);
            }
        }

        /// <summary>
        /// Replace the body keyword with the results of the document lookup.
        /// </summary>
        /// <param name="text">Document result to injected into message body.</param>
        /// <param name="bodyKeyword">Keyword to be replaced.</param>
        public void ReplaceKeywordWithText(string text, BodyKeyword bodyKeyword)
        {
            // CurrentItem is read before the try, so a COM failure here is not caught by this
            // method.
            object inspectorCurrentItem = _inspector.CurrentItem;
            if (inspectorCurrentItem == null)
            {
                return;
            }

            try
            {
                // Items that are not mail, such as meetings, are skipped, while the finally block
                // still releases the item.
                if (!(inspectorCurrentItem is MailItem))
                {
                    return;
                }

                MailItem mailItem = inspectorCurrentItem as MailItem;
                // An HTML body is edited in place through the Word editor. Every other format goes
                // through HTMLBody with the scanner, and assigning HTMLBody makes the item an HTML
                // message.
                if (mailItem.BodyFormat == OlBodyFormat.olFormatHTML)
                {
                    ReplaceTextInWordDocument(text, bodyKeyword);
                }
                else
                {
                    mailItem.HTMLBody = BodyKeywordScanner.ReplaceKeywordWithText(mailItem.HTMLBody, bodyKeyword, text);
                }
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to insert text to inspector. {0}", e.Message);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(inspectorCurrentItem);
            }
        }

        /// <summary>
        /// Set message body.
        /// </summary>
        /// <param name="body">Mail body.</param>
        /// <param name="bodyType">Body type HTML or PlainText.</param>
        public void SetMailBody(string body, BodyType bodyType)
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return;
            }

            // The dynamic item is released in the finally block, including on the early non-mail
            // return.
            dynamic inspectorCurrentItem = _inspector.CurrentItem;
            if (inspectorCurrentItem == null)
            {
                return;
            }

            try
            {
                if (!(inspectorCurrentItem is MailItem))
                {
                    return;
                }

                MailItem mailItem = inspectorCurrentItem as MailItem;
                // Any body type other than Html is written as plain Body text.
                if (bodyType == BodyType.Html)
                {
                    mailItem.HTMLBody = body;
                }
                else
                {
                    mailItem.Body = body;
                }
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to set message body to inspector. {0}", e.Message);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(inspectorCurrentItem);
            }
        }

        /// <summary>
        /// Replace keyword with text.
        /// </summary>
        /// <param name="text">Text to be added to document.</param>
        /// <param name="bodyKeyword">Current keyword.</param>
        private void ReplaceTextInWordDocument(string text, BodyKeyword bodyKeyword)
        {
            if (!_inspector.IsWordMail())
            {
                return;
            }

            if (_inspector.EditorType != OlEditorType.olEditorWord)
            {
                return;
            }

            dynamic wordEditor = null;
            dynamic selection = null;
            dynamic range = null;
            dynamic wordApp = null;

            try
            {
                wordEditor = _inspector.WordEditor;

                // With no exact keyword text there is nothing to search for, so the text is
                // appended after the whole document range instead.
                if (string.IsNullOrWhiteSpace(bodyKeyword.ExactText))
                {
                    range = wordEditor.Range();
                    range.InsertAfter(text);
                }
                else
                {
                    object what = bodyKeyword.ExactText;
                    object matchCase = false;
                    // Matching whole words only stops the keyword from also matching inside longer
                    // words.
                    object matchWholeWord = true;
                    object matchWildcards = false;
                    object matchSoundsLike = false;
                    object matchAllWordForms = false;
                    object forward = true;
                    // Wrap value 1 lets the search continue from the start of the document.
                    // Without it, a keyword above the current selection would be missed.
                    object wrap = 1; // wdFindContinue
                    object format = false;
                    object replaceWith = text;
                    // Replace value 2 replaces every match, not only the first one after the
                    // selection.
                    object replace = 2; // wdReplaceAll
                    object matchKashida = false;
                    object matchDiacritics = false;
                    object matchAlefHamza = false;
                    object matchControl = false;

                    wordApp = wordEditor.Application;
                    selection = wordApp.Selection;
                    // Execute takes all its arguments by ref, which is why each one is boxed into
                    // its own object local above.
                    selection.Find.Execute(ref what, ref matchCase, ref matchWholeWord, ref matchWildcards, ref matchSoundsLike, ref matchAllWordForms, ref forward, ref wrap, ref format, ref replaceWith, ref replace, ref matchKashida, ref matchDiacritics, ref matchAlefHamza, ref matchControl);
                }
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to insert text. {0}", e.Message);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(range);
                ComObj<object>.SafeRelease(selection);
                ComObj<object>.SafeRelease(wordEditor);
                ComObj<object>.SafeRelease(wordApp);
            }
        }

        /// <summary>
        /// Populate recipient fields.
        /// </summary>
        /// <param name="mailMessage">Mail message instance.</param>
        public void PopulateRecipientFields(MailMessage mailMessage)
        {
            if (mailMessage == null)
            {
                return;
            }

            object inspectorCurrentItem = _inspector.CurrentItem;
            if (inspectorCurrentItem == null)
            {
                return;
            }

            // Non-mail items fall through to the release below without any change.
            if (inspectorCurrentItem is MailItem)
            {
                MailItem mailItem = inspectorCurrentItem as MailItem;

                try
                {
                    string toRecipients = null;
                    string ccRecipients = null;

                    if (mailMessage.To != null)
                    {
                        // Only a non-null To list leads here, and its addresses are joined with
                        // ';' for the To field.
                        toRecipients = string.Join(";", mailMessage.To.Select(address => address.Address));
                    }

                    if (mailMessage.Cc != null)
                    {
                        // The Cc addresses are joined with ';', the separator Outlook accepts in a
                        // recipient field. Two entries give "a@x;b@y", and an empty list gives "",
                        // which the check below skips.
                        ccRecipients = string.Join(";", mailMessage.Cc.Select(address => address.Address));
                    }

                    // The fields are set only when there is text, so an empty or missing source
                    // list leaves the draft's existing recipients as they are.
                    if (!string.IsNullOrWhiteSpace(toRecipients))
                    {
                        mailItem.To = toRecipients;
                    }

                    if (!string.IsNullOrWhiteSpace(ccRecipients))
                    {
                        mailItem.CC = ccRecipients;
                    }
                }
                catch (System.Exception e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to populate recipient fields. {0}", e.Message);
                    }
                }
            }

            // This release runs on every path after the item is obtained, because the catch above
            // absorbs errors.
            ComObj<object>.SafeRelease(inspectorCurrentItem);
        }

        /// <summary>
        /// Dispose the instance of the outlook inspector.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // This releases only the inspector reference and does nothing with the ribbon
                // button or the cached handles. Calling it twice reaches the catch and logs an
                // error.
                Marshal.ReleaseComObject(_inspector);
            }
            catch (System.Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to dispose inspector wrapper. {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Get caret position.
        /// </summary>
        /// <param name="lpPoint">Caret position.</param>
        /// <returns>Success or not.</returns>
        [DllImport("user32.dll")]
        private static extern bool GetCaretPos(out System.Drawing.Point lpPoint);

        /// <summary>
        /// Sets the caret position to the specified coordinates.
        /// </summary>
        /// <param name="x">x-coordinate of position.</param>
        /// <param name="y">y-coordinate of position</param>
        /// <returns>Success or not.</returns>
        [DllImport("user32.dll")]
        private static extern bool SetCaretPos(int x, int y);

        /// <summary>
        /// Converts the client area coordinates of point pointl to screen coordinates.
        /// </summary>
        /// <param name="hWnd">Handle to window being used.</param>
        /// <param name="lpPoint">Caret position.</param>
        /// <returns>Success or not.</returns>
        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref System.Drawing.Point lpPoint);

        /// <summary>
        /// Retrieves the dimensions of the bounding rectangle of the window.
        /// </summary>
        /// <param name="hwnd">Window handle.</param>
        /// <param name="lpRect">Rectangle struct in ref to the window.</param>
        /// <returns>Success or not</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool GetWindowRect(IntPtr hwnd, out RECT lpRect);

        /// <summary>
        /// Retrieves a handle to the desktop window. The desktop window covers the entire screen. The desktop
        /// window is the area on top of which other windows are painted.
        /// </summary>
        /// <returns>Handle to desktop window.</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// <para>Sets the keyboard focus to the specified window. The window must be attached to the calling thread's message queue.</para>
        /// </summary>
        /// <param name="hWnd">
        /// <para>Type: <c>HWND</c></para>
        /// <para>The handle of the window that will receive the keyboard input.</para>
        /// </param>
        /// <returns>
        /// <para>Type <c>Type: <c>HWND</c></c></para>
        /// <para>If the function succeeds, the return value is the window handle of the window that previously had the keyboard focus. If hWnd is invalid or the window is not attached to the calling thread's message queue, the return value is <c>NULL</c>. To get extended error information, call <c>GetLastError</c>.</para>
        /// </returns>
        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms646312
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetFocus(IntPtr hWnd);
    }
}
