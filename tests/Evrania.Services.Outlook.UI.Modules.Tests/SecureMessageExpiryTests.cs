using System;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Modules.Policy.Views;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace Evrania.Services.Outlook.UI.Modules.Tests
{
    /// <summary>
    /// Extending a secure message's expiry: the date dialog starts at the earliest date the message allows, counts
    /// the days of the extension, and answers the status panel (which opened it under another name) with the date.
    /// </summary>
    public class SecureMessageExpiryTests
    {
        [Fact]
        public void DialogCountsTheExtensionAndAnswersWithTheChosenDate()
        {
            var shell = new Shell();
            var dialog = new ExtendSecureMessageDateViewModel(shell.RegionManager, shell.Events, shell.Agent, shell.Profile);
            var earliest = DateTime.Today.AddDays(1);
            var detail = new SecureMessageDetail("MTOKEN:42", false, true, false, false, true, false, false, earliest, earliest.AddDays(29));
            DateTime? answer = null;
            var answered = false;
            shell.Events.GetEvent<PopupViewResultEvent<DateTime?>>().Subscribe(p => { answer = p.Result; answered = true; },
                ThreadOption.PublisherThread, true, p => p.ViewName == ViewNames.SecureMessageExtendExpiryFormView);

            ((INavigationAware)dialog).OnNavigatedTo(new NavigationContext(null, new Uri("ExtendSecureMessageDateView", UriKind.Relative),
                new NavigationParameters { { "SecureMessageExtendSettings", detail } }));

            Assert.Equal(earliest, dialog.ExpiryDate);
            Assert.Equal(earliest.AddDays(29), dialog.ExpiryDateEndDate);
            Assert.Equal("1 " + Resources.SecureMessageExtendExpiryDay, dialog.ExtendByText);

            dialog.ExpiryDate = earliest.AddDays(4);
            Assert.Equal("5 " + Resources.SecureMessageExtendExpiryDays, dialog.ExtendByText);

            dialog.SetExpiryCommand.Execute(null);
            Assert.Equal(earliest.AddDays(4), answer);

            // Cancel answers with no date, so the panel sends nothing to the service.
            answered = false;
            dialog.CancelCommand.Execute(null);
            Assert.True(answered);
            Assert.Null(answer);
        }
    }
}
