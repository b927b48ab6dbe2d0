// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Linq;
using System.Text;

namespace CloudApi
{
    /// <summary>The data the console program starts with (tests seed their own).</summary>
    public static class DemoData
    {
        public const string DemoUser = "demo@evrania.example";
        public const string DemoPassword = "Demo-Pass1";
        public const string TwoStepUser = "twostep@evrania.example";
        public const string TwoStepPassword = "Two-Step1";
        public const string TwoStepCode = "246810";
        public const string SharedMailbox = "shared@evrania.example";
        public const string SsoUser = "sso@evrania.example";
        public const string SsoPassword = "Sso-Pass1";

        public static void Seed(CloudStore store)
        {
            var demo = store.AddUser(DemoUser, DemoPassword, "Demo User");
            demo.Aliases.Add("d.user@evrania.example");
            demo.Delegates.Add(SharedMailbox);
            demo.EnableAutoUpdate = true;
            foreach (var name in new[]
            {
                "Application.LargeFileSend", "Application.MSO4", "Archive.Search", "Archive.Search.Basic", "Archive.Search.Quick",
                "Archive.Search.Favourite", "Archive.Stubbing", "Archive.Folders", "Common.Options.ChangePassword", "Gateway.Block",
                "Gateway.Block.ManagedSenders", "Gateway.Block.ReportSpam", "Gateway.OnHoldItems", "Gateway.OnHoldItems.Personal",
                "Gateway.OnHoldItems.Moderated", "Gateway.OnHoldItems.Release", "Gateway.Permit.Address", "Gateway.Transport.CCM",
                "Gateway.Transport.CCM.V2", "Gateway.Transport.Stationery", "Security.Ttp", "Poc.Security.Ttp.Url.PreviewShortUrl",
                "Poc.Security.Ttp.Url.ScanNonTtpUrl", "Poc.Security.Ttp.MessageRecall", "Continuity.Enable"
            })
            {
                demo.Capabilities[name] = true;
            }

            var twoStep = store.AddUser(TwoStepUser, TwoStepPassword, "Two Step User");
            twoStep.VerificationCode = TwoStepCode;
            twoStep.EnableAutoUpdate = true;
            foreach (var name in demo.Capabilities.Keys.ToList())
            {
                twoStep.Capabilities[name] = true;
            }

            store.AddUser(SharedMailbox, "Shared-Pass1", "Shared Mailbox").CanChangePassword = false;

            // Signs in through the identity provider (the password is the provider's).
            var sso = store.AddUser(SsoUser, SsoPassword, "Single Sign-On User");
            sso.AuthMethods.Clear();
            sso.AuthMethods.Add("SAML");
            sso.EnableAutoUpdate = true;
            foreach (var name in demo.Capabilities.Keys.ToList())
            {
                sso.Capabilities[name] = true;
            }

            var me = new CloudRecipient(DemoUser, "Demo User");
            var alice = new CloudRecipient("alice@partner.example", "Alice Partner");
            var bob = new CloudRecipient("bob@supplier.example", "Bob Supplier");
            var now = DateTime.UtcNow;

            var report = Message(DemoUser, "INBOX", alice, "Quarterly report", now.AddDays(-3),
                "Hello,\r\nplease find the quarterly report attached.\r\nAlice", me);
            report.HtmlBody = "<html><body><p>Hello,</p><p>please find the <b>quarterly report</b> attached.</p><p>Alice</p></body></html>";
            report.Attachments.Add(new CloudAttachment { FileName = "report.txt", ContentType = "text/plain", Content = Encoding.UTF8.GetBytes("Revenue up 4%.\n") });
            store.AddMessage(report);
            store.AddMessage(Message(DemoUser, "INBOX", bob, "Invoice 1043", now.AddDays(-10), "Invoice 1043 is due on the 30th.", me));
            store.AddMessage(Message(DemoUser, "INBOX", alice, "Lunch on Friday?", now.AddHours(-5), "Are you free for lunch on Friday?", me));
            store.AddMessage(Message(DemoUser, "SENT_ITEMS", me, "Re: Invoice 1043", now.AddDays(-9), "Thanks Bob, paid today.", bob)).Route = "outbound";
            store.AddMessage(Message(SharedMailbox, "INBOX", bob, "Order confirmation", now.AddDays(-1), "Your order 77 has shipped.", new CloudRecipient(SharedMailbox)));

            store.SecurePolicies.Add(new CloudSecurePolicy { Id = "ccm-default", Description = "Secure messaging", ExpiryDays = 30, PermittedExtensionDays = 30 });
            store.SecurePolicies.Add(new CloudSecurePolicy { Id = "ccm-strict", Description = "Secure, no print or download", Print = false, Download = false, ExpiryDays = 7, PermittedExtensionDays = 7, NotifyOnRead = true });
            var secure = Message(DemoUser, "SENT_ITEMS", me, "Contract draft (secure)", now.AddDays(-2), "The draft contract is below.", alice);
            secure.IsSecure = true;
            secure.SecurePolicyId = "ccm-default";
            secure.Expiry = secure.Received.AddDays(30);
            secure.Route = "outbound";
            store.AddMessage(secure);

            store.StationeryPolicies.Add(new CloudPolicy { Id = 1, Description = "Corporate stationery" });
            store.DocumentPolicies.Add(new CloudPolicy { Id = 1, Description = "Convert attachments to PDF" });

            store.HoldItems.Add(new CloudHoldItem { Id = store.NewId("hold-"), Mailbox = DemoUser, From = new CloudRecipient("promo@deals.example", "Deals"), Subject = "You won a prize", Body = "Click to claim.", Received = now.AddHours(-2), Reason = "Spam detection", ReasonId = "SPAM" });
            store.HoldItems.Add(new CloudHoldItem { Id = store.NewId("hold-"), Mailbox = DemoUser, From = alice, Subject = "Large spreadsheet", Body = "Numbers attached.", Received = now.AddHours(-1), Reason = "Attachment policy", ReasonId = "ATTACHMENT", HasAttachments = true, Size = 5242880 });
            store.HoldItems.Add(new CloudHoldItem { Id = store.NewId("hold-"), Mailbox = DemoUser, From = bob, Subject = "Password reset for your account", Body = "Reset it here.", Received = now.AddMinutes(-30), Reason = "Content policy", ReasonId = "POLICY", Moderated = true });

            store.ManagedSenders.Add(new CloudManagedSender { Id = store.NewId("ms-"), Mailbox = DemoUser, From = "spam@junk.example", Type = "blocked" });
            store.ManagedSenders.Add(new CloudManagedSender { Id = store.NewId("ms-"), Mailbox = DemoUser, From = "partner.example", Type = "permitted" });
            store.TrustedSenders.Add(new CloudTrustedSender { Mailbox = DemoUser, Address = "alice@partner.example" });

            store.ShortUrls["https://protect.loopback.example/s/abc123"] = "https://www.partner.example/quarterly";
            store.ShortUrls["https://protect.loopback.example/s/bad999"] = "http://malware.example/payload";
            store.UnsafeHosts.Add("malware.example");

            store.Rejections.Add(new CloudRejection { Mailbox = DemoUser, From = "bulk@spammer.example", Info = "Sender on block list", Created = now.AddDays(-1) });
            store.Bounces.Add(new CloudBounce { Id = store.NewId("bounce-"), Mailbox = DemoUser, From = DemoUser, To = "nobody@gone.example", Subject = "Hello", Date = now.AddDays(-4) });
            store.SmartFolders.Add(new CloudSmartFolder { Id = store.NewId("sf-"), Mailbox = DemoUser, Name = "From partners" });
            store.LegacyDns["/o=Loopback/ou=Exchange/cn=Recipients/cn=demo"] = DemoUser;
            store.Branding["loopback"] = new[] { new CloudBrandingItem { Key = "logo", Name = "logo.bmp", Content = Captcha.Render("0") } }.ToList();
            demo.BrandingPrefix = "loopback";

            store.HelpArticles.Add(new CloudHelpArticle { Id = "ka0001", ArticleNumber = "000001001", Title = "Sending large files", UrlName = "Sending-large-files", ViewCount = 420,
                Summary = "Files over the size limit are uploaded to the cloud and the recipients get a link to download them." });
            store.HelpArticles.Add(new CloudHelpArticle { Id = "ka0002", ArticleNumber = "000001002", Title = "Releasing held messages", UrlName = "Releasing-held-messages", ViewCount = 260,
                Summary = "Messages held by a policy can be released to your inbox or rejected with a reason." });
            store.HelpArticles.Add(new CloudHelpArticle { Id = "ka0003", ArticleNumber = "000001003", Title = "Searching the archive", UrlName = "Searching-the-archive", ViewCount = 310,
                Summary = "Search your archived messages by text, sender, date or folder, and save the searches you repeat." });
            store.HelpArticles.Add(new CloudHelpArticle { Id = "ka0004", ArticleNumber = "000001004", Language = "de-DE", Title = "Große Dateien senden", UrlName = "Grosse-Dateien-senden", ViewCount = 40,
                Summary = "Dateien über der Größengrenze werden hochgeladen; die Empfänger erhalten einen Link." });
        }

        private static CloudMessage Message(string mailbox, string folder, CloudRecipient from, string subject, DateTime received, string body, CloudRecipient to)
        {
            var m = new CloudMessage { Mailbox = mailbox, Folder = folder, From = from, Subject = subject, Received = received, PlainBody = body };
            m.To.Add(to);
            return m;
        }
    }
}
