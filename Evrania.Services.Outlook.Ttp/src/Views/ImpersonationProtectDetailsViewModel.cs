using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// The impersonation-protect details of a message: the TTP policies its headers name and the matches that made
    /// it suspicious or external. Navigated to with the message's data under "TtpMessageData".
    /// </summary>
    [Export(typeof(ImpersonationProtectDetailsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImpersonationProtectDetailsViewModel : NavigationAwareViewModelBase
    {
        private bool _isUserReply;
        private ObservableCollection<ImpersonationProtectPolicy> _impersonationProtectPolicies;
        private ObservableCollection<ImpersonationProtectMatch> _impersonationProtectMatches;

        public ImpersonationProtectDetailsViewModel()
        {
        }

        [ImportingConstructor]
        public ImpersonationProtectDetailsViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService)
            : base(regionManager, eventAggregator, service, profileService)
        {
        }

        /// <summary>
        /// The message is the user's own reply (the details then explain the reply's recipients).
        /// </summary>
        public bool IsUserReply
        {
            get { return _isUserReply; }
            set { SetProperty(ref _isUserReply, value); }
        }

        public ObservableCollection<ImpersonationProtectPolicy> ImpersonationProtectPolicies
        {
            get { return _impersonationProtectPolicies; }
            set { SetProperty(ref _impersonationProtectPolicies, value); }
        }

        public ObservableCollection<ImpersonationProtectMatch> ImpersonationProtectMatches
        {
            get { return _impersonationProtectMatches; }
            set { SetProperty(ref _impersonationProtectMatches, value); }
        }

        public void Initialize(TtpMessageData ttpMessageData)
        {
            if (ttpMessageData == null)
            {
                return;
            }

            IsUserReply = ttpMessageData.IsUserReply;
            ImpersonationProtectPolicies = new ObservableCollection<ImpersonationProtectPolicy>(
                ttpMessageData.ImpersonationProtectPolicies?.Where(policy => policy != null) ?? Enumerable.Empty<ImpersonationProtectPolicy>());
            ImpersonationProtectMatches = new ObservableCollection<ImpersonationProtectMatch>(
                ttpMessageData.ImpersonationProtectMatches?.Where(match => match != null) ?? Enumerable.Empty<ImpersonationProtectMatch>());
        }

        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext?.Parameters != null && navigationContext.Parameters.Any(kv => kv.Key == "TtpMessageData"))
            {
                Initialize(navigationContext.Parameters["TtpMessageData"] as TtpMessageData);
            }

            base.OnNavigatedTo(navigationContext);
        }
    }
}
