using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Xunit;

namespace Evrania.Services.Outlook.UI.Infrastructure.Tests
{
    /// <summary>
    /// The export queue: a session of message tokens is queued for a destination folder and worked through by
    /// the export worker. With no local service to fetch the messages from (the agent is not started), each
    /// message fails and the session still ends.
    /// </summary>
    public class ExportManagerServiceTests
    {
        [Fact]
        public void QueuesTheMessagesAndEndsTheSessionWhenNoneCanBeFetched()
        {
            var service = new ExportManagerService(new NoServiceAgent(), new NoProfileService());
            var failed = new ConcurrentBag<string>();
            var completed = new ManualResetEventSlim();
            IExportSession queued = null;
            service.SessionQueued += s => queued = s;
            service.SessionTokenExportFailed += (s, token, ex) => failed.Add(token);
            service.SessionCompleted += s => completed.Set();

            var session = service.StartExportAsync(new[] { "MTOKEN:1", "MTOKEN:2" }, new PathItem("Exported", "folder-1", null, false)).Result;

            Assert.Same(session, queued);
            Assert.Equal("Exported", session.Destination.Name);
            Assert.True(completed.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(ExportStatusNames.Completed, session.Status);
            Assert.Equal(new[] { "MTOKEN:1", "MTOKEN:2" }, failed.ToArray().OrderBy(t => t));
            Assert.Equal(new[] { "MTOKEN:1", "MTOKEN:2" }, session.QueryTokens(ExportStatusNames.Faulted).OrderBy(t => t));
        }

        private sealed class NoServiceAgent : IServiceAgent
        {
            public Evrania.Services.Outlook.Extension.Server.ServiceAgent Instance => null;

            public bool IsInstanceInitialised => false;
        }

        private sealed class NoProfileService : IProfileService
        {
            public event EventHandler<ActivePadeaChangedEventArgs> ActivePadeaChanged;

            public IMailApplication MailApplication => null;

            public Mailbox PrimaryPadea { get; set; }

            public Mailbox ActivePadea { get; set; }

            public ObservableCollection<Mailbox> DelegateMailboxes { get; set; }

            public void ChangeActiveMailbox(Mailbox mailbox)
            {
            }

            public void ChangeActiveMailboxToPrimary()
            {
            }

            public void ChangeActiveMailboxToPrimary(MenuNames navigationTarget, params object[] navigationParameters)
            {
            }

            public void Initialise(object data = null)
            {
            }
        }
    }
}
