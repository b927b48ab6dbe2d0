// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudApi
{
    /// <summary>
    /// Everything the stand-in holds. Handlers run under <see cref="Sync"/>; a test seeding data
    /// while the server runs takes the same lock.
    /// </summary>
    public class CloudStore
    {
        private int _nextId;

        public CloudStore()
        {
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                GpdPublicKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(rsa.ToXmlString(false)));
            }
        }

        public object Sync { get; } = new object();

        public Dictionary<string, CloudUser> Users { get; } = new Dictionary<string, CloudUser>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, CloudBinding> Bindings { get; } = new Dictionary<string, CloudBinding>();
        public List<CloudDevice> Devices { get; } = new List<CloudDevice>();
        public List<CloudMessage> Messages { get; } = new List<CloudMessage>();
        public List<CloudHoldItem> HoldItems { get; } = new List<CloudHoldItem>();
        public List<CloudManagedSender> ManagedSenders { get; } = new List<CloudManagedSender>();
        public List<CloudTrustedSender> TrustedSenders { get; } = new List<CloudTrustedSender>();
        /// <summary>Uploaded large file chunks by their SHA-256 (lower-case hex).</summary>
        public Dictionary<string, byte[]> Chunks { get; } = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Committed or uploaded files by their token.</summary>
        public Dictionary<string, CloudFile> Files { get; } = new Dictionary<string, CloudFile>();
        public List<CloudLfsSend> LfsSends { get; } = new List<CloudLfsSend>();
        public List<CloudPolicy> StationeryPolicies { get; } = new List<CloudPolicy>();
        public List<CloudPolicy> DocumentPolicies { get; } = new List<CloudPolicy>();
        public List<CloudSecurePolicy> SecurePolicies { get; } = new List<CloudSecurePolicy>();
        /// <summary>Rewritten (short) URL to the URL it stands for.</summary>
        public Dictionary<string, string> ShortUrls { get; } = new Dictionary<string, string>();
        /// <summary>Hosts whose URLs the URL scan reports unsafe.</summary>
        public HashSet<string> UnsafeHosts { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public List<CloudRecall> Recalls { get; } = new List<CloudRecall>();
        public List<JObject> AnalyticsEvents { get; } = new List<JObject>();
        public List<JObject> Feedback { get; } = new List<JObject>();
        public List<CloudReport> Reports { get; } = new List<CloudReport>();
        public List<CloudContinuityEvent> ContinuityEvents { get; } = new List<CloudContinuityEvent>();
        public List<CloudSavedSearch> SavedSearches { get; } = new List<CloudSavedSearch>();
        public List<CloudRejection> Rejections { get; } = new List<CloudRejection>();
        public List<CloudBounce> Bounces { get; } = new List<CloudBounce>();
        public List<CloudSmartFolder> SmartFolders { get; } = new List<CloudSmartFolder>();
        /// <summary>Branding sets by URL prefix.</summary>
        public Dictionary<string, List<CloudBrandingItem>> Branding { get; } = new Dictionary<string, List<CloudBrandingItem>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Legacy Exchange DN to SMTP address.</summary>
        public Dictionary<string, string> LegacyDns { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, CloudPasswordReset> PasswordResets { get; } = new Dictionary<string, CloudPasswordReset>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Result sets of searches whose later pages are still to be fetched.</summary>
        public Dictionary<string, CloudSearchPage> SearchPages { get; } = new Dictionary<string, CloudSearchPage>();

        /// <summary>Installers the update feed offers, each an entry of its manifest.</summary>
        public List<CloudUpdate> Updates { get; } = new List<CloudUpdate>();
        /// <summary>Articles the help search and help content calls answer from.</summary>
        public List<CloudHelpArticle> HelpArticles { get; } = new List<CloudHelpArticle>();
        /// <summary>SAML keys the sign-in provider issued, to the address each signs in (used once).</summary>
        public Dictionary<string, string> SamlKeys { get; } = new Dictionary<string, string>();

        public CloudPasswordRules PasswordRules { get; } = new CloudPasswordRules();

        /// <summary>Public key handed out by GET /gpd, and its alias.</summary>
        public string GpdPublicKey { get; set; }
        public string GpdPublicKeyAlias { get; set; } = "gpd-loopback-1";

        /// <summary>Oldest client version the version check allows ("x-mc-app-version").</summary>
        public string MinimumAppVersion { get; set; } = "0.0.0.0";

        public string NewId(string prefix)
        {
            return prefix + (++_nextId).ToString("D4", CultureInfo.InvariantCulture);
        }

        public static string NewSecret(int bytes)
        {
            var buffer = new byte[bytes];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }

            return Convert.ToBase64String(buffer).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public static string NewDigits(int count)
        {
            var buffer = new byte[count];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }

            return new string(buffer.Select(b => (char)('0' + b % 10)).ToArray());
        }

        public static string Sha256(byte[] data)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(data).Select(b => b.ToString("x2")));
            }
        }

        public CloudUser AddUser(string email, string password, string displayName = null)
        {
            var user = new CloudUser { Email = email.ToLowerInvariant(), Password = password, DisplayName = displayName ?? email };
            Users[user.Email] = user;
            return user;
        }

        /// <summary>The user owning an address, by primary address or alias.</summary>
        public CloudUser FindUser(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return null;
            }

            address = address.Trim();
            if (Users.TryGetValue(address, out var user))
            {
                return user;
            }

            return Users.Values.FirstOrDefault(u => u.Aliases.Any(a => string.Equals(a, address, StringComparison.OrdinalIgnoreCase)));
        }

        public CloudUser RequireUser(string email)
        {
            return FindUser(email) ?? throw new ApiException(404, "err_account_not_found", "0003 Account not found: " + email);
        }

        public string PrimaryAddress(string address)
        {
            return FindUser(address)?.Email ?? address.Trim().ToLowerInvariant();
        }

        public bool CanAccess(CloudUser user, string mailbox)
        {
            var primary = PrimaryAddress(mailbox);
            return string.Equals(primary, user.Email, StringComparison.OrdinalIgnoreCase)
                   || user.Delegates.Any(d => string.Equals(PrimaryAddress(d), primary, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Every address of the user (primary and aliases), lower-case.</summary>
        public IEnumerable<string> Addresses(CloudUser user)
        {
            return new[] { user.Email }.Concat(user.Aliases.Select(a => a.ToLowerInvariant()));
        }

        public CloudBinding IssueBinding(string email, bool verified)
        {
            var binding = new CloudBinding
            {
                Email = email,
                AccessKey = NewSecret(24),
                SecretKey = NewSecret(48),
                Verified = verified,
                Created = DateTime.UtcNow
            };
            Bindings[binding.AccessKey] = binding;
            return binding;
        }

        /// <summary>A binding that was issued and not revoked.</summary>
        public CloudBinding FindBinding(string accessKey)
        {
            return accessKey != null && Bindings.TryGetValue(accessKey, out var b) && !b.Revoked ? b : null;
        }

        /// <summary>A message by its token ("MTOKEN:" prefix or not), legacy smash or
        /// internet message id.</summary>
        public CloudMessage FindMessage(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }

            if (id.StartsWith("MTOKEN:", StringComparison.OrdinalIgnoreCase))
            {
                id = id.Substring("MTOKEN:".Length);
            }

            return Messages.FirstOrDefault(m => m.Id == id)
                   ?? Messages.FirstOrDefault(m => m.Smash != null && m.Smash == id)
                   ?? Messages.FirstOrDefault(m => m.InternetMessageId != null && m.InternetMessageId == id);
        }

        public CloudMessage AddMessage(CloudMessage message)
        {
            if (message.Id == null)
            {
                message.Id = NewId("msg-");
            }

            if (message.Smash == null)
            {
                message.Smash = "smash-" + message.Id;
            }

            if (message.InternetMessageId == null)
            {
                message.InternetMessageId = "<" + message.Id + "@loopback.example>";
            }

            foreach (var attachment in message.Attachments.Where(a => a.Id == null))
            {
                attachment.Id = NewId("att-");
            }

            Messages.Add(message);
            return message;
        }

        /// <summary>The bytes behind a /files/{id} path: a message attachment or a stored file.</summary>
        public byte[] FindFileContent(string id)
        {
            var attachment = Messages.SelectMany(m => m.Attachments).FirstOrDefault(a => a.Id == id);
            if (attachment != null)
            {
                return attachment.Content;
            }

            return Files.TryGetValue(id, out var file) ? file.Content : null;
        }
    }

    public class CloudUser
    {
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string Password { get; set; }
        /// <summary>Set: sign-in needs a second step with this code (sent by SMS or mail in the
        /// real service; here it is what the user is told).</summary>
        public string VerificationCode { get; set; }
        public bool Disabled { get; set; }
        /// <summary>What discovery offers: "BASIC-CLOUD", "BASIC-AD", …</summary>
        public List<string> AuthMethods { get; } = new List<string> { "BASIC-CLOUD" };
        public string Company { get; set; } = "Loopback Ltd";
        public string AccountCode { get; set; } = "CLOOP01";
        public List<string> Aliases { get; } = new List<string>();
        /// <summary>Mailboxes this user may act for.</summary>
        public List<string> Delegates { get; } = new List<string>();
        public bool CanChangePassword { get; set; } = true;
        public bool External { get; set; }
        public string AvatarMimeType { get; set; }
        public string Base64Avatar { get; set; }
        public string ApplicationDescription { get; set; } = "Loopback client policy";
        /// <summary>Client capabilities by name (clientsettings); missing names are off.</summary>
        public Dictionary<string, bool> Capabilities { get; } = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        public string LfsPackage { get; set; } = "LFS-STANDARD";
        public int LfsThresholdMb { get; set; } = 10;
        public int LfsUploadLimitMb { get; set; } = 2048;
        public int LfsMaxExpirationDays { get; set; } = 30;
        /// <summary>The client policy's automatic updates (mso4Settings.enableAutoUpdate).</summary>
        public bool EnableAutoUpdate { get; set; }
        public string BrandingPrefix { get; set; }
        public int FailedLogins { get; set; }
        public int OtpResets { get; set; }
    }

    public class CloudBinding
    {
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }
        public string Email { get; set; }
        /// <summary>False while a second sign-in step is pending.</summary>
        public bool Verified { get; set; }
        public bool Revoked { get; set; }
        public DateTime Created { get; set; }
        public long Duration { get; set; } = 30L * 24 * 3600 * 1000;
        /// <summary>Past its duration: refused on every call but a binding refresh.</summary>
        public bool Expired => Created.AddMilliseconds(Duration) < DateTime.UtcNow;
    }

    public class CloudDevice
    {
        public string Email { get; set; }
        public string DeviceId { get; set; }
        public JObject Details { get; set; }
        public DateTime Registered { get; set; }
    }

    public class CloudRecipient
    {
        public CloudRecipient()
        {
        }

        public CloudRecipient(string address, string name = null)
        {
            Address = address;
            Name = name ?? address;
        }

        public string Address { get; set; }
        public string Name { get; set; }
    }

    public class CloudMessage
    {
        public string Id { get; set; }
        /// <summary>The mailbox whose archive holds the message.</summary>
        public string Mailbox { get; set; }
        /// <summary>INBOX, SENT_ITEMS, DRAFTS, DELETED_ITEMS, …</summary>
        public string Folder { get; set; } = "INBOX";
        public CloudRecipient From { get; set; }
        public List<CloudRecipient> To { get; } = new List<CloudRecipient>();
        public List<CloudRecipient> Cc { get; } = new List<CloudRecipient>();
        public string Subject { get; set; }
        public DateTime Received { get; set; } = DateTime.UtcNow;
        public string PlainBody { get; set; }
        public string HtmlBody { get; set; }
        public List<CloudAttachment> Attachments { get; } = new List<CloudAttachment>();
        public string InternetMessageId { get; set; }
        public string Smash { get; set; }
        public string ExchangeThreadId { get; set; }
        /// <summary>inbound, outbound or internal.</summary>
        public string Route { get; set; } = "inbound";
        public bool Read { get; set; }
        /// <summary>A secure (closed circuit) message, with its policy and expiry.</summary>
        public bool IsSecure { get; set; }
        public string SecurePolicyId { get; set; }
        public DateTime? Expiry { get; set; }
        public bool Recalled { get; set; }
        public List<string> ReadBy { get; } = new List<string>();

        public long Size => (PlainBody ?? string.Empty).Length + (HtmlBody ?? string.Empty).Length + Attachments.Sum(a => (long)a.Content.Length) + 512;
    }

    public class CloudAttachment
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; } = "application/octet-stream";
        public string ContentId { get; set; }
        public byte[] Content { get; set; } = new byte[0];
    }

    public class CloudHoldItem
    {
        public string Id { get; set; }
        /// <summary>The recipient mailbox the message is held for.</summary>
        public string Mailbox { get; set; }
        public CloudRecipient From { get; set; }
        public string Subject { get; set; }
        /// <summary>The text delivered to the mailbox when the item is released.</summary>
        public string Body { get; set; }
        public DateTime Received { get; set; } = DateTime.UtcNow;
        public string Reason { get; set; } = "Spam detection";
        public string ReasonId { get; set; } = "SPAM";
        public string Route { get; set; } = "inbound";
        public int Size { get; set; } = 2048;
        public bool HasAttachments { get; set; }
        /// <summary>Held for an administrator (a release request) rather than for the user.</summary>
        public bool Moderated { get; set; }
        /// <summary>held, released, rejected.</summary>
        public string State { get; set; } = "held";
        public string RejectReason { get; set; }
        public string RejectNarrative { get; set; }
        public bool SenderNotified { get; set; }
    }

    public class CloudManagedSender
    {
        public string Id { get; set; }
        public string Mailbox { get; set; }
        public string From { get; set; }
        /// <summary>blocked, permitted, whiteList, auto.</summary>
        public string Type { get; set; }
        public string FromEmailId { get; set; }
    }

    public class CloudTrustedSender
    {
        public string Mailbox { get; set; }
        public string Address { get; set; }
    }

    public class CloudFile
    {
        public string Token { get; set; }
        public string Sha256 { get; set; }
        public long Size { get; set; }
        public string Owner { get; set; }
        public byte[] Content { get; set; }
        public List<string> Chunks { get; } = new List<string>();
        public bool Confirmed { get; set; }
    }

    public class CloudLfsSend
    {
        public string Id { get; set; }
        public string Sender { get; set; }
        public string Subject { get; set; }
        public List<string> Recipients { get; } = new List<string>();
        public List<string> FileTokens { get; } = new List<string>();
        public long TotalFileSize { get; set; }
        public DateTime Created { get; set; } = DateTime.UtcNow;
        public DateTime Expiry { get; set; }
        /// <summary>SUBMITTED, then EXPIRED once the expiry has passed.</summary>
        public string Status { get; set; } = "SUBMITTED";
        public string PasswordType { get; set; }
        public string Password { get; set; }
        public bool SendPassword { get; set; }
        public bool DownloadNotification { get; set; }
        public bool SendReceipt { get; set; }
        public long AccessCount { get; set; }
        /// <summary>LFS, LFR or LFS_AND_LFR.</summary>
        public string Type { get; set; } = "LFS";
        public string MessageId { get; set; }
    }

    public class CloudPolicy
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }

    public class CloudSecurePolicy
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public bool Reply { get; set; } = true;
        public bool ReplyAll { get; set; } = true;
        public bool Forward { get; set; }
        public bool Print { get; set; } = true;
        public bool Download { get; set; } = true;
        public bool NotifyOnRead { get; set; }
        public bool CanExtend { get; set; } = true;
        public int ExpiryDays { get; set; } = 30;
        public int PermittedExtensionDays { get; set; } = 30;
    }

    public class CloudRecall
    {
        public string Id { get; set; }
        public string Requester { get; set; }
        public string MessageId { get; set; }
        public JObject Lookup { get; set; }
        public bool Success { get; set; }
    }

    /// <summary>A spam, phishing or not-spam report.</summary>
    public class CloudReport
    {
        /// <summary>spam, phishing, notspam, report-email.</summary>
        public string Kind { get; set; }
        public string Reporter { get; set; }
        public string MessageId { get; set; }
        public JToken Lookup { get; set; }
    }

    public class CloudContinuityEvent
    {
        public string Id { get; set; }
        public string GroupId { get; set; } = "group-1";
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }
        public DateTime Created { get; set; } = DateTime.UtcNow;
        public string StartMessage { get; set; }
        public string EndMessage { get; set; }
        public string Notes { get; set; }
        public bool Mobile { get; set; }
        public bool Mso { get; set; } = true;
        /// <summary>Mailboxes the event covers; empty covers every mailbox.</summary>
        public List<string> Mailboxes { get; } = new List<string>();
    }

    public class CloudSavedSearch
    {
        public string Id { get; set; }
        public string Mailbox { get; set; }
        public string Name { get; set; }
        public string Search { get; set; }
        public DateTime Created { get; set; } = DateTime.UtcNow;
    }

    public class CloudRejection
    {
        public string Mailbox { get; set; }
        public string From { get; set; }
        public DateTime Created { get; set; } = DateTime.UtcNow;
        public string Info { get; set; }
        public string IpAddress { get; set; } = "127.0.0.2";
        public long Type { get; set; } = 1;
        public string Description { get; set; } = "Rejected by policy";
        public string RemoteName { get; set; } = "mail.sender.example";
    }

    public class CloudBounce
    {
        public string Id { get; set; }
        public string Mailbox { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public DateTime Date { get; set; } = DateTime.UtcNow;
        public string Info { get; set; } = "550 Mailbox unavailable";
        public long Size { get; set; } = 1024;
    }

    public class CloudSmartFolder
    {
        public string Id { get; set; }
        public string Mailbox { get; set; }
        public string Name { get; set; }
        public string Type { get; set; } = "SMART";
    }

    public class CloudBrandingItem
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public byte[] Content { get; set; }
    }

    /// <summary>An installer the update feed offers, with what its manifest entry tells (the
    /// entry 029's auto-update entry writes: product-key, product-file, download).</summary>
    public class CloudUpdate
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public string ProductCode { get; set; } = "MSW";
        public string Version { get; set; }
        /// <summary>X32, X64 or ANY.</summary>
        public string Bitness { get; set; } = "X64";
        public string Language { get; set; } = "en-US";
        public DateTime Date { get; set; } = DateTime.UtcNow;
        /// <summary>Release notes address; none when null.</summary>
        public string Notes { get; set; }
    }

    public class CloudHelpArticle
    {
        public string Id { get; set; }
        public string ArticleNumber { get; set; }
        public string Language { get; set; } = "en-US";
        public string Title { get; set; }
        public string Summary { get; set; }
        public string UrlName { get; set; }
        public long ViewCount { get; set; }
    }

    public class CloudPasswordReset
    {
        public string Email { get; set; }
        public string Token { get; set; }
        public string Captcha { get; set; }
        public string NotificationType { get; set; }
        /// <summary>The reset code "sent" to the user.</summary>
        public string ResetCode { get; set; }
        /// <summary>requested, captcha-ok, notified, confirmed.</summary>
        public string Stage { get; set; }
    }

    public class CloudPasswordRules
    {
        public int MinLength { get; set; } = 8;
        public bool Lower { get; set; } = true;
        public bool Upper { get; set; } = true;
        public bool Numeric { get; set; } = true;
        public bool Special { get; set; }
        public int ExpirationDays { get; set; } = 90;
        public bool AutoUnlock { get; set; } = true;

        /// <summary>Null when the password meets the rules, else what it lacks.</summary>
        public string Check(string password)
        {
            password = password ?? string.Empty;
            if (password.Length < MinLength) return "at least " + MinLength + " characters";
            if (Lower && !password.Any(char.IsLower)) return "a lower-case letter";
            if (Upper && !password.Any(char.IsUpper)) return "an upper-case letter";
            if (Numeric && !password.Any(char.IsDigit)) return "a digit";
            if (Special && password.All(char.IsLetterOrDigit)) return "a special character";
            return null;
        }
    }

    public class CloudSearchPage
    {
        public List<string> MessageIds { get; set; }
        public int Next { get; set; }
        public int PageSize { get; set; }
        public string Owner { get; set; }
        public long Duration { get; set; }
    }
}
