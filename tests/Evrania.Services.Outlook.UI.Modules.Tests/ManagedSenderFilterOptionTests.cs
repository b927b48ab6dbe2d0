using System;
using System.Linq;
using System.Threading;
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
    /// <summary>
    /// A managed-senders list's show option, chosen in 013's SearchDataView options menu: the filter composer's
    /// FilterOptionCommand makes it current and filters again, SearchService hands CurrentFilterOption to the list as
    /// the filter context's FilterOption, and 014's MessageService lists the senders of that kind.
    /// </summary>
    public class ManagedSenderFilterOptionTests
    {
        [Fact]
        public void DomainsOptionListsTheBlockedDomainsOnly()
        {
            var containers = new Mock<IDataContainerService>();
            containers.Setup(c => c.GetManagedSenders(ManagedSource.BLOCKED_SOURCE, false, false))
                .Returns(new[] { new ManagedSource("tok-1", "spam@corp.example", BlockType.Blocked), new ManagedSource("tok-2", "spam.example", BlockType.Blocked) });
            var locator = new Mock<IServiceLocator>();
            locator.Setup(l => l.GetInstance<IDataContainerService>()).Returns(containers.Object);
            locator.Setup(l => l.GetInstance<IAlertService>()).Returns(new Mock<IAlertService>().Object);
            ServiceLocator.SetLocatorProvider(() => locator.Object);
            var agent = new Mock<IServiceAgent>();
            agent.Setup(a => a.Instance).Returns(new ExtensionServiceAgent());
            var profile = new ProfileService(agent.Object) { ActivePadea = new Infrastructure.Models.Mailbox(new MailAddress("Pat Doe", "pat@example.com"), null, true) };
            var shell = new Shell();
            var messages = new MessageService(shell.RegionManager, shell.Events, agent.Object, profile, null, null, null, null, null, null, null);
            messages.Initialise();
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
