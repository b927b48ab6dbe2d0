using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Evrania.Services.Outlook.Extension.Banners;
using Evrania.Services.Outlook.Extension.Banners.Ttp;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Client.Tests;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.Ttp;
using Microsoft.Office.Interop.Outlook.InMemory;
using Xunit;

namespace Evrania.Services.Outlook.Ttp.Tests
{
    /// <summary>
    /// The TTP side of the add-in over the service agent, as the add-in holds it (the agent's one instance), reaching an
    /// in-process service; received mail comes from the in-memory mail client.
    /// </summary>
    public sealed class TtpServiceAgentTests : IDisposable
    {
        private readonly InProcessOutlookService _service = new InProcessOutlookService();
        private readonly OutlookServiceClient _client;

        public TtpServiceAgentTests()
        {
            // The user's TTP options: warn on reply to suspicious messages (the banners follow this setting).
            _service.Returns["GetUserEnvironment"] = args => new UserEnvironment(new[] { "example.com" })
            {
                AccountCode = "ACC1",
                RawOptions = new StringMap(new[] { new KeyValuePair<string, string>(CapabilityConstants.ENABLE_SECURITY_TTP_IP_SUSPICIOUS_MESSAGE_WARN_ON_REPLY, "true") })
            };

            // As SetDefaultInstance builds it, less the start of the Windows service (see the extension's tests).
            var parameters = new ServiceAgentParameters("ws-1", new MailAddress("Me", "me@example.com"), false, "Exchange", CultureInfo.InvariantCulture);
            _client = new OutlookServiceClient(parameters.WorkspaceId, parameters.MailAddress.Address, parameters.IsContinuitySupported, null, false);
            var agent = new ServiceAgent();
            Field("_serviceAgentParameters").SetValue(agent, parameters);
            Field("_osc").SetValue(agent, _client);
            Field("_officeCultureInfo").SetValue(agent, parameters.OfficeCultureInfo);
            typeof(ServiceAgent).GetMethod("WireEvents", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(agent, null);
            _service.Attach(_client);
            _client.Service.Ping();
            InProcessOutlookService.Callback(_client).NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.AuthStateChanged,
                new AuthState(new List<AuthMethod>(), AuthMethodType.Password, GlobalAuthStatus.Granted), true));
            typeof(ServiceAgent).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, agent);
        }

        public void Dispose()
        {
            typeof(ServiceAgent).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            InProcessOutlookService.Release(_client);
            _service.Dispose();
        }

        private static FieldInfo Field(string name)
        {
            return typeof(ServiceAgent).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        [Fact]
        public void TtpHeadersOfAReceivedMailDecideItsBanner()
        {
            var application = new OutlookApplication();
            var suspicious = Received(application, "X-Evrania-Impersonation-Protect: Policy=Default Impersonation;suspicious\r\n"
                + "X-Evrania-Impersonation-Protect-SimilarDomain: " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("examp1e.com looks like example.com")) + "\r\n");
            var external = Received(application, "X-Evrania-Impersonation-Protect: Policy=Default Impersonation;External=true\r\n");
            var plain = Received(application, "Subject: lunch\r\n");

            var banners = TtpBannerBuilder.CreateTtpBanners(new SafeTtpMailItem(suspicious, true).TtpMessageData, () => { }).ToList();
            var banner = Assert.IsType<SuspiciousMessageBanner>(banners.Single());
            Assert.Equal(BannerNames.Suspicious.ToString(), banner.Name);
            Assert.True(banner.Visible);
            Assert.EndsWith("Default Impersonation", banner.SuspiciousPolicyName);
            Assert.Equal(TtpBannerBuilder.TtpWarningPanelSuspiciousMessageHeightNoCommand, banner.Height);

            var externalBanner = TtpBannerBuilder.CreateTtpBanners(new SafeTtpMailItem(external, true).TtpMessageData, () => { }).Single();
            Assert.Equal(BannerNames.External.ToString(), externalBanner.Name);
            Assert.IsNotType<SuspiciousMessageBanner>(externalBanner);

            Assert.Null(TtpBannerBuilder.CreateTtpBanners(new SafeTtpMailItem(plain, true).TtpMessageData, () => { }));
        }

        [Fact]
        public void TheUrlProtectHeaderMapsEachProtectedLinkToItsFullUrl()
        {
            var json = "{\"https://protect.example.com/s/1\":\"https://example.com/report?cols=a,b\",\"https://protect.example.com/s/2\":\"https://example.com/plan\"}";
            var mail = Received(new OutlookApplication(), "X-Evrania-Url-Protect-Urls: " + Compressed(json) + "\r\n");

            var pairs = new SafeTtpMailItem(mail, true).TtpMessageData.UrlProtectUrlMapList.ToList();

            Assert.Equal(new[] { "https://protect.example.com/s/1", "https://protect.example.com/s/2" }, pairs.Select(pair => pair.ShortUrl));
            Assert.Equal(new[] { "https://example.com/report?cols=a,b", "https://example.com/plan" }, pairs.Select(pair => pair.Url));
        }

        /// <summary>
        /// As the header carries it: base64 of a two-byte stream header followed by deflate data.
        /// </summary>
        private static string Compressed(string text)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(text);
            using (var stream = new System.IO.MemoryStream())
            {
                stream.WriteByte(0x78);
                stream.WriteByte(0x9C);
                using (var deflate = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true))
                {
                    deflate.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        [Fact]
        public void ARecallGoesThroughTheTtpServiceToTheService()
        {
            _service.Returns["RecallMessage"] = args => new TtpRecallMessageResult("req-1", true, null);
            ITtpService ttpService = new TtpService(new UI.Infrastructure.Services.ServiceAgent());

            var result = ttpService.RecallMessageAsync(new MailXSmash { EvraniaId = "t-42", Subject = "Quarterly numbers" }, CancellationToken.None).Result;

            Assert.True(result.Success);
            Assert.Equal("req-1", result.SecureRequestId);
            var recalled = (MailXSmash)_service.Calls.Single(call => call.Operation == "RecallMessage").Arguments[0];
            Assert.Equal("t-42", recalled.EvraniaId);
        }

        /// <summary>
        /// A mail received by the in-memory mail client with the transport headers given.
        /// </summary>
        internal static OutlookMailItem Received(OutlookApplication application, string headers)
        {
            var mail = new OutlookMailItem(application) { Subject = "Invoice", Sender = new OutlookAddressEntry("Pat", "pat@examp1e.com") };
            mail.Recipients.Add("me@example.com");
            using (var propertyAccessor = new SafePropertyAccessor(mail))
            {
                propertyAccessor.SetProperty(MapiTags.PR_TRANSPORT_MESSAGE_HEADERS_A, headers + "\r\n");
            }
            application.ReceiveMail(mail);
            return mail;
        }
    }
}
