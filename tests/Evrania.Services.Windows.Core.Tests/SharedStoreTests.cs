using System;
using System.IO;
using CloudApi;
using Evrania.Services.Windows.Core.Modules.Outlook;
using Evrania.Services.Windows.Core.Modules.Sync;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Model;
using Ninject;
using Xunit;
using MailAddress = Evrania.Services.Windows.Interfaces.Data.MailAddress;

namespace Evrania.Services.Windows.Core.Tests
{
    /// <summary>The shared MySQL store on a MariaDB of the test's own (Debian's mariadb-server, which CI installs): msodbinit
    /// creates it, the service's kernel (provider group mysql) queues a large-file send in it, and the sync utility's host
    /// sends the queue to the cloud stand-in.</summary>
    public class SharedStoreTests : IClassFixture<ServiceFixture>
    {
        private const string ProviderGroupKey = "global.injection.persistence.providergroup";
        private const string ConnectionStringKey = "global.injection.persistence.mysql.connectionstring";
        private readonly ServiceFixture _fixture;

        public SharedStoreTests(ServiceFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void MsodbinitCreatesTheStore_TheServiceQueuesALargeFileSend_TheSyncUtilitySendsIt()
        {
            var file = Path.Combine(_fixture.DataFolder, "shared-plans.bin");
            File.WriteAllBytes(file, new byte[64 * 1024]);
            using (var db = new MariaDb())
            {
                var msodbinit = Path.Combine(Path.GetDirectoryName(typeof(SharedStoreTests).Assembly.Location), "msodbinit.exe");
                Assert.Equal(0, AppDomain.CurrentDomain.ExecuteAssembly(msodbinit, new[] { "-dmysql", "-h" + db.Socket, "-cmsw", "-umsw", "-pMsw-Pass1", "-aroot", "-w" }));

                // The service's and the utility's two settings (here through the settings.mcx feed, as the fixture's).
                MstToolFeed.Instance.Options[ProviderGroupKey] = "mysql";
                MstToolFeed.Instance.Options[ConnectionStringKey] = $"Server={db.Socket};Database=msw;User ID=msw;Password=Msw-Pass1";
                try
                {
                    // The add-in's sign-in and large-file send through the service, its queue paused; then the add-in goes.
                    var kernel = new StandardKernel(new InjectionModule());
                    var sessionId = ClientSessionId.Create("shared-user", "Work", DemoData.DemoUser, 4242);
                    using (new MswContext(sessionId))
                    using (var service = kernel.Get<OutlookService>())
                    {
                        service.SetMcServiceBasicCredential(AuthMethodType.Normal, DemoData.DemoPassword, null);
                        service.AuthenticateMcService();
                        service.EnableLfsMessageQueue(false);
                        service.SendLargeFilesMail("Shared plans", new MailAddress("Demo User", DemoData.DemoUser), new[] { new MailAddress("Alice", "alice@partner.example") },
                            null, null, null, "The plans.", BodyType.PlainText, new[] { new LargeFileAttachmentInfo(file, "shared-plans.bin", false, null, 64 * 1024) }, "entry-shared", new LfsMetaData());
                    }
                    lock (_fixture.Server.Store.Sync)
                    {
                        Assert.DoesNotContain(_fixture.Server.Store.LfsSends, l => l.Subject == "Shared plans");
                    }

                    using (var host = new SyncServiceHost())
                    {
                        host.Start();
                    }
                }
                finally
                {
                    MstToolFeed.Instance.Options.Remove(ProviderGroupKey);
                    MstToolFeed.Instance.Options.Remove(ConnectionStringKey);
                }

                lock (_fixture.Server.Store.Sync)
                {
                    var send = Assert.Single(_fixture.Server.Store.LfsSends, l => l.Subject == "Shared plans");
                    Assert.Equal(new[] { "alice@partner.example" }, send.Recipients);
                }
            }
        }
    }
}
