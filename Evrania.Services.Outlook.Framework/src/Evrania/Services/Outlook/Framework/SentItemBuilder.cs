/*
 * Rebuilds a sent mail item as a new copy in a target folder through the Outlook object model and
 * returns the copy's entry ID. Rebuild creates the copy with the given submit time, then copies
 * spooler headers, sender fields, subject, read state, body, recipients and attachments, and saves
 * it. Properties the copy reports as failed after saving are then written again through MAPI by
 * entry ID. CloneRecipients and CloneAttachments are also public static helpers that clear the
 * target before copying, so the copy ends up with only the source's entries.
 */
using System.Security;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;

namespace Evrania.Services.Outlook.Framework
{
    public class SentItemBuilder: IDisposable
    {
        private static readonly ILog _log = Evrania.Logging.Log.Default.GetLogger<SentItemBuilder>();

        private readonly SafeFolder _sentItemsFolder;
        private readonly OutlookProfile _outlookProfile;
        
        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException naming that
        /// parameter before any field is set.
        /// </summary>
        public SentItemBuilder(SafeFolder sentItemsFolder, OutlookProfile outlookProfile)
        {
            if (sentItemsFolder == null)
            {
                throw new ArgumentNullException("sentItemsFolder");
            }

            if (outlookProfile == null)
            {
                throw new ArgumentNullException("outlookProfile");
            }

            _sentItemsFolder = sentItemsFolder;
            _outlookProfile = outlookProfile;
        }

        /// <summary>
        /// Clearing first makes the clone hold exactly the source's To, Cc and Bcc lists in that
        /// order, even if the clone already had recipients.
        /// </summary>
        public static void CloneRecipients(SafeMailItem clone, SafeMailItem source)
        {
            clone.RemoveAllRecipients();

            clone.AddRecipients(source.To, OlMailRecipientType.olTo, false);
            clone.AddRecipients(source.Cc, OlMailRecipientType.olCC, false);
            clone.AddRecipients(source.Bcc, OlMailRecipientType.olBCC, false);
        }

        /// <summary>
        /// Clone original message attachments to cloned item
        /// </summary>
        /// <param name="clone"></param>
        /// <param name="source"></param>
        public static void CloneAttachments(SafeMailItem clone, SafeMailItem source)
        {
            // Existing attachments are removed first, so calling this twice does not leave
            // duplicates. A null Attachments collection on the source leaves the clone with none.
            clone.RemoveAllAttachments();

            if (source.Attachments != null)
            {
                foreach (SafeAttachment attachment in source.Attachments)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Cloning attachment '{0}', getting content into memory...", attachment.Name);
                    }

                    // Each read saves the attachment to its own temporary file and copies it into
                    // memory, which also fills the attachment's cached hash and size.
                    MemoryStream ms = attachment.ContentMemoryStream;

                    // Flushing content to temp file
                    string tempFilename = Path.Combine(Path.GetTempPath(), Path.GetFileName(attachment.Name));

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Flushing content to disk...");
                    }

                    // The temp path uses only the file-name part of the attachment name, so the
                    // file lands directly in the temp folder. Two attachments with the same name
                    // reuse one path, which works only because each file is deleted before the
                    // next is written.
                    File.WriteAllBytes(tempFilename, ms.ToArray());
                    ms = null;

                    try
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Creating attachment in the clone...");
                        }

                        // ToMailAttachment is called without content variables, so only name,
                        // content type and content ID are passed. The returned attachment wrapper
                        // is disposed at once.
                        using (clone.CreateAttachment(attachment.ToMailAttachment(), tempFilename)) 
                        {
                        }

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Attachment clone created.");
                        }
                    }
                    finally
                    {
                        try
                        {
                            // A failed delete is ignored so that one locked temp file does not
                            // stop the remaining attachments from being cloned.
                            File.Delete(tempFilename);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuild the original item using OOM API
        /// </summary>
        /// <param name="sentItem"></param>
        /// <param name="targetFolder"></param>
        /// <param name="submitTime"></param>
        /// <returns></returns>
        public string Rebuild(SafeMailItem sentItem, SafeFolder targetFolder, DateTime submitTime)
        {
            // Stays null when the clone cannot be created or when rebuilding throws before the
            // entry ID is read, so callers get null on failure.
            string entryId = null;
            Dictionary<long, object> failedProps = null;
            
            // The clone's disposal happens at the end of this block, before any MAPI property
            // fix-up below.
            using (SafeMailItem clone = SafeMailItem.CreateSentMailItem(_outlookProfile, targetFolder, submitTime))
            {
                if (clone != null)
                {
                    try
                    {
                        _log.Debug("Assigning data to the clone");

                        ICollection<KeyValuePair<string, string>> spoolerHeaders = sentItem.AllSpoolerHeaders;
                        if (spoolerHeaders != null && spoolerHeaders.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> h in spoolerHeaders)
                            {
                                clone.AddSmtpSpoolerHeader(h);
                            }
                        }

                        clone.Sender = sentItem.Sender;
                        // When the source has no representing sender, the sender fills both
                        // fields.
                        clone.RepresentingSender = sentItem.RepresentingSender ?? sentItem.Sender;
                        clone.Subject = sentItem.Subject;
                        clone.SubmitTime = submitTime;

                        clone.UnRead = sentItem.UnRead;
                        clone.BodyFormat = sentItem.BodyFormat;
                        // The body format is always copied, but only an HTML or plain-text body is
                        // copied; any other format leaves the clone's body unset.
                        if (sentItem.BodyFormat == OlBodyFormat.olFormatHTML)
                        {
                            clone.HtmlBody = sentItem.HtmlBody;
                        }
                        else if (sentItem.BodyFormat == OlBodyFormat.olFormatPlain)
                        {
                            clone.PlainTextBody = sentItem.PlainTextBody;
                        }

                        CloneRecipients(clone, sentItem);

                        CloneAttachments(clone, sentItem);

                        // Save the cloned message into the container folder
                        clone.Save();

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Message clone was rebuilt successfully");
                        }

                        entryId = clone.EntryId;

                        // Read after Save, so it reflects properties that could not be set on the
                        // saved clone.
                        failedProps = clone.FailedProperties; 
                    }
                    catch (System.Exception e)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Failed to create message clone. Rolling back clone", e);
                        }

                        // Each rollback step has its own try block, so the delete is still
                        // attempted if the save fails. The original exception is logged and not
                        // rethrown.
                        try
                        {
                            clone.Save();
                        }
                        catch (System.Exception e1)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("Failed to save the message clone", e1);
                            }
                        }

                        try
                        {
                            clone.Delete();
                        }
                        catch (System.Exception e2)
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("Failed to save the message clone", e2);
                            }
                        }
                    }
                }
            }

            // Failed properties are written again through MAPI only when the clone was saved and
            // has an entry ID; the clone is found by that ID, because its wrapper is already
            // disposed.
            if (failedProps != null && failedProps.Count > 0 && !String.IsNullOrWhiteSpace(entryId))
            {
                MapiUtils mapiUtils = new MapiUtils();
                mapiUtils.SetProperties(_outlookProfile, entryId, failedProps);
            }

            return entryId;
        }

        /// <summary>
        /// Releases nothing; the folder and profile passed to the constructor stay with the caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
