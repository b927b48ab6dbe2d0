/*
 * Produces a short localized description of what the Windows Forms clipboard currently holds.
 * GetClipboardArtifactsSummary makes sure the clipboard is probed on a single-threaded apartment
 * (STA) thread. When the caller is not STA, it starts a temporary STA thread and blocks until that
 * thread finishes. GetSafeClipboardArtifactsSummary does the actual format checks and turns any
 * failure into the "unrecognized content" text. The three title properties only expose resource
 * strings.
 */
using Evrania.Logging;
using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Threading;

namespace Evrania.Services.Outlook.Extension.Common
{
    public sealed class ClipboardUtils
    {
		private static readonly ILog Logger = Log.Default.GetLogger<ClipboardUtils>();

        public static string ClipboardTextTitle { get { return Assets.Resources.Clipboardtxt; } }
        public static string ClipboardScreenshotTitle { get { return Assets.Resources.Screenshotpng; } }
        public static string ClipboardTextFriendlyTitle { get { return Assets.Resources.SomeText; } }

        public static string GetClipboardArtifactsSummary()
        {
            string message = Assets.Resources.UnrecognizedContentCannotBeIncluded;
            var apartmentState = Thread.CurrentThread.GetApartmentState();

            // Clipboard access through Windows Forms needs an STA thread. On any other apartment
            // the probe is moved to a new thread, whose apartment state can only be set before
            // Start.
            if (apartmentState != ApartmentState.STA)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug("Non-STA thread state is: {0}.", apartmentState);
                }

                var t = new System.Threading.Thread((i) =>
                {
                    message = GetSafeClipboardArtifactsSummary();
                })
                {
                    // Join blocks the caller until the probe ends, so the lambda's write to the
                    // captured message is complete before it is returned.
                    IsBackground = false,
                };
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                t.Join();
            } 
            else
            {
                message = GetSafeClipboardArtifactsSummary();
            }

            return message;
        }

        /// <summary>
        /// Formats are checked in a fixed priority: text, then image, then file list, so a
        /// clipboard holding both text and an image reports text. File lists map to counts: 0 gives
        /// NoFiles, 1 gives AFile, and 3 gives Files_FS formatted with 3.
        /// </summary>
        private static string GetSafeClipboardArtifactsSummary()
        {
            try
            {
                if (System.Windows.Forms.Clipboard.ContainsText())
                {
                    return ClipboardTextFriendlyTitle;
                }
                if (System.Windows.Forms.Clipboard.ContainsImage())
                {
                    return Assets.Resources.AnImage;
                }
                if (System.Windows.Forms.Clipboard.ContainsFileDropList())
                {
                    StringCollection list = System.Windows.Forms.Clipboard.GetFileDropList();
                    if (list.Count == 0)
                    {
                        return Assets.Resources.NoFiles;
                    }
                    if (list.Count == 1)
                    {
                        return Assets.Resources.AFile;
                    }
                    return string.Format(Assets.Resources.Files_FS, list.Count);
                }
            }
            catch (ExternalException ex)
            {
                // Windows Forms raises ExternalException when the clipboard cannot be opened, for
                // example while another process holds it.
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error("Clipboard error.", ex);
                }
            }
            catch (ThreadStateException ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error("Clipboard thread state error.", ex);
                }
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error("Clipboard general error.", ex);
                }
            }
            // Reached both when no recognized format is present and after any caught exception.
            return Assets.Resources.UnrecognizedContentCannotBeIncluded;
        }
    }
}
