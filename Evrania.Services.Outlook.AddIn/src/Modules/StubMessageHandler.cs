/*
 * Turns a stub mail item into a mail the user can work on, following the chosen reply mode. DoVerb
 * first saves each attachment of the stub to its own temporary folder. It then builds a sent-style
 * copy in the profile's PadeaRootFolder that takes the stub's headers, bodies and recipients plus
 * those saved files, and writes any properties that failed on save directly through MAPI. The copy
 * is opened again by its entry ID and used for Forward, Reply, ReplyAll or Edit; for Edit it is
 * saved as an .msg file and attached to a new mail. The copy, the .msg file and the attachment
 * files are deleted afterwards whether or not the verb worked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Windows.Interfaces.Data;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.AddIn.Modules
{
    internal partial class StubMessageHandler
    {
        private readonly _MailItem _mailItem;
        private readonly OutlookProfile _op;
        private AddinModuleUtils _utils;
        private readonly MailReplyMode _replyMode;

        public StubMessageHandler(_MailItem mailItem, AddinModuleUtils utils, OutlookProfile profile, MailReplyMode replyMode)
        {
            _mailItem = mailItem;
            _utils = utils;
            _op = profile;
            _replyMode = replyMode;
        }

        /// <summary>
        /// Creates the mail item for the stub according to the reply mode
        /// </summary>
        /// <returns>the created mail item, or null on failure</returns>
        public _MailItem DoVerb()
        {
            // Kept outside the try so that the finally block can clean up whatever was saved, and
            // does nothing when the save itself threw.
            Dictionary<string, AttachmentProperties> dataAtts = null;
            try
            {
                // save all of the original attachments to disk
                dataAtts = SaveOriginalMailAttachmentsToTemp();

                return CreateMailItem(dataAtts);
            }
            catch (COMException exception)
            {
                _log.Error("ui_mailitem_ribbon_outlook_OnAction", exception);
            }
            catch (Exception exception)
            {
                _log.Error("ui_mailitem_ribbon_outlook_OnAction", exception);
            }
            finally
            {
                // The temporary files are removed even on success, because by then their content
                // has already been added as attachments to the copy built by CloneMailItem.
                CleanupAttachmentTempFiles(dataAtts);
            }

            return null;
        }

        private void CleanupAttachmentTempFiles(Dictionary<string, AttachmentProperties> dataAtts)
        {
            if (dataAtts == null)
            {
                return;
            }

            // Each key is the full path of one saved attachment file; the value is not needed
            // here.
            foreach (var path in dataAtts)
            {
                var tempFile = path.Key;
                try
                {
                    if (File.Exists(tempFile))
                    {
                        // The attributes are reset to Normal first so that a read-only file can
                        // still be deleted.
                        File.SetAttributes(tempFile, FileAttributes.Normal);
                        File.Delete(tempFile);

                        if (_log.IsInfoEnabled)
                        {
                            _log.Info("attachment temp file deleted {0} ", tempFile);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // A file that cannot be deleted is only logged, and the loop goes on with the
                    // remaining files.
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error($"Unable to clean up attachment temp file {tempFile} ", exception);
                    }
                }
            }
        }

        /// <summary>
        /// Clone the original mail item together with the given attachments
        /// </summary>
        /// <param name="originalItem">original item to clone</param>
        /// <param name="dataAtts">dictionary containing the attachments to add</param>
        /// <returns></returns>
        private SafeMailItem CloneMailItem(_MailItem originalItem, Dictionary<string, AttachmentProperties> dataAtts)
        {
            // create a mail item from it
            var newMailItem = SafeMailItem.CreateSentMailItem(_op, _op.PadeaRootFolder, null);
            // The original item is wrapped only so its properties can be read; the wrapper is
            // disposed at the end of the block, after all copying is done.
            using (var orig = new SafeMailItem(AddInApplication.Instance.Profile, originalItem as MailItem, true))
            {
                // When the copy could not be created, null is returned and nothing is copied.
                if (newMailItem == null)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("InboxNotifications, CreateInboxNotification, unable to create mail item");
                    }
                    return null;
                }

                // copy properties from the original mail item
                newMailItem.Subject = orig.Subject;

                if (orig.RepresentingSender != null)
                {
                    // The representing sender is copied only when the original has one; both
                    // senders go through Resolve on the original item.
                    newMailItem.RepresentingSender = orig.Resolve(orig.RepresentingSender);
                }

                newMailItem.Sender = orig.Resolve(orig.Sender);
                newMailItem.BodyFormat = orig.BodyFormat;
                newMailItem.PlainTextBody = orig.Body;
                newMailItem.HtmlBody = orig.HtmlBody;

                // To, Cc and Bcc are added as separate calls so each recipient keeps its original
                // recipient type.
                newMailItem.AddRecipients(orig.To, OlMailRecipientType.olTo, false);
                newMailItem.AddRecipients(orig.Cc, OlMailRecipientType.olCC, false);
                newMailItem.AddRecipients(orig.Bcc, OlMailRecipientType.olBCC, false);

                newMailItem.Importance = orig.Importance;
                newMailItem.ConversationIndex = orig.ConversationIndex;
                newMailItem.UnRead = orig.UnRead;
                newMailItem.SubmitTime = orig.SubmitTime;

                // add attachments
                if (dataAtts != null)
                {
                    foreach (var dataAtt in dataAtts)
                    {
                        var filename = dataAtt.Key;

                        // add attachments as a file
                        if (File.Exists(dataAtt.Key))
                        {
                            using (var at = newMailItem.CreateAttachment(filename, Path.GetFileName(filename)))
                            {
                                // Content ID and content type read from the original attachment
                                // are put back on the new one, since adding it from a file carries
                                // only the file's name and data.
                                at.ContentId = dataAtt.Value.ContentId;
                                at.SetInnerContentType(dataAtt.Value.ContentType);
                            }
                        }
                    }
                }

                newMailItem.Save();
                // Properties that could not be written when the item was saved are written again
                // through MAPI, and the item is reopened.
                if (newMailItem.FailedProperties != null && newMailItem.FailedProperties.Any())
                {
                    newMailItem = SetFailedProperties(newMailItem);
                }
            }
            return newMailItem;
        }

        private SafeMailItem SetFailedProperties(SafeMailItem item)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("Setting safe mail item failed properties");
            }

            // The entry ID and the failed properties are read before Dispose, since the wrapper is
            // no longer used afterwards.
            var entryId = item.EntryId;
            var properties = item.FailedProperties;

            item.Dispose();

            var mapiUtils = new MapiUtils();
            mapiUtils.SetProperties(_op, entryId, properties);

            // The returned item is a fresh wrapper opened by entry ID after the MAPI write, taking
            // the place of the disposed one.
            return _op.OpenMailItem(entryId);
        }

        /// <summary>
        /// Create a mail item from the original mail item and the dictionary of attachment files
        /// </summary>
        /// <param name="dataAtts">attachment files</param>
        /// <returns>mail item</returns>
        private _MailItem CreateMailItem(Dictionary<string, AttachmentProperties> dataAtts)
        {
            // Clone the mail item
            string originalEntryId;
            // The copy is disposed at once; only its entry ID is kept to open it again through the
            // Outlook session.
            using (var clonedItem = CloneMailItem(_mailItem, dataAtts))
            {
                originalEntryId = clonedItem.EntryId;
            }

            // With no entry ID there is no copy to reply to, so the method returns null.
            if (String.IsNullOrEmpty(originalEntryId))
            {
                return null;
            }

            // reply to it
            object matchedItem = null;
            string tempMailMsgPath = null;
            MailItem selectedMail = null;
            try
            {
                // get item from mail stub
                matchedItem = _op.Session.GetItemFromID(originalEntryId, _op.PadeaStoreId);

                // The same entry ID is opened a second time and cast; selectedMail is null when
                // the item is not a MailItem, and then only matchedItem is released in the finally
                // block.
                selectedMail = _op.Session.GetItemFromID(originalEntryId, _op.PadeaStoreId) as MailItem;
                if (selectedMail != null)
                {
                    _MailItem replyMail = null;    
                    switch(_replyMode)
                    {
                        case MailReplyMode.Forward:
                            replyMail = selectedMail.Forward();
                            break;
                        case MailReplyMode.ReplyAll:
                            replyMail = selectedMail.ReplyAll();
                            break;
                        case MailReplyMode.Reply:
                            replyMail = selectedMail.Reply();
                            break;
                        case MailReplyMode.Edit:
                            // For Edit no new item is made; the copy itself is used and is later
                            // wrapped as an .msg attachment.
                            replyMail = selectedMail;
                            break;
                        // An unhandled reply mode leaves replyMail null, so null is returned after
                        // the copy is deleted in the finally block.
                        default:
                            replyMail = null;
                            break;
                    }
   
                    if (replyMail != null)
                    {
                        // remove the hidden flag from all attachments
                        Attachments atts = null;
                        try
                        {
                            atts = replyMail.Attachments;
                            // Outlook attachment collections are 1-based, so the loop runs from 1
                            // to Count inclusive.
                            for (int loop = 1; loop <= atts.Count; loop++)
                            {
                                Attachment att = null;
                                try
                                {
                                    att = atts[loop];
                                    using (var attProp = new SafeAttachmentProperties(att))
                                    {
                                        // Clearing the hidden flag lets the attachments on the
                                        // reply show up as normal attachments.
                                        attProp.DeleteProperty(MapiTags.PR_ATTACHMENT_HIDDEN);
                                    }
                                }
                                finally
                                {
                                    ComObj.SafeRelease(att, true);
                                }
                            }
                        }
                        finally
                        {
                            ComObj.SafeRelease(atts, true);
                        }

                        if (_replyMode == MailReplyMode.Edit)
                        {
                            // The copy is written to disk before the finally block deletes it, so
                            // the new mail can attach the saved file.
                            tempMailMsgPath = SaveMailItemToDisk(replyMail);

                            var subject = $"{Resources.MailItemSubjectPrefixForward}{replyMail.Subject}";
                            // The new mail's subject is the forward prefix from the resources
                            // followed by the copy's subject.
                            _MailItem mailItem = _op.CreateNewMailItem(string.Empty, string.Empty, subject, string.Empty, true);

                            mailItem.Attachments.Add(tempMailMsgPath);
                            return mailItem;                       
                        }
                        else
                        {
                            // For Forward, Reply and ReplyAll the item made by Outlook is
                            // returned; it is separate from the copy that is deleted below.
                            return replyMail;
                        }
                    }
                }
            }
            catch (COMException exception)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("failed to get mail item: {0}", exception.Message);
                }
            }
            finally
            {
                try
                {
                    // The temporary copy is removed by HardDelete in every case where it was
                    // opened as a MailItem, including Edit, where its content already lives in the
                    // saved .msg file.
                    if (selectedMail != null)
                    {
                        using (var safeMail = new SafeMailItem(AddInApplication.Instance.Profile, selectedMail as MailItem, false))
                        {
                            safeMail.HardDelete(_op);
                        }
                    }
                    else if (matchedItem != null)
                    {
                        ComObj.SafeRelease(matchedItem, true);
                    }

                    // The .msg file is deleted after Attachments.Add has used it; failures here
                    // are only logged at debug level, so they never change the returned item.
                    if (!string.IsNullOrWhiteSpace(tempMailMsgPath) && File.Exists(tempMailMsgPath))
                    {
                        File.Delete(tempMailMsgPath);
                    }
                }
                catch (Exception exception)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Cannot delete the temporary mail item for stub handling, exception: ", exception);
                    }
                }           
            }

            return null;
        }

        private static string SaveMailItemToDisk(_MailItem mailItem)
        {
            // A random subfolder of the temp path gives each saved message its own directory, so
            // the short file names below do not clash between calls.
            var tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempPath);

            string subject = mailItem.Subject;
            // Each character that is invalid in a file name is removed from the subject before it
            // is used as the file name.
            Array.ForEach(Path.GetInvalidFileNameChars(), c =>
            {
                subject = subject.Replace(c.ToString(), string.Empty);
            });      

            // The cleaned subject is cut to 10 characters; for example "Re: Q3/plan review"
            // becomes "Re Q3plan review" and then "Re Q3plan ", saved as "Re Q3plan .msg".
            if (subject.Length > 10)
            {
                subject = subject.Substring(0, 10);
            }

            // A subject that is empty or blank after cleaning falls back to "message", which gives
            // "message.msg".
            if (string.IsNullOrWhiteSpace(subject))
            {
                subject = "message";
            }

            subject += ".msg";
           
            var tempFile = Path.Combine(tempPath, subject);           
            mailItem.SaveAs(tempFile, OlSaveAsType.olMSG);

            return tempFile;
        }

        private Dictionary<string, AttachmentProperties> SaveOriginalMailAttachmentsToTemp()
        {
            var dataAtts = new Dictionary<string, AttachmentProperties>();
            Attachments atts = _mailItem.Attachments;
            if (atts != null)
            {
                for (var loop = 1; loop <= atts.Count; loop++)
                {
                    Attachment att = null;
                    string tempFile = "";
                    try
                    {
                        att = atts[loop];
                        // Each attachment gets its own random folder, so two attachments with the
                        // same file name do not overwrite each other and each dictionary key is a
                        // distinct path.
                        var tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                        Directory.CreateDirectory(tempPath);

                        tempFile = Path.Combine(tempPath, att.FileName);

                        att.SaveAsFile(tempFile);

                        var attProps = new AttachmentProperties(att);
                        dataAtts.Add(tempFile, attProps);

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Attachment {0} saved to: {1}", att.FileName, tempFile);
                        }
                    }
                    catch (Exception e)
                    {
                        // An attachment that fails to save is logged and left out of the
                        // dictionary, so the copy gets only the attachments that were saved.
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error($"Unable to save attachment {att?.FileName ?? ""} to {tempFile}", e);
                        }
                    }
                    finally
                    {
                        // Each attachment COM object is released on every pass, including the one
                        // that failed.
                        ComObj.SafeRelease(att, true);
                    }
                }

                // force clean up of outlook
                ComObj.SafeRelease(atts, true);
            }

            // Returns an empty dictionary when the mail has no attachments collection.
            return dataAtts;
        }

        /// <summary>
        /// True only when the object is an Outlook MailItem; other item kinds and null give false.
        /// </summary>
        public static bool IsMailType(object item)
        {
            var mail = item as MailItem;
            return mail != null;
        }

        private static readonly ILog _log = Log.Default.GetLogger(typeof(StubMessageHandler));

        /// <summary>
        /// Holds the content ID and content type of one original attachment, so that they can be
        /// put back on the attachment made from its saved file.
        /// </summary>
        private class AttachmentProperties
        {
            public string ContentId;
            public string ContentType;

            public AttachmentProperties(Attachment att)
            {
                // Reading happens in the constructor; on failure both fields stay null and the
                // error is logged only at debug level.
                ReadProperties(att);
            }

            public static void SetProperties(Attachment att, AttachmentProperties props)
            {
                try
                {
                    // Writing failures are logged at debug level and swallowed, so a caller cannot
                    // tell whether the properties were set.
                    using (var sa = new SafeAttachment(att, true))
                    {
                        sa.ContentId = props.ContentId;
                        sa.SetInnerContentType(props.ContentType);
                    }
                }
                catch (Exception e)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to set attachment properties", e);
                    }
                }
            }

            private void ReadProperties(Attachment att)
            {
                try
                {
                    using (var sa = new SafeAttachment(att, true))
                    {
                        ContentId = sa.ContentId;
                        ContentType = sa.ContentType;
                    }
                }
                catch (Exception e)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to read attachment properties", e);
                    }
                }
            }
        }
    }
}
