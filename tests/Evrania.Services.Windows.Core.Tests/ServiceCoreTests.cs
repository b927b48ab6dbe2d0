using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.ServiceModel.Channels;
using System.Threading;
using Castle.DynamicProxy;
using CloudApi;
using Evrania.Mapi.Stubbing.Model;
using Evrania.Services.Windows.Core.Application;
using Evrania.Services.Windows.Core.Application.Persistence;
using Evrania.Services.Windows.Core.Application.Repositories;
using Evrania.Services.Windows.Core.Application.WCF;
using Evrania.Services.Windows.Core.Application.StreamCache;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Ninject;
using Ninject.Extensions.Wcf;
using Xunit;

namespace Evrania.Services.Windows.Core.Tests
{
    /// <summary>The service's kernel (InjectionModule, SQLite mode) with its store in a temporary folder
    /// (setting Global.OverrideDataFolder), and the cloud API stand-in with its demo data on a free loopback
    /// port (setting Global.AutoDiscovery.GridOverrideUrl), which is also the update feed (settings
    /// vellenia4.overrideupdateurl and Global.AutoUpdate.URL) and the help articles' address (setting
    /// HelpService.Endpoint); all settings through the settings.mcx feed.</summary>
    public sealed class ServiceFixture : IDisposable
    {
        public ServiceFixture()
        {
            Server = new CloudApiServer();
            DemoData.Seed(Server.Store);
            Server.Start(0);
            DataFolder = Path.Combine(Path.GetTempPath(), "evrania-core-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            // The sign-in key files go to the user's application data (CredentialStore): here, the same folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataFolder);
            MstToolFeed.Instance.Options["global.autodiscovery.gridoverrideurl"] = Server.BaseUri.AbsoluteUri.TrimEnd('/');
            MstToolFeed.Instance.Options["global.overridedatafolder"] = DataFolder;
            MstToolFeed.Instance.Options["vellenia4.overrideupdateurl"] = "true";
            MstToolFeed.Instance.Options["global.autoupdate.url"] = Server.BaseUri.AbsoluteUri + "update/descriptor/latest/";
            MstToolFeed.Instance.Options["helpservice.endpoint"] = Server.BaseUri.AbsoluteUri.TrimEnd('/');
            Kernel = new StandardKernel(new InjectionModule());
            KernelContainer.Kernel = Kernel;
        }

        public CloudApiServer Server { get; }

        public string DataFolder { get; }

        public IKernel Kernel { get; }

        public void Dispose()
        {
            Server.Stop();
            CacheManager.DisposeAllInstances();
            SqliteVersionedPersistence.DisposeAll();
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    public class ServiceCoreTests : IClassFixture<ServiceFixture>
    {
        private const string Profile = "Work";
        private readonly ServiceFixture _fixture;

        public ServiceCoreTests(ServiceFixture fixture)
        {
            _fixture = fixture;
        }

        private static ClientSessionId Session(string osUser)
        {
            return ClientSessionId.Create(osUser, Profile, DemoData.DemoUser, 4242);
        }

        /// <summary>What the add-in's sign-in leaves in the store: the session's cloud binding
        /// (discovery and a password sign-in through the kernel's cloud classes).</summary>
        private void SignIn(ClientSessionId sessionId)
        {
            using (new MswContext(sessionId))
            using (var persistence = _fixture.Kernel.Get<IPersistence>())
            {
                var service = _fixture.Kernel.Get<IMsoService>();
                _fixture.Kernel.Get<IUserDiscovery>().DiscoverAndCache(service, persistence, sessionId);
                var response = _fixture.Kernel.Get<IMcAuthService>().Authenticate(service.EndpointAddress, sessionId.Padea, AuthMethodType.Normal,
                    new NameValueCollection { { AuthMethod.PasswordParamKey, DemoData.DemoPassword } }, null, null);
                new CredentialStore(persistence).SaveToken(sessionId, response.ApiBinding);
            }
        }

        private static FILETIME FileTime(DateTime utc)
        {
            var ticks = utc.ToFileTimeUtc();
            return new FILETIME { dwLowDateTime = unchecked((int)ticks), dwHighDateTime = (int)(ticks >> 32) };
        }

        [Fact]
        public void StubViewerSessionReturnsMessageDetailsAndBodyFromTheCloud()
        {
            SignIn(Session("stub-user"));
            var report = _fixture.Server.Store.Messages.Single(m => m.Subject == "Quarterly report");
            var resources = new Dictionary<string, string> { { "Stub_UnknownError", "unknown" }, { "Stub_DetailedDetailsError", "details" }, { "Stub_DetailedBodyError", "body" } };

            var session = _fixture.Kernel.Get<IStubViewerSession>();
            session.Logon("stub-user", Profile, null, 4242);
            var detail = session.GetMessageDetail(DemoData.DemoUser, report.Smash, FileTime(report.Received), resources);

            Assert.Equal(MessageBodyFormat.Text | MessageBodyFormat.Html, detail.BodyFormats);
            var attachment = Assert.Single(detail.Attachments);
            Assert.Equal("report.txt", attachment.Name);
            var body = session.GetMessageBody(DemoData.DemoUser, detail.EvraniaId, MessageBodyFormat.Text, resources);
            Assert.Contains("please find the quarterly report attached", body);
        }

        [Fact]
        public void StubViewerSessionReportsItsErrorWithResourcesGivenAsAListOfPairs()
        {
            var resources = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Stub_UnknownError", "unknown"), new KeyValuePair<string, string>("Stub_DetailedBodyError", "body")
            };

            var session = _fixture.Kernel.Get<IStubViewerSession>();
            session.Logon("stub-list-user", Profile, null, 4242);
            var error = Assert.Throws<ApplicationException>(() => session.GetMessageBody(DemoData.DemoUser, "no-such-id", MessageBodyFormat.Text | MessageBodyFormat.Html, resources));

            Assert.Equal(new[] { "unknown", "body" }, new[] { error.Message, error.InnerException.Message });
        }

        [Fact]
        public void SessionSettingPersistsInTheStoreAndReadsBack()
        {
            var sessionId = Session("settings-user");
            using (new MswContext(sessionId))
            {
                using (var persistence = _fixture.Kernel.Get<IPersistence>())
                {
                    new ConfigMgr(persistence, null, MstToolFeed.Instance, null).Write(sessionId, "Outlook.Options.TestSetting", "on");
                }

                // The store is closed when its last persistence goes; the value is read back from the file.
                using (var persistence = _fixture.Kernel.Get<IPersistence>())
                {
                    Assert.Equal("on", new ConfigMgr(persistence, null, MstToolFeed.Instance, null).Read(sessionId, "Outlook.Options.TestSetting", null));
                    Assert.Null(new ConfigMgr(persistence, null, MstToolFeed.Instance, null).Read(Session("other-user"), "Outlook.Options.TestSetting", null));
                }
            }
        }

        [Fact]
        public void AttachmentIsServedFromTheCacheOnTheSecondRead()
        {
            var sessionId = Session("cache-user");
            SignIn(sessionId);
            var report = _fixture.Server.Store.Messages.Single(m => m.Subject == "Quarterly report");
            var cloudAttachment = report.Attachments.Single();
            var original = cloudAttachment.Content;
            using (new MswContext(sessionId))
            {
                var mail = _fixture.Kernel.Get<IMailRepository>();
                var token = mail.GetMessageDetailByStubToken(sessionId, DemoData.DemoUser, report.Smash, report.Received).Attachments.Single().Token;

                var first = new byte[original.Length];
                Assert.Equal(original.Length, mail.ReadAttachmentChunk(DemoData.DemoUser, token, first, 0, 0, first.Length));
                try
                {
                    lock (_fixture.Server.Store.Sync)
                    {
                        cloudAttachment.Content = new byte[original.Length];
                    }

                    var second = new byte[original.Length];
                    Assert.Equal(original.Length, _fixture.Kernel.Get<IMailRepository>().ReadAttachmentChunk(DemoData.DemoUser, token, second, 0, 0, second.Length));
                    Assert.Equal(original, first);
                    Assert.Equal(original, second);
                }
                finally
                {
                    lock (_fixture.Server.Store.Sync)
                    {
                        cloudAttachment.Content = original;
                    }
                }
            }
        }

        /// <summary>A cloud whose first recent-contacts call waits until released; later calls answer at once.</summary>
        private sealed class SlowFirstContactsCall : IInterceptor
        {
            public readonly ManualResetEvent Release = new ManualResetEvent(false);
            private int _calls;

            public void Intercept(IInvocation invocation)
            {
                if (Interlocked.Increment(ref _calls) == 1) Release.WaitOne();
                invocation.ReturnValue = new[] { new MailAddress("Alice", "alice@example.com") };
            }
        }

        [Fact]
        public void RecentContactsOfASlowFirstCallAreServedOnceEach()
        {
            var cloud = new SlowFirstContactsCall();
            var cache = new ArchiveSearchCacheManager(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IMsoService>(cloud));
            using (new MswContext(Session("contacts-user")))
            {
                // Past the call timeout the contacts are fetched on this thread; then the first call returns.
                var first = cache.GetRecentContacts().Count();
                cloud.Release.Set();
                Thread.Sleep(1000);

                Assert.Equal(new[] { 1, 1 }, new[] { first, cache.GetRecentContacts().Count() });
            }
        }

        [Fact]
        public void SecureMessageFetchedFromTheCloudCarriesItsSecureDetail()
        {
            var sessionId = Session("secure-detail-user");
            SignIn(sessionId);
            var contract = _fixture.Server.Store.Messages.Single(m => m.Subject == "Contract draft (secure)");
            using (new MswContext(sessionId))
            {
                var detail = _fixture.Kernel.Get<IMailRepository>().GetMessageDetailByStubToken(sessionId, DemoData.DemoUser, contract.Smash, contract.Received);

                Assert.True(detail.IsSecureMessage);
                Assert.NotNull(detail.SecureMessageDetail);
            }
        }

        [Fact]
        public void MessageCacheSetReplacesTheValueOfAKeyItHolds()
        {
            var cache = new WeakDictionary<string, string>();
            cache["token"] = "first";
            cache["token"] = "second";

            Assert.Equal("second", cache["token"]);
        }

        [Fact]
        public void CallSessionComesFromTheHeadersTheAddInSends()
        {
            // The headers as the add-in's OutlookSessionInspector (005) writes them.
            var message = Message.CreateMessage(MessageVersion.Default, "urn:test");
            message.Headers.Add(MessageHeader.CreateHeader("mcs-request-id", "ns", Guid.NewGuid().ToString()));
            message.Headers.Add(MessageHeader.CreateHeader("mcs-workspace-id", "ns", Profile));
            message.Headers.Add(MessageHeader.CreateHeader("mcs-padea", "ns", DemoData.DemoUser));
            message.Headers.Add(MessageHeader.CreateHeader("mcs-iscem", "ns", true.ToString()));
            message.Headers.Add(MessageHeader.CreateHeader("mcs-indomain", "ns", false.ToString()));
            message.Headers.Add(MessageHeader.CreateHeader("mcs-process-id", "ns", 4120.ToString()));

            using (var context = MswSessionServiceBehavior.CreateContext(message.Headers))
            {
                Assert.Same(context, TlsContext<MswContext>.Current);
                Assert.Equal(new[] { Profile, DemoData.DemoUser }, new[] { context.SessionId.WorkspaceId, context.SessionId.Padea });
                Assert.Equal(4120, context.SessionId.ClientProcessId);
                Assert.False(context.IsInDomain);
            }

            Assert.Null(TlsContext<MswContext>.Current);
            Assert.Null(MswSessionServiceBehavior.CreateContext(Message.CreateMessage(MessageVersion.Default, "urn:test").Headers));
        }

        [Fact]
        public void SqlServerDataSourceWithInstanceAndPortIsPinged()
        {
            using (var updater = new DbServerClientStatusUpdater(@"tcp:127.0.0.1\SQLEXPRESS,1433", _fixture.Kernel))
            {
                var canPing = typeof(DbServerClientStatusUpdater).GetMethod("CanPingSqlServer", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True((bool)canPing.Invoke(updater, null));
            }
        }

        [Fact]
        public void LogCleanserKeepsACurrentLogWhenTheRollCountIsZero()
        {
            var logFolder = Path.Combine(_fixture.DataFolder, "logs-zero-rolls");
            MstToolFeed.Instance.Options["global.logging.logdirectory"] = logFolder;
            MstToolFeed.Instance.Options["global.logging.maxrolls"] = "0";
            try
            {
                LogController.Configure(false);
                var current = Path.Combine(logFolder, "current.log");
                File.WriteAllText(current, "today");

                var cleanser = typeof(LogController).GetProperty("LogCleanser", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                ((LogCleanser)cleanser).RemoveOldLogFiles();

                Assert.True(File.Exists(current));
            }
            finally
            {
                MstToolFeed.Instance.Options.Remove("global.logging.logdirectory");
                MstToolFeed.Instance.Options.Remove("global.logging.maxrolls");
            }
        }
    }
}
