using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Evrania.Services.Outlook.AddIn.Framework;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Encryption;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.Framework.Tests;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Client.Tests;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;
using Xunit;

namespace Evrania.Services.Outlook.AddIn.Tests
{
    /// <summary>
    /// The add-in module loaded into the in-memory mail client as AddinHost loads it (Connect, StartupComplete), its
    /// service agent connected to the in-process service. The first ExplorerActivate, which starts the WPF shell, is
    /// not raised (Mono has no WPF): the application is marked started and given its capabilities as the service's
    /// capability notice would.
    /// </summary>
    public sealed class AddinModuleTests : IDisposable
    {
        private const string HeaderSchema = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/";

        private readonly InProcessOutlookService _service = new InProcessOutlookService();
        private readonly OutlookServiceClient _client;
        private readonly OutlookApplication _application = new OutlookApplication();
        private readonly AddinModule _module;

        public AddinModuleTests()
        {
            _service.Returns["GetUserEnvironment"] = args => new UserEnvironment(new[] { "example.com" }) { AccountCode = "ACC1" };
            _service.Returns["GetMcServiceStatus"] = args => new McServiceStatus("pat@example.com", "ACC1", "Example", "UK");

            // The default service agent as SetDefaultInstance builds it, less the start of the Windows service, which
            // Mono's service controller can't list.
            var parameters = new ServiceAgentParameters("ws-1", new MailAddress("Pat Doe", "pat@example.com"), false, "Exchange", CultureInfo.InvariantCulture);
            _client = new OutlookServiceClient(parameters.WorkspaceId, parameters.MailAddress.Address, parameters.IsContinuitySupported, null, false);
            var agent = new ServiceAgent();
            AgentField("_serviceAgentParameters").SetValue(agent, parameters);
            AgentField("_osc").SetValue(agent, _client);
            AgentField("_officeCultureInfo").SetValue(agent, parameters.OfficeCultureInfo);
            typeof(ServiceAgent).GetMethod("WireEvents", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(agent, null);
            typeof(ServiceAgent).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, agent);
            _service.Attach(_client);
            _client.Service.Ping();
            var signedIn = new AuthState(new List<AuthMethod>(), AuthMethodType.Password, GlobalAuthStatus.Granted);
            InProcessOutlookService.Callback(_client).NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.AuthStateChanged, signedIn, true));

