/*
 * Backs the warning panel of a TTP mail preview. On navigation it takes the message data passed in
 * the navigation parameters and copies its suspicious and external flags. It then reads the
 * suspicious, external and recalled-message banners from the banner service into bindable
 * visibility properties. The suspicious banner also supplies the policy name and whether phishing
 * reporting is offered, and the report-phishing command calls that banner's own action. Both
 * commands stay disabled until OnNavigatedTo has stored message data, so navigation must happen
 * before they can be used.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Evrania.Services.Outlook.Extension.Banners;
using Evrania.Services.Outlook.Extension.Banners.Ttp;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.Ttp.Views
{
    [Export(typeof(ImpersonationProtectWarningViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImpersonationProtectWarningViewModel : NavigationAwareViewModelBase
    {
        /// <summary>
        /// Set by OnNavigatedTo and kept across later navigations that carry no TtpMailPreviewData
        /// parameter; while it is null, both commands are disabled.
        /// </summary>
        protected TtpMessageData TtpMessageData;
        private readonly IBannerService _bannerService;
        private bool _isSuspicious;
        private bool _isExternal;
        private bool _isRecalledMessageBannerVisible;
        private bool _isExternalBannerVisible;
        private bool _isSuspiciousBannerVisible;
        private bool _isReportPhishingVisible;
        private string _suspiciousPolicyName;

        /// <summary>
        /// Leaves the services, the banner service and the commands unset; only the importing
        /// constructor wires them.
        /// </summary>
        public ImpersonationProtectWarningViewModel() { }

        /// <summary>
        /// MEF builds the view model through this constructor, and NonShared creation gives each
        /// import its own instance, so TtpMessageData and the banner flags belong to one view.
        /// </summary>
        [ImportingConstructor]
        public ImpersonationProtectWarningViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IConnectivityService connectivityService,
            IMailMessageActionService mailMessageActionService,
            IAlertService alertService,
            IWindowService windowService,
            IBannerService bannerService)
            : base(regionManager, eventAggregator, service, profileService, windowService, connectivityService)
        {
            MailMessageActionService = mailMessageActionService;
            AlertService = alertService;
            _bannerService = bannerService;
            // Both commands' can-execute checks read TtpMessageData, which OnNavigatedTo sets;
            // it raises their CanExecuteChanged then.
            ImpersonationProtectDetailsCommand = new DelegateCommand(OnImpersonationProtectDetails, CanExecuteImpersonationProtectDetails);
            ReportPhishingCommand = new DelegateCommand(OnReportPhishing, CanExecuteReportPhishing);
        }

        private IMailMessageActionService MailMessageActionService { get; }
        private IAlertService AlertService { get; }

        protected override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // With no parameters nothing is refreshed, and every flag keeps its earlier value.
            if (navigationContext?.Parameters != null && navigationContext.Parameters.Any())
            {
                if (navigationContext.Parameters["TtpMailPreviewData"] != null)
                {
                    // The as cast yields null for a parameter of another type, and that leads to
                    // the early return below.
                    TtpMessageData = navigationContext.Parameters["TtpMailPreviewData"] as TtpMessageData;
                    ((DelegateCommand)ImpersonationProtectDetailsCommand).RaiseCanExecuteChanged();
                    ((DelegateCommand)ReportPhishingCommand).RaiseCanExecuteChanged();
                }

                // All three banners are hidden first, so an early return or a missing banner
                // leaves them hidden instead of showing state from an earlier message.
                IsSuspiciousBannerVisible = false;
                IsExternalBannerVisible = false;
                IsRecalledMessageBannerVisible = false;

                if (TtpMessageData != null)
                {
                    // These flags come from the message itself, while the banner visibility below
                    // comes from the banner service, so the two can disagree.
                    IsSuspicious = TtpMessageData.IsSuspicious;
                    IsExternal = TtpMessageData.IsExternal;
                }
                else
                {
                    return;
                }

                // If this banner is absent or is not a SuspiciousMessageBanner, it stays hidden,
                // and IsReportPhishingVisible and SuspiciousPolicyName keep their previous values.
                var suspicious = _bannerService.GetBanner(BannerNames.Suspicious.ToString()) as SuspiciousMessageBanner;
                if (suspicious != null)
                {
                    IsSuspiciousBannerVisible = suspicious.Visible;
                    IsReportPhishingVisible = suspicious.IsReportPhishingVisible;
                    SuspiciousPolicyName = suspicious.SuspiciousPolicyName;
                }

                var external = _bannerService.GetBanner(BannerNames.External.ToString());
                // A missing banner counts as hidden.
                IsExternalBannerVisible = external?.Visible ?? false;

                var recallMessage = _bannerService.GetBanner(BannerNames.RecalledMessage.ToString());
                IsRecalledMessageBannerVisible = recallMessage?.Visible ?? false;
            }

            base.OnNavigatedTo(navigationContext);
        }

        public bool IsReportPhishingVisible
        {
            get { return _isReportPhishingVisible; }
            set { SetProperty(ref _isReportPhishingVisible, value); }
        }

        public bool IsSuspicious
        {
            get { return _isSuspicious; }
            set { SetProperty(ref _isSuspicious, value); }
        }

        public bool IsExternal
        {
            get { return _isExternal; }
            set { SetProperty(ref _isExternal, value); }
        }

        public bool IsRecalledMessageBannerVisible
        {
            get { return _isRecalledMessageBannerVisible; }
            set { SetProperty(ref _isRecalledMessageBannerVisible, value); }
        }

        public bool IsExternalBannerVisible
        {
            get { return _isExternalBannerVisible; }
            set { SetProperty(ref _isExternalBannerVisible, value); }
        }

        public bool IsSuspiciousBannerVisible
        {
            get { return _isSuspiciousBannerVisible; }
            set { SetProperty(ref _isSuspiciousBannerVisible, value); }
        }

        public string SuspiciousPolicyName
        {
            get { return _suspiciousPolicyName; }
            set { SetProperty(ref _suspiciousPolicyName, value); }
        }

        public ICommand ImpersonationProtectDetailsCommand { get; set; }
        public ICommand ReportPhishingCommand { get; set; }
        public ICommand FeedbackYesCommand { get; set; }
        public ICommand FeedbackNoCommand { get; set; }

        private bool CanExecuteImpersonationProtectDetails()
        {
            return TtpMessageData != null;
        }

        /// <summary>
        /// The banner is looked up at click time rather than kept from navigation. If the banner or
        /// its action is missing, the click does nothing.
        /// </summary>
        private void OnReportPhishing()
        {
            var suspicious = _bannerService.GetBanner(BannerNames.Suspicious.ToString()) as SuspiciousMessageBanner;
            suspicious?.ReportPhishingAction?.Invoke();
        }

        private bool CanExecuteReportPhishing()
        {
            // This check also needs the banner service, which the parameterless constructor leaves
            // null.
            return TtpMessageData != null && _bannerService != null;
        }
    }
}
