using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Client.Tests;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Xunit;

namespace Evrania.Services.Outlook.Extension.Tests
{
    /// <summary>
    /// The add-in's service agent reaches the service through its OutlookServiceClient; the service's sign-in
    /// notice comes through the client's callback object.
    /// </summary>
    public sealed class ServiceAgentSubmitterTests : IDisposable
    {
        private readonly InProcessOutlookService _service = new InProcessOutlookService();
        private readonly ServiceAgent _agent;
        private readonly OutlookServiceClient _client;

        public ServiceAgentSubmitterTests()
        {
            _service.Returns["GetUserEnvironment"] = args => new UserEnvironment(new[] { "example.com" }) { AccountCode = "ACC1" };
            _service.Returns["AddWhiteListEntries"] = args => ((ManagedSource[])args[1]).Select(m => new ManagedSource(m.Token, m.From, m.BlockType) { Id = "id-" + m.From }).ToArray();

            // As SetDefaultInstance builds it, less the start of the Windows service, which Mono's service
            // controller can't list: the client is made with applyServiceAspect false.
            var parameters = new ServiceAgentParameters("ws-1", new MailAddress("Me", "me@example.com"), false, "Exchange", CultureInfo.InvariantCulture);
            _client = new OutlookServiceClient(parameters.WorkspaceId, parameters.MailAddress.Address, parameters.IsContinuitySupported, null, false);
            _agent = new ServiceAgent();
            Field("_serviceAgentParameters").SetValue(_agent, parameters);
            Field("_osc").SetValue(_agent, _client);
            Field("_officeCultureInfo").SetValue(_agent, parameters.OfficeCultureInfo);
            typeof(ServiceAgent).GetMethod("WireEvents", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_agent, null);
            _service.Attach(_client);
            _client.Service.Ping();

            var signedIn = new AuthState(new List<AuthMethod>(), AuthMethodType.Password, GlobalAuthStatus.Granted);
            InProcessOutlookService.Callback(_client).NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.AuthStateChanged, signedIn, true));
        }

        public void Dispose()
        {
            InProcessOutlookService.Release(_client);
            _service.Dispose();
        }

        private static FieldInfo Field(string name)
        {
            return typeof(ServiceAgent).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        [Fact]
        public void ReportsExternalMessagesAsSpam()
        {
            var messages = new[]
            {
                new MailXSmash { From = new MailAddress("Spammer", "offers@spam.test"), Subject = "Win", EvraniaId = "t1" },
                new MailXSmash { From = new MailAddress("Colleague", "bob@example.com"), Subject = "Lunch", EvraniaId = "t2" },
            };

            var result = new NotifyingSpamReportSubmitter(_agent).SubmitAndNotifyAsync("me@example.com", messages, ReportSpamType.Spam, CancellationToken.None).Result;

            Assert.True(result.Success);
            Assert.Null(result.Error);
            Assert.Equal("offers@spam.test", result.Submitted.Single().From.Address);
            var call = _service.Calls.Single(c => c.Operation == "ReportAsSpam");
            Assert.Equal("offers@spam.test", ((MailXSmash[])call.Arguments[0]).Single().From.Address);
            Assert.Equal(ReportSpamType.Spam, call.Arguments[1]);
            Assert.Equal("me@example.com", call.Arguments[2]);
            Assert.Equal("ws-1", call.Headers["mcs-workspace-id"]);
        }

        [Fact]
        public void BlocksSenderDomainsThroughTheManagedSenders()
        {
            var items = new[] { new MessageSource("t1", "offers@spam.test"), new MessageSource("t2", "news@spam.test"), new MessageSource("t3", "bob@example.com") };

            var result = new BlockingSubmitter(_agent).SubmitAsync(BlockPart.Domain, items).Result;

            Assert.Equal("spam.test", result.Single().From);
            var sent = (ManagedSource[])_service.Calls.Single(c => c.Operation == "AddWhiteListEntries").Arguments[1];
            Assert.Equal(BlockType.Block, sent.Single().BlockType);
            Assert.Equal("t1", sent.Single().Token);
        }

        [Fact]
        public void AReportFailingAtTheServiceComesBackAsTheResultsError()
        {
            _service.Returns["ReportAsSpamWithTokens"] = args => { throw new InvalidOperationException("archive down"); };
            var message = new MailMessage { From = new MailAddress("Spammer", "offers@spam.test"), Token = "t1" };

            var result = new NotifyingSpamReportSubmitter(_agent).SubmitAndNotifyTokensAsync("me@example.com", new[] { message }, ReportSpamType.Phishing, CancellationToken.None).Result;

            Assert.False(result.Success);
            Assert.IsAssignableFrom<Server.Exceptions.ServiceAgentException>(result.Error);
        }

        /// <summary>
        /// The block part of the submitter the add-in uses (NotifyingManagedSenderSubmitter needs the window service).
        /// </summary>
        private sealed class BlockingSubmitter : ManagedSenderSubmitter
        {
            public BlockingSubmitter(ServiceAgent agent) : base(agent) { }

            public System.Threading.Tasks.Task<IEnumerable<ManagedSource>> SubmitAsync(BlockPart part, IEnumerable<MessageSource> items)
            {
                return SubmitAsync(null, part, BlockType.Block, items, CancellationToken.None);
            }
        }
    }
}
