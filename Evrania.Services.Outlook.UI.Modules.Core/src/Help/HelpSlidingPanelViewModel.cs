/*
 * Exposes the help content held by IHelpService to the help sliding panel. The constructor stores
 * the service and relays its HelpData change notifications as this view model's own. The panel's
 * bindings then re-read HelpData, which is read straight from the service on each access.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.UI.Infrastructure;

namespace Evrania.Services.Outlook.UI.Modules.Core.Help
{
    [Export(typeof(HelpSlidingPanelViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HelpSlidingPanelViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public HelpSlidingPanelViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IHelpService helpService)
            : base(regionManager, eventAggregator, service, profileService)
        {
            HelpService = helpService;

            HelpService.PropertyChanged += (obj, args) =>
            {
                // Only HelpData is forwarded; other property changes on the service are ignored
                // here.
                if (args.PropertyName == nameof(HelpService.HelpData))
                {
                    OnPropertyChanged(nameof(HelpData));
                }
            };
        }

        protected HelpSlidingPanelViewModel()
        {
        }

        private IHelpService HelpService { get; }

        public Infrastructure.Models.IHelpDataViewModel HelpData => HelpService.HelpData;

        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<HelpSlidingPanelViewModel>();
    }
}
