/*
 * Maps a message category and the extension's enabled capabilities to the command flags offered
 * for a message, and carries out several of those commands for the details and managed-sender
 * views. Pop-out requests narrow a selection to message list items, ask for confirmation above a
 * size threshold, then open one window per message. Sender actions build a ManagedSource from the
 * selected row, call the mail action service with the active mailbox address, and then either
 * refresh the list or show an error. Download, Reply and Reply All each pair a CanExecute check on
 * the details view's selection with an Execute method that sends the selected message tokens to
 * the mail action service. Dispose deletes the temporary inline attachment files gathered in
 * InfrastructureTemporaryFiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
	public partial class MessageService : BindableBase, IMessageService, IDisposable, IRequireInitialisation
	{
		/// <summary>
		/// Issue a Pop out request for message details item
		/// </summary>
		/// <param name="category">the category</param>
		/// <param name="item">the item</param>
		public void PopOut(DataContainerCategoryNames category, IDataItemViewModel item)
		{
			// The details view holds the user's current selection in SelectedListItems, and ToList
			// copies it into a new list before the pop-out runs.
			MessageDetailsItemViewModel viewModel = (MessageDetailsItemViewModel)item;

			PopOutInternal(category, viewModel.SelectedListItems.ToList());
		}

		/// <summary>
		/// Issue a Pop out request for messages
		/// </summary>
		/// <param name="category">the category</param>
		/// <param name="list">the list</param>
		public void PopOut(DataContainerCategoryNames category, List<IDataItemViewModel> list)
		{
			this.PopOutInternal(category, list);
		}

		/// <summary>
		/// Pop out list items as new windows
		/// </summary>
		/// <param name="category">the category</param>
		/// <param name="list">the list</param>
		private void PopOutInternal(DataContainerCategoryNames category, IEnumerable<IDataItemViewModel> list)
		{
			// Only MessageListItemViewModel entries can be popped out, so a selection of three
			// messages and one other row opens three windows. ToList always returns a list, so the
			// null test below never stops the method, but an empty result does.
			List<IDataItemViewModel> filteredList = list.Where(item => item is MessageListItemViewModel).ToList();

			if (filteredList != null && filteredList.Count() <= 0)
			{
				return;
			}

			// Large selections need the user's consent first. Cancelling returns before any window
			// opens, while OK opens every message in the filtered list.
			if (filteredList.Count > MessageService.PopOutWindowWarningThreshold)
			{
				bool result = this.WindowService.ShowConfirmation(
					Resources.EvraniaForOutlook,
					Resources.OpeningAllSelectedMessagesCouldTakeAFewMinutesSelectOKToContinue,
					ConfirmationButtons.OKCancel);

				if (!result)
				{
					return;
				}
			}

			foreach (MessageListItemViewModel item in filteredList)
			{
				// Each window gets its own MessageDetailsContext wrapping that one message, passed
				// as a navigation parameter under the "MessageDetailsContext" key.
				NavigationParameters navigationParameters = new NavigationParameters()
				{
					{ "MessageDetailsContext", new MessageDetailsContext { Item = item } }
				};

				// The window is requested with the message token, its subject as title and the
				// pop-out view name. The callback shows the online help topic for pop-out message
				// details.
				this.WindowService.ShowWindow(item.Token, item.Subject, ViewNames.MessageDetailsPopOut, navigationParameters, () =>
				{
					OnlineHelp.ShowHelp(OnlineHelpAspectId.PopoutMessageDetails);
				});
			}
		}

		/// <summary>
		/// Retrieve available commands for the specified category
		/// </summary>
		/// <param name="category">the category</param>
		/// <returns>the commands</returns>
		private MessageDetailsItemCommandNames GetCommands(DataContainerCategoryNames category)
		{
			// Capabilities are read once per call, and every feature check below uses this one
			// result.
			ExtensionCapabilities capabilities = this.ServiceAgent.Instance.GetCapabilities(null);

			// Download is the starting flag. Cases that add with |= keep it, while Bounced,
			// Rejected and the four managed-sender cases assign with = and so drop it. Categories
			// with no case return Download alone.
			MessageDetailsItemCommandNames commands = MessageDetailsItemCommandNames.Download;

			switch(category)
			{
				case DataContainerCategoryNames.OnlineInbox:
				case DataContainerCategoryNames.OnlineSentItem:
				case DataContainerCategoryNames.ArchiveFolder:
				case DataContainerCategoryNames.Search:
				case DataContainerCategoryNames.SmartTag:
				{
					{
						// Example: OnlineInbox with Gateway.Block enabled and the one-button
						// experience off yields Download, Reply, ReplyAll, Forward,
						// ForwardAsAttachment, Print, Save, PopOut, BlockSender, BlockDomain,
						// ReportSpam and ReportPhishing.
						commands |= MessageDetailsItemCommandNames.Reply
									| MessageDetailsItemCommandNames.ReplyAll
									| MessageDetailsItemCommandNames.Forward
									| MessageDetailsItemCommandNames.ForwardAsAttachment
									| MessageDetailsItemCommandNames.Print
									| MessageDetailsItemCommandNames.Save
									| MessageDetailsItemCommandNames.PopOut;

						if (capabilities.IsEnabled("Gateway.Block"))
						{
							commands |= MessageDetailsItemCommandNames.BlockSender
									| MessageDetailsItemCommandNames.BlockDomain;

							// The one-button experience replaces the separate spam and phishing
							// reports with a single ReportMessage command. This branch checks it
							// through IsEnabledFullPath, while the on-hold case below uses
							// IsEnabled.
							if (capabilities.IsEnabledFullPath("Gateway.SpamPhishing.OneButtonExperience"))
							{
								commands |= MessageDetailsItemCommandNames.ReportMessage;
							}
							else
							{
								commands |= MessageDetailsItemCommandNames.ReportSpam
											| MessageDetailsItemCommandNames.ReportPhishing;
							}
						}

						// Export is offered only in archive, search and smart tag views, never for
						// online inbox or sent items, and only when the archive export capability
						// is on.
						if (category == DataContainerCategoryNames.ArchiveFolder
							|| category == DataContainerCategoryNames.Search
							|| category == DataContainerCategoryNames.SmartTag)
						{
							if (capabilities.IsEnabled("Archive.Search.Export"))
							{
								commands |= MessageDetailsItemCommandNames.Export;
							}
						}

						// C# requires each switch section to end in a jump, and this break inside
						// the nested blocks ends the online section.
						break;
					}
				}

				// Personal held messages always get permit and pop-out commands. Release, reject
				// and the block/report commands each depend on a separate capability.
				case DataContainerCategoryNames.OnHoldPersonal:
				{
					commands |= MessageDetailsItemCommandNames.PermitSender
								| MessageDetailsItemCommandNames.PopOut
								| MessageDetailsItemCommandNames.PermitDomain;

					if (capabilities.IsEnabled("Gateway.OnHoldItems.Release"))
					{
						commands |= MessageDetailsItemCommandNames.Release;
					}

					if (capabilities.IsEnabled("Gateway.OnHoldItems.Block"))
					{
						commands |= MessageDetailsItemCommandNames.Reject;
					}

					if (capabilities.IsEnabled("Gateway.Block"))
					{
						commands |= MessageDetailsItemCommandNames.BlockSender
									| MessageDetailsItemCommandNames.BlockDomain;

						if (capabilities.IsEnabled("Gateway.SpamPhishing.OneButtonExperience"))
						{
							commands |= MessageDetailsItemCommandNames.ReportMessage;
						}
						else
						{
							commands |= MessageDetailsItemCommandNames.ReportSpam
										| MessageDetailsItemCommandNames.ReportPhishing;
						}
					}

					break;
				}

				// Moderated held messages get a fixed set with no capability checks and no reply
				// commands.
				case DataContainerCategoryNames.OnHoldModerated:
				{
					commands |= MessageDetailsItemCommandNames.Forward
								| MessageDetailsItemCommandNames.ForwardAsAttachment
								| MessageDetailsItemCommandNames.Release
								| MessageDetailsItemCommandNames.Reject
								| MessageDetailsItemCommandNames.Print
								| MessageDetailsItemCommandNames.PopOut;

					break;
				}

				case DataContainerCategoryNames.Bounced:
				case DataContainerCategoryNames.Rejected:
				{
					// Assignment rather than |= clears the initial Download, so bounced and
					// rejected messages offer no commands at all.
					commands = MessageDetailsItemCommandNames.None;

					break;
				}

				case DataContainerCategoryNames.LfsSentItems:
				{
					// The LFS cases keep Download and add only the commands for their own queue
					// state.
					commands |= MessageDetailsItemCommandNames.LfsSetExpiry
								| MessageDetailsItemCommandNames.LfsExpire;

					break;
				}

				case DataContainerCategoryNames.LfsQueueItems:
				{
					commands |= MessageDetailsItemCommandNames.LfsCancelQueuedItem;

					break;
				}

				case DataContainerCategoryNames.LfsCancelledItems:
				{
					commands |= MessageDetailsItemCommandNames.LfsResendCancelledItem
								| MessageDetailsItemCommandNames.LfsDeleteCancelledItem
								| MessageDetailsItemCommandNames.LfsRestoreCancelledItem;

					break;
				}

				case DataContainerCategoryNames.ManagedSendersAutoPermitted:
				{
					// Managed-sender rows replace the whole set, so Download never appears for
					// them. TrustSender is added only when attachment trust is enabled, here and
					// for the permitted list.
					commands = MessageDetailsItemCommandNames.RemoveSender;

					if (capabilities.IsEnabled("Gateway.AttachmentTrust"))
					{
						commands |= MessageDetailsItemCommandNames.TrustSender;
					}

					break;
				}

				case DataContainerCategoryNames.ManagedSendersBlocked:
				{
					// Blocked senders can be permitted, added or removed, with no trust option.
					commands = MessageDetailsItemCommandNames.PermitSender
								| MessageDetailsItemCommandNames.AddSender
								| MessageDetailsItemCommandNames.RemoveSender;

					break;
				}

				case DataContainerCategoryNames.ManagedSendersPermitted:
				{
					commands = MessageDetailsItemCommandNames.AddSender
								| MessageDetailsItemCommandNames.RemoveSender;

					if (capabilities.IsEnabled("Gateway.AttachmentTrust"))
					{
						commands |= MessageDetailsItemCommandNames.TrustSender;
					}

					break;
				}

				case DataContainerCategoryNames.ManagedSendersTrusted:
				{
					commands = MessageDetailsItemCommandNames.AddSender
								| MessageDetailsItemCommandNames.RemoveSender;

					break;
				}
			}

			return commands;
		}

		#region IDisposable Implementation

		/// <summary>
		/// IDisposable Implementation only delete temp files for inline attachments
		/// </summary>
		public void Dispose()
		{
			// Call the dispose method passing true.
			// Indicates disposing of managed resources.
			Dispose(true);
		}

		/// <summary>
		/// Deletes each temporary inline attachment file that still exists. Per-file failures are
		/// logged rather than thrown, so one bad file does not stop disposal.
		/// </summary>
		private void Dispose(bool disposeUnmanaged)
		{
			// A null list means there is nothing to clean up.
			if (this.InfrastructureTemporaryFiles == null)
			{
				return;
			}

			foreach (string file in this.InfrastructureTemporaryFiles)
			{
				// Each file has its own try block, so a file that cannot be deleted is logged and
				// the loop continues with the remaining files.
				try
				{
					// If file exists delete
					if (File.Exists(file))
					{
						File.Delete(file);
					}
					else if (Log.IsWarnEnabled)
					{
						// A file that is already gone is logged only as a warning, not as an
						// error.
						Log.Warn($"{nameof(MessageService)}.{nameof(Dispose)} - The inline attachment file {file} does not exist.");
					}
				}
				catch (Exception fileEx)
				{
					if (Log.IsErrorEnabled)
					{
						Log.Error($"{nameof(MessageService)}.{nameof(Dispose)} - Unable to delete inline attachment {file} - {fileEx}");
					}
				}
			}
		}
		#endregion

		#region Managed Senders

		/// <summary>
		/// True only for a non-null item from the blocked, permitted or trusted lists.
		/// Auto-permitted rows and other categories are excluded, and CanExecuteEditSender reuses
		/// this check.
		/// </summary>
		private bool CanExecuteAddSender(IDataItemViewModel item)
		{
			return item != null && (item.Category == DataContainerCategoryNames.ManagedSendersBlocked
									|| item.Category == DataContainerCategoryNames.ManagedSendersPermitted
									|| item.Category == DataContainerCategoryNames.ManagedSendersTrusted);
		}

		private void ExecuteAddSender(IDataItemViewModel item)
		{
			if(item != null)
			{
				// The add-senders panel is opened by publishing an event that carries a new,
				// expanded panel view model. That view model is built from this service's
				// dependencies and the item's category.
				this.EventAggregator.GetEvent<ActivateSlidingPanelEvent<IManagedSenderAddSendersViewModel>>().Publish(
				new ActivateSlidingPanel<IManagedSenderAddSendersViewModel>()
				{
				ViewName = ViewNames.ManagedSenderAddSendersPanelView, 
				IsExpanded = true,
				Data = new ManagedSenderAddSendersViewModel (this.ProfileService, this.ServiceAgent, this.AlertService, this.DataContainerService, item.Category)
				});
			}
		}		

		private bool CanExecuteEditSender(IDataItemViewModel item)
		{
			return CanExecuteAddSender(item);
		}

		/// <summary>
		/// Edits the senders of the item's list in the add-senders panel.
		/// </summary>
		private void ExecuteEditSender(IDataItemViewModel item)
		{
			// Editing opens the same add-senders panel as adding.
			ExecuteAddSender(item);
		}

		/// <summary>
		/// Confirms whether a domain/sender can be permitted
		/// </summary>
		/// <param name="item">The managed sender item.</param>
		private bool CanExecutePermitSender(IDataItemViewModel item)
		{
			// Only managed-sender rows carry the sender, block type and token that
			// ExecutePermitSender copies into a ManagedSource.
			return item is ManagedSenderDataItemViewModel;
		}

		/// <summary>
		/// Permits a domain/sender
		/// </summary>
		/// <param name="item">The managed sender item.</param>
		private async void ExecutePermitSender(IDataItemViewModel item)
		{
			ManagedSenderDataItemViewModel viewModel = (ManagedSenderDataItemViewModel)item;

			// The row's sender, block type, identifiers, token, trust flag and recipient are
			// copied into the ManagedSource handed to the action service.
			var source = new ManagedSource(viewModel.From, viewModel.BlockType)
			{
				Id = viewModel.Id,
				ItemId = viewModel.ItemId,
				BlockType = viewModel.BlockType,
				Token = viewModel.Token,
				IsTrusted = viewModel.IsTrusted,
				To = viewModel.To
			};

			// The request is made for the active profile's mailbox address. On success the list is
			// reloaded; on failure an error dialog names the sender.
			bool result = await this.MailMessageActionService.PermitSenderAsync(source, this.ProfileService.ActivePadea.MailboxAddress.Address, CancellationToken.None);

			if (result)
			{
				this.RefreshListItems();
			}
			else
			{
				this.WindowService.ShowError(Resources.ManagedSendersDialogTitle, string.Format(Resources.ManagedSenders_FailedToPermitBlockedSender_FormattedText, source.From));
			}
		}

		/// <summary>
		/// Removes a domain/sender from the defined list
		/// </summary>
		private bool CanExecuteDeleteSender(IDataItemViewModel item)
		{
			return true;
		}

		/// <summary>
		/// Removes a domain/sender from the defined list
		/// </summary>
		private async void ExecuteDeleteSender(IDataItemViewModel item)
		{
			ManagedSenderDataItemViewModel viewModel = (ManagedSenderDataItemViewModel)item;

			var source = new ManagedSource(viewModel.From, viewModel.BlockType)
			{
				Id = viewModel.Id,
				ItemId = viewModel.ItemId,
				BlockType = viewModel.BlockType,
				Token = viewModel.Token,
				IsTrusted = viewModel.IsTrusted,
				To = viewModel.To
			};

			// Unlike permit, removal also passes the row's category to the service. A true result
			// reloads the list, while false shows a generic removal error.
			bool result = await this.MailMessageActionService.DeleteSenderAsync(item.Category, source, this.ProfileService.ActivePadea.MailboxAddress.Address, CancellationToken.None);

			if (result)
			{
				this.RefreshListItems();
			}
			else
			{
				this.WindowService.ShowError(Resources.ManagedSendersDialogTitle, Resources.FailedToRemoveManagedSender);
			}
		}

		/// <summary>
		/// Adds a sender to the emails trust list.
		/// </summary>
		/// <param name="item">The item.</param>
		private bool CanExecuteTrustSender(IDataItemViewModel item)
		{
			return item is ManagedSenderDataItemViewModel;
		}

		/// <summary>
		/// Adds a sender to the emails trust list.
		/// </summary>
		/// <param name="item">The item.</param>
		private async void ExecuteTrustSender(IDataItemViewModel item)
		{
			ManagedSenderDataItemViewModel viewModel = (ManagedSenderDataItemViewModel)item;
			
			// Trusting needs only the mailbox address and the sender address, not a ManagedSource.
			TrustedSenderResult? result = await this.MailMessageActionService.TrustSenderAsync(this.ProfileService.ActivePadea.MailboxAddress.Address, viewModel.From, CancellationToken.None);

			// Any result other than Success, including null, shows the sender-blocked message with
			// the sender's address.
			if (result == TrustedSenderResult.Success)
			{
				this.RefreshListItems();
			}
			else
			{
				this.WindowService.ShowError(Resources.ManagedSendersDialogTitle, string.Format(Resources.ManagedSenders_AddTrustedSenders_SenderBlocked, viewModel.From));
			}
		}

		#endregion
		
		#region Actions
		/// <summary>
		/// Export a zip file of the attachements for the message details
		/// </summary>
		/// <param name="item">the selected item</param>
		private async void ExecuteDownload(IDataItemViewModel item)
		{
			// Runs only when the details view has a non-empty selection; otherwise nothing
			// happens.
			if (item is MessageDetailsItemViewModel detailsViewModel && detailsViewModel.SelectedListItems != null && detailsViewModel.SelectedListItems.Any())
			{
				// While IsDownloading is set, CanExecuteDownload returns false until the save
				// finishes.
				detailsViewModel.IsDownloading = true;

				try
				{
					// Only selected messages with attachments contribute a token. The query is
					// deferred, so it is enumerated when SaveAttachmentAsync reads it.
					IEnumerable<string> tokens = detailsViewModel.SelectedListItems.Select(m => new { m, vm = m as MessageListItemViewModel })
																									.Where(a => a.vm.HasAttachments)
																									.Select(a => (a.vm.Token));

					await this.MailMessageActionService.SaveAttachmentAsync(tokens, CancellationToken.None);
				}
				catch (Exception ex)
				{
					// Failures are handled here: the user gets a generic alert, and the exception
					// details go only to the debug log.
					this.AlertService.CreateErrorAlert("Download","An Error has occurred, please check Service log for details.");
					if (Log.IsDebugEnabled)
					{
						Log.Debug($"{nameof(ExecuteDownload)}() - {nameof(MailMessageActionService.SaveAttachmentAsync)}() Failed: {ex}");
					}
				}

				// Reached after success and after a caught failure alike, so the flag is cleared
				// either way.
				detailsViewModel.IsDownloading = false;
			}
		}

		/// <summary>
		/// Confirms whether the command can execute
		/// </summary>
		/// <param name="item">the item</param>
		/// <returns>whether its allowed to execute the command</returns>
		private bool CanExecuteDownload(IDataItemViewModel item)
		{
			if (item is MessageDetailsItemViewModel detailsViewModel)
			{
				// Example: with two selected messages, one of them with attachments, and no
				// download running, this returns true. If neither has attachments, or a download
				// is running, it returns false.
				if (!detailsViewModel.IsDownloading && detailsViewModel.SelectedListItems != null)
				{
					return detailsViewModel.SelectedListItems.Any(listItem => ((MessageListItemViewModel)listItem).HasAttachments);
				}

				return false;
			}

			return false;
		}

		/// <summary>
		/// Reply to the selected message(s)
		/// </summary>
		/// <param name="item">the item</param>
		private async void ExecuteReply(IDataItemViewModel item)
		{
			if (item is MessageDetailsItemViewModel detailsViewModel)
			{
				if (detailsViewModel.SelectedListItems != null && detailsViewModel.SelectedListItems.Any())
				{
					// The details view's IsSuspicious flag is passed to
					// CheckAndWarnUserOnReplyForward, and the reply goes ahead only if that
					// returns true.
					bool shouldContinue = this.CheckAndWarnUserOnReplyForward(detailsViewModel.IsSuspicious);

					if (shouldContinue)
					{
						await this.MailMessageActionService.ReplyAsync(detailsViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token), CancellationToken.None);
					}
				}
			}
		}

		/// <summary>
		/// Confirms whether the command can execute
		/// </summary>
		/// <param name="item">the item</param>
		/// <returns>whether its allowed to execute the command</returns>
		private bool CanExecuteReply(IDataItemViewModel item)
		{
			if (item is MessageDetailsItemViewModel detailsViewModel)
			{
				// Enabled only when exactly one message is selected; an empty or multiple
				// selection disables it.
				return detailsViewModel.SelectedListItems != null && detailsViewModel.SelectedListItems.Count == 1;
			}

			return false;
		}

		/// <summary>
		/// Reply all to the selected message(s)
		/// </summary>
		/// <param name="item">the item</param>
		private async void ExecuteReplyAll(IDataItemViewModel item)
		{
			if (item is MessageDetailsItemViewModel detailsViewModel)
			{
				if (detailsViewModel.SelectedListItems != null && detailsViewModel.SelectedListItems.Any())
				{
					// The same warning gate as ExecuteReply, driven by the details view's
					// IsSuspicious flag.
					bool shouldContinue = this.CheckAndWarnUserOnReplyForward(detailsViewModel.IsSuspicious);

					if (shouldContinue)
					{
						await this.MailMessageActionService.ReplyAllAsync(
							detailsViewModel.SelectedListItems.Select(m => ((MessageListItemViewModel)m).Token), CancellationToken.None);
					}
				}
			}
		}

		/// <summary>
		/// Confirms whether the command can execute
		/// </summary>
		/// <param name="item">the item</param>
		/// <returns>whether its allowed to execute the command</returns>
		private bool CanExecuteReplyAll(IDataItemViewModel item)
		{
			if (item is MessageDetailsItemViewModel detailsViewModel)
			{
				// Like Reply, Reply All needs exactly one selected message.
				return detailsViewModel.SelectedListItems != null && detailsViewModel.SelectedListItems.Count == 1;
			}

			return false;
		}

		#endregion
	}
}
