using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Evrania.Services.Outlook.Extension.Encryption;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Framework.OOM;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook.InMemory;
using Xunit;

namespace Evrania.Services.Outlook.Framework.Tests
{
    public class SafeMailItemTests
    {
        private static OutlookProfile NewProfile(OutlookApplication application)
        {
            ((OutlookNameSpace)application.Session).AddAccount("Pat Doe", "pat@example.com", OlAccountType.olExchange);
            return new OutlookProfile(application, "Outlook", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void GatewayPolicyHeadersAreWrittenOnTheMailItem()
        {
            var application = new OutlookApplication();
            var profile = NewProfile(application);
            var mail = profile.CreateNewMailItem("lee@example.com", null, "Quarterly figures", "<p>Attached.</p>", true);
            using (var gateway = new RSACryptoServiceProvider(1024))
            using (var item = new SafeMailItem(profile, mail))
            {
                RsaEncryptionManager.PublicKeyXml = gateway.ToXmlString(false);
                var policies = new GatewayPolicies("ACC-42", "7", null, "11", null, new RsaEncryptionManager()) { MailBoxAddress = "pat@example.com" };

                item.SetGatewayPolicyDirectives(policies);

                Assert.Equal("account=ACC-42;mailbox=pat@example.com", GatewayHeaders.Decrypt(gateway, mail, "X-MC-Policy-Header"));
                Assert.Equal("add:" + (int)PolicyIdentifier.SecureSend + ":7", GatewayHeaders.Decrypt(gateway, mail, "X-MC-Policy-Directive-1"));
                Assert.Equal("add:" + (int)PolicyIdentifier.Document + ":11", GatewayHeaders.Decrypt(gateway, mail, "X-MC-Policy-Directive-2"));
                Assert.Equal(
                    new[] { "X-MC-Policy-Prolog", "X-MC-Policy-Header", "X-MC-Policy-KeyId", "X-MC-Policy-Directive-1", "X-MC-Policy-Directive-2" },
                    item.AllSpoolerHeaders.Select(h => h.Key));
            }
        }

        [Fact]
        public void StubbingMarkAndExportDateAreKeptSideBySide()
        {
            var application = new OutlookApplication();
            var profile = NewProfile(application);
            using (var item = new SafeMailItem(profile, profile.CreateNewMailItem("lee@example.com", null, "Old report", "body", false)))
            {
                var before = DateTime.UtcNow.AddSeconds(-1);
                item.MarkForStubbing();
                item.SetFbrGracePeriodExportDate();

                Assert.False(item.IsStubbed(out var marked));
                Assert.True(marked);
                Assert.InRange(item.GetFbrGracePeriodExportDate().Value, before, DateTime.UtcNow);

                item.UnmarkForStubbing();
                item.IsStubbed(out marked);
                Assert.False(marked);
                Assert.NotNull(item.GetFbrGracePeriodExportDate());
            }
        }

        [Fact]
        public void LegacySmashIsTheSameUnderAThaiCalendar()
        {
            var application = new OutlookApplication();
            var profile = NewProfile(application);
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
                using (var item = new SafeMailItem(profile, profile.CreateNewMailItem("lee@example.com", null, "Minutes", "body", false)))
                {
                    item.InternetMessageId = "<m1@example.com>";
                    item.DeliveryTime = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);

                    // SHA-1 of "<m1@example.com>20200102030405", the Gregorian UTC send time.
                    using (var sha1 = SHA1.Create())
                    {
                        var expected = BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes("<m1@example.com>20200102030405"))).Replace("-", "").ToLowerInvariant();
                        Assert.Equal(expected, item.LegacySmash);
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ParentFolderFollowsAMovedItem()
        {
            var application = new OutlookApplication();
            var profile = NewProfile(application);
            using (var item = new SafeMailItem(profile, profile.CreateNewMailItem("lee@example.com", null, "Minutes", "body", false)))
            using (var drafts = profile.GetKnownFolder(OlDefaultFolders.olFolderDrafts))
            using (var inbox = profile.GetKnownFolder(OlDefaultFolders.olFolderInbox))
            {
                item.Save();
                Assert.Equal(drafts.EntryId, item.ParentFolderEntryId);

                item.Move(inbox);

                Assert.Equal(inbox.EntryId, item.ParentFolderEntryId);
            }
        }

        [Fact]
        public void HardDeleteRemovesTheItemItselfNotAnotherWithTheSameSubject()
        {
            var application = new OutlookApplication();
            var profile = NewProfile(application);
            var other = profile.CreateNewMailItem("lee@example.com", null, "Minutes", "other", false);
            other.Save();
            other.Delete();
            var mail = profile.CreateNewMailItem("lee@example.com", null, "Minutes", "body", false);
            using (var item = new SafeMailItem(profile, mail, true))
            {
                item.Save();

                item.HardDelete(profile);
            }

            var deletedItems = (MAPIFolder)profile.GetKnownFolder(OlDefaultFolders.olFolderDeletedItems).UnsafeItem;
            Assert.Same(other, Assert.Single(deletedItems.Items.Cast<object>()));
        }
    }
}
