/*
 * Sends mail with large attachments through IOutlookService and keeps a tracking copy of each
 * message in a folder that sits beside the Outlook Outbox. Send first creates that tracking item
 * and passes its EntryID to the service along with the message. If the service throws or reports
 * no structured attachments, Send hard-deletes the tracking item. Static helpers later copy the
 * tracking item into Sent Items, move it to Drafts, or delete it.
 * SynchroniseLfsOutboxWithSentItems applies those helpers to every mail item in the folder, based
 * on the service's sent-date lookup, and a static flag stops it from running again. GetLfsOutbox
 * finds or creates the folder and sets its visibility from a setting on every call.
 */
namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    using Evrania.Logging;
    using Evrania.Services.Outlook.AddIn.Common;
    using Evrania.Services.Outlook.Extension.Server;
    using Evrania.Services.Outlook.Framework;
    using Evrania.Services.Outlook.Framework.Mapi;
    using Evrania.Services.Outlook.Framework.OOM;
    using Evrania.Services.Windows.Interfaces;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
    using Microsoft.Office.Interop.Outlook;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using Exception = System.Exception;

    /// <summary>
    /// Sends large-attachment mail through the upload service and keeps a tracking copy of each
    /// message in a hidden "Evrania LFS Outbox" folder. That copy is later moved to Sent Items or
    /// deleted.
    /// </summary>
    public class LargeFileMailSender : ILargeFileMailSender
    {
        private static readonly ILog _log = Log.Default.GetLogger<LargeFileMailSender>();

        /// <summary>
        /// Resource name passed to AddinModuleUtils.GetEmbeddedResource when
        /// AddInApplication.Instance exists; GetSentItemEvraniaTemplate then replaces the
        /// [MAIL_ADDRESS] and [ATTACHMENTS_LIST] tokens in whatever text that returns.
        /// </summary>
        private const string LfsSentBodyTemplate = "LargeFileSend.lfs_sent_body.html";
        /// <summary>
        /// Format string for one table row per non-inline attachment; string.Format puts the
        /// attachment name into {0} as is, and the rows are joined with no separator.
        /// </summary>
        private const string AttachmentHtml = "<tr><td width=\"470\" valign=\"middle\" style=\"padding-left: 0;\"><p class=\"mt8\" style=\"color:#666666;font-size:13px;text-align:left;font-family:Helvetica, Arial, sans-serif;font-weight:bold;margin:8px 0 0 0\" valign=\"middle\"><strong>{0}</strong></p></td></tr>";

        /// <summary>
        /// GetLfsOutbox compares folder names against this case-insensitively, so an existing
        /// "evrania lfs outbox" folder is reused rather than a second one being created.
        /// </summary>
        public const string EvraniaLfsOutboxName = "Evrania LFS Outbox";

        private readonly IOutlookService _outlookService;

        /// <summary>
        /// Static, so it is shared by every instance and profile in the process; once set to true,
        /// later calls to SynchroniseLfsOutboxWithSentItems return immediately.
        /// </summary>
        private static bool OutboxSynchronised = false;

        public LargeFileMailSender(IOutlookService outlookService)
        {
            this._outlookService = outlookService;
        }

        /// <summary>
        /// Returns the tracking item's EntryID, or string.Empty when no item could be created; the
        /// same ID is handed to the service with the message. Exceptions from the service are
        /// logged and rethrown after the cleanup in finally.
        /// </summary>
        public string Send(OutlookProfile outlookProfile, ILargeFileMailItem largeFileMailItem, LfsMetaData metaData)
        {
            if (_log.IsInfoEnabled)
            {
                _log.Info("{0}: Outlook LargeFileMailSender, Send", "LFS");
            }

            // The service receives this body unchanged, while CreateLfsOutboxItem may add the
            // notice to its own copy only.
            var originalBody = largeFileMailItem.Body;

            // Create an item in the LFS outbox to track the upload of the built-in email.
            string builtInLfsOutboxEntryId = CreateLfsOutboxItem(outlookProfile, largeFileMailItem, metaData.LargeFileType);

            // Stays false when the service throws or returns a count of zero or less, and the
            // finally block keys its cleanup on it.
            bool mailSent = false;
            try
            {
                var structuredAttachments = _outlookService.SendLargeFilesMail(largeFileMailItem.Subject, 
                    outlookProfile.Padea, largeFileMailItem.To, largeFileMailItem.Cc, largeFileMailItem.Bcc, 
                    largeFileMailItem.ExtraHeaders, originalBody, largeFileMailItem.BodyType, 
                    largeFileMailItem.GetLfsAttachments(), builtInLfsOutboxEntryId, metaData);

                // Only a positive count marks the send as successful for the cleanup below; the
                // EntryID is returned either way.
                mailSent = structuredAttachments > 0;
                return builtInLfsOutboxEntryId;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                   _log.Error("{0}: LargeFileMailSender Send exception ", "LFS", e);
                }
                throw;
            }
            finally
            {
                // An empty ID means no tracking item exists, so there is nothing to remove.
                if (mailSent == false &&
                    string.IsNullOrEmpty(builtInLfsOutboxEntryId) == false)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: LargeFileMailSender Send failed.  Cleaning up the Outlook sent item, EntryID = {1}", "LFS", builtInLfsOutboxEntryId);
                    }

                    // OpenMailItem can return null, for example if the item is already gone, so
                    // the delete only runs on a found item.
                    SafeMailItem item = outlookProfile.OpenMailItem(builtInLfsOutboxEntryId);
                    if (item != null)
                    {
                        item.HardDelete(outlookProfile);
                    }
                }
            }
        }

        /// <summary>
        /// Empty body: calling this member has no effect here, and neither does
        /// ExtendSentItemExpiry below.
        /// </summary>
        public void ExpireSentItem(string itemId)
        {
            // no-op
        }

        public void ExtendSentItemExpiry(string itemId, long expiryDate)
        {
            // no-op
        }

        /// <summary>
        /// This and the next three members forward straight to IOutlookService with no filtering or
        /// caching.
        /// </summary>
        public IEnumerable<LfsMessageUploadStatus> GetActiveUploads()
        {
            return _outlookService.GetActiveUploads();
        }

        public IEnumerable<LfsMessageUploadStatus> GetQueuedUploads()
        {
            return _outlookService.GetQueuedUploads();
        }

        public IEnumerable<LfsMessageUploadStatus> GetFailedUploads()
        {
            return _outlookService.GetFailedUploads(); 
        }

        public void EnableUploads(bool enable)
        {
            _outlookService.EnableLfsMessageQueue(enable);
        }

        /// <summary>
        /// Puts the notice built by GetSentItemEvraniaTemplate right after the opening body tag of
        /// mailItem's HTML. Attachments that IsEmbedded reports as not referenced in the body are
        /// only listed by name in the notice. Inline ones are added to mailItem from their large
        /// file instead, keeping their ContentId.
        /// </summary>
        private static void InsertEvraniaTemplateAboveEmailBody(OutlookProfile outlookProfile, SafeMailItem mailItem, ILargeFileMailItem lfsMailItem)
        {
            // This snapshot is used both for the embedded check and as the base for the insertion
            // at the end; the final assignment replaces the item's body with it plus the notice.
            string htmlBody = mailItem.HtmlBody;

            // Create a list of LFS attachments that are not inline.  These will be displayed in the Evrania LFS template message
            List<string> lfsAtts = new List<string>();

            foreach (var att in lfsMailItem.GetLfsAttachments())
            {
                bool attInline = att.IsEmbedded(htmlBody);

                if (attInline == false)
                {
                    string filenameWithoutExtension = LargeFileProxy.GetFilenameWithoutLfsExtension(att.DisplayName);
                    lfsAtts.Add(filenameWithoutExtension);
                    continue;
                }

                // Inline attachments are not listed; each is attached from att.LargeFileName with
                // its DisplayName and ContentId.
                SafeAttachment attachment = mailItem.CreateAttachment(att.LargeFileName, att.DisplayName, att.ContentId);
            }

            // Lets create a new email body that has the Evrania LFS message which will be displayed in built-in SentItems
            string newBody = GetSentItemEvraniaTemplate(mailItem, lfsAtts);

            // get the body open tag, so we can insert our new content straight after
            int openBodyTagIndex = htmlBody.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
            // The search for ">" starts at "<body", so it finds the end of the opening tag even if
            // it has attributes. For "<html><body class=x>Hi", "<body" is at 6, ">" at 19, and the
            // notice is inserted at 20, just before "Hi".
            int openBodyTagClosingTagIndex = htmlBody.IndexOf(">", openBodyTagIndex, StringComparison.InvariantCultureIgnoreCase);

            // insert our content just after the body open tag
            string completeNewBody = htmlBody.Insert(openBodyTagClosingTagIndex + 1, newBody);
            mailItem.HtmlBody = completeNewBody;
        }

        /// <summary>
        /// Uses the embedded HTML template when the add-in application exists, otherwise a short
        /// plain-text fallback with the same two tokens. It fills [MAIL_ADDRESS] with mailto links
        /// for To, Cc and Bcc in that order, and [ATTACHMENTS_LIST] with one AttachmentHtml row per
        /// name. String.Replace substitutes every occurrence of each token.
        /// </summary>
        private static string GetSentItemEvraniaTemplate(SafeMailItem mailItem, IEnumerable<string> lfsAtts)
        {
            string result;

            if (AddInApplication.Instance != null)
            {
                result = AddinModuleUtils.GetEmbeddedResource(LfsSentBodyTemplate);
            }
            else
            {
                result = "To: [MAIL_ADDRESS].  Attachments: [ATTACHMENTS_LIST]";
            }

            // Replace the recipients
            StringBuilder mailAddresses = new StringBuilder();
            // Null lists are skipped, and a recipient that appears in more than one list is
            // written more than once.
            List<MailAddress> allRecipients = new List<MailAddress>();
            if (mailItem.To != null)
            {
                allRecipients.AddRange(mailItem.To);
            }
            if (mailItem.Cc != null)
            {
                allRecipients.AddRange(mailItem.Cc);
            }
            if (mailItem.Bcc != null)
            {
                allRecipients.AddRange(mailItem.Bcc);
            }

            for (int i = 0; i < allRecipients.Count; i++)
            {
                MailAddress address = allRecipients[i];

                // Each entry becomes <a href="mailto:Address">DisplayName</a>, with both values
                // inserted without any encoding.
                mailAddresses.Append("<a href=\"mailto:");
                mailAddresses.Append(address.Address);
                mailAddresses.Append("\">");
                mailAddresses.Append(address.DisplayName);
                mailAddresses.Append("</a>");

                // The separator goes between entries only. Three recipients give two "&nbsp;".
                if (i != allRecipients.Count - 1)
                {
                    mailAddresses.Append("&nbsp;");
                }
            }

            // With no recipients, the token is replaced by an empty string.
            result = result.Replace("[MAIL_ADDRESS]", mailAddresses.ToString());

            // Replace the attachment list
            StringBuilder atts = new StringBuilder();

            foreach (var lfsAtt in lfsAtts)
            {
                // An empty lfsAtts list leaves the attachment token replaced by an empty string.
                atts.Append(string.Format(AttachmentHtml, lfsAtt));
            }

            result = result.Replace("[ATTACHMENTS_LIST]", atts.ToString());

            return result;
        }

        /// <summary>
        /// Looks among the child folders of the default Outbox's parent for the LFS outbox and, if
        /// none is found, creates it. Any exception while finding or creating is logged and
        /// swallowed, and null is returned; null is also returned when the parent is not a
        /// MAPIFolder. The returned folder is a live COM reference, which
        /// SynchroniseLfsOutboxWithSentItems releases when done.
        /// </summary>
        public static MAPIFolder GetLfsOutbox(OutlookProfile outlookProfile)
        {
            MAPIFolder lfsOutboxFolder = null;

            MAPIFolder outbox = null;
            MAPIFolder parent = null;
            Folders folders = null;

            try
            {
                outbox = outlookProfile.Session.GetDefaultFolder(OlDefaultFolders.olFolderOutbox);
                parent = outbox.Parent as MAPIFolder;

                if (null != parent)
                {
                    // try to get the existing folder first
                    folders = parent.Folders;
                    // Outlook collections are 1-based. Non-matching folders are released at once,
                    // and the matching one is kept because it is returned.
                    for (int i = 1; i <= folders.Count; i++)
                    {
                        MAPIFolder folder = folders[i];
                        if (string.Compare(EvraniaLfsOutboxName, folder.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            lfsOutboxFolder = folder;
                            break;
                        }

                        ComObj<object>.SafeRelease(folder, true);
                    }

                    // if it doesnt exist, we try to create it
                    if (lfsOutboxFolder == null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0}: GetLfsOutbox: Creating folder = '{1}'", "LFS", EvraniaLfsOutboxName);
                        }
                        // Passing olFolderDrafts as the folder type makes the new folder hold mail
                        // items; it is set to show its total item count.
                        lfsOutboxFolder = folders.Add(EvraniaLfsOutboxName, OlDefaultFolders.olFolderDrafts);
                        lfsOutboxFolder.ShowItemCount = OlShowItemCount.olShowTotalItemCount;
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: GetLfsOutbox, failed to find/create folder '{1}'", "LFS", EvraniaLfsOutboxName, e);
                }
            }
            finally
            {
                // These intermediate references are released whether or not the lookup succeeded;
                // the found folder is not among them because it is returned.
                ComObj<object>.SafeRelease(folders, true);
                ComObj<object>.SafeRelease(parent, true);
                ComObj<object>.SafeRelease(outbox, true);
            }

            if (lfsOutboxFolder != null)
            {
                // Toggle LFS Outbox folder visibility depending on our application setting
                bool showOutbox = false;
                // Visibility is reapplied on every call, not only at creation. Without an
                // initialised ServiceAgent, or with the setting unset, the folder is hidden.
                // bool.Parse accepts only "true" or "false" in any case, and any other value
                // throws here, outside the try above.
                if (ServiceAgent.InstanceInitialised)
                {
                    showOutbox = bool.Parse(ServiceAgent.Instance.GetSetting(KnownSetting.LargeFileSendShowLfsOutbox.Name) ?? "false");
                }

                SafeFolder lfsOutbox = new SafeFolder(lfsOutboxFolder, true);
                lfsOutbox.Visible = showOutbox;

                if (_log.IsInfoEnabled)
                {
                    _log.Info("{0}: Evrania LFS Outbox, visible = {1}", "LFS", lfsOutbox.Visible.ToString());
                }
            }

            return lfsOutboxFolder;
        }

        /// <summary>
        /// Create a new email item in a dedicated Outlook folder to track progress of the upload.   This email is the outbound email
        /// to the recipients with the LFS Template appearing in the Sent Item.  If the user chooses to see the dedicated Evrania LFS 
        /// outbox folder, we will also show the built in email below the LFS template so that the user can see their native email and 
        /// any attachments that were removed.
        /// </summary>
        public static string CreateLfsOutboxItem(OutlookProfile outlookProfile, ILargeFileMailItem largeFileMailItem, LfsMetaData.FileShareMode fileShareMode)
        {
            // Every failure path returns string.Empty, which Send treats as "nothing to clean up".
            if (largeFileMailItem == null)
            {
                return string.Empty;
            }

            try
            {
                var lfsOutbox = GetLfsOutbox(outlookProfile);
                if (null == lfsOutbox)
                {
                    return string.Empty;
                }

                // Both wrappers are disposed when the block ends, including on the early returns
                // inside it.
                using (SafeFolder owner = new SafeFolder(lfsOutbox, false))
                using (SafeMailItem sentItem = SafeMailItem.CreateSentMailItem(outlookProfile, owner))
                {
                    if (null == sentItem)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("{0}: CreateLfsOutboxItem, unable to create sent mail item", "LFS");
                        }
                        return string.Empty;
                    }

                    sentItem.Subject = largeFileMailItem.Subject;
                    // Any body type other than HTML is treated as plain text, and the body
                    // property that is not used is set to an empty string.
                    sentItem.BodyFormat = largeFileMailItem.BodyType == BodyType.HTML ? OlBodyFormat.olFormatHTML : OlBodyFormat.olFormatPlain;
                    sentItem.PlainTextBody = largeFileMailItem.BodyType == BodyType.HTML ? "" : largeFileMailItem.Body;
                    sentItem.HtmlBody = largeFileMailItem.BodyType == BodyType.HTML ? largeFileMailItem.Body : "";

                    // Add the original recipients
                    sentItem.AddRecipients(largeFileMailItem.To, OlMailRecipientType.olTo, false);
                    sentItem.AddRecipients(largeFileMailItem.Cc, OlMailRecipientType.olCC, false);
                    sentItem.AddRecipients(largeFileMailItem.Bcc, OlMailRecipientType.olBCC, false);

                    // We don't need the Evrania LFS template in the copy of the email for linked attachments as its already shared with intended receipients
                    // in the original email and it would be duplicated in the sent items.
                    if(fileShareMode != LfsMetaData.FileShareMode.LinkedAttachments)
                    { 
                        InsertEvraniaTemplateAboveEmailBody(outlookProfile, sentItem, largeFileMailItem);
                    }

                    // If the save fails, the unsaved item is hard-deleted and execution falls
                    // through to return string.Empty.
                    bool retCode = sentItem.Save();
                    if (retCode)
                    {
                        return sentItem.EntryId;
                    }

                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: CreateLfsOutboxItem, deleting empty sent item because we were unable to save it.", "LFS");
                    }
                    sentItem.HardDelete(outlookProfile);
                }
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: CreateLfsOutboxItem failed", "LFS", e);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: CreateLfsOutboxItem failed", "LFS", e);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Moves the specified mail item from the Evrania LFS Outbox to the Sent Items folder and returns the new mail items EntryId.
        /// Optionally provide a specific date to set as the Sent Date property.
        /// </summary>
        public static string MoveToSentItems(OutlookProfile outlookProfile, string existingMailItemEntryId, DateTime? dateSent = null)
        {
            // Copies rather than moves. A new item is created in Sent Items, optionally with
            // dateSent as its sent date, and receives the subject, format, both bodies, recipients
            // and attachments. The original is hard-deleted only after that save succeeds. It
            // returns null for bad arguments or after an exception, string.Empty when the folder,
            // the item or the new item is missing or the save fails, and the new EntryID
            // otherwise.
            if (null == outlookProfile || string.IsNullOrEmpty(existingMailItemEntryId))
            {
                return null;
            }

            SafeMailItem newSentItem = null;

            try
            {
                var sentItems = outlookProfile.GetKnownFolder(OlDefaultFolders.olFolderSentMail);

                if (null == sentItems)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: MoveToSentItems, failed to find SentItems folder", "LFS");
                    }
                    return string.Empty;
                }

                var existingMailItem = outlookProfile.OpenMailItem(existingMailItemEntryId);

                if (null == existingMailItem)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: MoveToSentItems, failed to find existing mail item, Entry Id = {1}", "LFS", existingMailItemEntryId);
                    }
                    return string.Empty;
                }

                newSentItem = SafeMailItem.CreateSentMailItem(outlookProfile, sentItems, dateSent);
                if (null == newSentItem)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: MoveToSentItems, failed to CreateSentMailItem.", "LFS");
                    }
                    return string.Empty;
                }

                // Map from old mail item to new mail item (in sent items)
                newSentItem.Subject = existingMailItem.Subject ?? string.Empty;
                newSentItem.BodyFormat = existingMailItem.BodyFormat;
                newSentItem.PlainTextBody = existingMailItem.PlainTextBody;
                newSentItem.HtmlBody = existingMailItem.HtmlBody;
                SentItemBuilder.CloneRecipients(newSentItem, existingMailItem);
                SentItemBuilder.CloneAttachments(newSentItem, existingMailItem);

                // On a failed save the original stays in the LFS outbox, and string.Empty is
                // returned.
                bool retCode = newSentItem.Save();
                if (retCode == false)
                {
                    // failed, so we cant delete the original item?
                    return string.Empty;
                }

                // Delete the original item
                existingMailItem.HardDelete(outlookProfile);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: MoveToSentItems succeeded.  SentItem Entry Id = {1}", "LFS", newSentItem.EntryId ?? "Unknown");
                }

                return newSentItem.EntryId;
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: MoveToSentItems failed ", "LFS", e);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: MoveToSentItems failed ", "LFS", e);
                }
            }

            // Reached only after an exception; it removes a partly built copy so Sent Items does
            // not keep it.
            if (null != newSentItem)
            {
                newSentItem.HardDelete(outlookProfile);
            }

            if (_log.IsErrorEnabled)
            {
                _log.Error("{0}: MoveToSentItems failed.  Deleted incomplete SentItem.", "LFS");
            }
            return null;
        }

        /// <summary>
        /// Moves the specified mail item from the Evrania LFS Outbox the the Drafts folder and returns the new mail items EntryId
        /// </summary>
        public static string MoveToDrafts(OutlookProfile outlookProfile, string existingMailItemEntryId, DateTime? dateSent = null)
        {
            // Unlike MoveToSentItems, this moves the existing item itself, so nothing is copied
            // and nothing is deleted. It returns null for bad arguments, string.Empty when the
            // folder or item is missing or an exception occurs, and otherwise the EntryID read
            // after the move.
            if (null == outlookProfile || string.IsNullOrEmpty(existingMailItemEntryId))
            {
                return null;
            }

            try
            {
                var drafts = outlookProfile.GetKnownFolder(OlDefaultFolders.olFolderDrafts);

                if (null == drafts)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: MoveToDrafts, failed to find Drafts folder", "LFS");
                    }
                    return string.Empty;
                }

                var existingMailItem = outlookProfile.OpenMailItem(existingMailItemEntryId);

                if (null == existingMailItem)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: MoveToDrafts, failed to find existing mail item, Entry Id = {1}", "LFS", existingMailItemEntryId);
                    }
                    return string.Empty;
                }

                existingMailItem.Move(drafts);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: MoveToDrafts succeeded.  Item Entry Id = {1}", "LFS", existingMailItem.EntryId ?? "Unknown");
                }

                return existingMailItem.EntryId;
            }
            catch (COMException e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: MoveToDrafts failed", "LFS", e);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: MoveToDrafts failed", "LFS", e);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks the service for the stored message with this id. If it exists, builds a new mail
        /// item from its subject and bodyOrExtraHeaders, moves it to Drafts, and returns the Drafts
        /// EntryID. It returns string.Empty when the service finds nothing or the item cannot be
        /// created.
        /// </summary>
        public string Retrieve(OutlookProfile outlookProfile, long id)
        {
            string subject;
            IEnumerable<MailAddress> to;
            IEnumerable<MailAddress> cc;
            IEnumerable<MailAddress> bcc;
            string bodyOrExtraHeaders;
            BodyType bodyType;
            IEnumerable<LargeFileAttachmentInfo> largeFilesAttachmentsInfo;
            LfsMetaData metaData;
            var outlookEntryId = string.Empty;
            if (_outlookService.RetrieveLargeFilesMail(id, out subject, out to, out cc, out bcc,
                out bodyOrExtraHeaders, out bodyType, out largeFilesAttachmentsInfo, out metaData))
            {
                var draftMailItem = outlookProfile.CreateNewMailItem("", "", subject, bodyOrExtraHeaders, true);
                if (null == draftMailItem)
                {
                    return string.Empty;
                }

                var draftsFolder = outlookProfile.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts);

                var movedMailItem = draftMailItem.Move(draftsFolder) as MailItem;
                // The moved item's EntryID is preferred because it can differ from the one before
                // the move; the draft's ID is used only when Move returns no MailItem.
                outlookEntryId = movedMailItem != null ? movedMailItem.EntryID : draftMailItem.EntryID;

                // All COM references are released right away. draftMailItem must not be used
                // after this line.
                if (movedMailItem != null)
                {
                    Marshal.ReleaseComObject(movedMailItem);
                }
                Marshal.ReleaseComObject(draftMailItem);
                Marshal.ReleaseComObject(draftsFolder);
            }

            return outlookEntryId;
        }

        /// <summary>
        /// Delete the original mail item in the LFS Outbox
        /// </summary>
        public static bool DeleteLfsOutboxItem(OutlookProfile outlookProfile, string mailItemEntryId)
        {
            // Returns false only for bad arguments; it returns true even when no item with that ID
            // is found.
            if (null == outlookProfile || string.IsNullOrEmpty(mailItemEntryId))
            {
                return false;
            }

            SafeMailItem mailItem = outlookProfile.OpenMailItem(mailItemEntryId);

            if (mailItem != null)
            {
                if (_log.IsInfoEnabled)
                {
                    _log.Info("{0}: DeleteLfsOutboxItem, Entry Id = {1}", "LFS", mailItemEntryId);
                }

                mailItem.HardDelete(outlookProfile);
            }

            return true;
        }

        /// <summary>
        /// Returns null for a null folder; otherwise it returns the EntryIDs of the MailItem
        /// entries only, skipping other item types and releasing each item. Collecting IDs first
        /// lets the caller move or delete items without walking the live collection as it changes.
        /// </summary>
        private static IEnumerable<string> GetEntryIdsForFolderContents(MAPIFolder lfsOutbox)
        {
            if (null == lfsOutbox)
            {
                return null;
            }

            var items = lfsOutbox.Items;

            List<string> entryIds = new List<string>();

            if (null != items)
            {
                for (var i = 1; i <= items.Count; i++)
                {
                    var item = items[i];

                    if (item is MailItem mailItem)
                    {
                        entryIds.Add(mailItem.EntryID);
                    }

                    ComObj<object>.SafeRelease(item, true);
                }
            }

            return entryIds;
        }

        /// <summary>
        /// Syncronises Evrania LFS outbox folder with Outlooks own sent items
        /// </summary>
        public static void SynchroniseLfsOutboxWithSentItems(OutlookProfile outlookProfile, IOutlookService outlookService)
        {
            // we only sync the sent items when outlook a/in gets initialized
            if (OutboxSynchronised == true)
            {
                return;
            }

            // For each tracking item: if the service knows it and has a sent date, the item is
            // copied to Sent Items with that date. If the service knows it but has no date, the
            // upload is treated as in progress and the item is left alone. If the service does not
            // know it, the item is deleted. The flag is set even after a caught exception, but not
            // when the folder is missing, so only that case is retried on a later call.
            MAPIFolder lfsOutbox = GetLfsOutbox(outlookProfile);
            if (null == lfsOutbox)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: SynchroniseLfsOutboxWithSentItems, unable to find LFS Outbox ", "LFS");
                }
                return;
            }

            try
            {
                // get entry ids for each outbox item
                IEnumerable<string> entryIds = GetEntryIdsForFolderContents(lfsOutbox);

                // verify the item
                foreach (string entryId in entryIds)
                {
                    DateTime? sentDate;
                    // verify wether it has active upload to get sent date
                    if (outlookService.TryGetMessageSentDate(entryId, out sentDate) == true)
                    {
                        if (sentDate.HasValue)
                        {
                            string newMailEntryId = MoveToSentItems(outlookProfile, entryId, sentDate.Value);

                            if (_log.IsInfoEnabled)
                            {
                                _log.Info("{0}: SynchroniseLfsOutboxWithSentItems, Message Status = Sent, Date = {1}. Outbox EntryId = {2}, Sent Items EntryId = {3}", "LFS", sentDate.Value.ToString(), entryId, newMailEntryId);
                            }
                        }
                        else
                        {
                            if (_log.IsInfoEnabled)
                            {
                                _log.Info("{0}: SynchroniseLfsOutboxWithSentItems, Message status = In Progress, EntryId = {1}", "LFS", entryId);
                            }
                        }
                    }
                    else
                    {
                        if (_log.IsInfoEnabled)
                        {
                            _log.Info("{0}: SynchroniseLfsOutboxWithSentItems, Message status = Deleted, EntryId = {1}", "LFS", entryId);
                        }

                        DeleteLfsOutboxItem(outlookProfile, entryId);
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: SynchroniseLfsOutboxWithSentItems, unexpected exception ", "LFS", e);
                }
            }
            finally
            {
                // Releases the reference obtained from GetLfsOutbox, whichever way the loop ended.
                ComObj<object>.SafeRelease(lfsOutbox, true);
            }

            OutboxSynchronised = true;
        }
    }
}
