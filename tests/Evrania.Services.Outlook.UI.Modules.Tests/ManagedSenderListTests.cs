using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Commands;
using Moq;
using Xunit;
using ExtensionServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.UI.Modules.Tests
{
    /// <summary>A managed-senders list as 014's MessageService builds it.</summary>
    public class ManagedSenderListTests
    {
        /// <summary>MessageService as the shell builds it, over a container service that lists the blocked senders given.</summary>
        private static MessageService NewMessageService(IMailMessageActionService actions, out Mock<IDataContainerService> containers, params ManagedSource[] blocked)
        {
            containers = new Mock<IDataContainerService>();
            containers.Setup(c => c.GetManagedSenders(ManagedSource.BLOCKED_SOURCE, false, false)).Returns(blocked);
            var locator = new Mock<IServiceLocator>();
            locator.Setup(l => l.GetInstance<IDataContainerService>()).Returns(containers.Object);
            locator.Setup(l => l.GetInstance<IAlertService>()).Returns(new Mock<IAlertService>().Object);
            ServiceLocator.SetLocatorProvider(() => locator.Object);
            var agent = new Mock<IServiceAgent>();
            agent.Setup(a => a.Instance).Returns(new ExtensionServiceAgent());
            var profile = new ProfileService(agent.Object) { ActivePadea = new Infrastructure.Models.Mailbox(new MailAddress("Pat Doe", "pat@example.com"), null, true) };
            var shell = new Shell();
            var messages = new MessageService(shell.RegionManager, shell.Events, agent.Object, profile, null, null, null, actions, null, null, null);
            messages.Initialise();
            return messages;
        }

        /// <summary>
        /// Each listed sender carries the commands its list offers for the details commands bar; the remove and permit
        /// buttons (bound with the item as parameter) reach the mail action service for that sender.
        /// </summary>
        [Fact]
        public void BlockedSenderIsRemovedAndPermittedThroughItsOwnCommands()
        {
            var actions = new Mock<IMailMessageActionService>();
            actions.Setup(a => a.DeleteSenderAsync(It.IsAny<DataContainerCategoryNames>(), It.IsAny<ManagedSource>(), It.IsAny<string>(), It.IsAny<CancellationToken>())).Returns(Task.FromResult(true));
            actions.Setup(a => a.PermitSenderAsync(It.IsAny<ManagedSource>(), It.IsAny<string>(), It.IsAny<CancellationToken>())).Returns(Task.FromResult(true));
            var messages = NewMessageService(actions.Object, out var containers, new ManagedSource("tok-1", "spam@corp.example", BlockType.Blocked));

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

        /// <summary>
        /// A managed-senders list's show option, chosen in 013's SearchDataView options menu: the filter composer's
        /// FilterOptionCommand makes it current and filters again, SearchService hands CurrentFilterOption to the list as
        /// the filter context's FilterOption, and 014's MessageService lists the senders of that kind.
        /// </summary>
        [Fact]
        public void DomainsOptionListsTheBlockedDomainsOnly()
        {
            var messages = NewMessageService(null, out _, new ManagedSource("tok-1", "spam@corp.example", BlockType.Blocked), new ManagedSource("tok-2", "spam.example", BlockType.Blocked));
            var filtered = false;
            IFilterComposerDataViewModel composer = new ManagedSendersFilterComposerDataViewModel(DataContainerCategoryNames.ManagedSendersBlocked)
            {
                FilterCommand = new DelegateCommand<string>(f => filtered = true)
            };

            Assert.True(composer.FilterOptionCommand.CanExecute(ManagedSendersShowOptionNames.Domains));
            composer.FilterOptionCommand.Execute(ManagedSendersShowOptionNames.Domains);
            var filter = new FilterContext { Filter = composer.Filter, FilterOption = composer.CurrentFilterOption, IsDefaultState = composer.IsDefaultState };
            var senders = messages.GetManagedSendersAsync(Guid.NewGuid(), DataContainerCategoryNames.ManagedSendersBlocked, filter, CancellationToken.None).Result.List;

            Assert.True(filtered);
            Assert.Equal(new[] { "spam.example" }, senders.Cast<ManagedSenderDataItemViewModel>().Select(s => s.From));
        }
    }
}
