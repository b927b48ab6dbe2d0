/*
 * View model behind the active profile view: it takes the primary and active mailboxes from
 * ProfileViewModelBase and adds one command that asks the profile sliding panel to open.
 */
namespace Evrania.Services.Outlook.UI.Modules.Core.Profile
{
	using System.ComponentModel.Composition;
	using System.Windows.Input;
	using Evrania.Logging;
	using Infrastructure;
	using Infrastructure.Events;
	using Infrastructure.Services;
	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.PubSubEvents;
	using Microsoft.Practices.Prism.Regions;

	[Export(typeof(ActiveProfileViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActiveProfileViewModel : ProfileViewModelBase
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ActiveProfileViewModel>();
        [ImportingConstructor]
        public ActiveProfileViewModel(IRegionManager regionManager,
						IEventAggregator eventAggregator,
						IServiceAgent service,
						IProfileService profileService)
			: base(regionManager, eventAggregator, service, profileService)
        {
            // The command reaches the panel only through the event aggregator:
            // ProfileSlidingPanelViewModel accepts ActivateSlidingPanelEvent only when ViewName
            // matches its own, and copies IsExpanded = true to expand itself and switch the help
            // context.
            ActivateDelegatesViewCommand = new DelegateCommand(() => EventAggregator.GetEvent<ActivateSlidingPanelEvent>().Publish(new ActivateSlidingPanel { ViewName = ViewNames.ProfileSlidingPanel, IsExpanded = true }));
        }

		public ICommand ActivateDelegatesViewCommand { get; set; }
    }//class ActiveProfileViewModel
}//ns
