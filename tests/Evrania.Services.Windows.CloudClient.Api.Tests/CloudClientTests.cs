using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Castle.DynamicProxy;
using CloudApi;
using Evrania.Services.Windows.CloudClient.Api;
using Evrania.Services.Windows.CloudClient.Api.Authentication;
using Evrania.Services.Windows.CloudClient.Api.Discovery;
using Evrania.Services.Windows.CloudClient.Api.Ttp;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Exceptions;
using Moq;
using Xunit;

namespace Evrania.Services.Windows.CloudClient.Api.Tests
{
    /// <summary>The cloud API stand-in with its demo data, on a free loopback port; the client
    /// finds it through its own setting Global.AutoDiscovery.GridOverrideUrl (the settings.mcx feed).</summary>
    public sealed class CloudApiFixture : IDisposable
    {
        public CloudApiFixture()
        {
            Server = new CloudApiServer();
            DemoData.Seed(Server.Store);
            Server.Start(0);
            MstToolFeed.Instance.Options["global.autodiscovery.gridoverrideurl"] = Server.BaseUri.AbsoluteUri.TrimEnd('/');
        }

        public CloudApiServer Server { get; }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class CloudClientTests : IClassFixture<CloudApiFixture>
    {
        private readonly CloudApiServer _server;

        public CloudClientTests(CloudApiFixture fixture)
        {
            _server = fixture.Server;
        }

        /// <summary>One user's session, joined as 027's InjectionModule and MsoServiceSupportFactory
        /// join 010's classes: AppWebClientApi, WebUserDiscoveryApi, MsoMcAuthServiceApi and a
        /// Castle class proxy of MsoServiceApi that runs every call through MsoServiceInterceptorApi.</summary>
        private sealed class Session : IDisposable
        {
            private readonly MswContext _context;

            public Session(string mailbox)
            {
                Mailbox = mailbox;
                SessionId = ClientSessionId.Create("tester", "console", mailbox, 1);
                _context = new MswContext(SessionId);
                Persistence = new Mock<IPersistence>().Object;
                Discovery = new WebUserDiscoveryApi();
                Auth = new MsoMcAuthServiceApi();
                var interceptor = new MsoServiceInterceptorApi(Persistence, Discovery, new Mock<IMsoServiceAuthenticator>().Object);
                Service = (IMsoService)new ProxyGenerator().CreateClassProxy(typeof(MsoServiceApi), new object[] { new AppWebClientApi(), interceptor }, interceptor);
                Service.MailboxName = mailbox;
            }

            public string Mailbox { get; }

            public ClientSessionId SessionId { get; }

            public IPersistence Persistence { get; }

            public WebUserDiscoveryApi Discovery { get; }

            public MsoMcAuthServiceApi Auth { get; }

            public IMsoService Service { get; }

            /// <summary>Discovery, then a user name and password sign-in; the binding becomes the token.</summary>
            public void LogIn(string password)
            {
                Discovery.DiscoverAndCache(Service, Persistence, SessionId);
                var response = Auth.Authenticate(Service.EndpointAddress, Mailbox, AuthMethodType.Normal,
                    new NameValueCollection { { AuthMethod.PasswordParamKey, password } }, null, null);
                Service.Token = response.ApiBinding;
            }

            public void Dispose()
            {
                _context.Dispose();
            }
        }

        private static string Sha256(byte[] data)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(data).Select(b => b.ToString("x2")));
            }
        }

        [Fact]
        public void DiscoversAndSignsInWithPassword_WrongPasswordRefused()
        {
            using (var session = new Session(DemoData.DemoUser))
            {
                session.LogIn(DemoData.DemoPassword);

                Assert.Equal(_server.BaseUri, session.Service.EndpointAddress);
                Assert.True(MsoServiceApi.IsValidToken(session.Service.Token));
                Assert.Equal(AuthMethodType.PasswordCloud, session.Service.TokenAuthMethodType);

                var refused = Assert.Throws<MsdAuthMethodException>(() => session.LogIn("not-the-password"));
                Assert.Equal(AuthMethodStatus.BasicFailedLogin, refused.Method.AuthStatus);
            }
        }

        [Fact]
        public void RegistersDeviceAndReadsClientSettings()
        {
            using (var session = new Session(DemoData.DemoUser))
            {
                session.LogIn(DemoData.DemoPassword);

                var environment = session.Service.RegisterDevice(new Platform("Linux", "16.0"), new ProductKey("64", "en-US", "OUTLOOK", "7.10.0.0"), session.Persistence);

                Assert.Contains(environment.Capabilities, c => c.Name == "Archive.Search" && c.Enabled);
                Assert.DoesNotContain(environment.Capabilities, c => c.Name == "Application.MailboxExport" && c.Enabled);
                Assert.Contains("d.user@evrania.example", environment.AliasAddresses);
                lock (_server.Store.Sync)
                {
                    var device = _server.Store.Devices.Single(d => d.Email == DemoData.DemoUser);
                    Assert.Equal("7.10.0.0", (string)device.Details["softwareVersion"]);
                }
            }
        }

        [Fact]
        public void SearchesArchiveAndFetchesMessageFound()
        {
            using (var session = new Session(DemoData.DemoUser))
            {
                session.LogIn(DemoData.DemoPassword);

                var result = session.Service.Search("<xmlquery><metadata page-size=\"10\"/><muse><text>quarterly</text></muse></xmlquery>", null);

                var found = Assert.Single(result.Results);
                Assert.Equal("Quarterly report", found.Subject);
                var body = session.Service.GetMessageBody(DemoData.DemoUser, found.Token, BodyType.PlainText, out var exists);
                Assert.True(exists);
                Assert.Contains("please find the quarterly report attached", body);
            }
        }

        [Fact]
        public void UploadsLargeFileInChunksAndCommitsIt()
        {
            using (var session = new Session(DemoData.DemoUser))
            {
                session.LogIn(DemoData.DemoPassword);
                var file = new byte[300 * 1024];
                new Random(7).NextBytes(file);
                var chunks = new[] { file.Take(200 * 1024).ToArray(), file.Skip(200 * 1024).ToArray() };
                var fileSha = Sha256(file);

                foreach (var chunk in chunks)
                {
                    session.Service.UploadChunk(fileSha, Sha256(chunk), chunk.Length, new MemoryStream(chunk));
                }

                var token = session.Service.CommitChunks(fileSha, file.Length, chunks.Select(Sha256).ToArray(), out var completed);

                Assert.True(completed);
                lock (_server.Store.Sync)
                {
                    Assert.Equal(file, _server.Store.Files[token].Content);
                }
            }
        }

        [Fact]
        public void DecodesEachShortUrlToItsOwnTarget_UnknownOneKeptAsIs()
        {
            using (var session = new Session(DemoData.DemoUser))
            {
                session.LogIn(DemoData.DemoPassword);
                const string unknown = "https://protect.loopback.example/s/unknown";
                const string known = "https://protect.loopback.example/s/abc123";

                var decoded = new TtpService(session.Service).TtpDecodeShortUrl(new[] { unknown, known });

                Assert.Equal(unknown, decoded[unknown]);
                Assert.Equal("https://www.partner.example/quarterly", decoded[known]);
            }
        }
    }
}
