/*
 * Handles message-detail commands for the Outlook UI. These commands load secure-message recipient
 * status, load per-recipient delivery metadata, block sender domains, and list Large File Send
 * sent items with their expiry commands. Each command pairs an Execute method with a CanExecute
 * method, and blocking ServiceAgent.Instance calls run through Task.Run so the awaiting method
 * resumes once the server work finishes. Results and flags are written back onto the view models,
 * then DelegateCommand.RaiseCanExecuteChanged makes the bound commands re-query CanExecute. Server
 * failures in the command handlers are logged, then shown through AlertService, stored as an error
 * state or turned into a false result rather than rethrown.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    #region CopyUsings

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Assets;
    using Events;
    using Extension.Gateway;
    using Extension.Server;
    using Extension.Server.Exceptions;
    using Logging;
    using Models;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.Regions;
    using Windows.Interfaces.Data;
    using Windows.Interfaces.Data.LargeFileSend;

    #endregion

    public partial class MessageService
    {
        #region Methods

        /// <summary>
        /// Execute GetSecureMessageDetailsCommand method.
        /// </summary>
        /// <param name="item">The selected item.</param>
        private async void ExecuteGetSecureMessageDetailsCommand(IDataItemViewModel item)
        {
            // Only a MessageDetailsItemViewModel carries secure-message data, so any other item,
            // including null, leaves the command without effect.
            if (!(item is MessageDetailsItemViewModel))
            {
                return;
            }

            var message = (MessageDetailsItemViewModel)item;

            // Nothing is fetched unless the underlying message exists and has a
            // SecureMessageDetail.
            if (message.Original?.SecureMessageDetail == null)
            {
                return;
            }

            // Loading happens only while IsSecureMessageDetailExpanded is true, so a call made
            // with the section collapsed does nothing.
            if (!message.IsSecureMessageDetailExpanded)
            {
                return;
            }

            // The token identifies the message to the server; a blank or whitespace token stops
            // the request before the progress flag is set.
            var mToken = message.Original.Token;
            if (string.IsNullOrWhiteSpace(mToken))
            {
                return;
            }

            try
            {
                // Set before the request so CanExecuteGetSecureMessageDetailsCommand reports false
                // while it runs; the finally block clears it again, including after the early
                // returns inside this try.
                message.IsSecureMessageActionInProgress = true;

                // The blocking server call runs on a thread-pool thread, and the rest of the
                // method continues after it completes, writing the results onto the view model.
                var secureMessageDetail = await Task.Run(() =>
                {
                    return ServiceAgent.Instance.GetSecureMessageDetailFromId(mToken);
                });

                // A null detail counts as nothing to show: no alert is raised, and finally still
                // resets the progress flag.
                if (secureMessageDetail == null)
                {
                    return;
                }

                var recipients = SecureMessageRecipientModel.FromSecureMessageDetails(secureMessageDetail);

                // Check if the recipients list is empty or there is no information in the recipients 
                // list. Log the issue and show an error to the user.
                if (recipients == null || !recipients.Any())
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Debug($"No recipient information was returned for the secure message with token: {secureMessageDetail.Token}");
                    }

                    // The general error alert appears only when no recipients are bound from an
                    // earlier load; if a previous list exists it stays on screen and the empty
                    // result is only logged.
                    if (message.SecureMessageStatusListItems == null || !message.SecureMessageStatusListItems.Any())
                    {
                        var ex = SecureMessageException.FromErrorCode(SecureMessageErrorCode.General);

                        AlertService.CreateErrorAlert(
                            Resources.SecureMessageGeneralTitle,
                            ex.Message);
                    }

                    return;
                }

                // Bind the recipients to the message and set options and states.
                message.SecureMessageStatusListItems = recipients;
                // The extend and recall options follow the CanExtend and CanRecall flags of this
                // response, so they are refreshed on every successful load.
                message.IsExtendExpiryDateVisible = secureMessageDetail.CanExtend;
                message.IsRecallVisible = secureMessageDetail.CanRecall;
                message.IsSecureMessageDetailVisible = true;
                message.IsExpandButtonEnabled = true;
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error($"MessageService.ExecuteGetSecureMessageDetailsCommand() : Failed to get secure message details for token '{mToken}'. Error: {exception.Message}");
                }

                // When the caught exception wraps another, the inner one is given to
                // SecureMessageException so the alert text comes from the underlying cause;
                // otherwise the caught exception itself is used.
                var ex = new SecureMessageException(exception.InnerException ?? exception);

                AlertService.CreateErrorAlert(
                    Resources.SecureMessageGeneralTitle,
                    ex.Message);
            }
            finally
            {
                // Clearing the flag and raising CanExecuteChanged makes the command's CanExecute
                // run again with the flag cleared, so the command can be used again.
                message.IsSecureMessageActionInProgress = false;
                ((DelegateCommand)message.GetSecureMessageDetailsCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Determines if GetSecureMessageDetailsCommand can execute.
        /// </summary>
        /// <param name="item">The selected item.</param>
        /// <returns>True if command can execute otherwise false.</returns>
        private bool CanExecuteGetSecureMessageDetailsCommand(IDataItemViewModel item)
        {
            if (!(item is MessageDetailsItemViewModel))
            {
                return false;
            }

            var message = (MessageDetailsItemViewModel)item;

            // Requires exactly one selected list item and no secure-message request in flight; a
            // null selection, zero items or several selected items all disable the command.
            return message.SelectedListItems != null
                   && message.SelectedListItems.Count == 1
                   && !message.IsSecureMessageActionInProgress;
        }

        /// <summary>
        /// Execute GetDelivery method.
        /// </summary>
        /// <param name="item">The <see cref="IDataItemViewModel"/>.</param>
        private async void ExecuteGetDeliveryMetadata(IDataItemViewModel item)
        {
            if (!(item is MessageDetailsItemViewModel))
            {
                return;
            }

            var message = (MessageDetailsItemViewModel)item;
            // Delivery metadata applies only to online sent items; any other category returns
            // before the expanded state is touched.
            if (message.Category != DataContainerCategoryNames.OnlineSentItem)
            {
                return;
            }

            // Each call flips IsDeliveryMetadataExpanded, and only the call that opens the section
            // goes on to fetch, so collapsing never issues requests.
            message.IsDeliveryMetadataExpanded = !message.IsDeliveryMetadataExpanded;
            if (!message.IsDeliveryMetadataExpanded)
            {
                return;
            }

            //Set each to a pending state
            foreach (var deliveryMetadata in message.DeliveryMetadata)
            {
                // Every row is reset first so results from an earlier expansion are not shown
                // while the sequential requests below run, and each details button re-queries its
                // CanExecute.
                deliveryMetadata.State = DeliveryMetadataStateNames.Unknown;
                ((DelegateCommand)deliveryMetadata.ActivateDetailsCommand).RaiseCanExecuteChanged();
            }

            // Recipients are fetched one after another, each awaited before the next starts; a
            // failure for one recipient is caught inside the loop and does not stop the others.
            foreach (var delivery in message.DeliveryMetadata)
            {
                try
                {
                    // Loading marks the row currently being requested, while rows further down
                    // stay Unknown until their turn.
                    delivery.State = DeliveryMetadataStateNames.Loading;
                    var deliveryMetadata = await Task.Run(() =>
                    {
                        return ServiceAgent.Instance.GetDeliveryMetadata(message.Original.Token, delivery.Recipient.Address);
                    });

                    // When the server returns null, the row keeps its Loading state and none of
                    // its fields are filled, while finally still raises CanExecuteChanged for its
                    // details command.
                    if (deliveryMetadata == null)
                    {
                        continue;
                    }

                    delivery.RemoteIP = deliveryMetadata.RemoteIp;
                    delivery.Acknowledgement = deliveryMetadata.Acknowledgement;
                    // Delivered needs all three values: a non-empty acknowledgement, a non-blank
                    // remote IP and a non-blank remote host. For example, an acknowledgement and
                    // an IP with an empty host gives Undelivered. The acknowledgement check uses
                    // IsNullOrEmpty, so a whitespace-only acknowledgement still passes.
                    delivery.State =
                        !string.IsNullOrEmpty(deliveryMetadata.Acknowledgement) &&
                        !string.IsNullOrWhiteSpace(deliveryMetadata.RemoteIp) &&
                        !string.IsNullOrWhiteSpace(deliveryMetadata.RemoteHost)
                            ? DeliveryMetadataStateNames.Delivered
                            : DeliveryMetadataStateNames.Undelivered;

                    // The tooltip reuses the state just computed: a delivered row shows its
                    // acknowledgement text, and any other row shows the undelivered resource text.
                    delivery.StateToolTip =
                        $"{Resources.DeliveryMetadataAcknowledgementStatus}: {(delivery.State == DeliveryMetadataStateNames.Delivered ? delivery.Acknowledgement : Resources.DeliveryMetadataUndeliveredToolTip)}.";

                    delivery.DeliveryEvent = deliveryMetadata.DeliveryEvent;
                    delivery.ExpiryDate = deliveryMetadata.Expire;
                    delivery.MessageRoute = deliveryMetadata.Route;
                    delivery.ProcessingServer = deliveryMetadata.ProcessingServer;
                    delivery.RemoteGreeting = deliveryMetadata.RemoteGreeting;
                    delivery.RemoteHost = deliveryMetadata.RemoteHost;
                    delivery.TransmissionDuration = deliveryMetadata.TransmissionDuration;
                    delivery.TransmissionEnd = deliveryMetadata.TransmissionEnd;
                    delivery.TransmissionStart = deliveryMetadata.TransmissionStart;
                    delivery.TransmissionEncrypted = deliveryMetadata.Encryption;
                    delivery.TransmissionSize = deliveryMetadata.TransmissionSize;
                }
                catch (Exception exception)
                {
                    // On failure the row shows the Error state and error tooltip; fields are only
                    // assigned on success, so values from an earlier successful load are left as
                    // they were.
                    delivery.State = DeliveryMetadataStateNames.Error;
                    delivery.StateToolTip =
                        $"{Resources.DeliveryMetadataAcknowledgementStatus}: {Resources.DeliveryMetadataErrorToolTip}.";

                    if (Log.IsErrorEnabled)
                    {
                        Log.Error($"MessageService.ExecuteGetDelivery() - Failed to get acknowledgement for token '{message.Original.Token}'. Error: {exception.Message}");
                    }
                }
                finally
                {
                    ((DelegateCommand)delivery.ActivateDetailsCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Determines if GetDeliveryMetadata can execute.
        /// </summary>
        /// <param name="item">The <see cref="IDataItemViewModel"/>.</param>
        /// <returns>True if command can execute otherwise false.</returns>
        private bool CanExecuteGetDeliveryMetadata(IDataItemViewModel item)
        {
            if (!(item is MessageDetailsItemViewModel))
            {
                return false;
            }

            var message = (MessageDetailsItemViewModel)item;

            // Unlike the secure-message command, this one has no in-progress check, so it stays
            // enabled while metadata is loading.
            return message.SelectedListItems != null
                   && message.SelectedListItems.Count == 1;
        }

        /// <summary>
        /// Execute ActivateDeliveryMetadataDetails method.
        /// </summary>
        /// <param name="item">The <see cref="DeliveryMetadataViewModel"/>.</param>
        private void ExecuteActivateDeliveryMetadataDetails(DeliveryMetadataViewModel item)
        {
            // The row's view model is handed to the dialog under the "DeliveryMetadata" navigation
            // parameter key.
            var parameters = new NavigationParameters
            {
                { "DeliveryMetadata", item }
            };

            // Opens a dialog identified by the row's token with the delivery metadata view; the
            // dialog's bool result is not used here.
            WindowService.ShowDialog<bool>(
                item.Token,
                Resources.DeliveryMetadataHeader,
                ViewNames.DeliveryMetadata,
                parameters,
                null);
        }

        /// <summary>
        /// Determines if ActivateDeliveryMetadataDetails can execute.
        /// </summary>
        /// <param name="item">The <see cref="DeliveryMetadataViewModel"/>.</param>
        /// <returns>True if instance has details otherwise false.</returns>
        private bool CanExecuteActivateDeliveryMetadataDetails(DeliveryMetadataViewModel item)
        {
            return item.HasDetails;
        }

        /// <summary>
        /// Determines if CopyDeliveryMetadataDetails can execute.
        /// </summary>
        /// <param name="model">The <see cref="DeliveryMetadataViewModel"/>.</param>
        /// <returns>True if instance has details otherwise false.</returns>
        private bool CanExecuteCopyDeliveryMetadataDetails(DeliveryMetadataViewModel model)
        {
            // Copying follows the same HasDetails rule as opening the details dialog, so both
            // actions are enabled together.
            return model.HasDetails;
        }

        /// <summary>
        /// Execute CopyDeliveryMetadataDetails method.
        /// </summary>
        /// <param name="model">The <see cref="DeliveryMetadataViewModel"/>.</param>
        private void ExecuteCopyDeliveryMetadataDetails(DeliveryMetadataViewModel model)
        {
            // A null model is ignored rather than causing an exception.
            model?.CopyToClipboard();
        }
        /// <summary>
        /// Blocks the domains.
        /// </summary>
        /// <param name="tokens">List of tokens for which to block the domain.</param>
        /// <param name="askForUserConfirmation">When true, will ask the user to confirm that he or she wants to block the domains. When false, will block the domains without asking.</param>
        /// <returns>
        /// The <see cref="NotifyingManagedSenderSubmitResult"/>.
        /// </returns>
        private async Task<NotifyingManagedSenderSubmitResult> BlockDomainsAsync(IEnumerable<string> tokens, bool askForUserConfirmation = true)
        {
            // A null or empty token list returns an empty result without contacting the server or
            // asking the user.
            if (tokens == null || !tokens.Any())
            {
                return new NotifyingManagedSenderSubmitResult(null, null);
            }

            // Sources collect the token and sender address of each message that could be fetched,
            // while failures are only counted so that one alert can report them all.
            var messageSources = new List<MessageSource>();
            var countFailedMessages = 0;

            foreach (var token in tokens)
            {
                try
                {
                    // Each message is fetched separately and awaited in turn, so N tokens mean N
                    // sequential server calls before any blocking happens.
                    var message = await Task.Run(() =>
                    {
                        return ServiceAgent.Instance.GetMailMessage(token);
                    });

                    messageSources.Add(new MessageSource(message.Token, message.From.Address));
                }
                catch (Exception exception)
                {
                    countFailedMessages++;
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error($"MessageService.BlockDomains() - Failed to fetch message for token '{token}'. Error: {exception.Message}");
                    }
                }
            }

            // The alert reports how many fetches failed; for example, with 2 of 5 failing, one
            // alert shows the count 2 and the other 3 are still passed on for blocking.
            if (countFailedMessages > 0)
            {
                AlertService.CreateErrorAlert(Resources.Emailbar_BlockDomain, string.Format(Resources.MailActionBlockFetchOneOrMoreMessagesFailed, countFailedMessages));
            }

            // Block the domains of the messages that were fetched.
            if (messageSources.Any())
            {
                try
                {
                    // Blocking runs against the active profile's mailbox address with no
                    // cancellation, and askForUserConfirmation is passed through so the action
                    // service decides about prompting.
                    return await MailMessageActionService.BlockDomainAsync(ProfileService.ActivePadea.MailboxAddress.Address, messageSources, CancellationToken.None, askForUserConfirmation);
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error($"MessageService.BlockDomains() - Error occurred: {exception.Message}");
                    }
                }
            }

            // Reached when nothing was fetched or blocking threw, so callers get the same empty
            // result as for an empty token list.
            return new NotifyingManagedSenderSubmitResult(null, null);
        }

        /// <summary>
        /// Normalises a command parameter into a list: a single MailAddress becomes one entry, an
        /// IEnumerable&lt;MailAddress&gt; is copied in full, and null or any other type yields an
        /// empty list.
        /// </summary>
        private IEnumerable<MailAddress> GetAddressList(object parameter)
        {
            var list = new List<MailAddress>();

            if (parameter is MailAddress mailAddress)
            {
                list.Add(mailAddress);
            }
            else if (parameter is IEnumerable<MailAddress> selectedAddressesFromGroups)
            {
                list.AddRange(selectedAddressesFromGroups);
            }

            return list;
        }

        /// <summary>
        /// Notifies the data container to refresh the list items.
        /// </summary>
        /// <param name="refreshItemAction">The function to use to refresh the list items.</param>
        private void RefreshListItems(Func<IDataItemViewModel> refreshItemAction = null)
        {
            // The optional function is forwarded unchanged to the data container's refresh, with
            // null as the default.
            DataContainerService.NotifyRefresh(refreshItemAction);
        }
        #endregion

        #region Large File Send

        /// <summary>
        /// Gets the LFS sent items.
        /// </summary>
        /// <param name="requestId">The provider request id.</param>
        /// <param name="filterContext">The filter context.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The response holding the filtered sent items.</returns>
        public async Task<DataItemViewModelResponse> GetLfsSentItemsAsync(Guid requestId, IFilterContext filterContext, CancellationToken cancellationToken)
        {
            // Cancellation is checked before the server call and again after it, because the token
            // given to Task.Run only prevents a task that has not started and does not stop
            // GetLfsSentItems once running.
            cancellationToken.ThrowIfCancellationRequested();
            var modelItems = await Task.Run(() =>
            {
                return ServiceAgent.Instance.GetLfsSentItems();
            }, cancellationToken);

            cancellationToken.ThrowIfCancellationRequested();

            // GetLfsSentItems takes no paging arguments, so the response carries no next-page
            // metadata.
            var response = new DataItemViewModelResponse
            {
                RequestId = requestId,
                NextPageMetadata = null
            };

            // A missing filter context or filter option falls back to LfsShowOptions.All, and a
            // null server result leaves filteredItems null.
            var filteredItems = modelItems?.Where(item => ItemMatchesShowOption(item, (LfsShowOptions)(filterContext?.FilterOption ?? LfsShowOptions.All)))
                ?.ToList();

            // When nothing matches, List is left unassigned and the response carries only the
            // request id.
            if ((filteredItems != null && filteredItems.Any()))
            {

                //convert to view model
                response.List = filteredItems.Select(lfsSentItem =>
                {
                    var model = new LfsSentItemDataItemViewModel(lfsSentItem);
                    // The filter text is split on the context's separator with empty pieces
                    // removed; for example, "report;;q3" with ";" gives the two tokens "report"
                    // and "q3". The split is repeated for every item.
                    var filtersList = filterContext?.Filter?.Split(new[] { filterContext?.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    // Highlighting follows the global setting, and tokens are assigned only when
                    // highlighting is on and a filter was given.
                    model.IsHighlightEnabled = this.SettingsService.SettingsData.IsHighlightEnabled;

                    if (model.IsHighlightEnabled && filtersList != null)
                    {
                        model.HighlightTokens =
                            new ObservableCollection<string>(filtersList);
                    }

                    // Both commands capture this model and ignore the command parameter, so each
                    // row's buttons act on their own row.
                    model.OpenSetExpiryCommand = new DelegateCommand<LfsSentItemDataItemViewModel>(m => ExecuteLfsOpenSetExpiry(model), m => CanExecuteLfsOpenSetExpiry(model));

                    model.ExpireCommand = new DelegateCommand<LfsSentItemDataItemViewModel>(m => ExecuteLfsExpire(model), m => CanExecuteLfsExpire(model));

                    model.IsPopOutVisible = false;
                    return model;
                }).ToList<IDataItemViewModel>();
            }

            return response;
        }

        /// <summary>
        /// Classifies a sent item by comparing its expiry, converted to local time, with the
        /// current local time.
        /// </summary>
        private bool ItemMatchesShowOption(LfsSentItem sentItem, LfsShowOptions showOption)
        {
            if (sentItem != null)
            {
                var expiryDate = sentItem.ExpiryDate.ToLocalTime();
                // An expiry later than now becomes status value 0 and anything at or before now
                // becomes value 1; these are compared against SentActive and SentExpired below.
                var isActive = (LfsMailItemStatus)(expiryDate > DateTime.Now ? 0 : 1);

                switch (showOption)
                {
                    case LfsShowOptions.All:
                        return true;
                    case LfsShowOptions.Active:
                        return isActive == LfsMailItemStatus.SentActive;
                    case LfsShowOptions.Expired:
                        return isActive == LfsMailItemStatus.SentExpired;
                    case LfsShowOptions.ExpiredToday:
                        // Matches only items already expired whose local expiry date is today; for
                        // example, an item that expired at 09:00, checked at 15:00, matches, while
                        // one expiring at 18:00 today is still active and excluded.
                        return expiryDate.Date == DateTime.Today && isActive == LfsMailItemStatus.SentExpired;
                    case LfsShowOptions.ExpiringThisWeek:

                        // The week begins on the current culture's FirstDayOfWeek, found by
                        // stepping back one day at a time from today; for example, a Thursday with
                        // Monday as first day steps back three days, giving a Monday-to-Sunday
                        // window.
                        var weekStart = DateTime.Now;

                        while (weekStart.DayOfWeek != Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
                        {
                            weekStart = weekStart.AddDays(-1);
                        }

                        // Only still-active items count, so an item that expired earlier this week
                        // is excluded even though its date is in the window; comparing Date parts
                        // drops the time of day.
                        return isActive == LfsMailItemStatus.SentActive
                            && expiryDate.Date >= weekStart.Date
                            && expiryDate.Date <= weekStart.Date.AddDays(6);
                }
            }
            // Null items and options not handled above, such as the upload-related ones, never
            // match.
            return false;
        }

        /// <summary>
        /// Overload for upload-status entries, matching on their LfsMessageState instead of an
        /// expiry date.
        /// </summary>
        private bool ItemMatchesShowOption(LfsMessageUploadStatus queuedCancelledItem, LfsShowOptions showOptions)
        {
            if (queuedCancelledItem != null)
            {
                switch (showOptions)
                {
                    case LfsShowOptions.All:
                        return true;
                    case LfsShowOptions.Uploads:
                        return IsUploading(queuedCancelledItem);
                    case LfsShowOptions.Queued:
                        // Queued means any state that IsUploading does not cover, so Cancelled and
                        // Failed entries also match this option.
                        return !IsUploading(queuedCancelledItem);
                    case LfsShowOptions.Cancelled:
                        return queuedCancelledItem.State == LfsMessageState.Cancelled;
                    case LfsShowOptions.Errors:
                        return queuedCancelledItem.State == LfsMessageState.Failed;
                }
            }

            // Null entries and options other than these five return false.
            return false;
        }

        private bool IsUploading(LfsMessageUploadStatus modelItem)
        {
            // Three states count as uploading: ClientUploading, ServerTransferring and
            // ServerFinishing.
            return modelItem != null
                && (modelItem.State == LfsMessageState.ServerTransferring || modelItem.State == LfsMessageState.ServerFinishing || modelItem.State == LfsMessageState.ClientUploading);
        }

        /// <summary>
        /// Execute LFS OpenSetExpiry Command.
        /// </summary>
        /// <param name="model">The <see cref="LfsSentItemDataItemViewModel"/>.</param>
        private void ExecuteLfsOpenSetExpiry(LfsSentItemDataItemViewModel model)
        {
            if (model != null)
            {
                // Opens the set-expiry sliding panel through the event aggregator. The Response
                // function looks the item up by Id in the current list when invoked, so it returns
                // whichever instance the list holds at that time; First throws if no item has that
                // Id.
                EventAggregator.GetEvent<ActivateSlidingPanelEvent<LfsSentItemDataItemViewModel, Func<IDataItemViewModel>>>()
                                .Publish(new ActivateSlidingPanelWithResponse<LfsSentItemDataItemViewModel, Func<IDataItemViewModel>>()
                                {
                                    ViewName = ViewNames.SetExpirySentItemView,
                                    IsExpanded = true,
                                    Data = model,
                                    Response = () => DataContainerService.ListItems.First(item => ((LfsSentItemDataItemViewModel)item).Id == model.Id)
                                });
            }

        }

        /// <summary>
        /// Determines if LFS OpenSetExpiry can execute.
        /// </summary>
        /// <param name="model">The <see cref="LfsSentItemDataItemViewModel"/>.</param>
        /// <returns>True if command can execute otherwise false.</returns>
        private bool CanExecuteLfsOpenSetExpiry(LfsSentItemDataItemViewModel model)
        {
            // Null models disable the command.
            return model?.CanExtendExpiry ?? false;
        }

        private async void ExecuteLfsExpire(LfsSentItemDataItemViewModel model)
        {
            // The confirmation dialog appears only for a non-null model, and nothing is expired
            // unless the user confirms.
            if (model != null
                    && WindowService.ShowConfirmation(
                        Resources.Menu_Lfs,
                        Resources.Lfs_ExpireSentItemConfirmationView_ThisWillExpire_Text,
                        null,
                        Resources.Lfs_ExpireSentItemConfirmation_ConfirmButton_Text,
                        Resources.General_Cancel))
            {
                // ExpireMailItemAsync catches server errors and returns false, so a failed expiry
                // leaves the list as it was and shows no alert.
                var result = await ExpireMailItemAsync(model);

                if (result)
                {
                    // After a successful expiry the list is refreshed, passing a lookup by Id into
                    // the data container's current list items.
                    RefreshListItems(() => DataContainerService.ListItems.First(item => ((LfsSentItemDataItemViewModel)item).Id == model.Id));
                }
            }
        }

        /// <summary>
        /// Runs the expiry on a thread-pool thread and reports success as a bool; exceptions from
        /// the server call are logged and turned into false, and a null model yields an already
        /// completed false.
        /// </summary>
        private Task<bool> ExpireMailItemAsync(LfsSentItemDataItemViewModel model)
        {
            if (model != null)
            {
                return Task.Run(() =>
                {
                    try
                    {
                        ServiceAgent.Instance.ExpireLfsSentItem(model.Id);
                        return true;
                    }
                    catch (Exception exception)
                    {
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error("ExpireMailItem() - Failure trying to Expire Mail item '{0}'", model.RepositoryId, exception);
                        }
                    }

                    return false;
                });
            }

            return Task.FromResult(false);
        }


        /// <summary>
        /// Determines if LFS Expire can execute.
        /// </summary>
        /// <param name="model">The <see cref="LfsSentItemDataItemViewModel"/>.</param>
        /// <returns><c>true</c>if <see cref="LfsSentItemDataItemViewModel"/> can execute otherwise <c>false</c>.</returns>
        private bool CanExecuteLfsExpire(LfsSentItemDataItemViewModel model)
        {
            // Only active items can be expired, and null models disable the command.
            return model?.IsActive ?? false;
        }
        #endregion
    }
}
