using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.Exceptions;

namespace Evrania.Services.Windows.Core.Tests
{
    /// <summary>The add-in's end of the service's callback channel: keeps the notifications it is sent, and
    /// answers the tunnelled single sign-on as the add-in's SSO view does (the provider's page in a browser,
    /// the SAML key read from the address the provider sends it back to).</summary>
    internal sealed class AddInCallback : IOutlookCallback
    {
        private readonly string _user;
        private readonly string _password;

        /// <summary>A user who signs in at the identity provider with this password.</summary>
        public AddInCallback(string user = null, string password = null)
        {
            _user = user;
            _password = password;
        }

        public List<Notification> Notifications { get; } = new List<Notification>();

        /// <summary>What the user does in the SSO view: opens the provider's page, signs in there, and the
        /// browser lands on the expected redirect; as 014's SsoAuthenticationMethodViewModel, the key is taken
        /// from that address's "status=true&amp;key=…" (null when there is none).</summary>
        public static string SignInAtProvider(SingleSignOnData sso, string user, string password)
        {
            using (var browser = new WebClient())
            {
                browser.DownloadString(sso.IdpUrl);
            }

            var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(sso.IdpUrl), "/sso/idp"));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            var body = Encoding.UTF8.GetBytes("user=" + Uri.EscapeDataString(user) + "&password=" + Uri.EscapeDataString(password));
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            Uri landed;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                landed = response.ResponseUri;
            }

            if (!landed.OriginalString.StartsWith(sso.ExpectedRedirect) || !landed.Query.Contains("status=true"))
            {
                return null;
            }

            var key = landed.Query.Substring(landed.Query.IndexOf("key=", StringComparison.Ordinal) + 4).Split('&')[0];
            return key.Length == 0 ? null : key;
        }

        public void TunnelledSsoAuth(SingleSignOnData ssoData, out string samlKey, out bool success)
        {
            samlKey = SignInAtProvider(ssoData, _user, _password);
            success = samlKey != null;
        }

        public void NotificationEvent(Notification notification)
        {
            lock (Notifications)
            {
                Notifications.Add(notification);
            }
        }

        public void NotifyConnectionStateChanged(ConnectionState newConnectionState) { }
        public void NotifySqlOnline(bool isOnline) { }
        public void TunnelledIntegratedAuthStep(string challenge, string realm, out string rchallenge, out bool completed) => throw new NotSupportedException();
        public void InitiateSmashCollection(DateTime backTrackDate, int maxStepIn) { }
        public string CreateMailMessage(FolderType targetFolder, MailMessage fullMessage, bool createAsRead) => throw new NotSupportedException();
        public void ToggleOutboxMonitor(bool monitor) { }
        public void ToggleOutlookOnlineStatus(bool isOnline) { }
        public void ToggleExchangeMonitor(bool monitor, long transientOnlinePeriod, long transientOfflinePeriod, long pingFrequency, long pingStart) { }
        public void ToggleMailboxDeduplicator(bool enable) { }
        public void NotifyContinuityChanged(ContinuityStage stage, ContinuityKind kind, DateTime eventTime, string comment, TimeSpan time) { }
        public void NotifyCapabilitiesChanged(ClientCapability[] newCapabilities) { }
        public byte[] DecryptEnvelopedCms(byte[] encryptedMailMessageContent) => throw new NotSupportedException();
        public void NotifyExceptionEvent(ServiceExceptionEventArgsBase exEvent) { }
        public void ServiceReporterIncrement() { }
        public void ServiceReporterDecrement() { }
    }
}
