using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Moq;
using Xunit;
using ExtensionServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.UI.Modules.Tests
{
    /// <summary>
    /// A managed-senders list as 014's MessageService builds it for the details commands bar: each listed sender
    /// carries the commands its list offers, and the remove and permit buttons (bound with the item as parameter)
    /// reach the mail action service for that sender.
    /// </summary>
    public class ManagedSenderListTests
    {
        [Fact]
        public void BlockedSenderIsRemovedAndPermittedThroughItsOwnCommands()
        {
            var containers = new Mock<IDataContainerService>();
            containers.Setup(c => c.GetManagedSenders(ManagedSource.BLOCKED_SOURCE, false, false))
                .Returns(new[] { new ManagedSource("tok-1", "spam@corp.example", BlockType.Blocked) });
            var locator = new Mock<IServiceLocator>();
            locator.Setup(l => l.GetInstance<IDataContainerService>()).Returns(containers.Object);
            locator.Setup(l => l.GetInstance<IAlertService>()).Returns(new Mock<IAlertService>().Object);
            ServiceLocator.SetLocatorProvider(() => locator.Object);
            var agent = new Mock<IServiceAgent>();
            agent.Setup(a => a.Instance).Returns(new ExtensionServiceAgent());
            var profile = new ProfileService(agent.Object) { ActivePadea = new Infrastructure.Models.Mailbox(new MailAddress("Pat Doe", "pat@example.com"), null, true) };
            var actions = new Mock<IMailMessageActionService>();
            actions.Setup(a => a.DeleteSenderAsync(It.IsAny<DataContainerCategoryNames>(), It.IsAny<ManagedSource>(), It.IsAny<string>(), It.IsAny<CancellationToken>())).Returns(Task.FromResult(true));
            actions.Setup(a => a.PermitSenderAsync(It.IsAny<ManagedSource>(), It.IsAny<string>(), It.IsAny<CancellationToken>())).Returns(Task.FromResult(true));
            var shell = new Shell();
            var messages = new MessageService(shell.RegionManager, shell.Events, agent.Object, profile, null, null, null, actions.Object, null, null, null);
            messages.Initialise();

            var sender = (ManagedSenderDataItemViewModel)messages.GetManagedSendersAsync(Guid.NewGuid(), DataContainerCategoryNames.ManagedSendersBlocked, null, CancellationToken.None).Result.List.Single();

            Assert.True(sender.IsDeleteSenderEnabled && sender.IsPermitSenderEnabled);
            Assert.True(sender.DeleteSenderCommand.CanExecute(sender));
            sender.DeleteSenderCommand.Execute(sender);
            Assert.True(sender.PermitSenderCommand.CanExecute(sender));
            sender.PermitSenderCommand.Execute(sender);

            actions.Verify(a => a.DeleteSenderAsync(DataContainerCategoryNames.ManagedSendersBlocked, It.Is<ManagedSource>(s => s.From == "spam@corp.example" && s.Token == "tok-1"), "pat@example.com", It.IsAny<CancellationToken>()));
            actions.Verify(a => a.PermitSenderAsync(It.Is<ManagedSource>(s => s.From == "spam@corp.example"), "pat@example.com", It.IsAny<CancellationToken>()));
            containers.Verify(c => c.NotifyRefresh(It.IsAny<Func<IDataItemViewModel>>()), Times.Exactly(2));
        }
    }
}
