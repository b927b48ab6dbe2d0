/*
 * Defines the branding view model, which adds nothing to ViewModelBase. MEF builds a fresh
 * instance for each import and passes the injected services straight to the base constructor.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Core.Branding
{
	[Export(typeof(BrandingViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class BrandingViewModel : ViewModelBase
	{
		[ImportingConstructor]
		public BrandingViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service,
			IProfileService profileService) : base(regionManager, eventAggregator, service, profileService)
		{
		}
	}
}
