using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.Ttp;

namespace Evrania.Services.Windows.Client.Tests
{
    /// <summary>
    /// The service's side of the add-in link, in the test process over net.tcp on a free loopback port: Mono has no
    /// net.pipe duplex channel, and its ServiceHost can't describe the duplex IOutlookService contract (it recurses
    /// over the callback contract), so the service answers through a contract of the same name, namespace and
    /// operations (the ones the tests call) without the callback. Each call is recorded with the session headers it
    /// came with; it answers what <see cref="Returns"/> holds for the operation, else null.
    /// </summary>
    public sealed class InProcessOutlookService : IDisposable
    {
        [ServiceContract(Name = "IOutlookService", Namespace = "http://tempuri.org/")]
        public interface IOutlookServiceWire
        {
            [OperationContract] void Ping();
            [OperationContract] UserEnvironment AuthenticateMcService();
            [OperationContract] AuthState GetMcAuthenticationState();
            [OperationContract] UserEnvironment GetUserEnvironment();
            [OperationContract] ClientCapability[] GetCapabilities();
            [OperationContract] void ReportAsSpam(MailXSmash[] spams, ReportSpamType reportSpamType, string recipientAddress);
            [OperationContract] void ReportAsSpamWithTokens(string[] messageTokens, ReportSpamType reportSpamType, string recipientAddress);
            [OperationContract(Name = "AddWhiteListEntriesManagedSource")] ManagedSource[] AddWhiteListEntries(string emailAddress, ManagedSource[] entries);
            [OperationContract] TtpRecallMessageResult RecallMessage(MailXSmash mailXSmash);
            [OperationContract] McServiceStatus GetMcServiceStatus();
        }

        public sealed class Call
        {
            public string Operation;
            public object[] Arguments;
            public Dictionary<string, string> Headers;
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
        private sealed class Service : IOutlookServiceWire
        {
            private readonly InProcessOutlookService _owner;
            public Service(InProcessOutlookService owner) { _owner = owner; }
            public void Ping() { _owner.Answer<object>("Ping"); }
            public UserEnvironment AuthenticateMcService() { return _owner.Answer<UserEnvironment>("AuthenticateMcService"); }
            public AuthState GetMcAuthenticationState() { return _owner.Answer<AuthState>("GetMcAuthenticationState"); }
            public UserEnvironment GetUserEnvironment() { return _owner.Answer<UserEnvironment>("GetUserEnvironment"); }
            public ClientCapability[] GetCapabilities() { return _owner.Answer<ClientCapability[]>("GetCapabilities"); }
            public void ReportAsSpam(MailXSmash[] spams, ReportSpamType reportSpamType, string recipientAddress) { _owner.Answer<object>("ReportAsSpam", spams, reportSpamType, recipientAddress); }
            public void ReportAsSpamWithTokens(string[] messageTokens, ReportSpamType reportSpamType, string recipientAddress) { _owner.Answer<object>("ReportAsSpamWithTokens", messageTokens, reportSpamType, recipientAddress); }
            public ManagedSource[] AddWhiteListEntries(string emailAddress, ManagedSource[] entries) { return _owner.Answer<ManagedSource[]>("AddWhiteListEntries", emailAddress, entries); }
            public TtpRecallMessageResult RecallMessage(MailXSmash mailXSmash) { return _owner.Answer<TtpRecallMessageResult>("RecallMessage", mailXSmash); }
            public McServiceStatus GetMcServiceStatus() { return _owner.Answer<McServiceStatus>("GetMcServiceStatus"); }
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
        private sealed class Streams : IOutlookServiceStreams
        {
            private readonly InProcessOutlookService _owner;
            public Streams(InProcessOutlookService owner) { _owner = owner; }
            public void Ping() { _owner.Answer<object>("StreamsPing"); }
            public Stream DownloadMailMessageAttachment(string mToken, bool isEncrypted) { throw new NotSupportedException(); }
            public void UploadAttachment(UploadAttachmentMessage s) { throw new NotSupportedException(); }
        }

        private readonly List<Call> _calls = new List<Call>();
        private ServiceHost _host;
        private ServiceHost _streamsHost;