            ((OutlookNameSpace)_application.Session).AddAccount("Pat Doe", "pat@example.com", OlAccountType.olExchange);
            _application.OpenExplorer();
            _module = new AddinModule();
            _module.Connect(_application, "Outlook");
            _module.StartupComplete();
        }

        public void Dispose()
        {
            typeof(ServiceAgent).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            InProcessOutlookService.Release(_client);
            _service.Dispose();
        }

        private static FieldInfo AgentField(string name)
        {
            return typeof(ServiceAgent).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        /// <summary>The add-in started, with these capabilities on (as the service's capability notice gives them).</summary>
        private AddInApplication Started(params string[] capabilities)
        {
            var app = AddInApplication.Instance;
            typeof(AddInApplication).GetField("_lifecycleStage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app, LifecycleStage.Started);
            var caps = new ExtensionCapabilities(capabilities.Select(c => new ClientCapability(c, true)));
            typeof(AddInApplication).GetProperty("CurrentCapabilities").SetValue(app, caps);
            return app;
        }

        /// <summary>
        /// ItemSend's first step (SetGatewayPolicyHeaders): with strip-and-link chosen on the ribbon, the gateway policy
        /// headers, encrypted with the gateway's key, carry the account code and mailbox the service reports. (The send's next step, the large-file
        /// decision, names the WPF shell's dialogs and can't be compiled by Mono, so it is followed through the code.)
        /// </summary>
        [Fact]
        public void ItemSendWritesTheGatewayPolicyHeaders()
        {
            Started("Gateway", "Gateway.Transport");
            using (var gateway = new RSACryptoServiceProvider(1024))
            {
                RsaEncryptionManager.PublicKeyXml = gateway.ToXmlString(false);
                var mail = (OutlookMailItem)_application.CreateItem(OlItemType.olMailItem);
                mail.To = "lee@partner.test";
                mail.Subject = "Quarterly figures";
                var stripLink = (AddinExpress.MSO.ADXRibbonButton)typeof(AddinModule).GetField("ui_mailitem_ribbon_compose_gateway_striplink", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_module);
                stripLink.Pressed = true;

                var set = (bool)typeof(AddinModule).GetMethod("SetGatewayPolicyHeaders", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_module, new object[] { mail });

                Assert.True(set);
                Assert.Equal("account=ACC1;mailbox=pat@example.com", GatewayHeaders.Decrypt(gateway, mail, GatewayPolicies.HeaderHeaderName));
                Assert.True(mail.Saved);
            }
        }

        [Fact]
        public void NoGatewayPolicyHeadersWithoutGatewayTransport()
        {
            Started("Gateway");
            var app = AddInApplication.Instance;
            typeof(AddInApplication).GetProperty("CurrentCapabilities").SetValue(app,
                new ExtensionCapabilities(new[] { new ClientCapability("Gateway", true), new ClientCapability("Gateway.Transport", false) }));
            var mail = (OutlookMailItem)_application.CreateItem(OlItemType.olMailItem);
            mail.To = "lee@partner.test";

            var set = (bool)typeof(AddinModule).GetMethod("SetGatewayPolicyHeaders", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_module, new object[] { mail });

            Assert.False(set);
            Assert.Throws<System.Runtime.InteropServices.COMException>(() => mail.PropertyAccessor.GetProperty(HeaderSchema + GatewayPolicies.HeaderHeaderName));
        }

        /// <summary>
        /// A stubbed (archived) mail's reply is made on a full copy of it: StubMessageHandler clones the mail with its
        /// attachments into the mailbox and replies to the clone; the stub itself stays as it was. (Deleting the clone
        /// goes through the native MAPI helper, which is not here.)
        /// </summary>
        [Fact]
        public void StubbedMailReplyGoesThroughAClone()
        {
            Started();
            var profile = AddInApplication.Instance.Profile;
            var stub = profile.CreateNewMailItem("pat@example.com", null, "Archived report", "<p>stub</p>", true);
            stub.Save();

            var reply = new Modules.StubMessageHandler(stub, AddInApplication.Instance.Utils, profile, Evrania.Services.Outlook.Framework.OOM.MailReplyMode.Reply).DoVerb();

            Assert.NotNull(reply);
            Assert.Equal("RE: Archived report", reply.Subject);
            Assert.Equal("Archived report", stub.Subject);
            Assert.NotSame(stub, reply);
        }

        /// <summary>
        /// Once every favourite is removed, showing the menu again (the service gives none) leaves only the no-data
        /// button: the others are hidden and no button still opens an old favourite.
        /// </summary>
        [Fact]
        public void TheFavouritesMenuForgetsRemovedFavourites()
        {
            Started();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var set = typeof(AddinModule).GetMethod("SetArchiveBrowseFavourite", flags, null,
                new[] { typeof(AddinExpress.MSO.ADXRibbonButton), typeof(List<Evrania.Services.Windows.Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite>), typeof(int) }, null);
            var buttons = Enumerable.Range(1, 5).Select(i => (AddinExpress.MSO.ADXRibbonButton)typeof(AddinModule).GetField("ui_main_ribbon_archive_folders_favourite_menu_0" + i, flags).GetValue(_module)).ToList();
            var old = Enumerable.Range(1, 3).Select(i => new Evrania.Services.Windows.Interfaces.Data.ArchiveFolders.ArchiveFoldersFavourite { Name = "F" + i, FolderPath = "/f" + i }).ToList();
            for (var i = 1; i <= 3; i++)
            {
                set.Invoke(_module, new object[] { buttons[i - 1], old, i });
            }

            _module.UpdateArchiveBrowseFavouritesMenu();

            Assert.True(buttons[0].Visible);
            Assert.Equal(new[] { false, false, false, false }, buttons.Skip(1).Select(b => b.Visible));
            Assert.Empty((System.Collections.IDictionary)typeof(AddinModule).GetField("c_favourites", flags).GetValue(_module));
        }

        /// <summary>Editing a stubbed mail attaches the saved clone to a new message as a .msg file that opens as a mail.</summary>
        [Fact]
        public void EditingAStubbedMailAttachesItAsAMsgFile()
        {
            Started();
            var profile = AddInApplication.Instance.Profile;
            var stub = profile.CreateNewMailItem("pat@example.com", null, "Archived report", "<p>stub</p>", true);
            stub.Save();

            var edit = new Modules.StubMessageHandler(stub, AddInApplication.Instance.Utils, profile, Evrania.Services.Outlook.Framework.OOM.MailReplyMode.Edit).DoVerb();

            Assert.Equal("Archived r.msg", Assert.Single(edit.Attachments.Cast<Attachment>()).FileName);
        }

        /// <summary>A cancelled large-file message restored as a draft keeps its Bcc recipients.</summary>
        [Fact]
        public void ARestoredDraftKeepsItsBccRecipients()
        {
            var profile = Started().Profile;
            var id = new OutlookMailClient(profile).CreateDraftLfs(new[] { new MailAddress("Lee", "lee@example.com") }, null, new[] { new MailAddress("Kim", "kim@example.com") }, "Report", "<p>Sent.</p>");

            Assert.Contains("kim@example.com", ((MailItem)profile.Session.GetItemFromID(id)).BCC);
        }
    }
}
