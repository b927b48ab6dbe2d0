/*
 * Drives the delegate mailbox sliding panel. It opens when an ActivateSlidingPanelEvent names this
 * panel, closes through its own commands or when the sliding panel overlay is hidden, and lets the
 * user switch the active mailbox through the profile service. While it is expanded, the help
 * service shows the delegate mailbox sidebar topic, and the earlier help context is restored once
 * it closes. IsExpanded is the state the view binds to, written by both event handlers and both
 * commands.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;

namespace Evrania.Services.Outlook.UI.Modules.Core.Profile
{
	[Export(typeof(ProfileSlidingPanelViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ProfileSlidingPanelViewModel : ProfileViewModelBase
	{
        private IHelpService HelpService { get; set; }

        /// <summary>
        /// Parameterless constructor sets up no subscriptions and no help service.
        /// </summary>
        public ProfileSlidingPanelViewModel() { }

		[ImportingConstructor]
		public ProfileSlidingPanelViewModel(IRegionManager regionManager, 
			IEventAggregator eventAggregator, 
			IServiceAgent service, 
			IProfileService profileService,
			IAnalyticService analyticService)
			: base(regionManager, eventAggregator, service, profileService)
		{
            // The help service comes from the service locator rather than the import;
            // SwapHelpContext copes with it being null.
            HelpService = ServiceLocator.Current.GetInstance<IHelpService>();
		    _analyticService = analyticService;

			// Subscribe to control profile expansion
			EventAggregator.GetEvent<ActivateSlidingPanelEvent>().Subscribe(activation =>
			{
                _analyticService?.Track(new AnalyticsData(AnalyticEvents.ViewDelegatesPadea));

                IsExpanded = activation.IsExpanded;
			    SwapHelpContext();
			}, ThreadOption.PublisherThread,
			false,
			activation => activation.ViewName == ViewNames.ProfileSlidingPanel);

			// Only hidden-overlay notifications (visible == false) pass the filter; they collapse
			// the panel and restore the help context.
			EventAggregator.GetEvent<SlidingPanelOverlayVisibilityEvent>().Subscribe(visible =>
			{
			    if(IsExpanded)
                    IsExpanded = false;
                SwapHelpContext();
            }, ThreadOption.PublisherThread,
			false,
			visible => !visible);
		}

		private bool _isExpanded;
        private readonly IAnalyticService _analyticService;

        private IHelpContext _mainViewHelpContext;

        public bool IsExpanded
		{
			get { return _isExpanded; }
			set { SetProperty(ref _isExpanded, value); }
		}

        public ObservableCollection<Mailbox> DelegateMailboxes => ProfileService.DelegateMailboxes;

        private void SwapHelpContext()
        {
            // Example: opening stores the current context, say the mail view's, and sets the
            // sidebar topic; closing restores the stored one and clears the field, so a second
            // close changes nothing.
            if (IsExpanded)
            {
                _mainViewHelpContext = HelpService?.Context;
                HelpService?.SetContext(new HelpContext { Id = OnlineHelpAspectId.DelegateMailboxProfileSidebar });
            }
            else if (_mainViewHelpContext != null)
            {
                HelpService?.SetContext(_mainViewHelpContext);
                _mainViewHelpContext = null;
            }
        }

		private ICommand _deactivateViewCommand;
		public ICommand DeactivateViewCommand 
			=> _deactivateViewCommand ?? (_deactivateViewCommand = new DelegateCommand(() => IsExpanded = false));

		private ICommand _changeActiveMailboxCommand;
		public ICommand ChangeActiveMailboxCommand => _changeActiveMailboxCommand ?? (_changeActiveMailboxCommand = new DelegateCommand<Mailbox>(mailbox => {

			// Picking the already active mailbox, or null, switches nothing but still closes the
			// panel; a primary mailbox goes through the dedicated primary switch.
			if (mailbox != ActivePadea && mailbox != null)
			    if (mailbox.IsPrimary)
			        ProfileService.ChangeActiveMailboxToPrimary();
			    else
			        ProfileService.ChangeActiveMailbox(mailbox);

			IsExpanded = false;
        }));

	}//class ProfileSlidingPanelViewModel
}//ns
