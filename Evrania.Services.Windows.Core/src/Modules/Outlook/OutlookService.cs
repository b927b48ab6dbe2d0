namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System;
    using System.Collections.Concurrent;
    using System.ServiceModel;

    using Evrania.Logging;
    using Evrania.Services.Windows.CloudClient.Api.Discovery;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Core.Modules.Outlook.Continuity;
    using Evrania.Services.Windows.Core.Modules.Outlook.Notifications;
    using Evrania.Services.Windows.Interfaces;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.Authentication;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Model.Configuration;
    using Evrania.Services.Windows.Model.Update;

    using Ninject;

    /// <summary>
    /// The service's side of <see cref="IOutlookService"/>: one instance per add-in connection
    /// (PerSession), built by Ninject. Every operation runs for the session that
    /// MswSessionServiceBehavior puts in the thread's <see cref="MswContext"/>; the session-scoped
    /// objects injected here (cloud service, persistence, repositories) belong to that session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    internal partial class OutlookService : IOutlookService, IDisposable
    {
        private readonly ILog _log = LogFactory.GetLogger(typeof(OutlookService));

        private readonly IKernel _kernel;
        private readonly IPersistence _persistence;
        private readonly IMsoService _msoService;
        private readonly IUserDiscovery _discovery;
        private readonly IMcAuthService _authService;
        private readonly IMailRepository _mail;
        private readonly IJunkEmailRepository _junkEmail;
        private readonly IHoldQueueRepository _holdQueue;
        private readonly IGatewayPolicyRepository _gatewayPolicy;
        private readonly IArchiveSearchRepository _archiveSearch;
        private readonly ITtpService _ttp;
        private readonly IAnalyticsService _analytics;
        private readonly IHelpService _help;

        /// <summary>
        /// Guards the per-session services started after sign-in (notifications, continuity).
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// Bindings from a successful TestLogin, per method, kept until SaveLoginCredentials stores
        /// them.
        /// </summary>
        private readonly ConcurrentDictionary<AuthMethodType, string> _testedBindings = new ConcurrentDictionary<AuthMethodType, string>();

        /// <summary>
        /// The session of the last call, kept for Dispose, which runs outside any call.
        /// </summary>
        private ClientSessionId _sessionId;
        private IOutlookCallback _callback;
        private NotificationList _notifications;
        private ContinuityModule _continuity;

        /// <summary>
        /// Sent by the add-in through SetProductInfo and used when the device registers.
        /// </summary>
        private string _productName;
        private string _productVersion;
        private string _outlookCultureName;

        private static readonly object WebProxySync = new object();
        private static bool _webProxyInitialised;

        public OutlookService(
            IKernel kernel,
            IPersistence persistence,
            IMsoService msoService,
            IUserDiscovery discovery,
            IMcAuthService authService,
            IMailRepository mailRepository,
            IJunkEmailRepository junkEmailRepository,
            IHoldQueueRepository holdQueueRepository,
            IGatewayPolicyRepository gatewayPolicyRepository,
            IArchiveSearchRepository archiveSearchRepository,
            ITtpService ttpService,
            IAnalyticsService analyticsService,
            IHelpService helpService)
        {
            _kernel = kernel;
            _persistence = persistence;
            _msoService = msoService;
            _discovery = discovery;
            _authService = authService;
            _mail = mailRepository;
            _junkEmail = junkEmailRepository;
            _holdQueue = holdQueueRepository;
            _gatewayPolicy = gatewayPolicyRepository;
            _archiveSearch = archiveSearchRepository;
            _ttp = ttpService;
            _analytics = analyticsService;
            _help = helpService;

            if (TlsContext<MswContext>.Current != null)
            {
                _sessionId = TlsContext<MswContext>.Current.SessionId;
                RegisterCallback();
            }
        }

        #region Session and callback

        /// <summary>
        /// The calling client's session, as attached to this call.
        /// </summary>
        private ClientSessionId SessionId
        {
            get
            {
                if (TlsContext<MswContext>.Current == null)
                {
                    throw new ApplicationException("no session context, create " + typeof(MswContext) + " for service calls");
                }

                return _sessionId = TlsContext<MswContext>.Current.SessionId;
            }
        }

        /// <summary>
        /// Registers the calling client's callback channel for this session, so the authenticator
        /// tunnels, continuity and notifications can reach the add-in.
        /// </summary>
        private void RegisterCallback()
        {
            var operationContext = OperationContext.Current;
            if (operationContext == null)
            {
                return;
            }

            try
            {
                _callback = operationContext.GetCallbackChannel<IOutlookCallback>();
            }
            catch (InvalidCastException)
            {
                // no callback channel on this endpoint
            }

            if (_callback != null)
            {
                OutlookCallbackCache.RegisterCallback(SessionId, _callback);
            }
        }

        /// <summary>
        /// This connection's callback, or the one registered for the session.
        /// </summary>
        private IOutlookCallback Callback
        {
            get
            {
                if (_callback != null)
                {
                    return _callback;
                }

                var tag = OutlookCallbackCache.GetCallback(SessionId);
                return tag == null ? null : tag.Callback;
            }
        }

        private ConfigMgr Config
        {
            get { return new ConfigMgr(_persistence, _persistence.GetUserEnvironment(SessionId), MstToolFeed.Instance, null); }
        }

        private CredentialStore Credentials
        {
            get { return new CredentialStore(_persistence); }
        }

        /// <summary>
        /// Discovers the session's cloud endpoint unless the cloud service already has one.
        /// </summary>
        private void EnsureEndpoint(ClientSessionId sessionId)
        {
            if (_msoService.EndpointAddress == null)
            {
                _discovery.DiscoverAndCache(_msoService, _persistence, sessionId);
            }
        }

        private void EnsureWebProxyInitialised()
        {
            lock (WebProxySync)
            {
                if (!_webProxyInitialised)
                {
                    GlobalWebProxy.Initialize(Config);
                    _webProxyInitialised = true;
                }
            }
        }

        #endregion

        #region Service and product

        public void Ping()
        {
        }

        public string Test(bool throwException)
        {
            if (throwException)
            {
                throw new ApplicationException("Test exception requested by the client.");
            }

            return SessionId.ToString();
        }

        public void SetProductInfo(string productName, string productVersionName, string outlookCultureName)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: SetProductInfo, product: {1}, version: {2}, culture: {3}", "MSW", productName, productVersionName, outlookCultureName);

            _productName = productName;
            _productVersion = productVersionName;
            _outlookCultureName = outlookCultureName;
            AutoUpdate.OutlookCultureName = outlookCultureName;
        }

        public McServiceStatus GetMcServiceStatus()
        {
            var sessionId = SessionId;
            var environment = _persistence.GetUserEnvironment(sessionId);

            return new McServiceStatus(
                _msoService.MailboxName ?? sessionId.Padea,
                _msoService.AccountCode ?? (environment == null ? null : environment.AccountCode),
                environment == null ? null : environment.CompanyName,
                environment == null ? null : environment.RegionName);
        }

        public void CheckServiceConnectivity(bool checkAuthentication)
        {
            _msoService.CheckServiceOnline(checkAuthentication);
        }

        public UserEnvironment GetUserEnvironment()
        {
            return WebUserDiscoveryApi.GetUserEnvironment(_msoService, _persistence);
        }

        public ClientCapability[] GetCapabilities()
        {
            return _msoService.Capabilities ?? new ClientCapability[0];
        }

        #endregion

        #region Options and proxy

        /// <summary>
        /// Both scopes read the session's own options, behind group policy and above the tool feed
        /// and the cloud environment (see <see cref="ConfigMgr"/>).
        /// </summary>
        public string GetOption(OptionScope scope, string name, string defaultValue)
        {
            return Config.Read(SessionId, name, defaultValue);
        }

        public void SetOption(OptionScope scope, string name, string value)
        {
            Config.Write(SessionId, name, value);
        }

        public WebProxySettings GetWebProxy()
        {
            EnsureWebProxyInitialised();

            return GlobalWebProxy.GetWebProxy();
        }

        public void SetWebProxy(WebProxySettings proxy)
        {
            EnsureWebProxyInitialised();

            GlobalWebProxy.SetWebProxy(proxy, Config);
        }

        #endregion

        #region Session services

        private NotificationList Notifications
        {
            get
            {
                lock (_sync)
                {
                    return _notifications ?? (_notifications = new NotificationList());
                }
            }
        }

        private NotificationHandlerParameters NotificationParameters
        {
            get { return new NotificationHandlerParameters(Callback, _msoService, SessionId, _mail, Config); }
        }

        /// <summary>
        /// The update handler answers GetLatestVersion and GetMsiInstallerBinary; it is created on
        /// first use when sign-in has not started it yet.
        /// </summary>
        private NotificationNewUpdate NewUpdateNotification
        {
            get
            {
                lock (_sync)
                {
                    var handler = Notifications.Get<NotificationNewUpdate>();
                    if (handler == null)
                    {
                        handler = new NotificationNewUpdate(NotificationParameters);
                        Notifications.Add(handler);
                    }

                    return handler;
                }
            }
        }

        /// <summary>
        /// Starts what a signed-in session runs: the notification handlers that talk to the
        /// add-in, continuity, the large file send queue and the archive caches.
        /// </summary>
        private void StartSessionServices(ClientSessionId sessionId, UserEnvironment environment)
        {
            var callback = Callback;
            var config = Config;

            lock (_sync)
            {
                if (callback != null)
                {
                    var parameters = NotificationParameters;

                    if (Notifications.Get<NotificationLargeFileSend>() == null)
                        Notifications.Add(new NotificationLargeFileSend(parameters));
                    if (Notifications.Get<NotificationOnlineStatusChecker>() == null)
                        Notifications.Add(new NotificationOnlineStatusChecker(parameters));
                    if (Notifications.Get<NotificationAppVersionInfo>() == null)
                        Notifications.Add(new NotificationAppVersionInfo(parameters));
                    if (Notifications.Get<NotificationNewUpdate>() == null)
                        Notifications.Add(new NotificationNewUpdate(parameters));
                    if (!config.Read(KnownSetting.OnHoldItemsIgnoreNotifications) && Notifications.Get<NotificationOnHoldItems>() == null)
                        Notifications.Add(new NotificationOnHoldItems(parameters));

                    var settings = GetContinuitySettings();
                    if (settings.IsEnabled && _continuity == null)
                    {
                        _continuity = new ContinuityModule(sessionId, settings, callback, _msoService, _persistence, _mail, _kernel);
                    }
                }
            }

            EnsureMessagePool(sessionId);

            _archiveSearch.CacheSavedSearches(sessionId);
            _archiveSearch.CacheRecentContacts(sessionId);

            if (callback != null && environment != null)
            {
                try
                {
                    callback.NotifyCapabilitiesChanged(environment.Capabilities);
                }
                catch (CommunicationException ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: Unable to notify client of its capabilities. {1}", "MSW", ex.Message);
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Ends the connection's session services and releases its persistence; called when the
        /// add-in's session closes.
        /// </summary>
        public void Dispose()
        {
            if (_sessionId == null)
            {
                _persistence.Dispose();
                return;
            }

            using (new MswContext(_sessionId))
            {
                try
                {
                    if (_continuity != null)
                    {
                        _continuity.Dispose();
                        _continuity = null;
                    }

                    if (_notifications != null)
                    {
                        _notifications.Dispose();
                        _notifications = null;
                    }

                    DisconnectMessagePool(_sessionId);

                    // A newer connection of the same session may have replaced this callback.
                    var tag = OutlookCallbackCache.GetCallback(_sessionId);
                    if (tag != null && _callback != null && tag.Callback == _callback)
                    {
                        OutlookCallbackCache.UnregisterCallback(_sessionId);
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: Failed to end the session services. ", "MSW", ex);
                }
                finally
                {
                    _persistence.Dispose();
                }
            }
        }

        #endregion
    }
}
