/*
 * Builds the list entries for large-file-send uploads that are queued, in progress, or cancelled
 * and failed, and wires per-item commands that cancel, resend, restore or delete those uploads
 * through ServiceAgent.Instance. Each public Get method runs its service calls on a thread-pool
 * task and checks the cancellation token between them. It then filters the results by the show
 * option in the filter context, sets highlight tokens from the search text, and looks up each
 * item's attachments. Command handlers ask WindowService for confirmation where needed, then call
 * a private Task-returning helper that logs failures and returns false instead of throwing.
 * Helpers for reply/forward warnings on suspicious messages and for fetching message details sit
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing.Imaging;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Controls;
using BodyType = Evrania.Services.Windows.Interfaces.Data.BodyType;
using TtpSettings = Evrania.Services.Outlook.Extension.Capabilities.TtpSettings;
using WindowsSvcClient = Evrania.Services.Windows.Client;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
        /// <summary>
        /// One logger is shared by every instance; each log call checks the level first, so a
        /// disabled level skips formatting.
        /// </summary>
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<MessageService>();

        #region AddLfsQueueItem

        /// <summary>
        /// Returns one unpaged response (NextPageMetadata is null) whose list holds the matching
        /// queued uploads first, followed by the matching active uploads. Attachments are then
        /// filled in by a second pass over the whole list.
        /// </summary>
        public async Task<DataItemViewModelResponse> GetLfsQueuedItemsAsync(Guid requestId, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            // Throws before any service call if already cancelled; the same token is passed to
            // Task.Run, so a cancel before the task starts cancels it without running the body.
            cancellationToken.ThrowIfCancellationRequested();

            var response = await Task.Run(() => {

                // The variable named lfsActiveUploads holds the result of GetLfsQueuedUploads, and
                // lfsCurrentlyProcessing below holds GetLfsActiveUploads; the token check after
                // each call stops work between the two requests.
                IEnumerable<LfsMessageUploadStatus> lfsActiveUploads = ServiceAgent.Instance.GetLfsQueuedUploads();
                cancellationToken.ThrowIfCancellationRequested();

                IEnumerable<LfsMessageUploadStatus> lfsCurrentlyProcessing = ServiceAgent.Instance.GetLfsActiveUploads();
                cancellationToken.ThrowIfCancellationRequested();

                DataItemViewModelResponse result = new DataItemViewModelResponse
                {
                    RequestId = requestId,
                    NextPageMetadata = null,
                    List = new List<IDataItemViewModel>()
                };


                // A null filter context or null FilterOption falls back to LfsShowOptions.All; a
                // null service result leaves the filtered list null, which the next check treats
                // like an empty one.
                var filteredlfsActiveUploads = lfsActiveUploads?.Where(item => ItemMatchesShowOption(item, (LfsShowOptions)(filterContext?.FilterOption ?? LfsShowOptions.All))).ToList();
                if (filteredlfsActiveUploads != null && filteredlfsActiveUploads.Any())
                {
                    result.List.AddRange(filteredlfsActiveUploads.Select(queuedItem => {
                        LfsQueuedItemDataItemViewModel model = new LfsQueuedItemDataItemViewModel(queuedItem);
                        // The search text is split on the context's separator with empty entries
                        // dropped, so "a;;b" with separator ";" yields ["a","b"]; a null Filter
                        // gives null tokens and no highlighting.
                        String[] searchTokens = filterContext?.Filter?.Split(new[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries);

                        // The highlight flag is read from settings when the list is built, and
                        // tokens are only assigned when it is on and a filter exists.
                        model.IsHighlightEnabled = SettingsService.SettingsData.IsHighlightEnabled;
                        if (model.IsHighlightEnabled && searchTokens != null)
                        {
                            model.HighlightTokens = new System.Collections.ObjectModel.ObservableCollection<string>(searchTokens);
                        }

                        // The command closes over this model instance, so each row cancels its own
                        // RepositoryId; its can-execute only checks for null, so it is enabled for
                        // every row.
                        model.CancelCommand = new DelegateCommand(() => ExecuteLfsCancelQueuedItem(model), () => CanExecuteLfsCancelQueuedItem(model));
                        // Only queued rows hide the pop-out; rows built from active uploads below
                        // keep whatever IsPopOutVisible the model sets by default.
                        model.IsPopOutVisible = false;
                        return model;
                    }));
                }

                var filteredlfsCurrentlyProcessing = lfsCurrentlyProcessing?.Where(item => ItemMatchesShowOption(item, (LfsShowOptions)(filterContext?.FilterOption ?? LfsShowOptions.All))).ToList();

                if (filteredlfsCurrentlyProcessing != null && filteredlfsCurrentlyProcessing.Any())
                {
                    result.List.AddRange(filteredlfsCurrentlyProcessing.Select(activeItem => {
                        var model = new LfsQueuedItemDataItemViewModel(activeItem);
                        String[] searchTokens = filterContext?.Filter?.Split(new[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries);

                        model.IsHighlightEnabled = SettingsService.SettingsData.IsHighlightEnabled;
                        if (model.IsHighlightEnabled && searchTokens != null)
                        {
                            model.HighlightTokens = new System.Collections.ObjectModel.ObservableCollection<string>(searchTokens);
                        }

                        model.CancelCommand = new DelegateCommand(() => ExecuteLfsCancelQueuedItem(model), () => CanExecuteLfsCancelQueuedItem(model));
                        return model;
                    }));
                }

                // Every entry here was created as LfsQueuedItemDataItemViewModel, so the as-cast
                // yields a model for each one. A failed lookup for one item is logged and the loop
                // moves on, leaving that item's Attachments unset.
                if (result.List?.Any() ?? false)
                {
                    result.List.ForEach(m =>
                    {
                        var llm = m as LfsQueuedItemDataItemViewModel;
                        try
                        {
                            string subject; IEnumerable<MailAddress> toAddrList, ccAddrList, bccAddrList; BodyType bodyType; IEnumerable<LargeFileAttachmentInfo> attachmentList; LfsMetaData lfsMetaData;
                            string itemContent;
                            // Only attachmentList is used; the other out values are fetched
                            // because the service call returns them together. When the call
                            // returns false, Attachments is left unchanged.
                            if (ServiceAgent.Instance.RetrieveLfsMailItem(llm.RepositoryId, out subject, out toAddrList, out ccAddrList, out bccAddrList, out itemContent, out bodyType, out attachmentList, out lfsMetaData))
                            {
                                llm.Attachments = new System.Collections.ObjectModel.ObservableCollection<LargeFileAttachmentInfo>(attachmentList);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("GetLfsQueuedItemsAsync(), ID = {0}", llm.Id, ex);
                            }
                        }
                    });
                }

                // With no matching items this is a response with an empty list, not null.
                return result;
            }, cancellationToken);

            return response;
        }

        /// <summary>
        /// Enabled for any non-null model.
        /// </summary>
        private bool CanExecuteLfsCancelQueuedItem(LfsQueuedItemDataItemViewModel model)
        {
            return model != null;
        }

        /// <summary>
        /// async void, so the command's caller cannot observe completion. The helpers it awaits
        /// catch their own exceptions. The queue's enabled state is read first, so it can be paused
        /// during the confirmation and the cancel and then restored afterwards.
        /// </summary>
        private async void ExecuteLfsCancelQueuedItem(LfsQueuedItemDataItemViewModel model)
        {
            if (model != null )
            {

                bool isQueueEnable = ServiceAgent.Instance.IsLfsMessageQueueEnable();
                if (isQueueEnable)
                {
                    //stop lfs queue
                    await this.EnableQueueItemsAsync(false);
                }

                // Cancellation runs only if the user confirms; the boolean result of the cancel is
                // not inspected.
                if (WindowService.ShowConfirmation(Resources.Menu_Lfs, Resources.Lfs_CancelQueuedConfirmationView_ThisWillCancel_Text))
                {
                    await this.CancelQueuedMessageAsync(model.RepositoryId);     
                }

                // The queue is re-enabled whether or not the user confirmed, and only if it was
                // enabled before, so a queue that was already off stays off.
                if (isQueueEnable)
                {
                   // re-activate uploading queue
                    await EnableQueueItemsAsync(true);
                }
            }
        }

        /// <summary>
        /// Failures are logged at debug level and swallowed, so the returned task completes
        /// normally even when the service call throws.
        /// </summary>
        private Task EnableQueueItemsAsync(bool enable)
        {
            return Task.Run(() =>
            {
                try
                {
                    ServiceAgent.Instance.LfsEnableQueuedItems(enable);
                }
                catch (Exception ex)
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug($"EnableQueueItems(enable:{enable}) FAILED: {ex}");
                    }
                }
            });
        }

        /// <summary>
        /// Delete queued item.
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        private Task<bool> CancelQueuedMessageAsync(long messageId)
        {
            // Returns true only when the service reports success; a false result or an exception
            // yields false.
            return Task.Run(() => {
                try
                {
                    //Cancel queued item
                    if (ServiceAgent.Instance.CancelLfsActiveItem(messageId))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("LFS: CancelQueuedMessaged, ID = {0}", messageId, ex);
                    }
                }

                return false;
            });
        }
        #endregion

        #region Cancelled
        /// <summary>
        /// Returns one unpaged response built from GetLfsFailedItems and filtered by the show
        /// option. Each row gets delete, resend and restore commands, highlight tokens and
        /// attachments. Unlike the queued list, attachments are looked up inside the projection,
        /// one item at a time.
        /// </summary>
        public async Task<DataItemViewModelResponse> GetLfsCancelledItemsAsync(Guid requestId, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var response = await Task.Run(() => {
                // The token is checked after the service call, so a cancel during the call still
                // stops the projection.
                IEnumerable<LfsMessageUploadStatus> lfsCancelledItems = ServiceAgent.Instance.GetLfsFailedItems();
                cancellationToken.ThrowIfCancellationRequested();

                DataItemViewModelResponse result = new DataItemViewModelResponse
                {
                    RequestId = requestId,
                    NextPageMetadata = null,
                    List = new List<IDataItemViewModel>()
                };

                // Same fallback as the queued list: no filter context or option means every item
                // is shown.
                var filteredlfsCancelledItems = lfsCancelledItems?.Where(item => ItemMatchesShowOption(item, (LfsShowOptions)(filterContext?.FilterOption ?? LfsShowOptions.All))).ToList();
                if (filteredlfsCancelledItems != null && filteredlfsCancelledItems.Any())
                {
                    result.List.AddRange(filteredlfsCancelledItems.Select(lfsCancelledItem => {
                        LfsCancelledItemDataItemViewModel model = new LfsCancelledItemDataItemViewModel(lfsCancelledItem);

                        
                        // Each command closes over its own model, so it acts on that row's
                        // RepositoryId.
                        model.DeleteCancelledItemCommand = new DelegateCommand(() => ExecuteLfsDeleteCancelledItem(model), () => CanExecuteLfsDeleteCancelledItem(model));
                        model.ResendCancelledItemCommand = new DelegateCommand(() => ExecuteLfsResendCancelledItem(model), () => CanExecuteLfsResendCancelledItem(model));
                        model.RestoreCancelledItemCommand = new DelegateCommand(() => ExecuteLfsRestoreCancelledItem(model), () => CanExecuteLfsRestoreCancelledItem(model));

                        // Pop-out is hidden for every cancelled row.
                        model.IsPopOutVisible = false;

                        String[] searchTokens = filterContext?.Filter?.Split(new[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries);
                        model.IsHighlightEnabled = SettingsService.SettingsData.IsHighlightEnabled;
                        if (model.IsHighlightEnabled && searchTokens != null)
                        {
                            model.HighlightTokens = new System.Collections.ObjectModel.ObservableCollection<string>(searchTokens);
                        }

                        // A failed attachment lookup is logged, and the model is still returned
                        // without attachments, so one bad item does not drop the whole list.
                        try
                        {
                            string subject; IEnumerable<MailAddress> toAddrList, ccAddrList, bccAddrList; BodyType bodyType; IEnumerable<LargeFileAttachmentInfo> attachmentList; LfsMetaData lfsMetaData;
                            string itemContent;
                            if (ServiceAgent.Instance.RetrieveLfsMailItem(model.RepositoryId, out subject, out toAddrList, out ccAddrList, out bccAddrList, out itemContent, out bodyType, out attachmentList, out lfsMetaData))
                            {
                                model.Attachments = new System.Collections.ObjectModel.ObservableCollection<LargeFileAttachmentInfo>(attachmentList);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("GetLfsCancelledItemsAsync(), ID = {0}", model.Id, ex);
                            }
                        }
                        return model;
                    }));


                }

                // Empty list when nothing matches or the service returned null.
                return result;
            }, cancellationToken);

            return response;    
        }
        #endregion

        #region LfsRestoreCancelledItem
        /// <summary>
        /// Always enabled; the null check happens in the execute handler instead.
        /// </summary>
        private bool CanExecuteLfsRestoreCancelledItem(LfsCancelledItemDataItemViewModel model)
        {
            return true;
        }

        /// <summary>
        /// Restore runs only after the user confirms the dialog with the custom confirm and dismiss
        /// texts and no owner window handle (IntPtr.Zero); the list is not refreshed here.
        /// </summary>
        private async void ExecuteLfsRestoreCancelledItem(LfsCancelledItemDataItemViewModel model)
        {
            if ((model != null) && (WindowService.ShowConfirmation(Resources.Menu_Lfs, Resources.Lfs_RestoreCancelledConfirmationView_ThisWillRestore_Text, IntPtr.Zero, confirmButtonText: Resources.Lfs_RestoreCancelledConfirmation_ConfirmButton_Text, dismissButtonText: Resources.General_Cancel)))
            {
                await RestoreCancelledMessageAsync(model.RepositoryId);
            }
        }
        #endregion

        #region LfsResendCancelledItem
        /// <summary>
        /// Always enabled, as with restore and delete.
        /// </summary>
        private bool CanExecuteLfsResendCancelledItem(LfsCancelledItemDataItemViewModel model)
        {
            return true;
        }

        /// <summary>
        /// Unlike restore and delete, resend asks for no confirmation.
        /// </summary>
        private async void ExecuteLfsResendCancelledItem(LfsCancelledItemDataItemViewModel model)
        {
            if (model != null )
            {
                await ResendCancelledMessageAsync(model.RepositoryId);
            }
        }
        #endregion

        #region LfsDeleteCancelledItem
        /// <summary>
        /// Always enabled; null models are filtered out by the execute handler.
        /// </summary>
        private bool CanExecuteLfsDeleteCancelledItem(LfsCancelledItemDataItemViewModel model)
        {
            return true;


        }

        /// <summary>
        /// Deletion happens only after confirmation, and its boolean result is ignored.
        /// </summary>
        private async void ExecuteLfsDeleteCancelledItem(LfsCancelledItemDataItemViewModel model)
        {
            if ((model != null) && (WindowService.ShowConfirmation(Resources.Menu_Lfs, Resources.Lfs_DeleteCancelledConfirmationView_ThisWillDelete_Text, IntPtr.Zero, confirmButtonText: Resources.Lfs_DeleteCancelledConfirmation_ConfirmButton_Text, dismissButtonText: Resources.General_Cancel)))
            {
                await DeleteCancelledMessageAsync(model.RepositoryId);
            }
        }
        #endregion
        /// <summary>
        /// Move cancelled item to Queued.
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        private Task<bool> ResendCancelledMessageAsync(long messageId)
        {
            // Returns true as soon as the service call returns without throwing; the call's own
            // outcome is not consulted.
            return Task.Run(() => {
                try
                {
                    ServiceAgent.Instance.ResendLfsCancelledItem(messageId);
                    return true;
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("LFS: ResendCancelledMessage, ID = {0}", messageId, ex);
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// Delete cancelled/failed item.
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        private Task<bool> DeleteCancelledMessageAsync(long messageId)
        {
            // As with resend, success means only that the service call did not throw.
            return Task.Run(() => {
                try
                {
                    ServiceAgent.Instance.DeleteLfsCancelledItem(messageId);
                    return true;
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("LFS: DeleteCancelledMessage, ID = {0}", messageId, ex);
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// Recreates a cancelled message as a draft in the mail application, then removes it from
        /// the cancelled list. The delete runs only after the draft was created, so a failed draft
        /// leaves the item in place. If retrieval returns false, nothing is created or deleted, yet
        /// the task still returns true.
        /// </summary>
        private Task<bool> RestoreCancelledMessageAsync(long messageId)
        {
            // The async lambda makes Task.Run return the inner Task<bool>, so callers await the
            // full draft-and-delete sequence.
            return Task.Run(async () =>
            {
                try
                {
                    string subject; IEnumerable<MailAddress> toAddrList, ccAddrList, bccAddrList; BodyType bodyType; IEnumerable<LargeFileAttachmentInfo> attachmentList; LfsMetaData lfsMetaData;
                    string itemContent;
                    if (ServiceAgent.Instance.RetrieveLfsMailItem(messageId, out subject, out toAddrList, out ccAddrList, out bccAddrList, out itemContent, out bodyType, out attachmentList, out lfsMetaData))
                    {
                        ((IMailComposer)ProfileService.MailApplication).CreateDraftLfs(toAddrList, ccAddrList, bccAddrList, subject, itemContent, attachmentList);

                        // The bool from the delete is ignored, so restore reports true even if the
                        // delete step logged a failure.
                        await DeleteCancelledMessageAsync(messageId);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // An InvalidCastException from the IMailComposer cast, or any failure in
                    // creating the draft, ends up here and returns false.
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("LFS: DeleteCancelledMessage, ID = {0}", messageId, ex);
                    }
                }

                return false;
            });
        }
        #region Helper functions

        /// <summary>
        /// Returns whether a reply or forward may proceed. A message that is not suspicious, or has
        /// the warning turned off, returns true with no dialog. If users may reply, the
        /// confirmation result decides it, with Yes/No for replies and Cancel/Okay for forwards.
        /// Otherwise an admin-blocked warning is shown and false is returned.
        /// </summary>
        private bool CheckAndWarnUserOnReplyForward(bool isSuspicious, bool isReply = true)
        {
            if (isSuspicious && TtpSettings.Current.EnableWarnOnReplySuspiciousMessage)
            {
                if (TtpSettings.Current.EnableUserReplyOnSuspiciousMessage)
                {
                    var result = WindowService.ShowConfirmation(
                            Resources.EvraniaForOutlook,
                            isReply ? Resources.Ttp_WarningText_Reply : Resources.Ttp_WarningText_Forward,
                            isReply ? ConfirmationButtons.YesNo : ConfirmationButtons.CancelOkay);
                    return result;
                }
                WindowService.ShowWarning(
                            Resources.EvraniaForOutlook,
                            isReply ? Resources.Ttp_WarningText_Reply_NotAllowedByAdmin : Resources.Ttp_WarningText_Forward_NotAllowedByAdmin
                            );
                return false;
            }
            return true;
        }

        #endregion



        /// <summary>
        /// Fetches message details by token on a thread-pool task; any exception is logged with
        /// only its message and turned into default(MailMessage), so callers must check for that
        /// instead of catching.
        /// </summary>
        private Task<MailMessage> GetMessageDetails(string mtoken)
        {
            return Task.Run<MailMessage>(() =>
            {
                try
                {
                    return ServiceAgent.Instance.GetMailMessage(mtoken);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("MessageService: Unable to get mail message details. ", new object[] { ex.Message });
                    }
                }
                return default(MailMessage);
            });
        }
    }
}
