using System;
using System.Collections.Generic;
using Evrania.Services.Outlook.Extension.Banners;
using Evrania.Services.Outlook.Extension.Banners.Ttp;
using Evrania.Services.Outlook.Ttp.Views;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Office.Interop.Outlook.InMemory;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace Evrania.Services.Outlook.Ttp.Tests
{
    /// <summary>
    /// The warning banner over a suspicious message: its "Find out more" and "Report phishing" buttons ask the commands
    /// before the panel is navigated to with the message, so the commands tell them again once it is.
    /// </summary>
    public class ImpersonationProtectWarningTests
    {
        [Fact]
        public void TheBannersButtonsWorkOnceThePanelIsNavigatedToWithTheMessage()
        {
            var mail = TtpServiceAgentTests.Received(new OutlookApplication(), "X-Evrania-Impersonation-Protect: Policy=Default Impersonation;suspicious\r\n");
            var data = new SafeTtpMailItem(mail, true).TtpMessageData;
            var reported = false;
            var banners = new BannerService();
            // As TtpBannerBuilder builds it with the report-phishing capability on.
            banners.AddBanner(new SuspiciousMessageBanner(BannerNames.Suspicious.ToString(), "Default Impersonation", true,
                TtpBannerBuilder.TtpWarningPanelSuspiciousMessageHeight, 0, true, () => reported = true));
            var agent = new ServiceAgent();
            var warning = new ImpersonationProtectWarningViewModel(new RegionManager(), new EventAggregator(), agent, new ProfileService(agent),
                null, null, null, null, banners);
            var told = new List<object>();
            warning.ImpersonationProtectDetailsCommand.CanExecuteChanged += (sender, e) => told.Add(sender);
            warning.ReportPhishingCommand.CanExecuteChanged += (sender, e) => told.Add(sender);
            Assert.False(warning.ReportPhishingCommand.CanExecute(null));

            // TtpAddinManager.RenderBanners navigates the warning panel's view with the message.
            ((INavigationAware)warning).OnNavigatedTo(new NavigationContext(null, new Uri(ViewNames.TtpMessageWarning.ToString(), UriKind.Relative),
                new NavigationParameters { { "TtpMailPreviewData", data }, { "TtpFormRegionHeight", banners.TotalVisibleBannerHeight } }));

            Assert.Equal(new object[] { warning.ImpersonationProtectDetailsCommand, warning.ReportPhishingCommand }, told);
            Assert.True(warning.IsSuspiciousBannerVisible);
            Assert.True(warning.ImpersonationProtectDetailsCommand.CanExecute(null));
            warning.ReportPhishingCommand.Execute(null);
            Assert.True(reported);
        }
    }
}
