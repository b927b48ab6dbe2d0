using System;
using System.Collections.Generic;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Modules.Mailbox;
using Evrania.Services.Outlook.UI.Modules.Mailbox.Views;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace Evrania.Services.Outlook.UI.Modules.Tests
{
    /// <summary>
    /// The expiry of a large file send: the options dialog offers the policy's expiry choices and answers the add-in
    /// with the days until the chosen date.
    /// </summary>
    public class LargeFileExpiryTests
    {
        [Fact]
        public void ExpiryDaysCountWholeCalendarDaysAndNeverGoNegative()
        {
            Assert.Equal(0, LargeFileDateUtils.CalculateExpiryDaysFromNow(DateTime.Today.AddDays(-3)));
            Assert.Equal(0, LargeFileDateUtils.CalculateExpiryDaysFromNow(DateTime.Today.AddHours(23)));
            Assert.Equal(1, LargeFileDateUtils.CalculateExpiryDaysFromNow(DateTime.Today.AddDays(1).AddHours(9)));
            Assert.Equal(30, LargeFileDateUtils.CalculateExpiryDaysFromNow(DateTime.Today.AddDays(30)));
        }

        [Fact]
        public void OptionsDialogOffersThePolicyChoicesAndSendsTheChosenExpiry()
        {
            var shell = new Shell();
            var settings = new LargeFileShareSettings(new ExtensionCapabilities(), new UserEnvironment
            {
                RawOptions = new StringMap(new Dictionary<string, string>
                {
                    [CapabilityConstants.LARGEFILESHARE_MAX_LINK_EXPIRY] = "30",
                    [CapabilityConstants.LARGEFILESHARE_DEFAULT_LINK_EXPIRY] = "14",
                    [CapabilityConstants.LARGEFILESHARE_EXPIRYDATE_LIST] = "7,14,90",
                    [CapabilityConstants.LARGEFILESHARE_USER_CANEDIT] = "true",
                    [CapabilityConstants.LARGEFILESHARE_EXPIRY_USEREDIT] = "true"
                })
            });
            var dialog = new LargeFileSendMailOptionsViewModel(shell.RegionManager, shell.Events, shell.Agent, shell.Profile);
            LfsMetaData answer = null;
            // The add-in waits for the dialog's answer under the name it opened the dialog with.
            shell.Events.GetEvent<PopupViewResultEvent<LfsMetaData>>().Subscribe(p => answer = p.Result, ThreadOption.PublisherThread, true,
                p => p.ViewName == ViewNames.LfsMailOptionsView);

            ((INavigationAware)dialog).OnNavigatedTo(new NavigationContext(null, new Uri("LfsMailOptionsView", UriKind.Relative),
                new NavigationParameters { { "LfsMailOptions_Settings", settings } }));

            // 90 days is over the policy's 30-day limit; the custom date entry comes last.
            Assert.Equal(new[] { 7, 14, -1 }, Array.ConvertAll(new List<Infrastructure.Models.LfsExpiryDaysItemModel>(dialog.ExpiryDays).ToArray(), d => d.Days));
            Assert.Equal(14, dialog.SelectedExpiryDay.Value.Days);
            Assert.NotNull(dialog.ExpiryDate);
            Assert.Equal(DateTime.Today.AddDays(30), dialog.CustomExpiryDateEndDate);

            dialog.SendCommand.Execute(null);

            Assert.NotNull(answer);
            Assert.Equal(14, answer.LargeFileExpiryDays);
        }
    }
}
