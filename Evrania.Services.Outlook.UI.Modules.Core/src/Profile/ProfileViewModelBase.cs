/*
 * Abstract base for the profile view models. It exposes the profile service's primary and active
 * mailboxes and re-raises the service's ActivePadeaChanged as a property change, so bindings to
 * ActivePadea refresh.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Modules.Core.Profile
{
	public abstract class ProfileViewModelBase : Infrastructure.ViewModelBase
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ProfileViewModelBase>();

        protected ProfileViewModelBase() { }
		protected ProfileViewModelBase(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService)
			: base(regionManager, eventAggregator, service, profileService) 
		{
			// Only ActivePadea is re-raised; PrimaryPadea gets no change notification and is read
			// whenever a binding asks for it.
			ProfileService.ActivePadeaChanged += (obj, args) =>
			{
				OnPropertyChanged("ActivePadea");
			};
		}

		public Mailbox PrimaryPadea => ProfileService.PrimaryPadea;

	    public Mailbox ActivePadea => ProfileService.ActivePadea;

    }//class ProfileViewModelBase
}//ns
