using System.Linq;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.UI.Modules.Mailbox.Views;
using Moq;
using Xunit;

namespace Evrania.Services.Outlook.UI.Modules.Tests
{
    /// <summary>
    /// Adding managed senders: the list opens the add panel with the sender list's view model; typed addresses and
    /// domains are split at spaces and checked against the list's rule before they are queued for the confirm step.
    /// </summary>
    public class ManagedSenderAddTests
    {
        private static ManagedSenderAddSendersSlidingPanelViewModel OpenPanel(Shell shell, DataContainerCategoryNames list)
        {
            var panel = new ManagedSenderAddSendersSlidingPanelViewModel(shell.RegionManager, shell.Events, shell.Agent, shell.Profile);
            var data = new ManagedSenderAddSendersViewModel(shell.Profile, shell.Agent, new Mock<IAlertService>().Object,
                new Mock<IDataContainerService>().Object, list);
            shell.Events.GetEvent<ActivateSlidingPanelEvent<IManagedSenderAddSendersViewModel>>().Publish(
                new ActivateSlidingPanel<IManagedSenderAddSendersViewModel> { ViewName = ViewNames.ManagedSenderAddSendersPanelView, Data = data });
            return panel;
        }

        [Fact]
        public void BlockedListTakesAddressesAndDomainsSplitAtSpaces()
        {
            var panel = OpenPanel(new Shell(), DataContainerCategoryNames.ManagedSendersBlocked);

            Assert.True(panel.IsOpen);
            Assert.False(panel.Data.OkCommand.CanExecute(panel));
            Assert.False(panel.Data.AddCommand.CanExecute("localhost"));
            Assert.False(panel.Data.AddCommand.CanExecute("spam@corp.example nodomain"));
            Assert.True(panel.Data.AddCommand.CanExecute("spam@corp.example  bulk.example"));

            panel.Data.AddCommand.Execute("spam@corp.example  bulk.example");

            Assert.Equal(new[] { "spam@corp.example", "bulk.example" }, panel.Data.AddressesToAdd.Select(a => a.From));
            Assert.True(panel.Data.OkCommand.CanExecute(panel));
            // The same entry twice is refused.
            Assert.False(panel.Data.AddCommand.CanExecute("bulk.example"));
        }

        [Fact]
        public void TrustedListTakesFullAddressesOnly()
        {
            var panel = OpenPanel(new Shell(), DataContainerCategoryNames.ManagedSendersTrusted);

            Assert.False(panel.Data.AddCommand.CanExecute("partner.example"));
            Assert.True(panel.Data.AddCommand.CanExecute("ceo@partner.example"));
        }
    }
}
