using System;
using System.IO;
using System.Linq;
using System.Threading;
using CloudApi;
using Evrania.Services.Windows.Core.Modules.Outlook;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Model.Exceptions;
using Evrania.Services.Windows.Model;
using Ninject;
using Xunit;
using MailAddress = Evrania.Services.Windows.Interfaces.Data.MailAddress;

namespace Evrania.Services.Windows.Core.Tests
{
    /// <summary>IOutlookService's operations through OutlookService as the service's kernel builds it (one
    /// instance per add-in connection), each call made under the session the add-in's headers name.</summary>
    public class OutlookServiceTests : IClassFixture<ServiceFixture>
    {
        private const string Profile = "Work";
        private readonly ServiceFixture _fixture;

        public OutlookServiceTests(ServiceFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>One add-in connection: the kernel builds the service under the session of the
        /// connection's first message, and every call runs under a session built afresh from its headers.</summary>
        private sealed class Connection : IDisposable
        {
            private readonly string _osUser;
            private readonly string _padea;

            public Connection(ServiceFixture fixture, string osUser, string padea = DemoData.DemoUser)
            {
                _osUser = osUser;
                _padea = padea;
                using (new MswContext(SessionId))
                {
                    Service = fixture.Kernel.Get<OutlookService>();
                }
            }

            public OutlookService Service { get; }

            public ClientSessionId SessionId => ClientSessionId.Create(_osUser, Profile, _padea, 4242);

            public T Call<T>(Func<OutlookService, T> operation)
            {
                using (new MswContext(SessionId))
                {
                    return operation(Service);
                }
            }

            public void Call(Action<OutlookService> operation)
            {
                using (new MswContext(SessionId))
                {
                    operation(Service);
                }
            }

            /// <summary>The add-in's sign-in (023 ServiceAgent.Login): the password the user entered, then
            /// the authentication that registers the device.</summary>
            public Connection SignIn()
            {
                Call(s => s.SetMcServiceBasicCredential(AuthMethodType.Normal, DemoData.DemoPassword, null));
                Call(s => s.AuthenticateMcService());
                return this;
            }

            public void Dispose()
            {
                Service.Dispose();
            }
        }

        [Fact]
        public void SignsInWithPasswordAndReportsTheAuthState_WrongPasswordRefused()
        {
            using (var connection = new Connection(_fixture, "auth-user"))
            {
                var refused = Assert.Throws<MsdAuthMethodException>(() =>
                    connection.Call(s => s.SetMcServiceBasicCredential(AuthMethodType.Normal, "not-the-password", null)));
                Assert.Equal(AuthMethodStatus.InvalidCredential, refused.Method.AuthStatus);
                Assert.Equal(GlobalAuthStatus.InvalidCredential, connection.Call(s => s.GetMcAuthenticationState()).GlobalStatus);

                connection.Call(s => s.SetMcServiceBasicCredential(AuthMethodType.Normal, DemoData.DemoPassword, null));
                var environment = connection.Call(s => s.AuthenticateMcService());

                Assert.Contains(environment.Capabilities, c => c.Name == "Archive.Search" && c.Enabled);
                var state = connection.Call(s => s.GetMcAuthenticationState());
                Assert.Equal(GlobalAuthStatus.Succeeded, state.GlobalStatus);
                Assert.Equal(AuthMethodType.Normal, state.EffectiveMethodType);
            }
        }

        [Fact]
        public void SetOptionIsReadBack()
        {
            using (var connection = new Connection(_fixture, "option-user"))
            {
                Assert.Equal("default", connection.Call(s => s.GetOption(OptionScope.User, "Outlook.Options.ReadingPane", "default")));

                connection.Call(s => s.SetOption(OptionScope.User, "Outlook.Options.ReadingPane", "bottom"));

                Assert.Equal("bottom", connection.Call(s => s.GetOption(OptionScope.User, "Outlook.Options.ReadingPane", "default")));
            }
        }

        [Fact]
        public void ListsAddsAndRemovesManagedSenders()
        {
            using (var connection = new Connection(_fixture, "senders-user").SignIn())
            {
                var blocked = new ManagedSource("pest@nuisance.example", BlockType.ManualBlocked);

                var added = Assert.Single(connection.Call(s => s.AddWhiteListEntries(DemoData.DemoUser, new[] { blocked })));
                var listed = connection.Call(s => s.GetAllWhiteList(DemoData.DemoUser, null));
                Assert.Contains(listed, m => m.From == "pest@nuisance.example" && m.BlockType == BlockType.ManualBlocked);
                Assert.Contains(listed, m => m.From == "spam@junk.example");

                connection.Call(s => s.DeleteWhitelistEntries(DemoData.DemoUser, new[] { added }));

                Assert.DoesNotContain(connection.Call(s => s.GetAllWhiteList(DemoData.DemoUser, null)), m => m.From == "pest@nuisance.example");
            }
        }

        [Fact]
        public void ListsPersonalOnHoldItems_ReleasesOne_RejectsOneWithReason()
        {
            using (var connection = new Connection(_fixture, "hold-user").SignIn())
            {
                var held = connection.Call(s => s.GetPersonalOnHoldItems(DemoData.DemoUser, 10, null)).Items;
                var prize = held.Single(i => i.Subject == "You won a prize");
                var spreadsheet = held.Single(i => i.Subject == "Large spreadsheet");
                Assert.DoesNotContain(held, i => i.Subject == "Password reset for your account");

                connection.Call(s => s.ReleaseHoldQueueItems(new[] { spreadsheet }));
                connection.Call(s => s.RejectHoldQueueItemsWithReason(new[] { prize }, "Spam", "Unsolicited offer", true));

                lock (_fixture.Server.Store.Sync)
                {
                    var store = _fixture.Server.Store.HoldItems;
                    Assert.Equal("released", store.Single(i => i.Subject == "Large spreadsheet").State);
                    var rejected = store.Single(i => i.Subject == "You won a prize");
                    Assert.Equal(new[] { "rejected", "Spam", "Unsolicited offer" }, new[] { rejected.State, rejected.RejectReason, rejected.RejectNarrative });
                    Assert.True(rejected.SenderNotified);
                }
                Assert.Empty(connection.Call(s => s.GetPersonalOnHoldItems(DemoData.DemoUser, 10, null)).Items);
            }
        }

        [Fact]
        public void SearchesTheArchiveAndSavesTheSearch()
        {
            const string Query = "<xmlquery><metadata page-size=\"10\"/><muse><text>invoice</text></muse></xmlquery>";
            using (var connection = new Connection(_fixture, "search-user").SignIn())
            {
                var result = connection.Call(s => s.Search(Query, "Invoices", null, true));

                Assert.Contains(result.Results, r => r.Subject == "Invoice 1043");
                Assert.Contains(connection.Call(s => s.GetSavedSearches(RetainType.Recent)), q => q.Name == "Invoices" && q.SearchXml == Query);

                var saved = connection.Call(s => s.AddSavedSearch(RetainType.Saved, "Invoices", Query));

                Assert.Contains(connection.Call(s => s.GetSavedSearches(RetainType.Saved)), q => q.Id == saved.Id && q.Name == "Invoices");
            }
        }

        [Fact]
        public void ListsArchiveFoldersAndAddsAFavourite()
        {
            using (var connection = new Connection(_fixture, "folders-user").SignIn())
            {
                var folders = connection.Call(s => s.GetArchiveFolders_Folders(DemoData.DemoUser, true, null, 1)).Folders;
                var inbox = folders.First();
                Assert.Contains(connection.Call(s => s.GetArchiveFoldersMessages(DemoData.DemoUser, true, inbox.Id, 0, 10, default(ArchiveFoldersMessageSortField))).Messages,
                    m => m.Subject == "Quarterly report");

                connection.Call(s => s.AddArchiveFoldersFavourite(DemoData.DemoUser, inbox.Id, "My inbox"));

                var favourite = Assert.Single(connection.Call(s => s.GetArchiveFoldersFavourites(DemoData.DemoUser)).Favourites);
                Assert.Equal(new[] { inbox.Id, "My inbox" }, new[] { favourite.FolderPath, favourite.Name });
            }
        }

        [Fact]
        public void GetsAMessageAndItsBody()
        {
            using (var connection = new Connection(_fixture, "message-user").SignIn())
            {
                var token = connection.Call(s => s.Search("<xmlquery><metadata page-size=\"10\"/><muse><text>quarterly</text></muse></xmlquery>", null, null, false)).Results.Single().Token;

                var message = connection.Call(s => s.GetMailMessage(token));
                var body = connection.Call(s => s.GetMailMessageBody(token, BodyType.PlainText));

                Assert.Equal("Quarterly report", message.Subject);
                Assert.Equal("alice@partner.example", message.From.Address);
                Assert.Contains("please find the quarterly report attached", body);
            }
        }

        [Fact]
        public void QueuesALargeFileSendAndListsIt()
        {
            var file = Path.Combine(_fixture.DataFolder, "plans.bin");
            File.WriteAllBytes(file, new byte[64 * 1024]);
            using (var connection = new Connection(_fixture, "lfs-user").SignIn())
            {
                connection.Call(s => s.EnableLfsMessageQueue(false));
                var attachment = new LargeFileAttachmentInfo(file, "plans.bin", false, null, 64 * 1024);

                var id = connection.Call(s => s.SendLargeFilesMail("Plans", new MailAddress("Demo User", DemoData.DemoUser), new[] { new MailAddress("Alice", "alice@partner.example") },
                    null, null, null, "The plans.", BodyType.PlainText, new[] { attachment }, "entry-1", new LfsMetaData()));

                var queued = Assert.Single(connection.Call(s => s.GetQueuedUploads()));
                Assert.Equal(new object[] { id, "Plans", "entry-1" }, new object[] { queued.RepositoryId, queued.MessageSubject, queued.MailItemEntryId });

                // Resumed, the queue uploads the file and sends the message through the cloud.
                connection.Call(s => s.EnableLfsMessageQueue(true));
                var sent = DateTime.UtcNow.AddSeconds(30);
                while (connection.Call(s => s.GetQueuedUploads().Concat(s.GetActiveUploads()).Any()) && DateTime.UtcNow < sent)
                {
                    Thread.Sleep(100);
                }

                lock (_fixture.Server.Store.Sync)
                {
                    var send = Assert.Single(_fixture.Server.Store.LfsSends, l => l.Subject == "Plans");
                    Assert.Equal(new[] { "alice@partner.example" }, send.Recipients);
                }
            }
        }

        [Fact]
        public void GetsSecureMessagePoliciesAndRecallsASecureMessage()
        {
            using (var connection = new Connection(_fixture, "secure-user").SignIn())
            {
                var policies = connection.Call(s => s.GetSecureMessagePolicies());
                Assert.Equal(new[] { "Secure messaging", "Secure, no print or download" }, policies.Select(p => p.Description));

                var sent = connection.Call(s => s.SearchSecureMessages("<xmlquery><metadata page-size=\"10\"/><muse><text>contract</text></muse></xmlquery>", null, null)).Results.Single();
                var detail = connection.Call(s => s.RecallSecureMessage(sent.Token));

                Assert.NotNull(detail);
                lock (_fixture.Server.Store.Sync)
                {
                    Assert.True(_fixture.Server.Store.Messages.Single(m => m.Subject == "Contract draft (secure)").Recalled);
                }
            }
        }

        [Fact]
        public void NoticesANewVersionAndDownloadsItsInstaller()
        {
            var update = new CloudUpdate { FileName = "Evrania-update-test.msi", Version = "99.1.2.3", Content = Guid.NewGuid().ToByteArray() };
            // Where 028's AutoUpdate keeps the installers it downloads.
            var downloaded = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evrania", "Updates", update.FileName);
            lock (_fixture.Server.Store.Sync)
            {
                _fixture.Server.Store.Updates.Add(update);
            }

            try
            {
                using (var connection = new Connection(_fixture, "update-user").SignIn())
                {
                    var addIn = new AddInCallback();
                    OutlookCallbackCache.RegisterCallback(connection.SessionId, addIn);

                    Assert.Equal("99.1.2.3", connection.Call(s => s.GetLatestVersion()).Version);

                    // The update checker tells the add-in and downloads the installer the manifest names.
                    var until = DateTime.UtcNow.AddSeconds(30);
                    while (!update.Content.SequenceEqual(connection.Call(s => s.GetMsiInstallerBinary()) ?? new byte[0]) && DateTime.UtcNow < until)
                    {
                        Thread.Sleep(100);
                    }

                    Assert.Equal(update.Content, connection.Call(s => s.GetMsiInstallerBinary()));
                    lock (addIn.Notifications)
                    {
                        var notice = Assert.Single(addIn.Notifications, n => n.Type == NotificationType.NewUpdateAvailable);
                        Assert.Equal("99.1.2.3", ((LatestVersion)notice.Data).Version);
                    }
                }
            }
            finally
            {
                lock (_fixture.Server.Store.Sync)
                {
                    _fixture.Server.Store.Updates.Remove(update);
                }

                File.Delete(downloaded);
            }
        }

        [Fact]
        public void SearchesHelpArticlesAndGetsOne()
        {
            using (var connection = new Connection(_fixture, "help-user"))
            {
                var found = connection.Call(s => s.HelpSearch(new HelpSearchParameters { Text = "large files" }));

                var article = Assert.Single(found.Items);
                Assert.Equal("Sending large files", article.Title);
                Assert.Equal(_fixture.Server.BaseUri.AbsoluteUri + "s/article/Sending-large-files", article.AbsoluteUrl);

                var content = Assert.Single(connection.Call(s => s.GetHelpContent("ka0003", "en-US")).Items);
                Assert.Equal("Searching the archive", content.Title);
                Assert.StartsWith("Search your archived messages", content.Summary);
            }
        }

        [Fact]
        public void SignsInWithTheKeyOfTheSingleSignOnProvider_ThenRefreshesTheExpiredBinding()
        {
            using (var connection = new Connection(_fixture, "sso-user", DemoData.SsoUser))
            {
                // The add-in's SSO view opens the provider's page the service names and hands over the key.
                var sso = connection.Call(s => s.GetSingleSignOnData());
                connection.Call(s => s.SetMcServiceSsoKey(AddInCallback.SignInAtProvider(sso, DemoData.SsoUser, DemoData.SsoPassword)));
                connection.Call(s => s.AuthenticateMcService());

                var state = connection.Call(s => s.GetMcAuthenticationState());
                Assert.Equal(new object[] { GlobalAuthStatus.Succeeded, AuthMethodType.Sso }, new object[] { state.GlobalStatus, state.EffectiveMethodType });

                CloudBinding first;
                lock (_fixture.Server.Store.Sync)
                {
                    first = _fixture.Server.Store.Bindings.Values.Single(b => b.Email == DemoData.SsoUser && !b.Revoked);
                    first.Created = DateTime.UtcNow.AddDays(-31);
                }

                connection.Call(s => s.AuthenticateMcService());

                lock (_fixture.Server.Store.Sync)
                {
                    Assert.True(first.Revoked);
                    Assert.False(_fixture.Server.Store.Bindings.Values.Single(b => b.Email == DemoData.SsoUser && !b.Revoked).Expired);
                }
            }
        }

        [Fact]
        public void SingleSignOnUserIsSignedInThroughTheAddInWhenItConnects()
        {
            using (var connection = new Connection(_fixture, "sso-connect-user", DemoData.SsoUser))
            {
                OutlookCallbackCache.RegisterCallback(connection.SessionId, new AddInCallback(DemoData.SsoUser, DemoData.SsoPassword));

                var environment = connection.Call(s => s.AuthenticateMcService());

                Assert.Contains(environment.Capabilities, c => c.Name == "Archive.Search" && c.Enabled);
                Assert.Equal(AuthMethodType.Sso, connection.Call(s => s.GetMcAuthenticationState()).EffectiveMethodType);
            }
        }

        [Fact]
        public void ReportsAMessageAsSpam()
        {
            using (var connection = new Connection(_fixture, "spam-user").SignIn())
            {
                CloudMessage invoice;
                lock (_fixture.Server.Store.Sync)
                {
                    invoice = _fixture.Server.Store.Messages.Single(m => m.Subject == "Invoice 1043");
                }

                var smash = new MailXSmash { Subject = invoice.Subject, From = new MailAddress(invoice.From.Name, invoice.From.Address), HeaderDate = invoice.Received,
                    RecipientAddress = DemoData.DemoUser, InternetMessageId = invoice.InternetMessageId };

                connection.Call(s => s.ReportAsSpam(new[] { smash }, ReportSpamType.Spam, DemoData.DemoUser));

                lock (_fixture.Server.Store.Sync)
                {
                    var report = Assert.Single(_fixture.Server.Store.Reports);
                    Assert.Equal(new[] { "report-email", DemoData.DemoUser, invoice.Id }, new[] { report.Kind, report.Reporter, report.MessageId });
                }
            }
        }
    }
}
