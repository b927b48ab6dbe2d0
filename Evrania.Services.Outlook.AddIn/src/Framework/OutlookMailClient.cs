/*
 * Adapts one Outlook profile's session to the add-in's mail-client interfaces. It lists store
 * roots and mail subfolders, writes messages and drafts into folders, and opens compose, reply and
 * forward windows. It also saves or opens attachments and submits block and spam reports. Every
 * operation reads the OutlookProfile given to the public constructor, which is the only state the
 * members share. Replies and forwards build a temporary mail item from a MailMessage through
 * MailItemBuilder, run an Outlook verb on it, open the result and then hard-delete the temporary
 * item. Most UI-facing failures are logged and shown through the window service instead of being
 * thrown.
 */
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn.LargeFileSend;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Exceptions;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Exception = System.Exception;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.AddIn.Framework
{
    public partial class OutlookMailClient : IMailApplication, IMailWriter, IMailComposer, IFolderProvider, IAttachmentHandler, IMailSenders, IMailApplicationState, IDisposable
    {
        /// <summary>
        /// Requires a non-null profile, because nearly every member below reads _profile without
        /// checking it.
        /// </summary>
        public OutlookMailClient(OutlookProfile profile)
        {
            #region Check Params

            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            #endregion

            _profile = profile;
        }

        /// <summary>
        /// Leaves _profile null; of the members here, only the IMailApplicationState properties
        /// test for that case.
        /// </summary>
        protected OutlookMailClient()
        {
        }

        private ILog _log = Log.Default.GetLogger<OutlookMailClient>();
        private readonly OutlookProfile _profile;

        #region IFolderProvider

        /// <summary>
        /// Builds one PathItem per top-level session folder, with its name, StoreID, no parent id
        /// and a pst flag. The first folder whose StoreID equals _profile.PadeaStoreId is held back
        /// and inserted at index 0 after the optional sort. For example, roots "Archive", "Mailbox"
        /// and a Padea store "Zeta" with sort on give Zeta, then Archive and Mailbox in PathItem's
        /// own order.
        /// </summary>
        public IEnumerable<PathItem> GetRoots(bool sort)
        {
            var namespaceChildren = new List<PathItem>();
            var padeaNamespace = (PathItem)null;

            using (var folders = new ComObj<Folders>(_profile.Session.Folders, true))
            {
                if (folders.IsValid)
                {
                    foreach (MAPIFolder mf in folders.Value)
                    {
                        // A folder that throws while being read is skipped silently, so one
                        // unreadable store does not abort the whole list.
                        try
                        {
                            using (var folder = new ComObj<MAPIFolder>(mf, true))
                            {
                                // Folders with an empty or null name are left out.
                                if (folder.IsValid && !string.IsNullOrEmpty(folder.Value.Name))
                                {
                                    var pathItem = new PathItem(folder.Value.Name, folder.Value.StoreID, null, IsPstStore(folder.Value.Store));

                                    // Only the first matching store is set aside; any later folder
                                    // with the same StoreID falls through to the ordinary list.
                                    if (padeaNamespace == null && folder.Value.StoreID == _profile.PadeaStoreId)
                                    {
                                        padeaNamespace = pathItem;
                                    }
                                    else
                                    {
                                        namespaceChildren.Add(pathItem);
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            if (sort)
            {
                namespaceChildren.Sort();
            }

            // The insert happens after sorting so the Padea root stays first whatever the sort
            // order.
            if (padeaNamespace != null)
            {
                namespaceChildren.Insert(0, padeaNamespace);
            }

            return namespaceChildren;
        }

        /// <summary>
        /// Resolves the parent by entry id and returns its direct child folders whose default item
        /// type is mail. Each child carries its EntryID and the parent id, and the result is always
        /// sorted. A failing GetFolderFromID propagates to the caller, while failures on individual
        /// children are swallowed.
        /// </summary>
        public IEnumerable<PathItem> GetFolders(string id, string emailaddress)
        {
            var folders = new List<PathItem>();
            try
            {
                using (var mf = new ComObj<MAPIFolder>(((NameSpace)_profile.Session).GetFolderFromID(id), false))
                using (var coll = new ComObj<Folders>(mf.Value.Folders, false))
                {
                    foreach (MAPIFolder f in coll.Value)
                    {
                        using (var folder = new ComObj<MAPIFolder>(f, false))
                        {
                            try
                            {
                                if (folder.IsValid && !string.IsNullOrEmpty(folder.Value.Name) && folder.Value.DefaultItemType == OlItemType.olMailItem)
                                {
                                    // Passes false as the garbage-collection argument, because the
                                    // single full collection in the finally block runs after the
                                    // loop instead.
                                    folders.Add(new PathItem(folder.Value.Name, folder.Value.EntryID, id, IsPstStore(folder.Value.Store, false)));
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            finally
            {
                // Forces a full collection after enumeration, even when the lookup threw, so COM
                // wrappers left unreferenced by the loop are gathered promptly.
                GC.Collect(GC.MaxGeneration);
            }

            folders.Sort();
            return folders;
        }

        /// <summary>
        /// Returns the number of direct mail subfolders, or -1 when the id is blank, the folder is
        /// null, or counting throws. An exception from GetFolderFromID itself is not caught.
        /// </summary>
        public int GetFolderCount(string parentFolderId)
        {
            var folderCount = -1;

            if (!string.IsNullOrWhiteSpace(parentFolderId))
            {
                MAPIFolder folder = _profile.Session.GetFolderFromID(parentFolderId);

                if (folder != null)
                {
                    try
                    {
                        // Cast<Folder> fails on a child that is not a Folder; that is caught below
                        // and leaves the count at -1.
                        folderCount = folder.Folders.Cast<Folder>().Count(f => f.DefaultItemType == OlItemType.olMailItem);
                    }
                    catch
                    {
                    }

                    // The folder is released whether or not counting succeeded.
                    Marshal.ReleaseComObject(folder);
                }
            }
            return folderCount;
        }

        /// <summary>
        /// Builds a mail item from the message through MailItemBuilder, stamps the Fbr grace period
        /// export date and copies any headers as SMTP spooler headers. It then moves the item into
        /// the destination and returns its EntryId. A null message raises ArgumentNullException,
        /// while a null destination raises ArgumentOutOfRangeException.
        /// </summary>
        public string WriteMailMessage(MailMessage message, PathItem destination)
        {
            #region Check Params

            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (destination == null)
            {
                throw new ArgumentOutOfRangeException(nameof(destination));
            }

            #endregion

            using (var safeMailItem = MailItemBuilder.Instance.CreateSentMailMessage(message, true, AttachmentType.DownloadAttachment))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: WriteMailMessage, setting fbr grace period.", "MSG");
                }

                safeMailItem.SetFbrGracePeriodExportDate();

                // Headers are copied only when the collection is non-null and has at least one
                // entry.
                if (message.Headers != null && message.Headers.Count > 0)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: WriteMailMessage, setting SmtpSpoolerHeaders.", "MSG");
                    }

                    var headers = message.Headers.ToDictionary(false);

                    foreach (var header in headers)
                    {
                        safeMailItem.AddSmtpSpoolerHeader(header);
                    }
                }

                // A default destination resolves to the saved-emails subfolder of the Inbox; any
                // other destination is looked up by its Id.
                using (var dest = destination.IsDefaultLocation ? GetDefaultSaveFolder() : new SafeFolder(_profile.Session.GetFolderFromID(destination.Id), false))
                {
                    safeMailItem.Move(dest);

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: WriteMailMessage, moved item from drafts to {1}.", "MSG", dest.Name);
                    }
                }

                // The EntryId is read after the move and before the wrapper is disposed by the
                // using block.
                return safeMailItem.EntryId;
            }
        }

        /// <summary>
        /// Returns true only when the store's FilePath ends in ".pst", compared case-insensitively;
        /// "Archive.PST" counts, while a store with no file extension does not. A null store or any
        /// exception yields false, and the exception is logged at debug level.
        /// </summary>
        private bool IsPstStore(Store store, bool garbageCollect = true)
        {
            if (store == null)
            {
                return false;
            }

            try
            {
                using (var coStore = new ComObj<Store>(store, garbageCollect))
                {
                    if (coStore.IsValid)
                    {
                        var fileExtension = Path.GetExtension(coStore.Value.FilePath);
                        if (fileExtension != null)
                        {
                            var fileExtLower = fileExtension.ToLowerInvariant();
                            if (fileExtLower == ".pst")
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("cannot check if store is a pst, exception: ", ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Looks through the Inbox's direct subfolders for one named Resources.EvraniaSavedEmails,
        /// ignoring case, and creates it under the Inbox when none matches. The caller disposes the
        /// returned SafeFolder.
        /// </summary>
        private SafeFolder GetDefaultSaveFolder()
        {
            var defaultSaveFolder = _profile.GetKnownFolder(OlDefaultFolders.olFolderInbox);

            using (var foldersSafe = new ComObj<Folders>(((MAPIFolder)defaultSaveFolder.UnsafeItem).Folders))
            {
                // Outlook's Folders collection is indexed from 1, so the loop runs from 1 through
                // Count inclusive.
                for (var i = 1; i <= foldersSafe.Value.Count; i++)
                {
                    var mapiFolder = new SafeFolder(foldersSafe.Value[i]);

                    if (mapiFolder.Name.Equals(Resources.EvraniaSavedEmails, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return mapiFolder;
                    }
                }

                return new SafeFolder(foldersSafe.Value.Add(Resources.EvraniaSavedEmails));
            }
        }

        public void Dispose()
        {
        }

        #endregion

        #region IMailComposer

        /// <summary>
        /// Opens Outlook's compose window with the recipients joined by semicolons, then releases
        /// only the reference to the returned item held here.
        /// </summary>
        public void NewMail(IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, string subject = null, string body = null)
        {
            var mailItem = _profile.DisplayNewItemDialog(GetMailRecipients(to), GetMailRecipients(cc), subject, body);
            ComObj<object>.SafeRelease(mailItem);
        }

        public void NewMail()
        {
            var mailItem = _profile.DisplayNewItemDialog();
            ComObj<object>.SafeRelease(mailItem);
        }

        #endregion

        #region IMailWriter

        /// <summary>
        /// Creates a draft with To, Cc and Bcc, and attaches one backing file per large-file entry
        /// under its DisplayName. It then moves the draft to Drafts and returns its EntryId. The
        /// method returns null when the profile yields no item or when any step throws; the
        /// exception message is logged.
        /// </summary>
        public string CreateDraftLfs(IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, string subject, string body, IEnumerable<LargeFileAttachmentInfo> attachments = null)
        {
            try
            {
                var item = _profile.CreateNewMailItem(GetMailRecipients(to), GetMailRecipients(cc), subject, body, true);

                if (item == null)
                {
                    return null;
                }

                // Bcc is set on the raw item before wrapping, because CreateNewMailItem only takes
                // To and Cc; a null bcc list assigns null.
                item.BCC = GetMailRecipients(bcc);
                using (var mailItem = new SafeMailItem(_profile, item))
                {
                    if (attachments != null)
                    {
                        foreach (var info in attachments)
                        {
                            // Each attachment gets its own LargeFileProxy, whose Info must be set
                            // before CreateBackingFile is called.
                            var proxy = new LargeFileProxy();
                            proxy.Info = info;
                            var file = proxy.CreateBackingFile();
                            mailItem.CreateAttachment(file, info.DisplayName);
                        }
                    }

                    using (var destinationSaveFolder = new SafeFolder(_profile.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts)))
                    {
                        mailItem.Move(destinationSaveFolder);
                    }

                    return mailItem.EntryId;
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("CreateDraftLfs: failed {0}", ex.Message);
                }
            }

            return null;
        }

        #endregion

        #region Private Methods - Replies and Forwards

        /// <summary>
        /// Shows an error and stops when the message is null. Signed or encrypted messages only
        /// trigger an information notice before the reply continues. Reply and ReplyAll build the
        /// temporary item with filtering download attachments, while forwards use plain download
        /// attachments. After the verb's window is open, the temporary source item is hard-deleted.
        /// Any failure is logged and shown as an error.
        /// </summary>
        private void Reply(MailMessage message, MailReplyMode mode)
        {
            if (message == null)
            {
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.ProductName, Resources.CannotReplyToThisEmaiTheMailMessageCouldNotBeRetrieved_T);
                return;
            }

            if (message.IsSigned || message.IsEncrypted)
            {
                BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.ProductName, Resources.EncrpyptedSignedMailMessageReplyForwardWarning);
            }

            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("creating message response for [{0}] as {1}", message.Subject ?? "(no subject)", mode);
                }

                var attachmentType = mode == MailReplyMode.Reply || mode == MailReplyMode.ReplyAll ? AttachmentType.DownloadFilteringAttachment : AttachmentType.DownloadAttachment;

                using (var mailItem = MailItemBuilder.Instance.CreateSentMailMessage(message, true, attachmentType))
                {
                    // The private-sensitivity notice is informational; the reply is still created.
                    if (mailItem.OriginalSensitivity == OlSensitivity.olPrivate)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.SensitivityPrivateReplyForwardWarning_Title, Resources.SensitivityPrivateReplyForwardWarning);
                    }

                    using (var replyItem = mailItem.DoVerb(mode, _profile.Padea))
                    {
                        replyItem.OpenItemWindow();
                        // Save runs before the helper is built, so the reply has an entry id to
                        // pass to it.
                        replyItem.Save();

                        // No field keeps the helper; its cleanup depends on its InspectorClose
                        // event reaching HelperInspectorClose.
                        var helper = new OutlookMailClientHelper(_profile, replyItem.Inspector, replyItem.UnsafeEntryId);
                        helper.InspectorClose += HelperInspectorClose;
                    }

                    // The source item existed only to run the verb, so it is removed from the
                    // store once the reply exists.
                    mailItem.HardDelete(_profile);
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("response message created");
                }
            }
            catch (Exception ex)
            {
                _log.Error("failed to create response message", ex);
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.ProductName, Resources.FailedToRespondToMessage, ex);
            }
        }

        /// <summary>
        /// Unsubscribes before disposing so the helper drops its reference to this client; a sender
        /// of any other type is ignored.
        /// </summary>
        private void HelperInspectorClose(object sender, EventArgs e)
        {
            var helper = sender as OutlookMailClientHelper;
            if (helper != null)
            {
                helper.InspectorClose -= HelperInspectorClose;
                helper.Dispose();
            }
        }

        #endregion

        #region Replies and Forwards

        public void Reply(MailMessage message)
        {
            Reply(message, MailReplyMode.Reply);
        }

        public void ReplyAll(MailMessage message)
        {
            Reply(message, MailReplyMode.ReplyAll);
        }

        /// <summary>
        /// Always uses the Forward verb, which leads to DownloadAttachment in the private Reply.
        /// </summary>
        public void Forward(MailMessage message, bool includeAttachments)
        {
            Reply(message, MailReplyMode.Forward);
        }

        /// <summary>
        /// A single message not sent as an attachment takes the plain Forward path. Otherwise every
        /// message becomes a temporary item attached to one empty target, the ForwardAsAttachment
        /// verb opens the window, and the target is hard-deleted. An empty sequence opens a forward
        /// with no attachments.
        /// </summary>
        public void ForwardMailMessages(IEnumerable<MailMessage> messages, bool forwardAsAttachment)
        {
            // Buffers the sequence once, reusing it when it is already an array, because it is
            // counted and enumerated again below.
            var messageArray = messages as MailMessage[] ?? messages.ToArray();
            var count = messageArray.Count();

            if (count == 1 && !forwardAsAttachment)
            {
                Forward(messageArray.FirstOrDefault(), true);
                return;
            }

            var attachments = new List<SafeMailItem>();
            var hasDoubleEncWarning = false;
            var hasPrivateSensitivityWarning = false;

            try
            {
                foreach (var msg in messageArray)
                {
                    if (msg.IsSigned || msg.IsEncrypted)
                    {
                        hasDoubleEncWarning = true;
                    }

                    SafeMailItem attachment = null;
                    try
                    {
                        attachment = MailItemBuilder.Instance.CreateSentMailMessage(msg, true, AttachmentType.DownloadAttachment, forwardedMessage: true);
                        attachments.Add(attachment);
                    }
                    catch
                    {
                        if (attachment != null)
                        {
                            attachment.HardDelete(_profile);
                            attachment.Dispose();
                        }

                        throw;
                    }
                }

                // The encryption notice is shown once for the whole batch, however many messages
                // are signed or encrypted.
                if (hasDoubleEncWarning)
                {
                    BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.ProductName, Resources.EncrpyptedSignedMailMessageReplyForwardWarning);
                }

                using (var target = MailItemBuilder.Instance.CreateSentMailMessage())
                {
                    hasPrivateSensitivityWarning = target.OriginalSensitivity == OlSensitivity.olPrivate;
                    if (hasPrivateSensitivityWarning)
                    {
                        BootstrapperFactory.Instance.WindowService.ShowInformation(Resources.SensitivityPrivateReplyForwardWarning_Title, Resources.SensitivityPrivateReplyForwardWarning);
                    }

                    foreach (var attachment in attachments)
                    {
                        target.CreateAttachment(attachment);
                    }

                    target.Save();

                    using (var forward = target.DoVerb(MailReplyMode.ForwardAsAttachment, _profile.Padea))
                    {
                        // The subject is set only for exactly one message, as the prefix, a space
                        // and the original subject; with several messages, the subject comes from
                        // the verb.
                        if (count == 1)
                        {
                            forward.Subject = Resources.MailItemSubjectPrefixForward + " " + messageArray.First().Subject;
                        }

                        forward.OpenItemWindow();
                    }

                    target.HardDelete(_profile);
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("response message created");
                }
            }
            catch (Exception ex)
            {
                _log.Error("failed to create response message", ex);
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.ProductName, Resources.FailedToRespondToMessage, ex);
            }
            finally
            {
                // Runs on success and on failure, removing every temporary item; each item's
                // cleanup errors are swallowed so the remaining items are still processed.
                foreach (var attachment in attachments)
                {
                    try
                    {
                        attachment.HardDelete(_profile);
                        attachment.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion

        #region Managed Senders

        /// <summary>
        /// Maps each message to a MessageSource of token and From address, and lets the submitter
        /// filter which ones can be submitted. When none qualify, an error is shown and an empty
        /// result returned. The confirmation dialog gets the From address of every message, but
        /// only the filtered sources are submitted as an address block.
        /// </summary>
        public Task<NotifyingManagedSenderSubmitResult> BlockSenderAsync(string emailAddress, IEnumerable<MailMessage> messageList, bool askForUserConfirmation = true)
        {
            if (messageList != null)
            {
                var submitter = new NotifyingManagedSenderSubmitter(BootstrapperFactory.Instance.WindowService, ServiceAgent.Instance);
                // Buffered because the list is enumerated twice, for the sources and for the From
                // addresses.
                var messages = messageList.ToList();

                var messageSources = messages.Select(ms => new MessageSource(ms.Token, ms.From.Address));
                var validMessageSources = submitter.GetSubmittableAddresses(messageSources).ToList();

                if (validMessageSources.Any())
                {
                    var fromAddresses = messages.Select(i => i.From.Address);

                    if (askForUserConfirmation && !SpamAndBlockConfirmation.GetUserConfirmation(BootstrapperFactory.Instance.WindowService, BlockPart.Block, fromAddresses.ToArray()))
                    {
                        // A declined confirmation returns the same empty result as the no-op
                        // paths, with both values null.
                        return Task.FromResult(new NotifyingManagedSenderSubmitResult(null, null));
                    }

                    return submitter.SubmitAndNotifyAsync(emailAddress, BlockPart.Address, BlockType.Block, validMessageSources, CancellationToken.None, false);
                }

                BootstrapperFactory.Instance.WindowService.ShowError(
                    Resources.BlockSender,
                    Resources.UnableToBlockAsNoExternalSender);
            }
            else
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to block sender because the mail message was null");
                }
            }

            return Task.FromResult(new NotifyingManagedSenderSubmitResult(null, null));
        }

        /// <summary>
        /// Preselects the empty result matching the spam or phishing type. That result is returned
        /// for a null or empty list or a declined confirmation; otherwise the submitter's task is
        /// returned.
        /// </summary>
        public Task<NotifyingSpamSubmitResult> ReportSpamAsync(string emailAddress, IEnumerable<MailMessage> messageList, ReportSpamType reportSpamType, CancellationToken ct)
        {
            var result = reportSpamType == ReportSpamType.Spam ? NotifyingSpamSubmitResult.EmptySpamSubmittedResult : NotifyingSpamSubmitResult.EmptyPhishingSubmittedResult;

            if (messageList != null && messageList.Any())
            {
                var fromAddresses = messageList.Select(i => i.From.Address);

                if (!SpamAndBlockConfirmation.GetUserConfirmationForSpam(BootstrapperFactory.Instance.WindowService, fromAddresses.ToArray(), reportSpamType))
                {
                    return Task.FromResult(result);
                }

                return new NotifyingSpamReportSubmitter(ServiceAgent.Instance)
                    .SubmitAndNotifyAsync(emailAddress, messageList, reportSpamType, ct);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Unable to report spam because the message list is null");
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Follows the same flow as ReportSpamAsync but uses the token-specific empty results and
        /// submits through SubmitAndNotifyTokensAsync.
        /// </summary>
        public Task<NotifyingSpamSubmitResult> ReportSpamTokensAsync(string emailAddress, IEnumerable<MailMessage> mailMessageList, ReportSpamType reportSpamType, CancellationToken ct)
        {
            var result = reportSpamType == ReportSpamType.Spam ?
                NotifyingSpamSubmitResult.EmptySpamSubmittedTokensResult : NotifyingSpamSubmitResult.EmptyPhishingSubmittedTokensResult;

            if (mailMessageList != null && mailMessageList.Any())
            {
                var fromAddresses = mailMessageList.Select(i => i.From.Address);

                if (!SpamAndBlockConfirmation.GetUserConfirmationForSpam(BootstrapperFactory.Instance.WindowService, fromAddresses.ToArray(), reportSpamType))
                {
                    return Task.FromResult(result);
                }

                return new NotifyingSpamReportSubmitter(ServiceAgent.Instance)
                    .SubmitAndNotifyTokensAsync(emailAddress, mailMessageList, reportSpamType, ct);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Unable to report spam because the message list is null");
            }

            return Task.FromResult(result);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Joins each address's string form with ";", so two addresses become their two strings
        /// separated by one semicolon. A null sequence gives null and an empty one gives an empty
        /// string.
        /// </summary>
        private string GetMailRecipients(IEnumerable<MailAddress> rcpts)
        {
            if (rcpts == null)
            {
                return null;
            }

            return string.Join(";", rcpts);
        }

        #endregion

        #region IAttachmentHandler

        /// <summary>
        /// Chooses a folder picker when all attachments go to one place, or a file picker when
        /// asking per attachment, then delegates to SaveAttachments.
        /// </summary>
        public IEnumerable<FileInfo> SaveAttachment(IEnumerable<MailAttachment> attachments, IServiceAgentMessageRetriever agent, bool wait = true, bool askForEachSave = true, SaveAttachmentProgress progressDelegate = null)
        {
            IFileFolderOperationsView view;

            if (!askForEachSave)
            {
                view = new FolderOperationsView();
            }
            else
            {
                view = new FileOperationsView();
            }

            return SaveAttachments(attachments, agent, view, wait, askForEachSave, progressDelegate);
        }

        /// <summary>
        /// In one-folder mode the target is chosen once, and cancelling or a blank path returns
        /// null. For each attachment the name is made file-safe, a free name is picked if the file
        /// exists, and the file is saved. The progress delegate is told the total count, the
        /// zero-based position and whether the save worked; returning false stops the loop. The
        /// first exception also stops it and is shown once, while files already saved stay in the
        /// returned list.
        /// </summary>
        public IEnumerable<FileInfo> SaveAttachments(IEnumerable<MailAttachment> attachments, IServiceAgentMessageRetriever agent, IFileFolderOperationsView view, bool wait, bool askForEachSave, SaveAttachmentProgress progressDelegate = null)
        {
            var fileInformation = new List<FileInfo>();
            var path = (string)null;

            if (!askForEachSave)
            {
                path = view.ChooseTargetPath(null, null);

                if (string.IsNullOrWhiteSpace(path))
                {
                    return null;
                }
            }

            Exception ex = null;
            var attachmentName = string.Empty;

            try
            {
                var position = 0;
                var numItems = attachments.Count();

                foreach (var attachment in attachments)
                {
                    attachmentName = attachment.Name;
                    var safeName = FileUtils.SafeFileName(attachmentName);

                    if (askForEachSave)
                    {
                        try
                        {
                            // If choosing throws, path keeps the value it held from the previous
                            // attachment.
                            path = view.ChooseTargetPath(safeName, null);
                        }
                        catch (Exception exception)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("Attachment: User failed to choose target path. {0}", exception.Message);
                            }
                        }
                        if (path != null)
                        {
                            // Only the directory of the chosen file is used; the file name written
                            // is always the safe attachment name, possibly renumbered.
                            path = Path.GetDirectoryName(path);
                        }
                    }

                    if (Directory.Exists(path))
                    {
                        var target = Path.Combine(path, safeName);

                        if (File.Exists(target))
                        {
                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("Attachment: File {0} already exists.", target);
                            }

                            target = FileUtils.GetNextAvailableFilename(target);

                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("Attachment: Using next available filename: {0}", target);
                            }
                        }

                        var file = SaveAttachmentToPath(target, attachment, agent);
                        if (file != null)
                        {
                            fileInformation.Add(file);

                            // For three attachments the delegate sees positions 0, 1 and 2, each
                            // with total 3.
                            if (progressDelegate != null && !progressDelegate(numItems, position, true))
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (progressDelegate != null && !progressDelegate(numItems, position, false))
                            {
                                break;
                            }
                        }

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Attachment: {0} saved to path: {1}", safeName, path);
                        }
                    }
                    else
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("Attachment: {0} not saved to path: {1}", safeName, path);
                        }

                        // A missing or null directory counts as a failed save for progress
                        // purposes.
                        if (progressDelegate != null && !progressDelegate(numItems, position, false))
                        {
                            break;
                        }
                    }
                    // The position advances only after both the saved and skipped branches, so it
                    // always matches the attachment just handled.
                    position++;
                }
            }
            catch (Exception e)
            {
                ex = e;
                if (_log.IsErrorEnabled)
                {
                    _log.Error("failed to save attachment: " + attachmentName, e);
                }
            }

            if (ex != null)
            {
                // Shown after the loop, so the dialog names only the attachment that failed.
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.ProductName, string.Format(Resources.FailedToSaveAttachment_FS, attachmentName), ex);
            }

            return fileInformation;
        }

        public void OpenAttachment(IEnumerable<MailAttachment> attachments, IServiceAgentMessageRetriever agent, bool wait = true)
        {
            OpenAttachments(attachments, agent, wait);
        }

        /// <summary>
        /// Writes each attachment under the temp directory with a safe, non-colliding name and
        /// launches it through its shell association. The first failure stops the remaining
        /// attachments and is shown once.
        /// </summary>
        private void OpenAttachments(IEnumerable<MailAttachment> attachments, IServiceAgentMessageRetriever agent, bool wait)
        {
            Exception ex = null;
            var attachmentName = string.Empty;

            try
            {
                foreach (var attachment in attachments)
                {
                    attachmentName = attachment.Name;
                    var safeName = FileUtils.SafeFileName(attachmentName);
                    var target = Path.Combine(Path.GetTempPath(), safeName);

                    if (File.Exists(target))
                    {
                        target = FileUtils.GetNextAvailableFilename(target);
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug(string.Format("Using next available filename: {0}", target));
                        }
                    }
                    SaveAttachmentToPath(target, attachment, agent);

                    Process.Start(target);
                }
            }
            catch (Win32Exception w)
            {
                // Error code 1155 is wrapped in NoAssociationException, which the error dialog
                // receives in place of the raw Win32Exception.
                if (w.NativeErrorCode == 1155)
                {
                    ex = new NoAssociationException(w.NativeErrorCode, attachmentName, w);
                    _log.Error(string.Format("No handler for attachment: {0}", attachmentName), w);
                }
                else
                {
                    ex = w;
                    _log.Error(string.Format("failed to open attachment: {0}", attachmentName), w);
                }
            }
            catch (Exception e)
            {
                ex = e;
                _log.Error(string.Format("failed to open attachment: {0}", attachmentName), e);
            }

            if (ex != null)
            {
                BootstrapperFactory.Instance.WindowService.ShowError(Resources.ProductName, string.Format(Resources.FailedToOpenAttachment_FS, attachmentName), ex);
            }
        }

        /// <summary>
        /// A null or empty Token switches to the trash lookup, where the attachment is fetched by
        /// its Sha256 with the trash flag set. A Token that names an existing local file is copied
        /// over filePath. Otherwise the agent's stream is written into the file. An IOException is
        /// logged and yields null, while other exceptions propagate.
        /// </summary>
        public FileInfo SaveAttachmentToPath(string filePath, MailAttachment attachment, IServiceAgentMessageRetriever agent)
        {
            #region Check Params

            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (attachment == null)
            {
                throw new ArgumentNullException(nameof(attachment));
            }

            if (agent == null)
            {
                throw new ArgumentNullException(nameof(agent));
            }
            #endregion

            var returnTrash = false;

            if (string.IsNullOrEmpty(attachment.Token))
            {
                returnTrash = true;
            }

            string hash = attachment.Sha256;

            if (attachment.Token != null || returnTrash)
            {
                try
                {
                    // File.Exists returns false for a null or empty path, so trash lookups always
                    // reach the stream copy.
                    if (File.Exists(attachment.Token))
                    {
                        File.Copy(attachment.Token, filePath, true);
                        return new FileInfo(filePath);
                    }

                    // The stream is opened with OpenOrCreate and read-write access, so an existing
                    // file at filePath is opened rather than replaced.
                    using (var fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("writing attachment: {0}", filePath);
                        }
                        // The lookup key is the hash when reading from trash and the token
                        // otherwise.
                        using (var mailMessageAttachment = agent.GetMailMessageAttachment(returnTrash ? hash : attachment.Token, returnTrash))
                        {
                            mailMessageAttachment.CopyTo(fileStream);
                        }

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("completed attachment: {0}, written {1} bytes", filePath, fileStream.Length);
                        }
                    }
                }
                catch (IOException e)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error(string.Format("Unable to save attachment to path {0}", filePath), e);
                    }

                    return null;
                }
            }

            // Reached after the stream copy completes; the FileInfo describes the file just
            // written.
            return new FileInfo(filePath);
        }

        #endregion

        #region IMailApplicationState

        /// <summary>
        /// Each state property reports false when _profile is null, which happens only after the
        /// protected constructor.
        /// </summary>
        public bool IsCachedMode => _profile != null && _profile.IsCachedExchangeMode;

        public bool IsConnected => _profile != null && _profile.IsExchangeOnline;

        public bool IsNetworkConnected => _profile != null && !_profile.IsExchangeNetworkOffline;

        public bool IsProfileValid => _profile != null && _profile.IsPadeaValid;

        #endregion
    }
}
