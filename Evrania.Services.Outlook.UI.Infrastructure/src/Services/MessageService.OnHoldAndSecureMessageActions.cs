/*
 * Handles the commands for acting on a message shown in a details view: releasing or rejecting
 * on-hold messages (optionally then permitting or blocking the sender or domain), copying or
 * composing to chosen addresses, opening or saving attachments, showing body images, and recalling
 * a secure message or extending its expiry. Each handler reads its command parameter, which is
 * either a MessageDetailsItemViewModel or an object array whose first element is one. It then
 * awaits MailMessageActionService and afterwards shows an alert, refreshes the list or writes
 * returned secure message details back into the view model. The secure message handlers set
 * IsSecureMessageActionInProgress around their service call, and the matching can-execute checks
 * read that flag.
 */
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Archive;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Common.Extensions;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
        #region Mailbox/On-hold actions

        /// <summary>
        /// Builds one HoldQueueItem per selected list row, releases them in one service call and,
        /// when releasePart is Sender or Domain, permits that sender or domain for the active
        /// mailbox.
        /// </summary>
        private async void ExecuteRelease(object item, BlockPart? releasePart = null)
        {
            // Stays at its default unless one of the permit calls in the switch below runs; it is
            // only read when releasePart is set.
            NotifyingManagedSenderSubmitResult permitResult = default(NotifyingManagedSenderSubmitResult);

            if (item is MessageDetailsItemViewModel message && message.SelectedListItems?.Any() == true)
            {
                var selectedListItemsCount = message.SelectedListItems.Count;
                var listItems = new List<HoldQueueItem>(selectedListItemsCount);
                // OfType skips selected rows of any other type, so listItems can hold fewer
                // entries than selectedListItemsCount; the alert's count comes from listItems.
                foreach (var listItem in message.SelectedListItems.OfType<MessageListItemViewModel>())
                {
                    // Fallback sender taken from the list row, used as both address and display
                    // name when no better address is found.
                    var messageFrom = new Windows.Interfaces.Data.MailAddress(listItem.FromAddress, listItem.FromAddress);
                    var from = message.Original?.From?.Address;
                    // With a single selection, the opened message's From is taken as that row's
                    // sender; with several, Original describes only one message, so each row's
                    // details are fetched by token. Three selected rows mean three
                    // GetMessageDetails calls.
                    if (selectedListItemsCount > 1 || from == null)
                    {
                        var details = await this.GetMessageDetails(listItem.Token);
                        from = details?.From?.Address;
                    }

                    // When neither Original nor the fetched details give an address, the row's
                    // FromAddress fallback is kept.
                    if (from != null)
                    {
                        messageFrom = new Windows.Interfaces.Data.MailAddress(from, from);
                    }

                    listItems.Add(new HoldQueueItem
                    {
                        Token = listItem.Token,
                        ReasonCode = listItem.OnHoldReasonCode,
                        Reason = listItem.OnHoldReason,
                        HasAttachments = listItem.HasAttachments,
                        MailRouteString = listItem.OnHoldMailRouteString,
                        From = messageFrom
                    });
                }

                var listCount = listItems.Count();
                // A false status returns at once: no alert, no permit call and no refresh.
                var status = await this.MailMessageActionService.ReleaseOnHoldItemsAsync(listItems, CancellationToken.None);
                if (!status)
                {
                    return;
                }

                AlertService.CreateSuccessAlert(Resources.Mailbox_OnHoldItems_ReleaseOnHoldItemsTitle, string.Format(Resources.Mailbox_OnHoldItems_ReleasedSuccessMessage, listCount));

                // A null releasePart matches no case, so nothing is permitted and permitResult
                // keeps its default.
                switch (releasePart)
                {
                    case BlockPart.Sender:
                        permitResult = await this.MailMessageActionService.PermitSenderAsync(this.ProfileService.ActivePadea.MailboxAddress.Address, listItems, CancellationToken.None);
                        break;
                    case BlockPart.Domain:
                        permitResult = await this.MailMessageActionService.PermitDomainAsync(this.ProfileService.ActivePadea.MailboxAddress.Address, listItems, CancellationToken.None);
                        break;
                }

                // Refreshes when no permit was asked for, or when the permit succeeded; a failed
                // permit leaves the list unrefreshed even though the release itself succeeded.
                if (releasePart == null || permitResult.Success)
                {
                    RefreshListItems();
                }
            }
        }

        /// <summary>
        /// Enabled only for a details view model with at least one selected row; a null
        /// SelectedListItems makes the lifted comparison false.
        /// </summary>
        private bool CanExecuteRelease(object item)
        {
            if (!(item is MessageDetailsItemViewModel model))
            {
                return false;
            }

            return model.SelectedListItems?.Count >= 1;
        }

        /// <summary>
        /// Resolves senders the same way as ExecuteRelease. Personal on-hold messages are rejected
        /// here directly; other categories are handed to a confirmation panel.
        /// </summary>
        private async void ExecuteReject(object item, BlockPart? blockPart = null)
        {
            if (item is MessageDetailsItemViewModel message && message.SelectedListItems != null && message.SelectedListItems.Any())
            {
                var selectedItemsCount = message.SelectedListItems.Count;
                var listItems = new List<HoldQueueItem>(selectedItemsCount);
                foreach (var listItem in message.SelectedListItems.OfType<MessageListItemViewModel>())
                {
                    var messageFrom = new Windows.Interfaces.Data.MailAddress(listItem.FromAddress, listItem.FromAddress);
                    var from = message.Original?.From?.Address;
                    if (selectedItemsCount > 1 || from == null)
                    {
                        var details = await this.GetMessageDetails(listItem.Token);
                        from = details?.From?.Address;
                    }

                    if (from != null)
                    {
                        messageFrom = new Windows.Interfaces.Data.MailAddress(from, from);
                    }

                    listItems.Add(new HoldQueueItem
                    {
                        Token = listItem.Token,
                        ReasonCode = listItem.OnHoldReasonCode,
                        Reason = listItem.OnHoldReason,
                        HasAttachments = listItem.HasAttachments,
                        MailRouteString = listItem.OnHoldMailRouteString,
                        From = messageFrom
                    });
                }

                var listCount = listItems.Count();
                // Only the personal on-hold category is rejected immediately, with empty text
                // arguments and false; any other category goes through
                // OnHoldItemRejectConfirmationView.
                if (message.Category == DataContainerCategoryNames.OnHoldPersonal)
                {
                    // A false status stops before the alert, the block and the refresh.
                    var status = await this.MailMessageActionService.RejectOnHoldItemsAsync(listItems, string.Empty, string.Empty, false, CancellationToken.None);
                    if (!status)
                    {
                        return;
                    }

                    AlertService.CreateSuccessAlert(Resources.Mailbox_OnHoldItems_RejectOnHoldItemsTitle, string.Format(Resources.Mailbox_OnHoldItems_RejectionSuccessMessage, listCount));

                    // A null blockPart refreshes and returns straight away; Sender or Domain
                    // blocks first and then reaches the refresh after the switch.
                    switch (blockPart)
                    {
                        case null:
                            RefreshListItems();
                            return;
                        case BlockPart.Sender:
                            // The block calls take their tokens from the current selection rather
                            // than from listItems. Their results are not checked, so the refresh
                            // after the switch runs either way.
                            await this.MailMessageActionService.BlockSenderAsync(ProfileService.ActivePadea.MailboxAddress.Address, message.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token), CancellationToken.None);
                            break;
                        case BlockPart.Domain:
                            await this.BlockDomainsAsync(message.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token));
                            break;
                    }

                    RefreshListItems();
                }
                else
                {
                    // The panel receives the built HoldQueueItems as its data and reports its
                    // outcome through the Response callback.
                    var responseData = new ActivateSlidingPanelWithResponse<IEnumerable<HoldQueueItem>, Action<bool>>();
                    responseData.Data = listItems;
                    responseData.ViewName = ViewNames.OnHoldItemRejectConfirmationView;
                    // The callback captures listCount, so the alert reports the number of items
                    // built before the panel opened; a false outcome skips both the refresh and
                    // the alert.
                    responseData.Response = success =>
                    {
                        if (!success)
                        {
                            return;
                        }

                        this.RefreshListItems();
                        AlertService.CreateSuccessAlert(Resources.Mailbox_OnHoldItems_RejectOnHoldItemsTitle, string.Format(Resources.Mailbox_OnHoldItems_RejectionSuccessMessage, listCount));
                    };

                    // Publishing returns without waiting for the panel, so this method ends before
                    // the user confirms or cancels.
                    EventAggregator.GetEvent<ActivateSlidingPanelEvent<IEnumerable<HoldQueueItem>, Action<bool>>>().Publish(responseData);
                }
            }
        }

        /// <summary>
        /// Same rule as CanExecuteRelease: a details view model with at least one selected row.
        /// </summary>
        private bool CanExecuteReject(object item)
        {
            if (!(item is MessageDetailsItemViewModel model))
            {
                return false;
            }

            return model.SelectedListItems?.Count >= 1;
        }

        /// <summary>
        /// Expects an object array of at least two elements: the details view model first, then the
        /// address selection that GetAddressList turns into addresses. Any other shape returns
        /// silently.
        /// </summary>
        private async void ExecuteCopy(object item)
        {
            if (item != null && item.GetType().IsArray)
            {
                var values = (object[])item;
                if (values.Length < 2)
                {
                    return;
                }

                if (!(values[0] is MessageDetailsItemViewModel message))
                {
                    return;
                }

                var addresses = this.GetAddressList(values[1]);
                await this.MailMessageActionService.ProcessMailAddressActionAsync(addresses, MailAddressAction.Copy, CancellationToken.None);
                if (message != null)
                {
                    // The recipient, Cc and Bcc selections are cleared after the copy whatever the
                    // service did, since its result is not checked.
                    message.SelectedRecipients?.Clear();
                    message.SelectedCcs?.Clear();
                    message.SelectedBccs?.Clear();
                }
            }
        }

        /// <summary>
        /// Only rejects null; the array shape is checked inside ExecuteCopy, which does nothing for
        /// a malformed parameter.
        /// </summary>
        private bool CanExecuteCopy(object item)
        {
            return item != null;
        }

        private async void ExecuteCompose(object item)
        {
            if (item != null && item.GetType().IsArray)
            {
                var values = (object[])item;
                if (values.Length < 2)
                {
                    return;
                }

                if (!(values[0] is MessageDetailsItemViewModel message))
                {
                    return;
                }

                var addresses = this.GetAddressList(values[1]);
                // Same parameter shape and clearing as ExecuteCopy, but the address action is
                // Compose.
                await this.MailMessageActionService.ProcessMailAddressActionAsync(addresses, MailAddressAction.Compose, CancellationToken.None);
                if (message != null)
                {
                    message.SelectedRecipients?.Clear();
                    message.SelectedCcs?.Clear();
                    message.SelectedBccs?.Clear();
                }

                // Tracked only when the compose request was sent; the early returns above skip it.
                await this.AnalyticService.TrackAsync(new AnalyticsData(AnalyticEvents.TargetedMessageAttempt));
            }
        }

        private bool CanExecuteCompose(object item)
        {
            return item != null;
        }

        /// <summary>
        /// Open and Save share ExecuteAttachments and CanExecuteAttachments and differ only in the
        /// MailAttachmentAction they pass.
        /// </summary>
        private void ExecuteOpenAttachments(object item)
        {
            this.ExecuteAttachments(item, MailAttachmentAction.Open);
        }

        private bool CanExecuteOpenAttachments(object item)
        {
            return this.CanExecuteAttachments(item);
        }

        private void ExecuteSaveAttachments(object item)
        {
            this.ExecuteAttachments(item, MailAttachmentAction.Save);
        }

        private bool CanExecuteSaveAttachments(object item)
        {
            return this.CanExecuteAttachments(item);
        }

        /// <summary>
        /// Accepts either the details view model alone, or an array whose first element is the view
        /// model and whose second is one MailAttachment or a MailAttachment array.
        /// </summary>
        private async void ExecuteAttachments(object item, MailAttachmentAction action)
        {
            if (item != null)
            {
                MessageDetailsItemViewModel message = null;
                var attachments = new List<MailAttachment>();
                if (item.GetType().IsArray)
                {
                    var values = (object[])item;
                    if (values.Length < 2)
                    {
                        return;
                    }

                    if (!(values[0] is MessageDetailsItemViewModel))
                    {
                        return;
                    }

                    message = (MessageDetailsItemViewModel)values[0];
                    // A second element of any other type leaves attachments empty, so the view
                    // model's SelectedAttachments are used instead.
                    if (values[1] is MailAttachment attachment)
                    {
                        attachments.Add(attachment);
                    }
                    else if (values[1] is MailAttachment[] attachmentArray)
                    {
                        attachments.AddRange(attachmentArray);
                    }
                }
                else
                {
                    if (!(item is MessageDetailsItemViewModel))
                    {
                        return;
                    }

                    message = (MessageDetailsItemViewModel)item;
                }

                // Explicitly passed attachments take precedence over the view model's selection;
                // with neither, no service call is made.
                if (attachments.Count > 0)
                {
                    await this.MailMessageActionService.ProcessAttachmentActionAsync(action, attachments, CancellationToken.None);
                }
                else if (message.SelectedAttachments.Count > 0)
                {
                    await this.MailMessageActionService.ProcessAttachmentActionAsync(action, message.SelectedAttachments, CancellationToken.None);
                }
            }
        }

        /// <summary>
        /// Replaces Body with a new HtmlContext that has images visible, carrying over the content,
        /// compatibility mode and charset. It then switches on images in the previews of the
        /// selected rows.
        /// </summary>
        private void ExecuteDisplayBodyImages(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel)
            {
                var message = (MessageDetailsItemViewModel)item;
                message.Body = new HtmlContext(message.Body.Content, areImagesVisible: true, browserCompatibilityMode: message.Body.BrowserCompatibilityMode, charsetEncoding: message.Body.BrowserCharsetEncoding);

                if (message.SelectedListItems != null && message.SelectedListItems.Any())
                {
                    foreach (MessageListItemViewModel listItem in message.SelectedListItems)
                    {
                        // Rows without a preview are skipped.
                        if (listItem.BodyPreview != null)
                        {
                            listItem.BodyPreview.AreImagesVisible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enabled for a details view model with at least one selected row, whatever its body
        /// contains.
        /// </summary>
        private bool CanExecuteDisplayBodyImages(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel)
            {
                var message = (MessageDetailsItemViewModel)item;
                return message.SelectedListItems != null && message.SelectedListItems.Count >= 1;
            }

            return false;
        }

        /// <summary>
        /// Accepts the same parameter shapes as ExecuteAttachments but looks only at
        /// SelectedAttachments. An array carrying an explicit attachment is therefore still
        /// disabled when nothing is selected in the view model.
        /// </summary>
        private bool CanExecuteAttachments(object item)
        {
            if (item != null)
            {
                MessageDetailsItemViewModel message = null;
                if (item.GetType().IsArray)
                {
                    var values = (object[])item;
                    if (values.Length < 2)
                    {
                        return false;
                    }

                    if (!(values[0] is MessageDetailsItemViewModel))
                    {
                        return false;
                    }

                    message = (MessageDetailsItemViewModel)values[0];
                }
                else
                {
                    if (!(item is MessageDetailsItemViewModel))
                    {
                        return false;
                    }

                    message = (MessageDetailsItemViewModel)item;
                }

                return message.SelectedAttachments != null && message.SelectedAttachments.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Asks for confirmation before checking the parameter, so the prompt appears even when the
        /// item turns out not to be a details view model.
        /// </summary>
        private async void ExecuteSecureMessageRecall(IDataItemViewModel item)
        {
            var popupResult = this.WindowService.ShowConfirmation(Resources.RecallSecureMessageDialogTitle, Resources.DoYouWantToRecallSecureMessageQuestion, ConfirmationButtons.YesNo);
            if (!popupResult)
            {
                return;
            }

            if (item is MessageDetailsItemViewModel)
            {
                var message = (MessageDetailsItemViewModel)item;
                var token = message.Original?.Token;
                // A missing or blank token ends the recall with no request sent.
                if (string.IsNullOrWhiteSpace(token))
                {
                    return;
                }

                // While set, CanExecuteSecureMessageRecall and CanExtendSecureMessageExpiryDate
                // return false, which blocks a second request during the await.
                message.IsSecureMessageActionInProgress = true;
                // The token is passed through TrimMTokenWord before being sent.
                var recallResult = await this.MailMessageActionService.RecallSecureMessageAsync(token.TrimMTokenWord(), CancellationToken.None);

                message.IsSecureMessageActionInProgress = false;
                // The flag is already cleared at this point, so a null result leaves the view as
                // it was but re-enabled.
                if (recallResult == null)
                {
                    return;
                }

                // Only replaces detail that was already present; the recipient list and visibility
                // flags below are updated either way.
                if (message.Original?.SecureMessageDetail != null)
                {
                    message.Original.SecureMessageDetail = recallResult;
                }

                var recipients = SecureMessageRecipientModel.FromSecureMessageDetails(recallResult);
                // The recipient status list is rebuilt from the returned details, and the Extend
                // and Recall options follow its CanExtend and CanRecall.
                message.SecureMessageStatusListItems = new ObservableCollection<SecureMessageRecipientModel>(recipients);
                message.IsExtendExpiryDateVisible = recallResult.CanExtend;
                message.IsRecallVisible = recallResult.CanRecall;
            }
        }

        /// <summary>
        /// Enabled only when exactly one row is selected, the secure message details allow recall,
        /// and no secure message action is running. Missing details count as not recallable.
        /// </summary>
        private bool CanExecuteSecureMessageRecall(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel)
            {
                var message = (MessageDetailsItemViewModel)item;
                var canRecall = false;
                if (message.Original?.SecureMessageDetail != null)
                {
                    canRecall = message.Original.SecureMessageDetail.CanRecall;
                }

                return message.SelectedListItems != null
                    && message.SelectedListItems.Count == 1
                    && canRecall
                    && !message.IsSecureMessageActionInProgress;
            }

            return false;
        }

        /// <summary>
        /// Opens the expiry dialog with the current secure message details passed under the
        /// SecureMessageExtendSettings key, then sends the chosen date.
        /// </summary>
        private async void ExecuteExtendSecureMessageExpiryDate(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel)
            {
                var message = (MessageDetailsItemViewModel)item;
                if (message.Original?.SecureMessageDetail == null)
                {
                    return;
                }

                var navigationParameters = new NavigationParameters
                {
                    {
                        "SecureMessageExtendSettings", message.Original.SecureMessageDetail
                    },
                };

                // The view name serves as both the dialog key and the view to show; the last
                // argument opens online help for this dialog.
                var dateTime = this.WindowService.ShowDialog<DateTime?>(
                    ViewNames.SecureMessageExtendExpiryDateView.ToString(),
                    Resources.SecureMessageExtendExpiryDateForDialogTitle,
                    ViewNames.SecureMessageExtendExpiryDateView,
                    navigationParameters,
                    () => OnlineHelp.ShowHelp(OnlineHelpAspectId.SecureMessageRecipientsExtendExpiryDate));

                // A null date means the dialog returned no value, so nothing is sent.
                if (dateTime == null)
                {
                    return;
                }

                // The token is checked after the dialog, so a blank token means the user picked a
                // date that is never sent.
                var token = message.Original.Token;
                if (string.IsNullOrWhiteSpace(token))
                {
                    return;
                }

                message.IsSecureMessageActionInProgress = true;
                var setExpiryDateResult = await this.MailMessageActionService.SetSecureMessageExpiryDateAsync(token.TrimMTokenWord(), (DateTime)dateTime, CancellationToken.None);

                message.IsSecureMessageActionInProgress = false;
                if (setExpiryDateResult == null)
                {
                    return;
                }

                // SecureMessageDetail is known to be non-null from the check above, so it is
                // replaced unconditionally, unlike in the recall handler.
                message.Original.SecureMessageDetail = setExpiryDateResult;
                var recipients = SecureMessageRecipientModel.FromSecureMessageDetails(setExpiryDateResult);
                message.SecureMessageStatusListItems = new ObservableCollection<SecureMessageRecipientModel>(recipients);
                message.IsExtendExpiryDateVisible = setExpiryDateResult.CanExtend;
                message.IsRecallVisible = setExpiryDateResult.CanRecall;
            }
        }

        /// <summary>
        /// Same rule as CanExecuteSecureMessageRecall, but driven by the details' CanExtend:
        /// exactly one selected row, extension allowed and no secure message action in progress.
        /// </summary>
        private bool CanExtendSecureMessageExpiryDate(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel)
            {
                var message = (MessageDetailsItemViewModel)item;
                var canExtend = false;
                if (message.Original?.SecureMessageDetail != null)
                {
                    canExtend = message.Original.SecureMessageDetail.CanExtend;
                }

                return message.SelectedListItems != null
                    && message.SelectedListItems.Count == 1
                    && canExtend
                    && !message.IsSecureMessageActionInProgress;
            }

            return false;
        }

        #endregion
    }
}
