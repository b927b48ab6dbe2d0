/*
 * Wraps one OutlookServiceClient connection to a local service behind many role interfaces, and
 * keeps a process-wide default agent that SetDefaultInstance creates, ConnectDefaultInstance pings
 * and announces, and DestroyDefaultInstance disposes. Most public members follow one pattern: a
 * guard (AssertServiceConnection for the local link, or AssertCloudConnection, which also needs
 * the cloud online and usually a successful login), one call on _osc.Service, and every exception
 * turned into an agent exception by ServiceAgentExceptionFactory.From. Client events are relayed
 * to this class's own events, and connection-state changes recompute the cached _capabilities. The
 * cached user environment, installed product and last authentication result are shared by many
 * members, so a stale cache affects all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Common.Configuration;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.Exceptions;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Evrania.Services.Windows.Interfaces.Data.Ttp;
using Evrania.Services.Outlook.Extension.Capabilities;
using LegacySettings = Evrania.Services.Outlook.Extension.Capabilities.LegacySettings;
using Policy = Evrania.Services.Windows.Interfaces.Data.Policy;

namespace Evrania.Services.Outlook.Extension.Server
{
    /// <summary>
    /// One object implements every role interface, so each role shares the same client connection,
    /// the same cached capabilities, environment and product, and the same authentication flag.
    /// </summary>
    public class ServiceAgent : IServiceAgentCapabilityRequester, IServiceAgentAuthenticator, IServiceAgentNetworkConfigurator, IServiceAgentUpdater, IServiceAgentManagedSendersManager,
        IServiceAgentStatus, IServiceAgentCulture, IServiceAgentOnHoldItemsManager, IServiceAgentMessageRetriever, IServiceAgentMailApplicationProvider,
        IServiceAgentMessageHandler, IServiceAgentArchiveSearcher, IServiceAgentArchiveSearchManager, IServiceAgentOnlineItemsManager, IFeedbackProvider, IServiceAgentPolicyRequestor,
        IServiceAgentArchiveSearchExporter, IServiceAgentArchiveSearchFacilitiesConsumer, IServiceAgentLargeFileSendManager, IServiceAgentArchiveFoldersManager,
        IServiceAgentSettings, IServiceAgentBounceAndReject, IDisposable
    {
        // ReSharper disable once InconsistentNaming
        private readonly ILog _log = Log.Default.GetLogger(typeof (ServiceAgent));

        /// <summary>
        /// Used as a name prefix when searching installed products, both in SetProductInfo and in
        /// InstalledProductVersion.
        /// </summary>
        private const string ProductName = "Evrania for Outlook";

        /// <summary>
        /// The client connection that nearly every member dereferences. Dispose sets it to null;
        /// after that only the members that test it for null (the Is* properties, MailApplication
        /// and the static status checks) avoid a NullReferenceException.
        /// </summary>
        private OutlookServiceClient _osc;
        /// <summary>
        /// Cached capability set. It starts at PreAuthentication, is replaced by the connection and
        /// capability event handlers, and GetCapabilities only asks the service when it is null.
        /// </summary>
        private Capabilities.ExtensionCapabilities _capabilities = Capabilities.ExtensionCapabilities.PreAuthentication;

        private IMailApplication _mailapp;

        /// <summary>
        /// Supplies the workspace id, mail address, continuity flag, account type name and callback
        /// culture; only the private constructor assigns it.
        /// </summary>
        private readonly ServiceAgentParameters _serviceAgentParameters;
        /// <summary>
        /// The process-wide default agent; at most one exists at a time because SetDefaultInstance
        /// refuses to replace it.
        /// </summary>
        private static ServiceAgent _instance;
        /// <summary>
        /// Kept so that later continuity-state changes can still be forwarded to the most recent
        /// binding passed to WireUp.
        /// </summary>
        private IOutlookCallbackBinding _lastBinding;
        /// <summary>
        /// Cached installed product, filled lazily by InstalledProductVersion and overwritten by
        /// SetProductInfo when that finds a matching product.
        /// </summary>
        private InstalledProduct _product;
        /// <summary>
        /// Serialises writes of the downloaded installer to its fixed temporary path.
        /// </summary>
        private readonly object _auLock = new object();
        /// <summary>
        /// Culture read from OfficeCultureManager at construction; its name is sent with product
        /// info and its first two letters are sent as a language code. Callback threads use the
        /// separate culture from the parameters instead.
        /// </summary>
        private readonly System.Globalization.CultureInfo _officeCultureInfo;
        /// <summary>
        /// Last known result of cloud authentication. AssertCloudConnection tests this flag rather
        /// than the client's current AuthState, so it gates every logged-in call.
        /// </summary>
        private bool _lastMcAuthStatus;

        public event EventHandler<ConnectionState> ConnectionStateChanged;
        public event EventHandler<ContinuityStateChangedEventArgs> ContinuityStateChanged;
        public event EventHandler<AutoSsoRequestEventArgs> AutoSsoRequested;
        public event Action<bool> BusyChanged;
        public event Action<Capabilities.ExtensionCapabilities> CapabilitiesChanged;
        public event Action<ServiceExceptionEventArgsBase> ExceptionOccurred;
        public event Action<Notification> Notification;

        /// <summary>
        /// Raised by ConnectDefaultInstance only after the first ping succeeds, with the default
        /// agent as argument.
        /// </summary>
        public static event Action<ServiceAgent> ServiceAgentInitialized;

        /// <summary>
        /// Leaves both the client and the parameters unset, so only members that check _osc for
        /// null can be used on an agent made this way; the working agent comes from the private
        /// constructor.
        /// </summary>
        public ServiceAgent()
        {
        }

        /// <summary>
        /// Changed only by OnContinuityStateChanged, from the stage carried in the client's event.
        /// </summary>
        public ContinuityStage ContinuityStage { get; private set; }

        /// <summary>
        /// Called once from the private constructor, so each client event has exactly one relay
        /// handler on this agent.
        /// </summary>
        private void WireEvents()
        {
            _osc.ConnectionStateChanged += OscConnectionStateChanged;
            _osc.BusyChanged += OscBusyChanged;
            _osc.CapabilitiesChanged += OscCapabilitiesChanged;
            _osc.ExceptionOccurred += OscExceptionOccurred;
            _osc.Notification += OscOnNotification;
        }

        /// <summary>
        /// Unwraps the client's event into the single-argument Action form this class exposes; the
        /// sender is dropped.
        /// </summary>
        private void OscExceptionOccurred(object sender, ServiceExceptionEventArgsBase e)
        {
            ExceptionOccurred?.Invoke(e);
        }

        /// <summary>
        /// Passes on only the Notification payload, not the event args wrapper.
        /// </summary>
        private void OscOnNotification(object sender, NotificationEventArgs notificationEventArgs)
        {
            Notification?.Invoke(notificationEventArgs.Notification);
        }

        /// <summary>
        /// Reduces the busy event to its IsBusy flag.
        /// </summary>
        private void OscBusyChanged(object sender, ClientBusyEventArgs e)
        {
            BusyChanged?.Invoke(e.IsBusy);
        }

        /// <summary>
        /// Hands the binding's methods to the client as delegates so that calls from the service
        /// run inside the mail application. It dereferences _osc, so it needs the private
        /// constructor to have run. Each call overwrites the delegate properties but adds the two
        /// event subscriptions again, so calling it twice makes those handlers run twice per event.
        /// </summary>
        public void WireUp(IOutlookCallbackBinding binding)
        {
            _lastBinding = binding;

            _osc.ProcessInitiateSmashCollection = binding.InitiateSmashCollection;
            _osc.ProcessCreateMailMessage = binding.CreateMailMessage;
            _osc.ProcessDecryptEnvelopedCms = binding.DecryptEnvelopedCms;
            _osc.ProcessToggleDurableExchangeMonitor = binding.ToggleDurableExchangeMonitor;
            _osc.ProcessToggleOutboxMonitor = binding.ToggleOutboxMonitor;
            _osc.ProcessToggleOutlookOnlineStatus = binding.ToggleOutlookIsOnline;
            // This step is served by this agent itself rather than by the binding, through the
            // lazily created tunnel adapter.
            _osc.ProcessTunnelledIntegratedAuthStep = TunnelledIntegratedAuthStep;
            _osc.AutoSsoRequested += _osc_AutoSsoRequested;
            _osc.ContinuityStateChanged += OnContinuityStateChanged;
            _osc.ProcessToggleMailboxDeduplicator = binding.ToggleMailboxDeduplicator;


            if (_log.IsDebugEnabled) _log.Debug("{0}: WireUp of IOutlookCallbackBinding completed.", "MSW");
        }

        /// <summary>
        /// Runs on the client's callback thread: the stage is stored first so listeners see it, the
        /// thread culture is set so any text they build uses the callback culture, then the binding
        /// and finally this agent's own subscribers are told.
        /// </summary>
        private void OnContinuityStateChanged(object sender, ContinuityStateChangedEventArgs e)
        {
            ContinuityStage = e.Stage;
            SetMswCallbackThreadCulture(_serviceAgentParameters.OfficeCultureInfo);
            _lastBinding?.ContinuityStateChanged(e);
            ContinuityStateChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Sets both formatting and UI culture of whichever thread is running, which is the
        /// client's callback thread when called from OnContinuityStateChanged.
        /// </summary>
        private void SetMswCallbackThreadCulture(System.Globalization.CultureInfo officeCultureInfo)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture =
                System.Threading.Thread.CurrentThread.CurrentUICulture = officeCultureInfo;
        }

        /// <summary>
        /// Has no connection guard; any failure, including a closed client, surfaces only as the
        /// factory-wrapped exception.
        /// </summary>
        public void CheckServiceConnectivity(bool checkAuthentication)
        {
            try
            {
                _osc.Service.CheckServiceConnectivity(checkAuthentication);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("CheckServiceConnectivity", ex);
            }
        }

        /// <summary>
        /// Each read makes a fresh service call; failures are logged and give null instead of
        /// throwing, so callers must handle null.
        /// </summary>
        public McServiceStatus McInfo
        {
            get
            {
                try
                {
                    return _osc.Service.GetMcServiceStatus();
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: McInfo, GetMcServiceStatus failed", "MSW", ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns null once the agent is disposed even if an application was stored, because the
        /// getter checks the client before returning the field.
        /// </summary>
        public IMailApplication MailApplication
        {
            get
            {
                if (_osc != null)
                {
                    return _mailapp;
                }

                return null;
            }
            set { _mailapp = value; }
        }

        /// <summary>
        /// Direct pass-throughs with no guard or exception wrapping, so callers get the client's
        /// own objects and errors.
        /// </summary>
        public IOutlookService OutlookService
        {
            get { return _osc.Service; }
        }

        public IOutlookServiceStreams OutlookServiceStreams
        {
            get { return _osc.ServiceStreams; }
        }

        public AuthState AuthState
        {
            get { return _osc.AuthState; }
        }

        /// <summary>
        /// False when there is no AuthState or no method list yet, otherwise true if any listed
        /// method has the requested type.
        /// </summary>
        public bool SupportsAuthMethod(AuthMethodType type)
        {
            return _osc.AuthState != null && _osc.AuthState.Methods != null && _osc.AuthState.Methods.Any(m => m.Type == type);
        }

        /// <summary>
        /// The parameters must be stored before the client is built, because WorkspaceId,
        /// PrimaryExchangeAddress and IsContinuitySupported all read them.
        /// </summary>
        private ServiceAgent(ServiceAgentParameters serviceAgentParameters)
        {
            _serviceAgentParameters = serviceAgentParameters;

            // The client is created but no ping happens here; connectivity is first checked by
            // EnsureConnected through ConnectDefaultInstance.
            _osc = new OutlookServiceClient(WorkspaceId, PrimaryExchangeAddress, IsContinuitySupported);
            WireEvents();
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: ServiceAgent, service connected, workspaceId: {1}, address: {2}, display name: {3}, isContinuitySupported: {4}",
                    "MSW", serviceAgentParameters.WorkspaceId, _serviceAgentParameters.MailAddress.Address, _serviceAgentParameters.MailAddress.DisplayName, serviceAgentParameters.IsContinuitySupported);

            _officeCultureInfo = OfficeCultureManager.GetOfficeCultureInfo();
        }

        public string WorkspaceId
        {
            get { return _serviceAgentParameters.WorkspaceId; }
        }

        public bool IsContinuitySupported
        {
            get { return _serviceAgentParameters.IsContinuitySupported; }
        }

        public System.Globalization.CultureInfo OfficeCultureInfo
        {
            get { return _serviceAgentParameters.OfficeCultureInfo; }
        }

        /// <summary>
        /// Builds a fresh capability object from the event payload, replacing the cache before
        /// subscribers are told.
        /// </summary>
        private void OscCapabilitiesChanged(object sender, CapabilitiesChangedEventArgs e)
        {
            _capabilities = new Capabilities.ExtensionCapabilities(e.Capabilities);
            CapabilitiesChanged?.Invoke(_capabilities);
        }

        /// <summary>
        /// Keeps _capabilities in step with the connection: offline and failed login fall back to
        /// PreAuthentication, while going online or logging in successfully queries the service.
        /// Event types not listed in the switch change nothing and raise nothing.
        /// </summary>
        private void OscConnectionStateChanged(object sender, ConnectionState cs)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: OscConnectionStateChanged Event: {1}", "MSW", cs.ToString());

            switch (cs.ConnectionStateEventType)
            {
                case ConnectionStateEventType.ServiceOffline:

                    // The cache is reset before either event is raised, so a
                    // ConnectionStateChanged subscriber that reads capabilities already sees
                    // PreAuthentication.
                    _capabilities = Capabilities.ExtensionCapabilities.PreAuthentication;
                    ConnectionStateChanged?.Invoke(this, cs);
                    CapabilitiesChanged?.Invoke(_capabilities);
                    break;

                case ConnectionStateEventType.ServiceOnline:

                    // Here the connection event is raised before the capability query, so
                    // subscribers learn the service is online before the new set is loaded.
                    ConnectionStateChanged?.Invoke(this, cs);
                    _capabilities = GetServiceCapabilities();
                    CapabilitiesChanged?.Invoke(_capabilities);
                    break;

                case ConnectionStateEventType.AuthStateChanged:

                    // An event without AuthState keeps the previous authentication result; for
                    // example, a prior success followed by a null AuthState still yields service
                    // capabilities.
                    if (cs.AuthState != null)
                    {
                        _lastMcAuthStatus = cs.AuthState.Succeeded;
                    }

                    // The flag decides the set: Succeeded false gives PreAuthentication, true
                    // fetches capabilities from the service.
                    _capabilities = _lastMcAuthStatus 
                        ? GetServiceCapabilities() : Capabilities.ExtensionCapabilities.PreAuthentication;

                    ConnectionStateChanged?.Invoke(this, cs);
                    CapabilitiesChanged?.Invoke(_capabilities);
                    break;

                case ConnectionStateEventType.MailOnlineChanged:

                    // Capabilities follow the cloud mail online flag: offline gives
                    // PreAuthentication, online queries the service.
                    _capabilities = cs.IsCloudOnline 
                        ? GetServiceCapabilities() : Capabilities.ExtensionCapabilities.PreAuthentication;

                    ConnectionStateChanged?.Invoke(this, cs);
                    CapabilitiesChanged?.Invoke(_capabilities);
                    break;
            }
        }

        /// <summary>
        /// Lazily creates the adapter on the first step and reuses it for later steps, so handshake
        /// state kept by the adapter carries from one challenge to the next.
        /// </summary>
        private void TunnelledIntegratedAuthStep(string challenge, string realm, out string rchallenge, out bool completed)
        {
            if (_iauthTunnel == null)
                _iauthTunnel = new TunnelledIntegratedAuthenticationAdapter();

            _iauthTunnel.TunnelledIntegratedAuthStep(challenge, realm, out rchallenge, out completed);
        }

        /// <summary>
        /// Re-raises the client's SSO request with this agent, not the client, as sender.
        /// </summary>
        private void _osc_AutoSsoRequested(object sender, Windows.Interfaces.Data.Authentication.AutoSsoRequestEventArgs ssoArgs)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: _osc_AutoSsoRequested, SsoData = {1}.", "AUTH", ssoArgs.SsoData);
            AutoSsoRequested?.Invoke(this, ssoArgs);
        }

        /// <summary>
        /// Created on the first tunnelled authentication step and kept for the agent's lifetime.
        /// </summary>
        private TunnelledIntegratedAuthenticationAdapter _iauthTunnel;
        private bool _loginInProgress;

        /// <summary>
        /// Pings the local service. InvalidOperationException is turned into
        /// ServiceAgentServiceNotFoundException. A CommunicationException triggers one attempt to
        /// start the service daemon: if that reports success the ping is retried, and a second
        /// failure escapes unwrapped; otherwise ServiceAgentServiceNotFoundException is thrown with
        /// the original error.
        /// </summary>
        private void EnsureConnected()
        {
            try
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: EnsureConnected, local service Ping START", "MSW");
                _osc.Service.Ping();
                if (_log.IsDebugEnabled) _log.Debug("{0}: EnsureConnected, local service Ping END", "MSW");
            }
            catch (InvalidOperationException ioe)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: EnsureConnected, Error during Ping to local service ", "MSW", ioe);
                throw new ServiceAgentServiceNotFoundException("service not accessible", ioe);
            }
            catch (CommunicationException ce)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: EnsureConnected, local service not accessible, trying to recover...", "MSW");

                if (new ServiceDaemonController().StartIfNotRunning())
                {
                    _osc.Service.Ping();
                    if (_log.IsInfoEnabled) _log.Info("{0}: EnsureConnected, local service connection recovered, Ping END", "MSW");
                }
                else
                {
                    throw new ServiceAgentServiceNotFoundException("service not accessible", ce);
                }
            }

            // After a successful ping an online state carrying the current AuthState is raised
            // directly to this agent's subscribers. This path does not go through
            // OscConnectionStateChanged, so _capabilities is left unchanged.
            var cs = new ConnectionState(ConnectionStateEventType.ServiceOnline,
                AuthState, true);

            ConnectionStateChanged?.Invoke(this, cs);
        }

        public string PrimaryExchangeAddress
        {
            get
            {
                return _serviceAgentParameters.MailAddress.Address;
            }
        }

        public string PrimaryExchangeDisplayName
        {
            get
            {
                return _serviceAgentParameters.MailAddress.DisplayName;
            }
        }

        /// <summary>
        /// Takes the text after the first '@', up to any second '@'; for example "a@b@c" gives "b".
        /// An address without '@', or a null or empty one, is returned as it is.
        /// </summary>
        public string PrimaryDomain
        {
            get
            {
                if (!string.IsNullOrEmpty(PrimaryExchangeAddress) && PrimaryExchangeAddress.Contains("@"))
                {
                    return PrimaryExchangeAddress.Split('@')[1];
                }

                return PrimaryExchangeAddress;
            }
        }

        /// <summary>
        /// Reading Environment may call the service; any failure is logged and reported as false,
        /// so this never throws.
        /// </summary>
        public bool IsEnvironmentAvailable
        {
            get
            {
                try
                {
                    var env = Environment;
                    return env != null;
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: IsEnvironmentAvailable, user environmemnt could not be retrieved ", "MSW", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Cached after the first successful fetch, but fetched again while the cache is null or
        /// has no AccountCode. It has no connection guard; fetch failures are wrapped by the
        /// factory.
        /// </summary>
        public UserEnvironment Environment
        {
            get
            {
                if (_env == null || _env.AccountCode == null)
                {
                    try
                    {
                        _env = OutlookService.GetUserEnvironment();
                    }
                    catch (Exception ex)
                    {
                        throw ServiceAgentExceptionFactory.From("Environment", ex);
                    }
                }
                return _env;
            }
        }

        /// <summary>
        /// Null if the environment, its profile or the avatar is missing; a failed environment
        /// fetch still throws.
        /// </summary>
        public Avatar PrimaryUserAvatar
        {
            get { return Environment?.UserProfile?.Avatar; }
        }

        /// <summary>
        /// Blank addresses and missing alternate profiles give null without a lookup. Otherwise the
        /// first profile whose address matches, ignoring case, supplies the avatar.
        /// </summary>
        public Avatar GetDelegateAvatar(string emailAddress)
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                return null;
            }

            if (Environment.AlternateUserProfiles == null || Environment.AlternateUserProfiles.Any() == false)
            {
                return null;
            }

            var userProfile = Environment.AlternateUserProfiles
                .FirstOrDefault(profile => profile.EmailAddress.Equals(emailAddress, StringComparison.InvariantCultureIgnoreCase));

            return userProfile?.Avatar;
        }

        /// <summary>
        /// Both key getters read the cached environment, so they can trigger a fetch and throw the
        /// wrapped fetch error.
        /// </summary>
        public string GetPublicKeyPem()
        {
            return Environment.PublicKeyPem;
        }

        public string GetPublicKeyAlias()
        {
            return Environment.PublicKeyAlias;
        }

        /// <summary>
        /// An iterator, so nothing runs until enumeration. The primary address is always yielded
        /// first, and the environment is only read when the caller asks for the second item; alias
        /// addresses follow in their stored order without removing duplicates.
        /// </summary>
        public IEnumerable<string> GetPrimaryAddresses()
        {
            yield return PrimaryExchangeAddress;
            if (Environment.AliasAddresses != null)
                foreach (var address in Environment.AliasAddresses)
                    yield return address;
        }

        /// <summary>
        /// Maps the status region code to a localised name: null status or empty code gives an
        /// empty string, a known code such as "UK" gives Resources.UnitedKingdom, and any other
        /// code gives Resources.Unknown_1. Each McInfo read is a separate service call.
        /// </summary>
        public string RegionName
        {
            get
            {
                if (McInfo == null || string.IsNullOrEmpty(McInfo.RegionCode))
                {
                    return string.Empty;
                }
                switch (McInfo.RegionCode)
                {
                    case "IT":
                        return Resources.InternalTesting;
                    case "QA":
                        return Resources.QualityAssurance;
                    case "AC":
                        return Resources.AlphaCluster;
                    case "UK":
                        return Resources.UnitedKingdom;
                    case "US":
                        return Resources.UnitedStatesOfAmerica;
                    case "SA":
                        return Resources.SouthAfrica;
                    default:
                        return Resources.Unknown_1;
                }
            }
        }

        /// <summary>
        /// Returns the cache when set. Only when it is null does it query the service, falling back
        /// to the argument and then to PreAuthentication, and the result is stored so later calls
        /// skip the query.
        /// </summary>
        public Capabilities.ExtensionCapabilities GetCapabilities(Capabilities.ExtensionCapabilities fallback = null)
        {
            return _capabilities ?? (_capabilities = GetServiceCapabilities() ?? fallback ?? Capabilities.ExtensionCapabilities.PreAuthentication);
        }

        /// <summary>
        /// Queries only when the client exists and is open. A non-empty reply becomes a new
        /// capability set with one entry per name and enabled flag; a null or empty reply, a closed
        /// client or any error (logged) gives PreAuthentication.
        /// </summary>
        private Capabilities.ExtensionCapabilities GetServiceCapabilities()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetServiceCapabilities...", "CAPS");

            if (_osc != null && _osc.IsOpen)
            {
                try
                {
                    var capabilities = _osc.Service.GetCapabilities();

                    if (_log.IsDebugEnabled) _log.Debug("{0}: GetServiceCapabilities, {1} capabilities received from service",
                        "CAPS", capabilities == null ? "no" : capabilities.Length.ToString());

                    if (capabilities != null && capabilities.Any()) 
                    {
                        var extensionCapabilities = new Capabilities.ExtensionCapabilities();

                        foreach (var cap in capabilities)
                            extensionCapabilities.AddCapability(cap.Name, cap.Enabled);

                        return extensionCapabilities;
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: GetServiceCapabilities, unexpected error ", "CAPS", ex);
                }
            }

            if (_log.IsDebugEnabled) _log.Debug("{0}: GetCapabilities -> fallback {1}", "CAPS", Capabilities.ExtensionCapabilities.PreAuthentication.ToString());
            return Capabilities.ExtensionCapabilities.PreAuthentication;
        }

        /// <summary>
        /// Needs only the local service connection, not the cloud, so proxy settings can be read
        /// and changed before login.
        /// </summary>
        public WebProxySettings GetNetworkSettings()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetNetworkSettings...", "MSW");

            AssertServiceConnection("GetNetworkSettings");

            try
            {
                var proxy = _osc.Service.GetWebProxy();

                if (_log.IsDebugEnabled)
                {
                    if (proxy.UseDefault)
                    {
                        _log.Debug("{0}: GetNetworkSettings, proxy: use default", "MSW");
                    }
                    else
                    {
                        _log.Debug("{0}: GetNetworkSettings, proxy: {1} @ {2}.", "MSW", proxy.Address, proxy.Username);
                    }
                }
                return proxy;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetWebProxy", ex);
            }
        }

        /// <summary>
        /// Passes the settings to the service as given; any failure is wrapped under the name
        /// SetWebProxy.
        /// </summary>
        public void SetNetworkSettings(WebProxySettings settings)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: SetNetworkSettings...", "MSW");

            AssertServiceConnection("SetNetworkSettings");

            try
            {
                _osc.Service.SetWebProxy(settings);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SetWebProxy", ex);
            }
        }

        /// <summary>
        /// Reads the authentication methods held by the local credential store; needs only the
        /// local connection.
        /// </summary>
        public AuthMethod[] GetCredentialStoreState()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetCredentialStoreState...", "AUTH");

            AssertServiceConnection("GetCredentialStoreState");

            try
            {
                return _osc.Service.GetCredentialStoreState();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetCredentialStoreState", ex);
            }
        }

        /// <summary>
        /// Picks the first product found under ProductName whose VersionString does not start with
        /// "3." and reports its name, version and the office culture name to the service. For
        /// versions "3.9" then "4.1" it picks "4.1". If none qualifies, _product keeps any earlier
        /// value, possibly one found without this filter by InstalledProductVersion.
        /// </summary>
        private void SetProductInfo()
        {
            var helper = new EvraniaInstallerHelper();
            
            // Get all products matching our product name
            var products = helper.FindAllProductStartsWith(ProductName);

            // Materialises the sequence once so it can be counted for the log and then iterated.
            InstalledProduct[] productArray = products as InstalledProduct[] ?? products.ToArray();

            if (_log.IsDebugEnabled) _log.Debug("{0}: SetProductInfo: Detected {1} products matching '{2}'.", "MSW", productArray.Count(), ProductName);

            foreach (var p in productArray)
            {
                if (!p.VersionString.StartsWith("3."))
                {
                    _product = p;
                    break;
                }
            }
            
            if (_product != null)
            {
                // Only used for the log message: an InstallContext of "1" is logged as per
                // machine, anything else as per user.
                var perMachine = _product.InstallContext == "1";

                _osc.Service.SetProductInfo(_product.ProductName, _product.VersionString, _officeCultureInfo.Name);
                if (_log.IsDebugEnabled) _log.Debug("{0}: SetProductInfo: Product: [{1}] installed in context: [{2}]", "MSW", _product, perMachine ? "Per Machine" : "Per User");
            }
            else
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: SetProductInfo: No evrania products were found with valid version data.", "MSW");
            }
        }

        /// <summary>
        /// Authentication faults are rethrown unchanged so callers can catch the typed fault; every
        /// other error is wrapped by the factory.
        /// </summary>
        public PasswordRules GetPasswordRules()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: Retrieving Password Rules...", "AUTH");

            AssertServiceConnection("GetPasswordRules");

            try
            {
                return _osc.Service.GetPasswordRules();
            }
            catch (FaultException<Windows.Interfaces.Faults.AuthenticationFault>)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetPasswordRules", ex);
            }
        }

        /// <summary>
        /// Lets other code in the assembly set the flag that AssertCloudConnection tests, without
        /// an AuthStateChanged event.
        /// </summary>
        internal void SetLastMcAuthStatus(bool status)
        {
            _lastMcAuthStatus = status;
        }

        /// <summary>
        /// A static lock shared by all agents; it guards only writes of the login flag, while reads
        /// take no lock.
        /// </summary>
        private static readonly object _loginSync = new object();
        public bool LoginInProgress
        {
            get { return _loginInProgress; }
            private set { lock (_loginSync) { _loginInProgress = value; } }
        }

        /// <summary>
        /// A second call while a login runs returns the current AuthState without authenticating
        /// again. With no internet it returns a made-up failed state and never contacts the
        /// service. Otherwise it flags the login, reports product info, authenticates, and clears
        /// the flag in finally so a failure does not leave it set.
        /// </summary>
        public AuthState Login()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: ServiceAgent.Login Start...", "AUTH");

            if (LoginInProgress)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: ServiceAgent.Login: Another login call is in progress. Ignoring Login Call.", "AUTH");
                return _osc.AuthState;
            }

            if (_log.IsDebugEnabled) _log.Debug("{0}: ServiceAgent.Login: Checking internet connection.", "AUTH");

            bool isConnected = NetworkInformation.IsInternetConnectionAvailable;

            if (_log.IsDebugEnabled) _log.Debug("{0}: ServiceAgent.Login: IsInternetConnectionAvailable: {1}", "AUTH", isConnected);

            if (isConnected == false)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: ServiceAgent.Login: IsInternetConnectionAvailable: : Ignoring Service Agent Login call because internet is not available.", "AUTH");

                var authMethods = new List<AuthMethod>();

                // Built locally: an empty method list, the method type cast from -1, and
                // AuthFailed as global status.
                var authState = new AuthState(authMethods, (AuthMethodType) (- 1), GlobalAuthStatus.AuthFailed);
                return authState;
            }

            // The guard sits outside the try, so a closed client throws
            // ServiceAgentServiceNotConnectedException unwrapped.
            AssertServiceConnection("Login");
            try
            {
                LoginInProgress = true;
                SetProductInfo();
                _osc.AuthenticateMcService();
                if (_log.IsDebugEnabled) _log.Debug("{0}: Login END.  AuthState = {1}", "AUTH", _osc.AuthState);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("AuthenticateMcService", ex);
            }
            finally
            {
                LoginInProgress = false;
            }

            return _osc.AuthState;
        }

        /// <summary>
        /// Only hands the credentials to the service; authentication itself happens in the
        /// parameterless Login. Authentication faults are rethrown unchanged.
        /// </summary>
        public void Login(AuthMethodType method, string password, string verificationCode)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: Login START, set credentials for {1}...", "AUTH", method);

            AssertServiceConnection("Login");
            try
            {
                _osc.Service.SetMcServiceBasicCredential(method, password, verificationCode);
            }
            catch (FaultException<Windows.Interfaces.Faults.AuthenticationFault>)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SetMcServiceBasicCredential", ex);
            }
        }

        /// <summary>
        /// Passes all four values straight to the service and returns its verdict; authentication
        /// faults keep their type as in the other login calls.
        /// </summary>
        public TestLoginResult TestLogin(AuthMethodType method, string password, string verificationCode, string samlKey)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: Test Login START for {1}...", "AUTH", method);

            AssertServiceConnection("TestLogin");
            try
            {
                return _osc.Service.TestLogin(method, password, verificationCode, samlKey);
            }
            catch (FaultException<Windows.Interfaces.Faults.AuthenticationFault>)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("TestLogin", ex);
            }
        }

        /// <summary>
        /// Needs only the local connection; stores the credentials for the given method on the
        /// service side.
        /// </summary>
        public void SaveLoginCredentials(AuthMethodType method)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: Save Login Credentials START for {1}...", "AUTH", method);

            AssertServiceConnection("SaveLoginCredentials");
            try
            {
                _osc.Service.SaveLoginCredentials(method);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SaveLoginCredentials", ex);
            }
        }

        /// <summary>
        /// Stores the SSO key through the service; like the basic-credential overload, it does not
        /// authenticate by itself.
        /// </summary>
        public void LoginWithSso(string samlKey)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: Login START, set credentials for {1}...", "AUTH", AuthMethodType.Sso);

            AssertServiceConnection("LoginWithSso");
            try
            {
                _osc.Service.SetMcServiceSsoKey(samlKey);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SetMcServiceSsoKey", ex);
            }
        }

        /// <summary>
        /// Passes false so the auth check is skipped: SSO data must be readable before the user has
        /// logged in, though the cloud must still be online.
        /// </summary>
        public SingleSignOnData GetSingleSignOnData()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetSingleSignOnData, get IDP and Expected Redirect for SSO...", "AUTH");

            AssertCloudConnection("GetSingleSignOnData", false);

            try
            {
                return _osc.Service.GetSingleSignOnData();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSingleSignOnData", ex);
            }
        }

        /// <summary>
        /// Uses the full cloud guard, so the user must already be logged in.
        /// </summary>
        public void ChangePassword(string oldpass, string newpass)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: ChangePassword...", "AUTH");

            AssertCloudConnection("ChangePassword");
            try
            {
                _osc.Service.ChangeMcPassword(oldpass, newpass);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ChangePassword", ex);
            }
        }

        /// <summary>
        /// Throws ServiceAgentServiceNotConnectedException naming the caller when the client is not
        /// open.
        /// </summary>
        private void AssertServiceConnection(string call)
        {
            if (!_osc.IsOpen)
            {
                throw new ServiceAgentServiceNotConnectedException(call);
            }
        }

        /// <summary>
        /// Three checks in order: client open, cloud online, then (unless checkAuthStatus is false)
        /// the last authentication succeeded. Each failure throws a different exception type naming
        /// the call, and only the offline case is logged.
        /// </summary>
        private void AssertCloudConnection(string call, bool checkAuthStatus = true)
        {
            if (!_osc.IsOpen)
            {
                throw new ServiceAgentServiceNotConnectedException(call);
            }

            if (!_osc.IsMcOnline)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: AssertCloudConnection, Evrania is Offline", "MSW");

                throw new ServiceAgentCloudConnectionFailedException(call);
            }

            // Tests the cached flag, so a login that succeeded on the service but has not yet
            // reached this agent still counts as not logged in.
            if (checkAuthStatus && !_lastMcAuthStatus)
            {
                throw new ServiceAgentNotLoggedInToCloudException(call);
            }
        }

        /// <summary>
        /// Defaults to User scope. The fallback is sent to the service and is also returned when
        /// the service answers null.
        /// </summary>
        public string GetSetting(string key, string fallback = null)
        {
            return GetSetting(OptionScope.User, key, fallback);
        }

        public string GetSetting(OptionScope scope, string key, string fallback = null)
        {
            AssertServiceConnection("GetSetting");
            try
            {
                return _osc.Service.GetOption(scope, key, fallback) ?? fallback;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSetting", ex);
            }
        }

        /// <summary>
        /// Gets the setting (option) value for specified key and scope, but first checks for a GPO setting
        /// </summary>
        /// <typeparam name="T">Type of the setting being read</typeparam>
        /// <param name="knownSetting">Known setting definition containing key name, scope and default value</param>
        /// <param name="ignoreDefaultKey">Do not consider the default GPO registry value asa a valid value. Please see <see cref="GroupPolicyHelper.Read{T}"/> for more info</param>
        /// <param name="fallback">value to use if the key retrieves no value</param>
        public string GetSetting<T>(KnownSettingDefinition<T> knownSetting, bool ignoreDefaultKey = true, string fallback = null)
        {
            return GetSetting(OptionScope.User, knownSetting, ignoreDefaultKey, fallback);
        }

        /// <summary>
        /// A group policy value wins when it is not blank; whitespace counts as absent and falls
        /// through to the stored option. Errors from the policy read are wrapped by the factory
        /// like service errors.
        /// </summary>
        public string GetSetting<T>(OptionScope scope, KnownSettingDefinition<T> knownSetting, bool ignoreDefaultKey = true, string fallback = null)
        {
            AssertServiceConnection("GetSetting");
            try
            {

                var gpoValue = GroupPolicyHelper.Read(knownSetting, ignoreDefaultKey);
                if (!string.IsNullOrWhiteSpace(gpoValue))
                {
                    return gpoValue;
                }
                else
                {
                    return _osc.Service.GetOption(scope, knownSetting.Name, fallback) ?? fallback;
                }
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSetting", ex);
            }
        }

        /// <summary>
        /// Defaults to User scope, like the single-key GetSetting.
        /// </summary>
        public void SetSetting(string key, string value)
        {
            SetSetting(OptionScope.User, key, value);
        }

        public void SetSetting(OptionScope scope, string key, string value)
        {
            AssertServiceConnection("SetSetting");
            try
            {
                _osc.Service.SetOption(scope, key, value);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SetSetting", ex);
            }
        }

        /// <summary>
        /// Needs a logged-in cloud connection, then reads the User option with the known default
        /// converted to a string. An error from the nested GetSetting is already wrapped and is
        /// passed to the factory again.
        /// </summary>
        public string GetBrandingSetPrefix()
        {
            AssertCloudConnection("GetBrandingSetPrefix");

            try
            {
                return GetSetting(KnownSetting.BrandingSetUrlPrefix.Name, KnownSetting.BrandingSetUrlPrefix.DefaultValue.ToString());
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetBrandingSetPrefix", ex);
            }
        }

        /// <summary>
        /// The token only stops the work if it is cancelled before the pool thread starts it; once
        /// running, the call is not interrupted.
        /// </summary>
        public Task<string> GetBrandingSetPrefixAsync(CancellationToken ct)
        {
            return Task.Run(() =>
            {
                AssertCloudConnection("GetBrandingSetPrefixAsync");

                try
                {
                    return GetBrandingSetPrefix();
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("GetBrandingSetPrefixAsync", ex);
                }
            }, ct);
        }

        /// <summary>
        /// Logs the number of items received, counting a null reply as 0, and returns the reply
        /// unchanged, possibly null.
        /// </summary>
        public BrandingItem[] GetBranding(string brandingSet)
        {
            AssertCloudConnection("GetBranding");

            try
            {
                if (_log.IsDebugEnabled) _log.Debug("GetBranding({0})", brandingSet);

                var res = _osc.Service.GetBranding(brandingSet);

                if (_log.IsDebugEnabled) _log.Debug("GetBranding: [items-count:{0}]", res?.Length ?? 0);

                return res;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetBranding", ex);
            }
        }

        /// <summary>
        /// Checks the cloud connection on the pool thread, then again inside GetBranding; errors
        /// end up in the returned task.
        /// </summary>
        public Task<BrandingItem[]> GetBrandingAsync(string brandingSet, CancellationToken ct)
        {
            return Task.Run(() =>
            {
                AssertCloudConnection("GetBrandingAsync");

                try
                {
                    return GetBranding(brandingSet);
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("GetBrandingAsync", ex);
                }
            }, ct);
        }

        /// <summary>
        /// Builds an installer helper on every read, but searches only while the cache is null.
        /// Unlike SetProductInfo, this search has no version filter.
        /// </summary>
        public InstalledProduct InstalledProductVersion
        {
            get
            {
                var helper = new EvraniaInstallerHelper();
                _product = _product ?? helper.FindProductStartsWith(ProductName);
                return _product;
            }
        }

        public string InstalledProductVersionString
        {
            get
            {
                // The second read of the property reuses the cache filled by the first.
                return InstalledProductVersion == null ? null : InstalledProductVersion.VersionString;
            }
        }

        public LatestVersion GetLatestVersion()
        {
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: GetLatestVersion...", "UPDAT");

            AssertServiceConnection("GetLatestVersion");

            try
            {
                return _osc.Service.GetLatestVersion();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetLatestVersion", ex);
            }
        }

        /// <summary>
        /// Fetches the installer bytes outside the lock, so fetch errors reach the caller. The file
        /// write to a fixed name in the temp folder happens under the lock so concurrent calls do
        /// not interleave; File.Create overwrites any earlier file. A null download or a write
        /// error (logged) gives null rather than an exception.
        /// </summary>
        private string DownloadUpdate()
        {
            var bits = _osc.Service.GetMsiInstallerBinary();

            if (bits == null)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: DownloadUpdate: MSI download == null.", "UPDAT");
                return null;
            }

            lock (_auLock)
            {
                var dpath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "update.msi");
                try
                {
                    using (var stream = System.IO.File.Create(dpath))
                    {
                        stream.Write(bits, 0, bits.Length);
                    }

                    if (_log.IsDebugEnabled) _log.Debug("{0}: DownloadUpdate: MSI downloaded ({1} bytes). Saved to {2}.", "UPDAT", bits.Length, dpath);
                    return dpath;
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: DownloadUpdate: MSI downloaded ({1} bytes). Error saving to {2}. ", "UPDAT", bits.Length, dpath, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Errors from the download are reported under the name GetMsiInstallerLocalPath.
        /// </summary>
        public string GetDownloadedInstallerUpdatePath()
        {
            AssertServiceConnection("GetDownloadedInstallerUpdatePath");

            try
            {
                return DownloadUpdate();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetMsiInstallerLocalPath", ex);
            }
        }

        /// <summary>
        /// When the environment lists no internal domains, the primary address's domain is the only
        /// one returned.
        /// </summary>
        public IEnumerable<string> GetInternalDomains()
        {
            return Environment.InternalDomains ?? new[] { PrimaryDomain };
        }

        /// <summary>
        /// A null reply gives an empty array. Otherwise duplicates are removed by
        /// SmartFolderQueries and the result is ordered by name; OrderBy is deferred, so the sort
        /// runs when the caller enumerates.
        /// </summary>
        public IEnumerable<SmartFolder> GetSmartFolders(string emailAddress)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetSmartFolders...", "MSW");

            AssertCloudConnection("GetSmartFolders");

            try
            {
                var smartFolders = _osc.Service.GetSmartFolders(emailAddress);
                if (smartFolders == null)
                    return new SmartFolder[0];

                var results = SmartFolderQueries.DedupeSmartFolders(smartFolders.ToList());

                return results.OrderBy(s => s.Name);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSmartFolders", ex);
            }
        }

        /// <summary>
        /// Items are copied into an array before the call; a null sequence fails there and is
        /// wrapped like a service error.
        /// </summary>
        public void DeleteManagedSenders(string emailAddress, IEnumerable<ManagedSource> items)
        {
            if (_log.IsDebugEnabled) _log.Debug("DeleteManagedSenders...");

            AssertCloudConnection("DeleteManagedSenders");
            try
            {
                _osc.Service.DeleteWhitelistEntries(emailAddress, items.ToArray());
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("DeleteWhitelistEntries", ex);
            }
        }

        /// <summary>
        /// Returns the service reply copied into a list, so the caller gets a snapshot.
        /// </summary>
        public IEnumerable<ManagedSource> AddManagedSenders(string emailAddress, IEnumerable<ManagedSource> items)
        {
            if (_log.IsDebugEnabled) _log.Debug("AddManagedSenders...");

            AssertCloudConnection("AddManagedSenders");
            try
            {
                return _osc.Service.AddWhiteListEntries(emailAddress, items.ToArray()).ToList();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("AddWhiteListEntries", ex);
            }
        }

        /// <summary>
        /// The messages are enumerated on the pool thread, so the caller's sequence must still be
        /// valid when the task runs.
        /// </summary>
        public Task ReportAsSpamAsync(IEnumerable<MailXSmash> messages, ReportSpamType reportSpamType, string recipientAddress, CancellationToken ct)
        {
            return Task.Run(() =>
            {
                if (_log.IsDebugEnabled) _log.Debug("ReportAsSpam: Type: {0} ", reportSpamType.ToString());

                AssertCloudConnection("ReportAsSpam");

                try
                {
                    _osc.Service.ReportAsSpam(messages.ToArray(), reportSpamType, recipientAddress);
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("ReportAsSpam", ex);
                }
            }, ct);
        }

        /// <summary>
        /// A null token list is counted as 0 in the log. Cancellation seen just before the service
        /// call ends the task quietly as completed, not as cancelled.
        /// </summary>
        public Task ReportAsSpamAsync(IEnumerable<string> messageTokens, ReportSpamType reportSpamType, string recipientAddress, CancellationToken ct)
        {
            return Task.Run(() =>
            {
                if (_log.IsDebugEnabled) _log.Debug("ReportAsSpam: TokenCount: {0}, Type: {1}, Recipient: {2}", messageTokens?.Count() ?? 0, reportSpamType, recipientAddress);

                AssertCloudConnection("ReportAsSpam");

                try
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    _osc.Service.ReportAsSpamWithTokens(messageTokens.ToArray(), reportSpamType, recipientAddress);
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("ReportAsSpam", ex);
                }
            }, ct);
        }

        /// <summary>
        /// Note the argument order: the address goes first to the service. A null reply becomes an
        /// empty page with total 0 and no next-page token, so callers and the log can rely on a
        /// non-null result.
        /// </summary>
        public HoldQueueItemResult GetPersonalOnHoldItems(int pageSize, string nextPageToken, string address = null)
        {
            if (_log.IsDebugEnabled) _log.Debug("GetPersonalOnHoldItems...");

            AssertCloudConnection("GetPersonalOnHoldItems");

            try
            {
                var items = _osc.Service.GetPersonalOnHoldItems(address, pageSize, nextPageToken);

                if (items == null)
                    items = new HoldQueueItemResult(new HoldQueueItem[0], 0, null);

                if (_log.IsDebugEnabled) _log.Debug("Retrieved {0} of {1} personal onhold messages in {2}'s mailbox", items.Items.Length, items.TotalCount, (address ?? "(default)"));

                return items;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetPersonalOnHoldItems", ex);
            }
        }

        /// <summary>
        /// Same paging and null handling as the personal queue, for the moderated queue.
        /// </summary>
        public HoldQueueItemResult GetModeratedOnHoldItems(int pageSize, string nextPageToken, string address = null)
        {
            if (_log.IsDebugEnabled) _log.Debug("GetModeratedOnHoldItems...");

            AssertCloudConnection("GetModeratedOnHoldItems");
            try
            {
                var items = _osc.Service.GetModeratedOnHoldItems(address, pageSize, nextPageToken);

                if (items == null)
                    items = new HoldQueueItemResult(new HoldQueueItem[0], 0, null);

                if (_log.IsDebugEnabled) _log.Debug("Retrieved {0} of {1} moderated onhold messages in {2}'s mailbox", items.Items.Length, items.TotalCount, (address ?? "(default)"));

                return items;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetModeratedOnHoldItems", ex);
            }
        }

        /// <summary>
        /// Releases every given item in one call; the sequence is copied into an array first.
        /// </summary>
        public void ReleaseOnHoldItems(IEnumerable<HoldQueueItem> items)
        {
            if (_log.IsDebugEnabled) _log.Debug("ReleaseOnHoldItems...");

            AssertCloudConnection("ReleaseOnHoldItems");
            try
            {
                _osc.Service.ReleaseHoldQueueItems(items.ToArray());
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ReleaseHoldQueueItems", ex);
            }
        }

        /// <summary>
        /// Rejects without a reason; the overload below also sends a reason code, narrative and
        /// notify flag.
        /// </summary>
        public void RejectOnHoldItems(IEnumerable<HoldQueueItem> items)
        {
            if (_log.IsDebugEnabled) _log.Debug("RejectOnHoldItems...");

            AssertCloudConnection("RejectOnHoldItems");
            try
            {
                _osc.Service.RejectHoldQueueItems(items.ToArray());
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RejectHoldQueueItems", ex);
            }
        }

        public void RejectOnHoldItems(IEnumerable<HoldQueueItem> items, string reasonCode, string narrative, bool notify)
        {
            if (_log.IsDebugEnabled) _log.Debug("RejectOnHoldItems...");

            AssertCloudConnection("RejectOnHoldItems");
            try
            {
                _osc.Service.RejectHoldQueueItemsWithReason(items.ToArray(), reasonCode, narrative, notify);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RejectHoldQueueItemsWithReason", ex);
            }
        }

        /// <summary>
        /// Note the service method is spelled GetStationeryPolicies while this method and its guard
        /// name use Stationary.
        /// </summary>
        public Policy[] GetStationaryPolicies()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetStationaryPolicies...", "GPD");

            AssertCloudConnection("GetStationaryPolicies");
            try
            {
                return _osc.Service.GetStationeryPolicies();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetStationaryPolicies", ex);
            }
        }

        /// <summary>
        /// Needs a logged-in cloud connection; returns the service's policy array unchanged.
        /// </summary>
        public Policy[] GetDocumentPolicies()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetDocumentPolicies...", "GPD");

            AssertCloudConnection("GetDocumentPolicies");
            try
            {
                return _osc.Service.GetDocumentPolicies();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetDocumentPolicies", ex);
            }
        }

        /// <summary>
        /// Needs a logged-in cloud connection; returns the service's secure-message policies
        /// unchanged.
        /// </summary>
        public SecureMessagePolicy[] GetSecureMessagePolicies()
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetSecureMessagePolicies...", "GPD");

            AssertCloudConnection("GetSecureMessagePolicies");
            try
            {
                return _osc.Service.GetSecureMessagePolicies();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSecureMessagePolicies", ex);
            }
        }

        /// <summary>
        /// Looks a secure message up from the message's smash value; GetSecureMessageDetailFromId
        /// does the same from a token string.
        /// </summary>
        public SecureMessageDetail GetSecureMessageDetail(MailXSmash mailXSmash)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetSecureMessageDetail...", "CCM");

            AssertCloudConnection("GetSecureMessageDetail");
            try
            {
                return _osc.Service.GetSecureMessageDetail(mailXSmash);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSecureMessageDetail", ex);
            }
        }

        public SecureMessageDetail GetSecureMessageDetailFromId(string mToken)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetSecureMessageDetailFromId...", "CCM");

            AssertCloudConnection("GetSecureMessageDetailFromId");
            try
            {
                return _osc.Service.GetSecureMessageDetailFromId(mToken);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSecureMessageDetailFromId", ex);
            }
        }

        /// <summary>
        /// The number of days travels as a string and is passed on unparsed.
        /// </summary>
        public SecureMessageDetail ExtendSecureMessageExpiryDate(string messageId, string days)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: ExtendSecureMessageExpiryDate...", "CCM");

            AssertCloudConnection("ExtendSecureMessageExpiryDate");
            try
            {
                return _osc.Service.ExtendSecureMessageExpiryDate(messageId, days);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ExtendSecureMessageExpiryDate", ex);
            }
        }

        /// <summary>
        /// The date is passed on as an ISO 8601 string without parsing or checking here.
        /// </summary>
        public SecureMessageDetail SetSecureMessageExpiryDate(string messageId, string dateInIso8601)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: SetSecureMessageExpiryDate...", "CCM");

            AssertCloudConnection("SetSecureMessageExpiryDate");
            try
            {
                return _osc.Service.SetSecureMessageExpiryDate(messageId, dateInIso8601);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SetSecureMessageExpiryDate", ex);
            }
        }

        /// <summary>
        /// Recalling returns the updated secure-message detail from the service.
        /// </summary>
        public SecureMessageDetail RecallSecureMessage(string messageId)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: RecallSecureMessage...", "CCM");

            AssertCloudConnection("RecallSecureMessage");
            try
            {
                return _osc.Service.RecallSecureMessage(messageId);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RecallSecureMessage", ex);
            }
        }

        /// <summary>
        /// The recent flag defaults to true and is forwarded with the query, name and paging
        /// metadata unchanged.
        /// </summary>
        public QueryResult Search(string query, string name, NextPageMetadata nextPageMetadata, bool recent = true)
        {
            if (_log.IsDebugEnabled) _log.Debug("Search...");

            AssertCloudConnection("Search");
            try
            {
                var result = _osc.Service.Search(query, name, nextPageMetadata, recent);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("Search", ex);
            }
        }

        /// <summary>
        /// The guard and error names here contain spaces, unlike the other calls.
        /// </summary>
        public QueryResult SearchSecureMessages(string query, string name, NextPageMetadata nextPageMetadata)
        {
            if (_log.IsDebugEnabled) _log.Debug("Secure Message Search...");

            AssertCloudConnection("Secure Message Search");
            try
            {
                var result = _osc.Service.SearchSecureMessages(query, name, nextPageMetadata);
               
                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("Secure Message Search", ex);
            }
        }

        /// <summary>
        /// A null reply becomes an empty list, and the result is always a new list, never the
        /// service's own array.
        /// </summary>
        public IEnumerable<RetainedQuery> GetRetainedQueries(RetainType retain)
        {
            if (_log.IsDebugEnabled) _log.Debug("GetRetainedQueries...");

            AssertCloudConnection("GetRetainedQueries");
            try
            {
                var result = new List<RetainedQuery>(_osc.Service.GetSavedSearches(retain)
                    ?? new RetainedQuery[0]);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetRetainedQueries", ex);
            }
        }

        public RetainedQuery SaveRetainedQuery(string name, string xquery, RetainType retain = RetainType.Save)
        {
            if (_log.IsDebugEnabled) _log.Debug("SaveRetainedQuery...");

            AssertCloudConnection("SaveRetainedQuery");
            try
            {
                return _osc.Service.AddSavedSearch(retain, name, xquery);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SaveRetainedQuery", ex);
            }
        }

        public void RemoveRetainedQuery(string id)
        {
            if (_log.IsDebugEnabled) _log.Debug("RemoveRetainedQuery...");

            AssertCloudConnection("RemoveRetainedQuery");
            try
            {
                _osc.Service.DeleteSavedSearch(id);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RemoveRetainedQuery", ex);
            }
        }

        /// <summary>
        /// A blank name returns null before the connection guard, so no service call or check
        /// happens. Otherwise the saved searches of that kind are fetched and the first whose name
        /// matches, ignoring case, is returned; for example "Invoices" matches a stored "INVOICES".
        /// </summary>
        public RetainedQuery RetainedQueryExists(string name, RetainType retain)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            if (_log.IsDebugEnabled) _log.Debug("RetainedQueryExists");

            AssertCloudConnection("RetainedQueryExists");
            try
            {
                var retrieved = new List<RetainedQuery>(_osc.Service.GetSavedSearches(retain)
                    ?? new RetainedQuery[0]);

                if (!retrieved.Any()) return null;

                var match = retrieved.Find(query => string.Compare(query.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0);
                return match;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RetainedQueryExists", ex);
            }
        }

        /// <summary>
        /// Removes only saved searches of the Recent kind.
        /// </summary>
        public void ClearRecentQueries()
        {
            if (_log.IsDebugEnabled) _log.Debug("ClearRecentQueries...");

            AssertCloudConnection("ClearRecentQueries");
            try
            {
                _osc.Service.DeleteAllSavedSearches(RetainType.Recent);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ClearRecentQueries", ex);
            }
        }

        /// <summary>
        /// Copies the reply into a new list; a null reply fails in the List constructor and is
        /// wrapped.
        /// </summary>
        public IEnumerable<MailAddress> GetRecentContacts()
        {
            if (_log.IsDebugEnabled) _log.Debug("GetRecentContacts...");

            AssertCloudConnection("GetRecentContacts");
            try
            {
                var result = new List<MailAddress>(_osc.Service.GetRecentContacts());

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetRecentContacts", ex);
            }
        }

        /// <summary>
        /// The query runs on a pool thread; the token only prevents a start that has not yet
        /// happened.
        /// </summary>
        public Task<IEnumerable<MailAddress>> GetContactsAsync(ContactQuery contactQuery, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                if (_log.IsDebugEnabled) _log.Debug("GetContactsAsync...");

                AssertCloudConnection("GetContactsAsync");
                try
                {
                    var result = _osc.Service.GetContacts(contactQuery);

                    return result;
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("GetContactsAsync", ex);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// These four predicates read the client's live AuthState, while AssertCloudConnection uses
        /// the cached _lastMcAuthStatus, so the two can disagree for a moment.
        /// </summary>
        public bool IsServiceInitialised { get { return _osc != null && _osc.IsOpen; } }
        public bool IsServiceFunctional { get { return _osc != null && _osc.IsOpen && _osc.IsMcOnline && _osc.AuthState != null && _osc.AuthState.Succeeded; } }
        public bool IsUserAuthenticated { get { return _osc != null && _osc.IsOpen && _osc.AuthState != null && _osc.AuthState.Succeeded; } }
        public bool IsCloudConnectionAvailable { get { return _osc != null && _osc.IsOpen && _osc.IsMcOnline; } }

        /// <summary>
        /// Sends the first two letters of the office culture name as a language code, for example
        /// "en" from "en-GB", or null when there is no culture.
        /// </summary>
        public OnlineItemsResult GetOnlineInbox(NextPageMetadata nextPageMetadata, string address = null)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetOnlineInbox...", "MSW");

            AssertCloudConnection("GetOnlineInbox");
            try
            {
                var result = _osc.Service.GetOnlineInbox(address, nextPageMetadata, _officeCultureInfo?.Name.Substring(0, 2));

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetOnlineInbox, retrieved {1} inbox messages from {2} in {3}'s mailbox", "MSW", result.Messages.Length, result.TotalCount, (address ?? "(default)"));

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetOnlineInbox", ex);
            }
        }

        /// <summary>
        /// Same as the online inbox but for sent items, with the same two-letter language code.
        /// </summary>
        public OnlineItemsResult GetOnlineSentItems(NextPageMetadata nextPageMetadata, string address = null)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetOnlineSentItems...", "MSW");

            AssertCloudConnection("GetOnlineSentItems");
            try
            {
                var result = _osc.Service.GetOnlineSentItems(address, nextPageMetadata, _officeCultureInfo?.Name.Substring(0, 2));

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetOnlineSentItems, retrieved {1} sentitems messages from {2} in {3}'s mailbox", "MSW", result.Messages.Length, result.TotalCount, (address ?? "(default)"));

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetOnlineSentItems", ex);
            }
        }

        /// <summary>
        /// Paging details are logged only when metadata is supplied.
        /// </summary>
        public OnlineItemsResult GetSecureMessageSentItems(NextPageMetadata nextPageMetadata)
        {
            if (_log.IsDebugEnabled && nextPageMetadata != null)
                _log.Debug("{0}: GetSecureMessageSentItems: NextPage Metadata: Page Size {1} Next Page Token: {2}", "CCM", nextPageMetadata.PageSize, nextPageMetadata.NextPageToken);

            AssertCloudConnection("GetSecureMessageSentItems");
            try
            {
                var result = _osc.Service.GetSecureMessageSentItems(nextPageMetadata);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetSecureMessageSentItems, retrieved {1} secure message sentitems messages from {2}", "CCM", result.Messages.Length, result.TotalCount);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetSecureMessageSentItems", ex);
            }
        }

        /// <summary>
        /// Checks the default agent from most to least complete: functional, then no cloud
        /// connection, then not authenticated. An open client that is not functional fails at least
        /// one of the later two tests, so a status text is always set; no agent or a closed client
        /// gives the service-not-running text.
        /// </summary>
        public static ServiceAgentStatus GetServiceAgentStatus()
        {
            var status = new ServiceAgentStatus();

            if (InstanceInitialised && Instance.IsServiceInitialised)
            {
                if (Instance.IsServiceFunctional)
                {
                    status.Connected = true;
                    status.StatusText = string.Empty;
                }
                else if (!Instance.IsCloudConnectionAvailable)
                {
                    status.Connected = false;
                    status.StatusText = Resources.AConnectionToTheEvraniaServiceIsNotCurrentlyAvailableAConnectionIs_T;
                }
                else if (!Instance.IsUserAuthenticated)
                {
                    status.Connected = false;
                    status.StatusText = Resources.ItAppearsThatYouAreNotAuthenticatedPleaseEnterValidCredentialsAndTry_T;
                }
            }
            else
            {
                status.Connected = false;
                status.StatusText = Resources.ItAppearsThatTheMSOServiceIsNotRunningPleaseEnsureTheServiceIsRunning_T;
            }

            return status;
        }

        /// <summary>
        /// Creates but does not connect the agent; ConnectDefaultInstance must follow before the
        /// service is used. A second call without DestroyDefaultInstance throws
        /// InvalidOperationException.
        /// </summary>
        public static ServiceAgent SetDefaultInstance(ServiceAgentParameters serviceAgentParameters)
        {
            if (_instance != null)
            {
                throw new InvalidOperationException("instance already initialised");
            }
            _instance = new ServiceAgent(serviceAgentParameters);
            return _instance;
        }

        /// <summary>
        /// Throws through Instance if no default exists. The initialised event is raised only when
        /// the ping and any recovery succeed.
        /// </summary>
        public static void ConnectDefaultInstance()
        {
            Instance.EnsureConnected();

            ServiceAgentInitialized?.Invoke(Instance);
        }

        /// <summary>
        /// Disposes and clears the default, which is what allows SetDefaultInstance to be called
        /// again.
        /// </summary>
        public static void DestroyDefaultInstance()
        {
            if (_instance != null)
            {
                _instance.Dispose();
                _instance = null;
            }
        }

        /// <summary>
        /// Static versions of the instance checks, safe to call when no default agent exists.
        /// </summary>
        public static bool IsInitialised { get { return _instance != null && _instance._osc != null && _instance._osc.IsOpen; } }
        public static bool IsFunctional { get { return _instance != null && _instance._osc != null && _instance._osc.IsOpen && _instance._osc.IsMcOnline && _instance._osc.AuthState != null && _instance._osc.AuthState.Succeeded; } }

        public static bool InstanceInitialised { get { return _instance != null; } }

        /// <summary>
        /// Throws ServiceAgentInvalidOperationException rather than returning null when no default
        /// has been set.
        /// </summary>
        public static ServiceAgent Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new ServiceAgentInvalidOperationException("service agent has not been initialised");
                }
                return _instance;
            }
        }

        /// <summary>
        /// The preview size, 100 unless given, is passed through to the service with the id list.
        /// </summary>
        public IEnumerable<MailMessage> GetBatchMailMessages(IEnumerable<string> messageIdList, int previewSize = 100 )
        {
            AssertCloudConnection("GetBatchMailMessages");

            try
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: GetBatchMailMessages: Preview Size: {1}", "MSG", previewSize);

                var mail = _osc.Service.GetBatchMessageDetail(messageIdList, previewSize);

                return mail;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetBatchMailMessages", ex);
            }
        }

        /// <summary>
        /// Returns the message id chosen by the service.
        /// </summary>
        public string SendMail(string subject, MailAddress from, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc, 
            StringMap extraHeaders, string body, BodyType bodyType, IEnumerable<MailAttachment> attachments, MessageImportance importance, string conversationThreadId,
            string requestDeliveryReportTo, string requestReadReceiptTo)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: SendMail...", "SEND");

            AssertCloudConnection("SendMail");
            try
            {
                var messageId = _osc.Service.SendMail(subject, from, to, cc, bcc, extraHeaders, body, bodyType, attachments, importance,
                                                        conversationThreadId, requestDeliveryReportTo, requestReadReceiptTo);
                return messageId;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SendMail", ex);
            }
        }

        /// <summary>
        /// Sends from the primary address with no extra headers, normal importance, no thread id
        /// and no receipt requests.
        /// </summary>
        public string SendMail(string subject, IEnumerable<MailAddress> to, IEnumerable<MailAddress> cc, IEnumerable<MailAddress> bcc,
            string body, BodyType bodyType, IEnumerable<MailAttachment> attachments)
        {
            var from = new MailAddress(PrimaryExchangeDisplayName, PrimaryExchangeAddress);

            return SendMail(subject, from, to, cc, bcc, null, body, bodyType, attachments, MessageImportance.Normal, null, null, null);
        }

        /// <summary>
        /// Always true in this agent.
        /// </summary>
        public bool CanSendLogs
        {
            get { return true; }
        }

        /// <summary>
        /// The intent string fills the case-reference slot of the fuller overload, with no
        /// attachments.
        /// </summary>
        public void SubmitFeedback(string intent, string comment, bool includeLogs)
        {
            SubmitFeedback(intent, comment, includeLogs, null);
        }

        /// <summary>
        /// The subject is built as "[address] Case Reference: ref", so address ADDR and reference
        /// 42 give "[ADDR] Case Reference: 42". When logs are included, an environment description
        /// is appended to the comment; otherwise nothing is added.
        /// </summary>
        public void SubmitFeedback(string caseReference, string comment, bool includeLogs, MailAttachment[] attachments)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: SubmitFeedback...", "FBACK");

            AssertCloudConnection("SubmitFeedback");
            try
            {
                var from = new MailAddress(PrimaryExchangeDisplayName, PrimaryExchangeAddress);
                var envDesc = includeLogs ? new EnvironmentDescriber(this, PrimaryExchangeAddress, PrimaryExchangeDisplayName, _serviceAgentParameters.DefaultAccountTypeName, MailApplication).ToString() : string.Empty;

                _osc.Service.SendFeedback(from, string.Format("[{0}] Case Reference: {1}", PrimaryExchangeAddress, caseReference), comment + envDesc,
                    includeLogs, attachments);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SendFeedback", ex);
            }
        }

        /// <summary>
        /// Needs a logged-in cloud connection; the id is logged before the fetch.
        /// </summary>
        public MailMessage GetMailMessage(string messageid)
        {
            AssertCloudConnection("GetMailMessage");
            try
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: GetMailMessage, Id = ({1})", "MSG", messageid);

                var mail = _osc.Service.GetMailMessage(messageid);

                return mail;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetMailMessage", ex);
            }
        }

        /// <summary>
        /// Sends the same two-letter language code as the online folders.
        /// </summary>
        public MailMessage GetMailMessageBySmash(MailXSmash mailXSmash)
        {
            AssertCloudConnection("GetMailMessageBySmash");
            try
            {
                var mail = _osc.Service.GetMailMessageBySmash(mailXSmash, _officeCultureInfo?.Name.Substring(0, 2));

                return mail;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetMailMessageBySmash", ex);
            }
        }

        public DeliveryMetadata GetDeliveryMetadata(string messageid, string recipient)
        {
            AssertCloudConnection("GetDeliveryMetadata");
            try
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: GetDeliveryMetadata, Id = ({1})", "MSG", messageid);

                var deliveryMetadata = _osc.Service.GetDeliveryMetadata(messageid, recipient);

                return deliveryMetadata;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetDeliveryMetadata", ex);
            }
        }

        /// <summary>
        /// While the cloud is still reachable, an error whose message contains "code: 0" (any case)
        /// becomes ServiceAgentDataNotFoundException. Every other failure goes through the factory,
        /// so a lost connection is not reported as missing data.
        /// </summary>
        public string GetMailMessageBody(string messageid, BodyType body)
        {
            AssertCloudConnection("GetMailMessageBody");
            try
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: GetMailMessageBody, Id = ({1}), body = ({2})", "MSG", messageid, body);

                var text = _osc.Service.GetMailMessageBody(messageid, body);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetMailMessageBody, content-length = {1}", "MSG", text == null ? 0 : text.Length);

                return text;
            }
            catch (Exception ex)
            {
                if (IsCloudConnectionAvailable && ex.Message.ToLowerInvariant().Contains("code: 0"))
                {
                    throw new ServiceAgentDataNotFoundException("GetMailMessageBody", ex);
                }

                throw ServiceAgentExceptionFactory.From("GetMailMessageBody", ex);
            }
        }

        /// <summary>
        /// Opens the download stream through the separate streams service; it is returned open and
        /// this method never disposes it, so the caller must.
        /// </summary>
        public System.IO.Stream GetMailMessageAttachment(string attachmentid, bool isEncrypted = false)
        {
            AssertCloudConnection("GetMailMessageAttachment");
            try
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: GetMailMessageAttachment, open stream for id = ({1})", "MSG", attachmentid);

                var stream = _osc.ServiceStreams.DownloadMailMessageAttachment(attachmentid, isEncrypted);

                return stream;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetMailMessageAttachment", ex);
            }
        }

        /// <summary>
        /// Fetches a message attachment as a parsed MailMessage on a pool thread; errors end up in
        /// the returned task.
        /// </summary>
        public Task<MailMessage> DownloadRfcAttachment(string attachmentId, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                AssertCloudConnection("DownloadRfcAttachment");

                try
                {
                    var mailMessage = _osc.Service.DownloadRfcAttachment(attachmentId);

                    return mailMessage;
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("DownloadRfcAttachment", ex);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Has no guard and no wrapping, so the client's own exceptions reach the caller.
        /// </summary>
        public string UploadAttachment(System.IO.Stream uploadStream, MailAttachment metadata)
        {
            return _osc.UploadAttachment(uploadStream, metadata);
        }

        /// <summary>
        /// Environment cache; see the Environment property for when it is refreshed.
        /// </summary>
        private UserEnvironment _env;

        /// <summary>
        /// Can be called more than once. It does not clear the static default;
        /// DestroyDefaultInstance does that.
        /// </summary>
        public void Dispose()
        {
            if (_osc != null)
            {
                _osc.Dispose();
                _osc = null;
            }
        }

        /// <summary>
        /// Errors are reported under the name GetMySentItems.
        /// </summary>
        public IEnumerable<LfsSentItem> GetLfsSentItems()
        {
            AssertCloudConnection("GetLfsSentItems");

            try
            {
                return _osc.Service.GetMyLfs();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetMySentItems", ex);
            }
        }

        /// <summary>
        /// These three upload queries have no guard or wrapping and return the service's lists as
        /// they are.
        /// </summary>
        public IEnumerable<LfsMessageUploadStatus> GetLfsActiveUploads()
        {
            return _osc.Service.GetActiveUploads();
        }
        public IEnumerable<LfsMessageUploadStatus> GetLfsQueuedUploads()
        {
            return _osc.Service.GetQueuedUploads();
        }

        public IEnumerable<LfsMessageUploadStatus> GetLfsFailedItems()
        {
            return _osc.Service.GetFailedUploads();
        }

        /// <summary>
        /// Returns the service's answer on whether the item was cancelled.
        /// </summary>
        public bool CancelLfsActiveItem(long Id)
        {
            AssertCloudConnection("CancelLfsActiveItem");
            try
            {
                return _osc.Service.CancelLargeFilesMail(Id);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("CancelLfsActiveItem", ex);
            }
        }

        /// <summary>
        /// Needs a logged-in cloud connection; the item id is passed through unchanged.
        /// </summary>
        public void ExpireLfsSentItem(string itemId)
        {
            AssertCloudConnection("ExpireLfsSentItem");
            try
            {
                _osc.Service.ExpireLfs(itemId);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ExpireLfsSentItem", ex);
            }
        }

        /// <summary>
        /// The new expiry date is passed to the service unchanged; no range is checked here.
        /// </summary>
        public void ExtendLfsSentItem(string itemId, DateTime expiryDate)
        {
            AssertCloudConnection("ExtendLfsSentItem");
            try
            {
                _osc.Service.ExtendLfs(itemId, expiryDate);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ExtendLfsSentItem", ex);
            }
        }

        public void ResendLfsCancelledItem(long Id)
        {
            AssertCloudConnection("ResendLfsCancelledItem");
            try
            {
                _osc.Service.ResendLargeFilesMail(Id);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ResendLfsCancelledItem", ex);
            }
        }

        public void DeleteLfsCancelledItem(long Id)
        {
            AssertCloudConnection("DeleteLfsCancelledItem");
            try
            {
                _osc.Service.DeleteLargeFilesMail(Id);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("DeleteLfsCancelledItem", ex);
            }
        }

        /// <summary>
        /// No guard or wrapping; every out value comes straight from the service call.
        /// </summary>
        public bool RetrieveLfsMailItem(long Id, out string subject, out IEnumerable<MailAddress> to, out IEnumerable<MailAddress> cc,
           out IEnumerable<MailAddress> bcc, out string body, out BodyType bodyType, out IEnumerable<LargeFileAttachmentInfo> attachments, out LfsMetaData metaData)
        {

            return _osc.Service.RetrieveLargeFilesMail(Id, out subject, out to, out cc, out bcc, out body, out bodyType, out attachments, out metaData);
        }

        /// <summary>
        /// Reads capabilities through the static Instance rather than this agent. Any failure,
        /// including no default agent, is logged and gives LargeFileShareSettings.Empty, as does an
        /// unavailable environment.
        /// </summary>
        public LargeFileShareSettings GetLfsConfig()
        {
            try
            {
                if (IsEnvironmentAvailable)
                {
                    var capabilities = Instance.GetCapabilities();
                    var env = Environment;

                    return new LargeFileShareSettings(capabilities, env);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: GetLfsConfig failed ", "LFS", ex);
            }

            return LargeFileShareSettings.Empty;
        }

        /// <summary>
        /// Builds the settings from the cached environment; errors are logged under the LFS tag and
        /// give TtpSettings.Empty.
        /// </summary>
        public TtpSettings GetTtpConfig()
        {
            try
            {
                if (IsEnvironmentAvailable)
                {
                    var env = Environment;

                    return new TtpSettings(env);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error("{0}: GetTtpConfig failed ", "LFS", ex);
            }

            return TtpSettings.Empty;
        }

        /// <summary>
        /// Only the availability of the environment decides between a new instance and Empty; the
        /// environment itself is not passed in.
        /// </summary>
        public LegacySettings GetLegacySettings()
        {
            if (IsEnvironmentAvailable)
            {
                return new LegacySettings();
            }
            else
            {
                return LegacySettings.Empty;
            }
        }

        /// <summary>
        /// Has no connection guard; errors are wrapped.
        /// </summary>
        public bool MessagePoolIsInitialised()
        {
            try
            {
                return _osc.Service.MessagePoolIsInitialised();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("MessagePoolIsInitialised", ex);
            }

        }

        /// <summary>
        /// Returns true whenever the call does not throw.
        /// </summary>
        public bool LfsEnableQueuedItems(bool enable)
        {
            AssertCloudConnection("LfsEnableQueuedItems");
            try
            {
                OutlookService.EnableLfsMessageQueue(enable);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("LfsEnableQueuedItems", ex);
            }

            return true;
        }

        public bool IsLfsMessageQueueEnable()
        {
            AssertCloudConnection("IsLfsMessageQueueEnable");
            try
            {
                return OutlookService.IsLfsMessageQueueEnable();
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("IsLfsMessageQueueEnable", ex);

            }

        }

        /// <summary>
        /// Logs the top-level count of the reply after the call.
        /// </summary>
        public ArchiveFoldersFolderResult GetCompleteFolderTree(string emailAddress, bool full)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetCompleteFolderTree, address = [{1}]", "MSG", emailAddress);

            AssertCloudConnection("GetCompleteFolderTree");
            try
            {
                var result = _osc.Service.GetCompleteFolderTree(emailAddress, full);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetCompleteFolderTree, top level count = {1}", "MSG", result.TopLevelCount);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetCompleteFolderTree", ex);
            }
        }

        /// <summary>
        /// Fetches one folder of an account's archive through GetArchiveFolders_Folders, logging
        /// the top-level count.
        /// </summary>
        public ArchiveFoldersFolderResult GetFolderForStore(string emailAddress, bool full, string folderId)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: GetFolderForStore, address = [{1}], folderid = [{2}].", "MSG", emailAddress, folderId);

            AssertCloudConnection("GetFolderForStore");
            try
            {
                var result = _osc.Service.GetArchiveFolders_Folders(emailAddress, full, folderId, 1);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetFolderForStore, top level count = {1}", "MSG", result.TopLevelCount);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetFolderForStore", ex);
            }
        }

        /// <summary>
        /// Offset and count page through the folder's messages in the chosen sort order; the log
        /// shows the total and the size of this batch.
        /// </summary>
        public ArchiveFoldersMessageResult GetItemsForFolder(string accountAddress, bool full, string folderId, long offset, long count, ArchiveFoldersMessageSortField sortField)
        {
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: GetItemsForFolder, accountAddress: [{1}], folderid: [{2}], offset: [{3}], count: [{4}], sortField: [{5}].",
                    "MSG", accountAddress, folderId, offset, count, sortField);

            AssertCloudConnection("GetItemsForFolder");
            try
            {
                var result = _osc.Service.GetArchiveFoldersMessages(accountAddress, full, folderId, offset, count, sortField);

                if (_log.IsDebugEnabled) 
                    _log.Debug("{0}: GetItemsForFolder, total message count = {1}, batch message count = {2}", "MSG", result.TotalCount, result.BatchCount);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetItemsForFolder", ex);
            }
        }

        /// <summary>
        /// Errors here are reported under the name AddFavouriteFolder.
        /// </summary>
        public void SaveFavouriteFolder(string emailAddress, string folderPath, string name)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: SaveFavouriteFolder, accountAddress: [{1}], folderpath: [{2}], name: [{3}].", "MSG", emailAddress, folderPath, name);

            AssertCloudConnection("SaveFavouriteFolder");
            try
            {
                _osc.Service.AddArchiveFoldersFavourite(emailAddress, folderPath, name);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("AddFavouriteFolder", ex);
            }
        }

        public void DeleteFavouriteFolder(string emailAddress, string folderPath)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: DeleteFavouriteFolder, address = [{1}], folderpath = [{2}].", "MSG", emailAddress, folderPath);

            AssertCloudConnection("DeleteFavouriteFolder");
            try
            {
                _osc.Service.DeleteArchiveFoldersFavourite(emailAddress, folderPath);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("DeleteFavouriteFolder", ex);
            }
        }

        public void DeleteAllFavourites(string emailAddress)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: DeleteAllFavourites, address = [{1}].", "MSG", emailAddress);

            AssertCloudConnection("DeleteAllFavourites");
            try
            {
                _osc.Service.DeleteAllArchiveFoldersFavourite(emailAddress);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("DeleteAllFavourites", ex);
            }
        }

        /// <summary>
        /// Rebuilds the result with favourites sorted newest first by Created; the count in the log
        /// comes from the service's reply.
        /// </summary>
        public ArchiveFoldersFavouriteResult GetArchiveFoldersFavourites(string emailAddress)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: GetArchiveFoldersFavourites, address = [{1}].", "MSG", emailAddress);

            AssertCloudConnection("GetArchiveFoldersFavourites");
            try
            {
                var result = _osc.Service.GetArchiveFoldersFavourites(emailAddress);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetArchiveFoldersFavourites, total favourite count = {1}", "MSG", result.TotalCount);

                return new ArchiveFoldersFavouriteResult(result.Favourites.OrderByDescending(f => f.Created));
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetArchiveFoldersFavourites", ex);
            }
        }

        /// <summary>
        /// The page size and token are forwarded for paging; the log tolerates a null result or
        /// item list.
        /// </summary>
        public RejectionItemsResult GetRejectedMessages(string emailAddress, int pageSize, string nextPageToken)
        {
            AssertCloudConnection("GetRejectedMessages");
            try
            {
                var result = _osc.Service.GetRejectedMessages(emailAddress, pageSize, nextPageToken);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetRejectedMessages, count = {1}", "MSG", result?.Items?.Length);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetRejectedMessages", ex);
            }
        }
        
        public BouncedItemsResult GetBouncedMessages(string emailAddress, int pageSize, string nextPageToken)
        {
            AssertCloudConnection("GetBouncedMessages");
            try
            {
                var result = _osc.Service.GetBouncedMessages(emailAddress, pageSize, nextPageToken);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetBouncedMessages, count = {1}", "MSG", result.Items?.Length);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetBouncedMessages", ex);
            }
        }

        /// <summary>
        /// Start row and limit are forwarded for paging; the service's array is returned as it is.
        /// </summary>
        public IEnumerable<ManagedSource> GetTrustedSenders(string emailAddress, int startrow, int limit)
        {
            AssertCloudConnection("GetTrustedSenders");
            try
            {
                var results = _osc.Service.GetTrustedSenders(emailAddress, startrow, limit);

                if (_log.IsDebugEnabled) _log.Debug("{0}: GetTrustedSenders, count = {1}", "MSG", results?.Length);

                return results;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("GetTrustedSenders", ex);
            }
        }

        /// <summary>
        /// Adds one trusted sender for the account and returns the service's result object.
        /// </summary>
        public TrustedSenderResult AddTrustedSender(string emailAddress, string trustedEmail)
        {
            AssertCloudConnection("AddTrustedSender");
            try
            {
                return _osc.Service.AddTrustedSender(emailAddress, trustedEmail);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("AddTrustedSender", ex);
            }
        }

        public TrustedSenderResult RemoveTrustedSender(string emailAddress, string trustedEmail)
        {
            AssertCloudConnection("RemoveTrustedSender");
            try
            {
                return _osc.Service.RemoveTrustedSender(emailAddress, trustedEmail);
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RemoveTrustedSender", ex);
            }
        }

        /// <summary>
        /// No connection guard: help search goes straight to the service, with errors wrapped
        /// inside the task.
        /// </summary>
        public Task<HelpSearchResult> HelpSearchAsync(HelpSearchParameters helpSearchParameters, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                if (_log.IsDebugEnabled) _log.Debug("Executing HelpSearchAsync.");
                try
                {
                    return _osc.Service.HelpSearch(helpSearchParameters);
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("HelpSearchAsync", ex);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Passes null as the second argument of GetHelpContent.
        /// </summary>
        public Task<HelpSearchResult> GetHelpContentAsync(string contentId, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                if (_log.IsDebugEnabled) _log.Debug("Executing GetHelpContentAsync.");
                try
                {
                    return _osc.Service.GetHelpContent(contentId, null);
                }
                catch (Exception ex)
                {
                    throw ServiceAgentExceptionFactory.From("GetHelpContentAsync", ex);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// The password-reset calls all skip the auth check, because a user who cannot log in must
        /// still be able to reset; the cloud must still be reachable.
        /// </summary>
        public RequestResetCloudPasswordResultData ResetPasswordRequestReset()
        {
            AssertCloudConnection("RequestResetCloudPassword", false);
            try
            {
                var result = _osc.Service.RequestCloudPasswordReset();

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RequestResetCloudPassword", ex);
            }
        }
        /// <summary>
        /// The token and the typed captcha text are passed through; the service decides whether
        /// they match.
        /// </summary>
        public ValidateCaptchaResetCloudPasswordResultData ResetPasswordValidateCaptcha(string token, string captchaText)
        {
            AssertCloudConnection("ResetPasswordValidateCaptcha", false);
            try
            {
                var result = _osc.Service.ValidateCaptchaCloudPasswordReset(token, captchaText);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("ValidateCaptchaCloudPasswordReset", ex);

            }
        }
        /// <summary>
        /// Asks the service to send the reset notification of the given type for the token.
        /// </summary>
        public SendNotificationResetPasswordResultData ResetPasswordSendNotification(string token, string notificationType)
        {
            AssertCloudConnection("ResetPasswordSendNotification", false);

            try
            {
                var result = _osc.Service.SendNotificationCloudPasswordReset(token, notificationType);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SendNotificationCloudPasswordReset", ex);
            }
        }
        /// <summary>
        /// Sends the received reset code with the token and returns the service's confirmation
        /// data.
        /// </summary>
        public SendConfirmationResetCloudPasswordResultData ResetPasswordSendConfirmation(string token, string resetCode)
        {
            AssertCloudConnection("ResetPasswordSendConfirmation", false);

            try
            {
                var result = _osc.Service.SendConfirmationCloudPasswordReset(token, resetCode);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SendConfirmationCloudPasswordReset", ex);
            }
        }
        /// <summary>
        /// Errors from the final reset step are reported under the same name as the confirmation
        /// step.
        /// </summary>
        public ResetPasswordResultData ResetPasswordPerformReset(string token, string resetCode, string newpassword)
        {
            AssertCloudConnection("ResetPasswordPerformReset", false);

            try
            {
                var result = _osc.Service.ResetCloudPassword(token, resetCode, newpassword);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SendConfirmationCloudPasswordReset", ex);
            }
        }
        /// <summary>
        /// Runs the synchronous decoder on a pool thread.
        /// </summary>
        public Task<Dictionary<string, string>> TtpDecodeShortUrlAsync(IEnumerable<string> shortUrlList, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                return TtpDecodeShortUrl(shortUrlList);
            }, cancellationToken);
        }

        /// <summary>
        /// A null list gives null with no service call; there is no connection guard.
        /// </summary>
        public Dictionary<string, string> TtpDecodeShortUrl(IEnumerable<string> shortUrlList)
        {
            if (_log.IsDebugEnabled) _log.Debug("Executing TtpDecodeShortUrl.");
            try
            {
                if (shortUrlList == null) return null;

                var result = _osc.Service.TtpDecodeShortUrl(shortUrlList);

                return result;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("TtpDecodeShortUrl", ex);
            }
        }

        /// <summary>
        /// A null URL gives null before any service call; there is no connection guard.
        /// </summary>
        public TtpAutoEnrolRedirect TtpAutoEnrol(string enrolmentUrl, bool resolveRedirectUrl)
        {
            if (_log.IsDebugEnabled) _log.Debug($"Executing TtpAutoEnrol. Resolve Redirect Url: {resolveRedirectUrl}");

            if (enrolmentUrl == null) return null;

            try
            {
                var result = _osc.Service.TtpAutoEnrol(enrolmentUrl, resolveRedirectUrl);

                return result;

            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("TtpAutoEnrol", ex);
            }
        }

        /// <summary>
        /// A null list gives null; otherwise the service maps each URL to a boolean result at the
        /// chosen scan level.
        /// </summary>
        public Dictionary<string, bool> TtpScanUrl(IEnumerable<string> urlList, TtpUrlScanLevel ttpUrlScanLevel)
        {
            if (_log.IsDebugEnabled) _log.Debug("Executing TtpScanUrl.");

            if (urlList == null)
                return null;

            try
            {
                var result = _osc.Service.TtpScanUrl(urlList, ttpUrlScanLevel);

                return result;

            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("TtpScanUrl", ex);
            }
        }



        /// <summary>
        /// A null message gives an already completed task with a null result, without using a pool
        /// thread.
        /// </summary>
        public Task<TtpRecallMessageResult> RecallMessageAsync(MailXSmash mailXSmash, CancellationToken cancellationToken)
        {
            if (_log.IsDebugEnabled) _log.Debug("Executing RecallMessageAsync.");
            if (mailXSmash == null)
                return Task.FromResult((TtpRecallMessageResult)null);

            return Task.Run(() =>
            {
                return RecallMessage(mailXSmash);
            }, cancellationToken);
        }

        /// <summary>
        /// A null message gives null; errors are reported under the name RecallMessageAsync.
        /// </summary>
        public TtpRecallMessageResult RecallMessage(MailXSmash mailXSmash)
        {
            if (_log.IsDebugEnabled) _log.Debug("Executing RecallMessage.");

            if (mailXSmash == null)
                return null;

            try
            {
                var result = _osc.Service.RecallMessage(mailXSmash);

                return result;

            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("RecallMessageAsync", ex);
            }
        }

        /// <summary>
        /// A null feedback object gives false without calling the service.
        /// </summary>
        public bool SendFeedback(UserFeedback userFeedback)
        {
            if (_log.IsDebugEnabled) _log.Debug("Executing SendFeedback.");

            if (userFeedback == null)
                return false;

            try
            {
                var success = _osc.Service.SendGenericFeedback(userFeedback);

                return success;
            }
            catch (Exception ex)
            {
                throw ServiceAgentExceptionFactory.From("SendFeedback", ex);
            }
        }

        /// <summary>
        /// A null item is ignored; otherwise it is wrapped in a one-element array for the batch
        /// overload.
        /// </summary>
        public void TrackEvent(AnalyticsData analyticsData)
        {
            if (analyticsData == null)
                return;

            TrackEvent(new[] { analyticsData });
        }

        /// <summary>
        /// Analytics must not break callers: any exception is logged at Info level and not
        /// rethrown.
        /// </summary>
        public void TrackEvent(IEnumerable<AnalyticsData> analyticsData)
        {
            try
            {
                _osc.Service.TrackEvent(analyticsData);
            }
            catch (Exception ignored)
            {
                if (_log.IsInfoEnabled) _log.Info("TrackEvent: " + ignored.Message);
            }
        }

        /// <summary>
        /// A null item gives an already completed task; otherwise tracking runs on a pool thread.
        /// </summary>
        public Task TrackEventAsync(AnalyticsData analyticsData, CancellationToken cancellationToken)
        {
            if (analyticsData == null)
                return Task.FromResult(0);

            return Task.Run(() => TrackEvent(analyticsData), cancellationToken);
        }
    }
}
