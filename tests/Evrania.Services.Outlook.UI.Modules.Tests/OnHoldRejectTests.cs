using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Outlook.UI.Modules.Mailbox.Views;
using Evrania.Services.Windows.Interfaces.Data;
using Moq;
using Xunit;

namespace Evrania.Services.Outlook.UI.Modules.Tests
{
    /// <summary>
    /// Rejecting on-hold items from the reject panel: the message list opens it with the items, the panel hands the
    /// reason, narrative and notice to the mail action service and tells the list how it went. The action service
    /// is a test double: the real one reaches the local service over a pipe Mono can't open.
    /// </summary>
    public class OnHoldRejectTests
    {
        private readonly Shell _shell = new Shell();
        private readonly Mock<IMailMessageActionService> _actions = new Mock<IMailMessageActionService>();
        private readonly OnHoldItemRejectSlidingPanelViewModel _panel;
        private readonly List<bool> _answers = new List<bool>();

        public OnHoldRejectTests()
        {
            _panel = new OnHoldItemRejectSlidingPanelViewModel(_shell.RegionManager, _shell.Events, _shell.Agent, _shell.Profile, null,
                new Mock<IAlertService>().Object, _actions.Object);
        }

        private void Open(IEnumerable<HoldQueueItem> items)
        {
            // The list opens the panel under the name 014 publishes; the panel listens under its own.
            _shell.Events.GetEvent<ActivateSlidingPanelEvent<IEnumerable<HoldQueueItem>, Action<bool>>>().Publish(
                new ActivateSlidingPanelWithResponse<IEnumerable<HoldQueueItem>, Action<bool>>
                {
                    ViewName = ViewNames.OnHoldItemRejectConfirmationView,
                    Data = items,
                    Response = _answers.Add
                });
        }

        [Fact]
        public void RejectSendsReasonNarrativeAndNoticeAndAnswersTheList()
        {
            var items = new[] { new HoldQueueItem { Token = "MTOKEN:7" } };
            _actions.Setup(a => a.RejectOnHoldItemsAsync(items, "MESSAGE_CONTAINS_CONFIDENTIAL_INFORMATION", "Not for outside", true, CancellationToken.None))
                .Returns(Task.FromResult(true));

            Open(items);
            Assert.True(_panel.IsOpen);
            Assert.Equal(RejectionReasonNames.INAPPROPRIATE_COMMUNICATION, _panel.RejectionReasonSelect);
            _panel.RejectionReasonSelect = RejectionReasonNames.MESSAGE_CONTAINS_CONFIDENTIAL_INFORMATION;
            _panel.Narrative = "Not for outside";
            _panel.SendRejectionNotice = true;
            _panel.RejectOnHoldItemsCommand.Execute(null);

            Assert.False(_panel.IsOpen);
            Assert.Equal(new[] { true }, _answers);

            // Opening again starts from the defaults, not the last rejection's choices.
            Open(items);
            Assert.Equal(string.Empty, _panel.Narrative);
            Assert.False(_panel.SendRejectionNotice);
        }

        [Fact]
        public void NoItemsOrCancelRejectNothing()
        {
            Open(Enumerable.Empty<HoldQueueItem>());
            _panel.RejectOnHoldItemsCommand.Execute(null);
            Open(new[] { new HoldQueueItem { Token = "MTOKEN:8" } });
            _panel.CancelRejectCommand.Execute(null);

            Assert.Equal(new[] { false, false }, _answers);
            _actions.Verify(a => a.RejectOnHoldItemsAsync(It.IsAny<IEnumerable<HoldQueueItem>>(), It.IsAny<string>(), It.IsAny<string>(),
                It.IsAny<bool>(), It.IsAny<CancellationToken>()), Times.Never);
        }
    }
}
