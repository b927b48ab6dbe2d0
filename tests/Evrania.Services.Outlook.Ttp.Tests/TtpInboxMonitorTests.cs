using System.ComponentModel;
using System.Globalization;
using System.Linq;
using AddinExpress.MSO;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Ttp.Cache;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;
using Xunit;

namespace Evrania.Services.Outlook.Ttp.Tests
{
    public class TtpInboxMonitorTests
    {
        /// <summary>
        /// An add-in module with the application events, connected to the mail client as the host connects it.
        /// </summary>
        private sealed class Module : ADXAddinModule
        {
            private readonly Container _components = new Container();

            public Module()
            {
                Events = new ADXOutlookAppEvents(_components);
            }

            public ADXOutlookAppEvents Events { get; }

            public override IContainer GetContainer()
            {
                return _components;
            }
        }

        [Fact]
        public void TheInboxMonitorMovesNewSuspiciousMailToTheSuspiciousMessagesFolder()
        {
            var application = new OutlookApplication();
            ((OutlookNameSpace)application.Session).AddAccount("Me", "me@example.com", OlAccountType.olExchange);
            var profile = new OutlookProfile(application, "Outlook", CultureInfo.InvariantCulture);
            var module = new Module();
            module.Connect(application, "Outlook");
            var cache = new TtpMessageCache();
            var monitor = new TtpInboxMonitor(module.Events, profile, cache, TtpInboxMonitorMode.AdxEvents) { Enabled = true };

            var suspicious = TtpServiceAgentTests.Received(application, "X-Evrania-Impersonation-Protect: Policy=Default Impersonation;suspicious\r\n");
            var plain = TtpServiceAgentTests.Received(application, "Subject: lunch\r\n");

            var inbox = application.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            var suspiciousFolder = profile.PadeaRootFolder.CreateSubfolder("Suspicious Messages");
            Assert.Equal(new[] { suspicious.EntryID }, suspiciousFolder.Items.Cast<MailItem>().Select(item => item.EntryID));
            Assert.Equal(new[] { plain.EntryID }, inbox.Items.Cast<MailItem>().Select(item => item.EntryID));
            Assert.True(cache.GetEntry(suspicious.EntryID).IsSuspicious);

            monitor.Enabled = false;
            TtpServiceAgentTests.Received(application, "X-Evrania-Impersonation-Protect: Policy=Default Impersonation;suspicious\r\n");
            Assert.Equal(2, inbox.Items.Count);
        }
    }
}