        public InProcessOutlookService()
        {
            // One port per host: Mono's net.tcp listeners don't share a port.
            ServiceAddress = "net.tcp://127.0.0.1:" + FreePort() + "/IOutlookService";
            StreamsAddress = "net.tcp://127.0.0.1:" + FreePort() + "/IOutlookServiceStreams";
            Open();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public string ServiceAddress { get; }

        public string StreamsAddress { get; }

        public Dictionary<string, Func<object[], object>> Returns { get; } = new Dictionary<string, Func<object[], object>>();

        public List<Call> Calls
        {
            get { lock (_calls) return _calls.ToList(); }
        }

        public void Open()
        {
            _host = new ServiceHost(new Service(this));
            _host.AddServiceEndpoint(typeof(IOutlookServiceWire), new NetTcpBinding(SecurityMode.None), ServiceAddress);
            _host.Open();
            _streamsHost = new ServiceHost(new Streams(this));
            _streamsHost.AddServiceEndpoint(typeof(IOutlookServiceStreams), new NetTcpBinding(SecurityMode.None) { TransferMode = TransferMode.Streamed }, StreamsAddress);
            _streamsHost.Open();
        }

        /// <summary>
        /// The hosts stay open until the test process ends: Mono's net.tcp listener, closed while an accept completes,
        /// throws on a thread-pool thread, which ends the process.
        /// </summary>
        public void Dispose()
        {
        }

        private T Answer<T>(string operation, params object[] arguments)
        {
            var headers = new Dictionary<string, string>();
            var incoming = OperationContext.Current.IncomingMessageHeaders;
            foreach (var header in incoming.Where(h => h.Namespace == "ns"))
            {
                headers[header.Name] = incoming.GetHeader<string>(header.Name, header.Namespace);
            }

            lock (_calls)
                _calls.Add(new Call { Operation = operation, Arguments = arguments, Headers = headers });

            Func<object[], object> answer;
            return Returns.TryGetValue(operation, out answer) ? (T)answer(arguments) : default(T);
        }

        /// <summary>
        /// Points the client at this service. Its channel factories are made as its own CreateFactories makes them
        /// (same callback object, same behaviors) but over net.tcp, and the net.tcp addresses stand as the endpoints
        /// that answered last: with no endpoints left to probe, the client connects to those. (Its probe opens and
        /// closes a channel, and closing a net.tcp duplex channel under Mono waits a minute.)
        /// </summary>
        public void Attach(OutlookServiceClient client)
        {
            ((List<string>)Field("_serviceUris").GetValue(client)).Clear();
            ((List<string>)Field("_streamServiceUris").GetValue(client)).Clear();
            Field("_lastSuccessfulServiceUri").SetValue(client, ServiceAddress);
            Field("_lastSuccessfulStreamingServiceUri").SetValue(client, StreamsAddress);

            var behaviors = (List<IEndpointBehavior>)Field("_behaviors").GetValue(client);
            var factory = new DuplexChannelFactory<IOutlookService>(new InstanceContext(Callback(client)), new NetTcpBinding(SecurityMode.None));
            var streamsFactory = new ChannelFactory<IOutlookServiceStreams>(new NetTcpBinding(SecurityMode.None) { TransferMode = TransferMode.Streamed });
            foreach (var b in behaviors)
            {
                factory.Endpoint.Behaviors.Add(b);
                streamsFactory.Endpoint.Behaviors.Add(b);
            }
            Field("_factory").SetValue(client, factory);
            Field("_streamsFactory").SetValue(client, streamsFactory);
        }

        /// <summary>
        /// Lets the client go without the minute-long close: marks it disposed, aborts its channels and stops its
        /// keep-alive and reconnect timers.
        /// </summary>
        public static void Release(OutlookServiceClient client)
        {
            Field("_disposed").SetValue(client, true);
            foreach (var name in new[] { "_unwrappedProxy", "_unwrappedStreamsProxy" })
            {
                var channel = Field(name).GetValue(client) as ICommunicationObject;
                try { channel?.Abort(); } catch (InvalidOperationException) { } // Mono's duplex channel complains after aborting
            }
            foreach (var name in new[] { "_keepAliveTimer", "_reconnectTimer" })
            {
                var timer = Field(name).GetValue(client) as IDisposable;
                if (timer != null)
                    timer.Dispose();
            }
        }

        /// <summary>
        /// Drops the client's connection the way a lost service does: its channel to the service faults, and the
        /// client hears of it through its handler on the channel's Faulted event. (Mono's client channel stands
        /// behind a transparent proxy; the fault is raised on the channel object itself.)
        /// </summary>
        public static void DropConnection(OutlookServiceClient client)
        {
            var proxy = System.Runtime.Remoting.RemotingServices.GetRealProxy(Field("_unwrappedProxy").GetValue(client));
            var channel = proxy.GetType().GetField("channel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(proxy);
            typeof(System.ServiceModel.Channels.CommunicationObject)
                .GetMethod("Fault", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                .Invoke(channel, null);
        }

        private static FieldInfo Field(string name)
        {
            return typeof(GenericWcfClient<IOutlookService, IOutlookServiceStreams, IOutlookCallback>).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>
        /// The client's callback object: what the service calls back through the duplex channel.
        /// </summary>
        public static IOutlookCallback Callback(OutlookServiceClient client)
        {
            return (IOutlookCallback)Field("_callback").GetValue(client);
        }
    }
}
