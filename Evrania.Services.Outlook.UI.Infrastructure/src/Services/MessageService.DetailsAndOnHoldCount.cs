/*
 * Builds the detail view model for the selected message-list items, and reports and announces
 * on-hold item counts. GetDetailsInternalAsync takes its category, flags and command set from the
 * first selected item. When exactly one item is selected and fetchData is true, it also loads the
 * full mail message, its body and its headers through ServiceAgent.Instance on a background task,
 * checking the cancellation token around each call. GetOnHoldItemsCountAsync reads TotalCount from
 * the personal or moderated on-hold query for the active mailbox. NotifyUpdateOnHoldItemsCount
 * passes a count on to OnHoldItemsCountChanged subscribers.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Archive;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.HeaderProvider;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
        /// <summary>
        /// Returns null for a null or empty list, and otherwise a fully wired details model. Every
        /// element of list must be a MessageListItemViewModel, because Cast throws
        /// InvalidCastException at enumeration otherwise. Message content is loaded only when
        /// fetchData is true and the list has exactly one item.
        /// </summary>
        private async Task<IDataItemViewModel> GetDetailsInternalAsync(IList<IDataItemViewModel> list, bool isPopOut, bool fetchData, CancellationToken cancellationToken)
        {
            try
            {
                // Checked before any work so that an already-cancelled request does no casting or
                // service calls.
                cancellationToken.ThrowIfCancellationRequested();

                var items = list?.Cast<MessageListItemViewModel>().ToList();
                // The null-conditional comparison treats a null list and an empty list the same
                // way.
                if (items?.Any() != true)
                {
                    return null;
                }

                // For a multiple selection, every value copied below comes from this first item
                // only.
                var message = items.First();
                // The result is a flag set, and each Is...Visible below is true only when all bits
                // of the corresponding flag are present.
                var commands = GetCommands(message.Category);
                MessageDetailsItemViewModel details = null;
                MailMessage original = null;

                // For a multiple selection or a request that skips fetching, no service call is
                // made. The model gets commands and flags only, and the identical check below
                // returns it early.
                if (list.Count > 1 || !fetchData)
                {
                    details = new MessageDetailsItemViewModel();
                }
                else
                {
                    // Task.Run moves the synchronous service-agent call off the calling thread.
                    // The token cannot interrupt that call, so it is checked again as soon as the
                    // call completes.
                    original = await Task.Run(() => ServiceAgent.Instance.GetMailMessage(message.Token));
                    cancellationToken.ThrowIfCancellationRequested();

                    details = new MessageDetailsItemViewModel(original);
                }

                details.Category = message.Category;
                details.SelectedListItems = list;
                details.IsCommandViewEnabled = true;
                details.IsHeaderExpanded = false;
                details.IsSecureMessageDetailExpanded = false;
                details.IsDeliveryMetadataExpanded = false;
                details.OnHoldMailRouteString = message.OnHoldMailRouteString;
                details.OnHoldReason = message.OnHoldReason;
                details.OnHoldReasonCode = message.OnHoldReasonCode;
                details.IsHighlightEnabled = message.IsHighlightEnabled;
                details.HighlightTokens = message.HighlightTokens;
                details.IsSuspicious = message.IsSuspicious;
                details.IsRecalled = message.IsRecalled;
                details.ContentState = DataContainerStateNames.Loaded;
                // Placeholder body with empty content. Only the single-item fetch path replaces
                // its content further down. Highlighting falls back to false when SettingsService
                // or its SettingsData is null.
                details.Body = new HtmlContext(string.Empty, false, "edge", "UTF-8")
                {
                    HighlightTokens = message.HighlightTokens?.ToList(),
                    HighlightTokensEnabled = SettingsService?.SettingsData?.IsHighlightEnabled ?? false
                };

                // The suspicious banner takes precedence. For example, IsExternal true with
                // IsSuspicious true shows only the suspicious banner. With the setting off,
                // neither banner is shown. These values are computed again from the fetched
                // message further down.
                if (TtpSettings.Current.EnableWarnOnReplySuspiciousMessage)
                {
                    details.IsSuspiciousBannerVisible = message.IsSuspicious;
                    details.IsExternalBannerVisible = message.IsExternal && !message.IsSuspicious;
                }
                else
                {
                    details.IsSuspiciousBannerVisible = false;
                    details.IsExternalBannerVisible = false;
                }

                // Each command closes over this details instance, so its Execute and CanExecute
                // act on the model being built here rather than on the list item.
                details.ReplyCommand = new DelegateCommand(() => ExecuteReply(details), () => CanExecuteReply(details));
                details.IsReplyVisible = (commands & MessageDetailsItemCommandNames.Reply) == MessageDetailsItemCommandNames.Reply;
                details.ReplyAllCommand = new DelegateCommand(() => ExecuteReplyAll(details), () => CanExecuteReplyAll(details));
                details.IsReplyAllVisible = (commands & MessageDetailsItemCommandNames.ReplyAll) == MessageDetailsItemCommandNames.ReplyAll;
                details.ForwardCommand = new DelegateCommand(() => ExecuteForward(details), () => CanExecuteForward(details));
                details.IsForwardVisible = (commands & MessageDetailsItemCommandNames.Forward) == MessageDetailsItemCommandNames.Forward;
                details.ForwardAsAttachmentCommand = new DelegateCommand(() => ExecuteForwardAsAttachment(details), () => CanExecuteForwardAsAttachment(details));
                details.IsForwardAsAttachmentVisible = (commands & MessageDetailsItemCommandNames.ForwardAsAttachment) == MessageDetailsItemCommandNames.ForwardAsAttachment;
                // The three release commands share one CanExecute and differ only in the BlockPart
                // they pass: null, Email or Domain. The reject commands below follow the same
                // pattern.
                details.ReleaseCommand = new DelegateCommand(() => ExecuteRelease(details, null), () => CanExecuteRelease(details));
                details.ReleaseEmailAndPermitAddressCommand = new DelegateCommand(() => ExecuteRelease(details, BlockPart.Email), () => CanExecuteRelease(details));
                details.ReleaseEmailAndPermitDomainCommand = new DelegateCommand(() => ExecuteRelease(details, BlockPart.Domain), () => CanExecuteRelease(details));
                details.IsReleaseVisible = (commands & MessageDetailsItemCommandNames.Release) == MessageDetailsItemCommandNames.Release;
                details.RejectCommand = new DelegateCommand(() => ExecuteReject(details, null), () => CanExecuteReject(details));
                details.RejectEmailAndBlockAddressCommand = new DelegateCommand(() => ExecuteReject(details, BlockPart.Email), () => CanExecuteReject(details));
                details.RejectEmailAndBlockDomainCommand = new DelegateCommand(() => ExecuteReject(details, BlockPart.Domain), () => CanExecuteReject(details));
                details.IsRejectVisible = (commands & MessageDetailsItemCommandNames.Reject) == MessageDetailsItemCommandNames.Reject;
                // Permit visibility is set from the flags, but no permit command is created in
                // this method.
                details.IsPermitSenderVisible = (commands & MessageDetailsItemCommandNames.PermitSender) == MessageDetailsItemCommandNames.PermitSender;
                details.IsPermitDomainVisible = (commands & MessageDetailsItemCommandNames.PermitDomain) == MessageDetailsItemCommandNames.PermitDomain;
                details.BlockSenderCommand = new DelegateCommand(() => ExecuteBlockSender(details), () => CanExecuteBlockSender(details));
                details.IsBlockSenderVisible = (commands & MessageDetailsItemCommandNames.BlockSender) == MessageDetailsItemCommandNames.BlockSender;
                details.BlockDomainCommand = new DelegateCommand(() => ExecuteBlockDomain(details), () => CanExecuteBlockDomain(details));
                details.IsBlockDomainVisible = (commands & MessageDetailsItemCommandNames.BlockDomain) == MessageDetailsItemCommandNames.BlockDomain;
                details.ReportSpamCommand = new DelegateCommand(() => ExecuteReportSpam(details), () => CanExecuteReportSpam(details));
                details.IsReportSpamVisible = (commands & MessageDetailsItemCommandNames.ReportSpam) == MessageDetailsItemCommandNames.ReportSpam;
                details.ReportPhishingCommand = new DelegateCommand(() => ExecuteReportPhishing(details), () => CanExecuteReportPhishing(details));
                details.IsReportPhishingVisible = (commands & MessageDetailsItemCommandNames.ReportPhishing) == MessageDetailsItemCommandNames.ReportPhishing;
                details.ReportMessageCommand = new DelegateCommand(() => ExecuteReportMessage(details), () => CanExecuteReportMessage(details));
                details.IsReportMessageVisible = (commands & MessageDetailsItemCommandNames.ReportMessage) == MessageDetailsItemCommandNames.ReportMessage;
                details.DownloadCommand = new DelegateCommand(() => ExecuteDownload(details), () => CanExecuteDownload(details));
                details.IsDownloadVisible = (commands & MessageDetailsItemCommandNames.Download) == MessageDetailsItemCommandNames.Download;
                // The export command is always created, and only its visibility depends on pop-out
                // mode and category.
                details.ExportCommand = new DelegateCommand(() => ExecuteExport(details), () => CanExecuteExport(details));

                // In a pop-out window, archive, search and smart-tag items never show export,
                // whatever the command flags allow.
                if (isPopOut && (message.Category == DataContainerCategoryNames.ArchiveFolder || message.Category == DataContainerCategoryNames.Search || message.Category == DataContainerCategoryNames.SmartTag))
                {
                    details.IsExportVisible = false;
                }
                else
                {
                    details.IsExportVisible = (commands & MessageDetailsItemCommandNames.Export) == MessageDetailsItemCommandNames.Export;
                }

                // Print takes the hosting Window as its command parameter.
                details.PrintCommand = new DelegateCommand<Window>((Window p) => ExecutePrint(details, p), (Window p) => CanExecutePrint(details, p));
                details.IsPrintVisible = (commands & MessageDetailsItemCommandNames.Print) == MessageDetailsItemCommandNames.Print;
                details.SaveCommand = new DelegateCommand(() => ExecuteSave(details), () => CanExecuteSave(details));
                details.IsSaveVisible = (commands & MessageDetailsItemCommandNames.Save) == MessageDetailsItemCommandNames.Save;
                details.PopOutCommand = new DelegateCommand(() => ExecutePopOut(details), () => CanExecutePopOut(details));

                // A pop-out window hides its own pop-out button and marks the model as popped out.
                if (!isPopOut)
                {
                    details.IsPopOutVisible = (commands & MessageDetailsItemCommandNames.PopOut) == MessageDetailsItemCommandNames.PopOut;
                }
                else
                {
                    details.IsPopOutVisible = false;
                    details.IsPopOut = true;
                }

                // These four commands work only on their command parameter and do not capture
                // details.
                details.CopyCommand = new DelegateCommand<object>((object p) => ExecuteCopy(p), (object p) => CanExecuteCopy(p));
                details.ComposeCommand = new DelegateCommand<object>((object p) => ExecuteCompose(p), (object p) => CanExecuteCompose(p));
                details.OpenAttachmentsCommand = new DelegateCommand<object>((object p) => ExecuteOpenAttachments(p), (object p) => CanExecuteOpenAttachments(p));
                details.SaveAttachmentsCommand = new DelegateCommand<object>((object p) => ExecuteSaveAttachments(p), (object p) => CanExecuteSaveAttachments(p));
                details.DisplayBodyImagesCommand = new DelegateCommand(() => ExecuteDisplayBodyImages(details), () => CanExecuteDisplayBodyImages(details));
                details.RecallCommand = new DelegateCommand(() => ExecuteSecureMessageRecall(details), () => CanExecuteSecureMessageRecall(details));
                details.ExtendExpiryDateCommand = new DelegateCommand(() => ExecuteExtendSecureMessageExpiryDate(details), () => CanExtendSecureMessageExpiryDate(details));
                details.GetSecureMessageDetailsCommand = new DelegateCommand(() => ExecuteGetSecureMessageDetailsCommand(details), () => CanExecuteGetSecureMessageDetailsCommand(details));
                details.GetDeliveryMetadataCommand = new DelegateCommand(() => ExecuteGetDeliveryMetadata(details), () => CanExecuteGetDeliveryMetadata(details));

                // Reject and release menus exist only for personal on-hold items and mirror the
                // button visibility. Every other category, including moderated on-hold, gets
                // neither menu.
                if (message.Category == DataContainerCategoryNames.OnHoldPersonal)
                {
                    details.IsRejectMenuVisible = details.IsRejectVisible;
                    details.IsReleaseMenuVisible = details.IsReleaseVisible;
                }
                else
                {
                    details.IsRejectMenuVisible = false;
                    details.IsReleaseMenuVisible = false;
                }

                // Leaves the model with ContentState Loaded but with an empty body, no headers and
                // no delivery metadata.
                if (list.Count > 1 || !fetchData)
                {
                    return details;
                }

                //set up delivery metadata for each recipient
                if (details.Original != null)
                {
                    // One entry is created per recipient across To, Cc and Bcc. Union drops
                    // duplicates according to the recipient type's equality. Each entry starts in
                    // the Unknown state.
                    details.DeliveryMetadata = new ObservableCollection<DeliveryMetadataViewModel>();

                    var recipients = details.Original.To.Union(details.Original.Cc).Union(details.Original.Bcc);
                    foreach (var recipient in recipients)
                    {
                        var delivery = new DeliveryMetadataViewModel(details.Original.Token);
                        delivery.Recipient = recipient;
                        delivery.State = DeliveryMetadataStateNames.Unknown;
                        delivery.ActivateDetailsCommand = new DelegateCommand(() => ExecuteActivateDeliveryMetadataDetails(delivery), () => CanExecuteActivateDeliveryMetadataDetails(delivery));
                        delivery.CopyDetailsCommand = new DelegateCommand(() => ExecuteCopyDeliveryMetadataDetails(delivery), () => CanExecuteCopyDeliveryMetadataDetails(delivery));

                        details.DeliveryMetadata.Add(delivery);
                    }
                }

                // The secure-message panel is enabled only when the list item is flagged as secure
                // and the fetched message carries SecureMessageDetail. Otherwise these visibility
                // flags are left as the model's defaults.
                if (message.IsSecureMessage)
                {
                    if (original?.SecureMessageDetail != null)
                    {
                        details.SecureMessageStatusListItems = SecureMessageRecipientModel.FromSecureMessageDetails(original.SecureMessageDetail);
                        details.IsExtendExpiryDateVisible = original.SecureMessageDetail.CanExtend;
                        details.IsRecallVisible = original.SecureMessageDetail.CanRecall;
                        details.IsSecureMessageDetailVisible = true;
                        details.IsExpandButtonEnabled = true;
                    }
                }

                //get the message threat status

                if (original != null)
                {
                    // The fetched message's flags replace the ones copied from the list item, and
                    // the banners are computed again with the same precedence rule.
                    details.IsSuspicious = original.IsSuspicious;
                    details.IsRecalled = original.IsRecalled;

                    if (TtpSettings.Current.EnableWarnOnReplySuspiciousMessage)
                    {
                        details.IsSuspiciousBannerVisible = original.IsSuspicious;
                        details.IsExternalBannerVisible = original.IsExternal && !original.IsSuspicious;
                    }
                    else
                    {
                        details.IsSuspiciousBannerVisible = false;
                        details.IsExternalBannerVisible = false;
                    }
                }

                //get the message body and get the appropriate body type

                string body = null;
                // GetMailMessage returned nothing, so the model is returned without body or
                // headers.
                if (original == null)
                {
                    body = string.Empty;
                    return details;
                }

                string messageBody = null;
                // HTML is the default. An encrypted message that has not been decrypted keeps this
                // type with a null body.
                BodyType messageBodyType = BodyType.Html;

                //if this is an encrypted message, we don't get the body from the service agent
                if (details.Original.IsEncrypted && details.Original.EncryptedMailMessageInfo != null)
                {
                    // For encrypted messages the body comes from the decrypted info, not from the
                    // service agent. HTML is preferred whenever it has non-whitespace content, and
                    // plain text is used otherwise.
                    if (details.Original.EncryptedMailMessageInfo.IsDecrypted)
                    {
                        if (!string.IsNullOrWhiteSpace(details.Original.EncryptedMailMessageInfo.HtmlBody))
                        {
                            messageBody = details.Original.EncryptedMailMessageInfo.HtmlBody;
                            messageBodyType = BodyType.Html;
                        }
                        else
                        {
                            messageBody = details.Original.EncryptedMailMessageInfo.PlainBody;
                            messageBodyType = BodyType.Text;
                        }
                    }
                    else
                    {
                        // Undecrypted content is only logged, and only when debug logging is on.
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("MessageService.GetDetailsInternal: Encrypted mail message IsDecrypted=false. Returning empty message body.");
                        }
                    }
                }
                else
                {
                    // HTML is requested whenever the message offers it, and plain text otherwise,
                    // so only one body format is fetched.
                    messageBodyType = details.Original.BodyTypes.Contains(BodyType.Html) ? BodyType.Html : BodyType.Text;
                    cancellationToken.ThrowIfCancellationRequested();

                    // Runs in the background like the message fetch, with the token checked on
                    // both sides of the call.
                    messageBody = await Task.Run(() => ServiceAgent.Instance.GetMailMessageBody(details.Original.Token, messageBodyType));
                    cancellationToken.ThrowIfCancellationRequested();
                }

                if (string.IsNullOrWhiteSpace(messageBody))
                {
                    body = string.Empty;
                }

                // An HTML body goes through the inline-attachment builder. Every file path the
                // builder generates is added to InfrastructureTemporaryFiles so that the service
                // keeps track of it.
                if (messageBodyType == BodyType.Html)
                {
                    var builder = new HtmlInlineAttachmentsBuilder(details.Original, messageBody, ServiceAgent.Instance);

                    var message2 = await builder.RebuildBodyAsync(cancellationToken);
                    foreach (var filePath in builder.GetGeneratedFilePaths())
                    {
                        InfrastructureTemporaryFiles.Add(filePath);
                    }

                    messageBody = message2;
                }
                else
                {
                    // Plain text is HTML-encoded because it is shown through the same HtmlContext
                    // as HTML bodies.
                    messageBody = messageBody.HtmlEncode();
                }

                body = messageBody;

                //unquarantined messages don't have option to display images so just display by default
                if (message.Category == DataContainerCategoryNames.OnHoldPersonal || message.Category == DataContainerCategoryNames.OnHoldModerated)
                {
                    if (!string.IsNullOrWhiteSpace(body))
                    {
                        if (message.BodyPreview != null && message.BodyPreview.AreImagesVisible)
                        {
                            details.Body.AreImagesVisible = message.BodyPreview.AreImagesVisible;
                        }
                        else
                        {
                            details.Body.AreImagesVisible = !HtmlUtils.HtmlContainsImages(body);
                        }
                    }
                    else
                    {
                        details.Body.AreImagesVisible = true;
                    }
                }
                else
                {
                    details.Body.AreImagesVisible = true;
                }

                // A whitespace-only body is stored as empty. Edge compatibility mode is set only
                // when the body is detected as HTML content.
                details.Body.Content = string.IsNullOrWhiteSpace(body) ? string.Empty : body;
                details.Body.BrowserCompatibilityMode = HtmlUtils.IsTextHtmlContent(body) ? "edge" : string.Empty;

                // Headers are generated from the fetched message, so only the single-item fetch
                // path gets them.
                var headersGenerator = new CssMailHeaderGenerator(details.Original);
                details.Headers = headersGenerator.Generate();

                return details;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns 0 for a type other than Personal or Moderated, and also when the query returns
        /// null. The active profile's mailbox address is dereferenced without null checks inside
        /// the background task, so a missing profile surfaces as an exception from the await.
        /// </summary>
        public async Task<long> GetOnHoldItemsCountAsync(OnHoldType type, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                long count = 0;

                if (type == OnHoldType.Personal)
                {
                    // The arguments 1 and null are passed as they stand, and only TotalCount is
                    // read from the result.
                    var result = await Task.Run(() => ServiceAgent.Instance.GetPersonalOnHoldItems(1, null, ProfileService.ActivePadea.MailboxAddress.Address));
                    if (result != null)
                    {
                        count = result.TotalCount;
                    }
                }
                else if (type == OnHoldType.Moderated)
                {
                    var result = await Task.Run(() => ServiceAgent.Instance.GetModeratedOnHoldItems(1, null, ProfileService.ActivePadea.MailboxAddress.Address));
                    if (result != null)
                    {
                        count = result.TotalCount;
                    }
                }

                return count;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Raises the event synchronously on the caller's thread, and does nothing when there are
        /// no subscribers. The count is passed on as given, without being queried again.
        /// </summary>
        public void NotifyUpdateOnHoldItemsCount(OnHoldType type, long count)
        {
            OnHoldItemsCountChanged?.Invoke(this, new OnHoldItemsCountChangedEventArgs(type, count));
        }

        /// <summary>
        /// Does nothing when the service agent is null or not initialised, or when the profile
        /// service or its mail application is null.
        /// </summary>
        public void CreateNewMailMessage()
        {
            if (ServiceAgent?.IsInstanceInitialised == true)
            {
                ProfileService?.MailApplication?.NewMail();
            }
        }
    }
}
