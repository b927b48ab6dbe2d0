/*
 * Implements the Execute and CanExecute pairs behind the message toolbar commands: forward,
 * forward as attachment, save, print, pop-out, block sender or domain, the three report actions,
 * and export. Each handler that takes an item first checks that it is a
 * MessageDetailsItemViewModel with a non-empty SelectedListItems. It then casts each selected
 * entry to MessageListItemViewModel and passes the resulting Token values to
 * MailMessageActionService, or publishes them through EventAggregator. The CanExecute methods
 * repeat the selection test, and a few of them add stricter conditions. Outcomes are reported to
 * the user through AlertService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Outlook.Assets;
using System.Windows.Forms.Integration;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
    {
		#region ForwardMessageCommand

		private async void ExecuteForward(IDataItemViewModel item)
		{
			// The guard repeats CanExecuteForward, so calling this directly with no selection does
			// nothing.
			if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
			{
				// The forward goes ahead only when this check returns true; the result depends on
				// the view model's IsSuspicious flag and the false argument passed with it.
				var replyForwardApproved = CheckAndWarnUserOnReplyForward(messageViewModel.IsSuspicious, false);

				if (replyForwardApproved)
                {
					// Each selected entry is cast directly, so an entry that is not a
					// MessageListItemViewModel throws InvalidCastException. The false argument is
					// the only difference from the forward-as-attachment call.
					await MailMessageActionService.ForwardAsync(messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token), false, CancellationToken.None);
                }
			}
		}

		/// <summary>
		/// Enables the command whenever at least one item is selected; the suspicious-message check
		/// is left until the command runs.
		/// </summary>
		private bool CanExecuteForward(IDataItemViewModel item)
		{
			if (item is MessageDetailsItemViewModel messageViewModel)
			{
				return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any();
			}

			return false;
		}

		#endregion

		#region ForwardAsAttachment

		/// <summary>
		/// Unlike ExecuteForward, this path runs no CheckAndWarnUserOnReplyForward check and passes
		/// true to ForwardAsync.
		/// </summary>
		private async void ExecuteForwardAsAttachment(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                await MailMessageActionService.ForwardAsync(messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token), true, CancellationToken.None);
            }
        }

        private bool CanExecuteForwardAsAttachment(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any();
            }

            return false;
        }

        #endregion

        #region SaveMessageCommand

        private async void ExecuteSave(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // The flag is set before the first await, so CanExecuteSave returns false and the
                // command cannot start a second time while this save is running.
                messageViewModel.IsSaveInProgress = true;

                // The count is taken once, before saving starts, and is the denominator for every
                // progress update and for the final comparison.
                int originalCount = messageViewModel.SelectedListItems.Count;
                // The progress alert starts at a value of 0 and is updated from the per-item
                // callback below.
                ProgressAlert progressAlert = AlertService.CreateProgressAlert(
                    Resources.Save,
                    string.Format(Resources.Save_SavingEmails, originalCount),
                    null,
                    0,
                    ProgressAlertType.SaveEmails
                );

                // The callback increments this counter, so after the await it holds the number of
                // items the service reported as saved.
                int savedCount = 0;
                bool result = await MailMessageActionService.SaveAsync(
                    messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token),
                    (token, res, index, ex) =>
                    {
                        // Adding 1.0 forces floating-point division and turns a zero-based index
                        // into a percentage; with 4 items, index 0 gives 25 and index 3 gives 100.
                        progressAlert.Value = ((index + 1.0) / originalCount) * 100;
                        progressAlert.Message = string.Format(Resources.Save_ProgressText, (index + 1), originalCount);
                        // Only items whose callback reports success are counted; failed items
                        // still advance the progress bar.
                        if (res) { ++savedCount; };
                    },
                    CancellationToken.None
                );

                // The progress alert is removed before the outcome alert is raised, so both are
                // never shown together.
                AlertService.ClearProgressAlert(progressAlert);

                // The save counts as complete only when the service returns true and every item
                // was counted; for example, 3 saved out of 4 takes the error branch with the
                // values 3 and 4.
                if (result && savedCount == originalCount)
                {
                    AlertService.CreateInformationAlert(Resources.Save, string.Format(Resources.Save_Completed, savedCount, originalCount), AlertPersistencyMode.Timed, null, true);
                }
                else
                {
                    AlertService.CreateErrorAlert(Resources.Save, string.Format(Resources.Save_CompletedWithFailures, savedCount, originalCount), null);
                }

                // Clearing the flag lets CanExecuteSave enable the command again.
                messageViewModel.IsSaveInProgress = false;
            }
        }

        private bool CanExecuteSave(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                // Count >= 1 is the same test as Any(); the extra IsSaveInProgress check blocks
                // overlapping saves.
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count >= 1 && !messageViewModel.IsSaveInProgress;
            }

            return false;
        }

        #endregion

        #region PrintMessageCommand

        private void ExecutePrint(IDataItemViewModel dataContext, Window parentWindow)
        {
            // Printing is handed entirely to PrintService, which receives the owning window along
            // with the data context.
            PrintService.ExecutePrintPreview(dataContext, parentWindow);
        }

        private bool CanExecutePrint(IDataItemViewModel dataContext, Window parentWindow)
        {
            return PrintService.CanExecutePrintPreview(dataContext, parentWindow);
        }

        #endregion

        #region PopOutMessageCommand

        private void ExecutePopOut(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // The view model's Category is passed together with the whole view model, not the
                // individual tokens.
                PopOut(messageViewModel.Category, messageViewModel);
            }
        }

        private bool CanExecutePopOut(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count >= 1;
            }

            return false;
        }

        #endregion

        #region BlockSenderCommand

        private async void ExecuteBlockSender(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // The active profile's mailbox address is sent with the selected tokens.
                NotifyingManagedSenderSubmitResult result = await MailMessageActionService.BlockSenderAsync(
                    ProfileService.ActivePadea.MailboxAddress.Address,
                    messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token),
                    CancellationToken.None,
                    true
                );

                // Only a successful result raises an alert; a failed result shows nothing here.
                if (result.Success)
                {
                    AlertService.CreateSuccessAlert(
                        Resources.Emailbar_BlockSender,
                        result.AlertMessage,
                        AlertPersistencyMode.Timed,
                        null
                    );
                }
            }
        }

        private bool CanExecuteBlockSender(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count >= 1;
            }

            return false;
        }

        #endregion

        #region BlockDomainCommand

        private async void ExecuteBlockDomain(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // This goes through the class's BlockDomainsAsync instead of calling
                // MailMessageActionService directly, and no mailbox address is passed.
                NotifyingManagedSenderSubmitResult result = await BlockDomainsAsync(
                    messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token),
                    true
                );

                if (result.Success)
                {
                    AlertService.CreateSuccessAlert(
                        Resources.Emailbar_BlockDomain,
                        result.AlertMessage,
                        AlertPersistencyMode.Timed,
                        null
                    );
                }
            }
        }

        private bool CanExecuteBlockDomain(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count >= 1;
            }

            return false;
        }

        #endregion

        #region ReportSpamCommand

        private async void ExecuteReportSpam(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // The three report handlers make the same ReportSpamAsync call and differ only in
                // the ReportSpamType value and the alert title.
                NotifyingSpamSubmitResult result = await MailMessageActionService.ReportSpamAsync(
                    ProfileService.ActivePadea.MailboxAddress.Address,
                    messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token),
                    ReportSpamType.Spam,
                    CancellationToken.None
                );

                if (result.Success)
                {
                    AlertService.CreateSuccessAlert(
                        Resources.ReportSpam,
                        result.AlertMessage,
                        AlertPersistencyMode.Timed,
                        null
                    );
                }
            }
        }

        private bool CanExecuteReportSpam(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                // Reporting needs exactly one selected item, so the command stays disabled for
                // multi-selection even though ExecuteReportSpam would accept several tokens.
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count == 1;
            }

            return false;
        }

        #endregion

        #region ReportPhishingCommand

        private async void ExecuteReportPhishing(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // Phishing reports use ReportSpamType.Sophos; everything else matches
                // ExecuteReportSpam.
                NotifyingSpamSubmitResult result = await MailMessageActionService.ReportSpamAsync(
                    ProfileService.ActivePadea.MailboxAddress.Address,
                    messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token),
                    ReportSpamType.Sophos,
                    CancellationToken.None
                );

                if (result.Success)
                {
                    AlertService.CreateSuccessAlert(
                        Resources.ReportPhishing,
                        result.AlertMessage,
                        AlertPersistencyMode.Timed,
                        null
                    );
                }
            }
        }

        private async void ExecuteReportMessage(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // ReportSpamType.Safe is passed here, with the ReportMessage resource as the alert
                // title.
                NotifyingSpamSubmitResult result = await MailMessageActionService.ReportSpamAsync(
                    ProfileService.ActivePadea.MailboxAddress.Address,
                    messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token),
                    ReportSpamType.Safe,
                    CancellationToken.None
                );

                if (result.Success)
                {
                    AlertService.CreateSuccessAlert(
                        Resources.ReportMessage,
                        result.AlertMessage,
                        AlertPersistencyMode.Timed,
                        null
                    );
                }
            }
        }
        private bool CanExecuteReportPhishing(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                // Uses the same single-selection rule as CanExecuteReportSpam.
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count == 1;
            }

            return false;
        }

        private bool CanExecuteReportMessage(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                // Also requires exactly one selected item, like the other report commands.
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count == 1;
            }

            return false;
        }

        #endregion

        #region ExportMessageCommand

        private void ExecuteExport(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel && messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Any())
            {
                // Opens the sliding panel on ExportView. Data is a deferred LINQ query, so
                // SelectedListItems is read whenever a subscriber enumerates it, not when the
                // event is published.
                EventAggregator.GetEvent<ActivateSlidingPanelEvent<IEnumerable<string>>>().Publish(new ActivateSlidingPanel<IEnumerable<string>>
                {
                    IsExpanded = true,
                    ViewName = ViewNames.ExportView,
                    Data = messageViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token)
                });
            }
        }

        private bool CanExecuteExport(IDataItemViewModel item)
        {
            if (item is MessageDetailsItemViewModel messageViewModel)
            {
                // Any non-empty selection enables export; unlike the report commands, it has no
                // upper limit.
                return messageViewModel.SelectedListItems != null && messageViewModel.SelectedListItems.Count >= 1;
            }

            return false;
        }

        #endregion
    }
}
