/*
 * Non-modal sliding panel that rejects a batch of on-hold queue items. An activation event
 * supplies the items and a response callback, and the handler stores both, resets the form fields
 * and opens the panel. The reject command calls the mail action service, closes the panel and
 * passes the result to the callback, while cancel closes and passes false. The panel also closes
 * when the overlay hides while it is open.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    [Export(typeof(OnHoldItemRejectSlidingPanelViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnHoldItemRejectSlidingPanelViewModel : SlidingPanelViewModel, IOnHoldItemRejectSlidingPanelViewModel
    {
        private IEnumerable<HoldQueueItem> _holdQueueItems;
        /// <summary>
        /// Kept so the reject and cancel commands can report their outcome through its Response
        /// callback.
        /// </summary>
        private ActivateSlidingPanelWithResponse<IEnumerable<HoldQueueItem>, Action<bool>> _onHoldItemsRejectViewEventPayload;
        private readonly IAlertService _alertService;
        private string _narrative;
        private readonly IMailMessageActionService _mailMessageActionService;
        private ICommand _rejectOnHoldItemsCommand;
        private ICommand _cancelRejectCommand;
        private RejectionReasonNames _rejectionReason;
        private bool _sendRejectionNotice;

        public OnHoldItemRejectSlidingPanelViewModel()
        {
            IsModalWhenOpen = false;
        }

        [ImportingConstructor]
        public OnHoldItemRejectSlidingPanelViewModel(IRegionManager regionManager,
			IEventAggregator eventAggregator,
			IServiceAgent service,
			IProfileService profileService,
			IWindowService windowService,
			IAlertService alertService,
			IMailMessageActionService mailMessageActionService)
			: base(regionManager, eventAggregator, service, profileService, windowService)
        {
	        IsModalWhenOpen = false;

			// Both action services are required, and construction throws if either is null.
			if (alertService == null)
				throw new ArgumentNullException(nameof(alertService));

			if (mailMessageActionService == null) 
				throw new ArgumentNullException(nameof(mailMessageActionService));

			_alertService = alertService;
			_mailMessageActionService = mailMessageActionService;

			EventAggregator
				.GetEvent<ActivateSlidingPanelEvent<IEnumerable<HoldQueueItem>, Action<bool>>>()
				.Subscribe(payload =>
				{
					// Store view event for on response callback
					_onHoldItemsRejectViewEventPayload = payload;

					// Get Data from event
					_holdQueueItems = payload.Data;

					// Set default values
					Narrative = string.Empty;
					// Each activation starts from the reason enum's zero value, an empty narrative
					// and no notice, so choices from a previous rejection don't carry over.
					RejectionReasonSelect = 0;
				    SendRejectionNotice = false;

					IsOpen = true;
				},
					ThreadOption.PublisherThread, true,
					panel => panel.ViewName == ViewNames.OnHoldItemReject);


			// Subscribe to notifications of the overlay's visibility to correctly time
			// the closing of the panel on host UI mouse out
			EventAggregator.GetEvent<SlidingPanelOverlayVisibilityEvent>()
				.Subscribe(visible =>
				{
					// Reached only while the panel is open, because of the filter; a non-modal
					// panel closes when the overlay becomes hidden.
					if (!IsModalWhenOpen && !visible && IsOpen)
						IsOpen = false;
				}, ThreadOption.PublisherThread, false, visible => IsOpen);
        }

        public IEnumerable<HoldQueueItem> HoldQueueItems
        {
            get { return _holdQueueItems; }
            set { SetProperty(ref _holdQueueItems, value); }
        }

        /// <summary>
        /// Re-queries the reject command's CanExecute, which depends on HoldQueueItems. The
        /// activation handler assigns the items before setting IsOpen, so a refresh here sees them.
        /// </summary>
        protected override void OnIsOpenChanged(bool newValue)
        {
            base.OnIsOpenChanged(newValue);

            ((DelegateCommand)RejectOnHoldItemsCommand).RaiseCanExecuteChanged();
        }

        public ICommand RejectOnHoldItemsCommand
        {
            // The command is built once, and CanExecute needs HoldQueueItems to be non-null. After
            // the await the panel closes whether or not the rejection succeeded, then the caller's
            // Response gets the result.
            get { return _rejectOnHoldItemsCommand ?? (_rejectOnHoldItemsCommand = new DelegateCommand(async () =>
            {
				bool success = await RejectOnHoldItemsAsync();

				IsOpen = false;

				_onHoldItemsRejectViewEventPayload?.Response?.Invoke(success);
			}, () => HoldQueueItems != null )); }
        }

	    private async Task<bool> RejectOnHoldItemsAsync()
	    {
			// A null or empty batch returns false without calling the service; for example, zero
			// items gives the callback false.
			if (HoldQueueItems == null || !HoldQueueItems.Any()) return false;

		    // The reason is passed as its enum name string, and CancellationToken.None means the
		    // call cannot be cancelled from here.
		    return await _mailMessageActionService.RejectOnHoldItemsAsync(HoldQueueItems, RejectionReasonSelect.ToString(), Narrative, SendRejectionNotice, CancellationToken.None);
	    }

        public ICommand CancelRejectCommand
        {
            // Always executable; it closes the panel and reports false, the same value a failed or
            // empty rejection gives.
            get { return _cancelRejectCommand ?? (_cancelRejectCommand = new DelegateCommand(() => 
			{
				IsOpen = false;

				_onHoldItemsRejectViewEventPayload?.Response?.Invoke(false);
			}, () => true)); }
        }

        /// <summary>
        /// Builds a fresh array of every RejectionReasonNames value on each read, for binding as
        /// the reason choices.
        /// </summary>
        public Array RejectionReasonItems
        {
            get { return Enum.GetValues(typeof (RejectionReasonNames)); }
        }

        public RejectionReasonNames RejectionReasonSelect
        {
            get
            {
                return _rejectionReason;
            }
            set
            {
                SetProperty(ref _rejectionReason, value);
            }
        }

        public bool SendRejectionNotice
        {
            get
            {
                return _sendRejectionNotice;
            }
            set
            {
                SetProperty(ref _sendRejectionNotice, value);
            }
        }

        public string Narrative
        {
			get
			{
				return _narrative;
			}
			set
			{
				SetProperty(ref _narrative, value);
			}
        }
    }
}
