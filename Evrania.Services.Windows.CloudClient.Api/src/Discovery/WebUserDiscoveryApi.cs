/*
 * Finds where a user's mailbox is served and which sign-in methods it supports. It posts the
 * mailbox address to a discovery endpoint chosen from a configured grid override, from the
 * mailbox's domain suffix or from the FedRamp setting. If the returned service address differs
 * from the endpoint used, a second discovery runs against that address and its answer wins.
 * DiscoverAndCache wraps this: it checks the application version, runs discovery, seeds the
 * credential store with the discovered methods, persists region and service address, and updates
 * the service's endpoint, online flag and auth state. Every failure inside discovery becomes an
 * MsdAuthGlobalException carrying a GlobalAuthStatus.
 */
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Exceptions;
using Evrania.Windows.Security.Sspi;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;

using ILog = Evrania.Logging.ILog;

namespace Evrania.Services.Windows.CloudClient.Api.Discovery
{
    public class WebUserDiscoveryApi : IUserDiscovery
    {
        /// <summary>
        /// Default production discovery endpoint; GetInitialDiscoveryUrl chooses between it and the
        /// four below when no grid override is configured.
        /// </summary>
        private readonly string _defaultDiscoveryUrl = "https://api.discovery.example/api/login/discover-authentication";

        private readonly string _defaultDiscoveryUrlDev = "https://dev-api.discovery-dev.example/api/login/discover-authentication";

        private readonly string _defaultDiscoveryUrlQa = "https://qa-api.discovery-qa.example/api/login/discover-authentication";

        private readonly string _defaultDiscoveryUrlFedRamp = "https://api.discovery-gov.example/api/login/discover-authentication";

        private readonly string _defaultDiscoveryUrlDevFedRamp = "https://devgov-api.discovery-govdev.example/api/login/discover-authentication";

        private static readonly ILog Log = LogFactory.GetLogger<WebUserDiscoveryApi>();
        /// <summary>
        /// Appended to override and follow-up base addresses to form a full discovery URL.
        /// </summary>
        private const string DiscoveryUrlRelativePath = "/api/login/discover-authentication";

        /// <summary>
        /// Route User Service.
        /// When a valid email address is provided, the service offers the service address and authentication methods for the user
        /// </summary>
        public UserDiscoveryResponse DiscoverMsoServiceAddress(string mailbox)
        {
            //Perform initial discovery.
            //Check for grid overrides, otherwise use default url.
            string discoveryUrl = GetGridOverrideUrl() ?? GetInitialDiscoveryUrl(mailbox);
            // Throws MsdAuthGlobalException on any failure, and returns null only when the reply
            // carries no data.
            var discoveryResponse = Discover(mailbox, discoveryUrl);

            //Only perform a second discovery if initial discovery succeeds and there is a valid service uri.
            if (discoveryResponse?.ServiceUri != null)
            {
                //If the response service uri doesn't start with the url we used for the first Discovery, we need a follow-up call to it directly
                string serviceUrl = discoveryResponse.ServiceUri.OriginalString;
                // Skips the second call when the URL already used begins with the returned
                // address, compared case-insensitively. For example, a service address S and a
                // discovery URL of S followed by the discovery path need no follow-up.
                if (!discoveryUrl.StartsWith(serviceUrl, StringComparison.OrdinalIgnoreCase))
                {
                    //Also remember to append the discovery url path to the service returned.
                    //This is because the servie has already stripped the discovery from the path
                    string newDiscoveryUrl = serviceUrl.TrimEnd('/') + DiscoveryUrlRelativePath;
                    if (Log.IsDebugEnabled) Log.Debug("DISCO: Performing re-discovery with new url " + newDiscoveryUrl + " for user " + mailbox);
                    // The follow-up result replaces the first one, even when it is null. No third
                    // call is made, even if it names yet another address.
                    discoveryResponse = Discover(mailbox, newDiscoveryUrl);
                }
            }
            return discoveryResponse;
        }

        private UserDiscoveryResponse Discover(string mailbox, string discoveryUrl)
        {
            if (Log.IsDebugEnabled) Log.Debug("DISCO: Performing discovery for user " + mailbox);
            try
            {
                string responseRaw;
                // The client is disposed as soon as the upload returns; only the raw reply text is
                // kept.
                using (WebClientV2 client = WebClientFactory.GetWebClientV2(discoveryUrl))
                {
                    if (Log.IsDebugEnabled) Log.Debug($"DISCO: SessionId: {client.GetCallId()} for call {discoveryUrl}");
                    var discoveryPayload = new ApiV2DiscoveryPayloadRaw(mailbox);
                    // Posts the JSON body built by ApiV2DiscoveryPayloadRaw and returns the reply
                    // as text.
                    responseRaw = client.UploadString(discoveryUrl, discoveryPayload.JsonPayload);
                }

                var responseCollection = new ApiV2ResponseRaw<ApiV2DiscoveryResponseRaw>(responseRaw);
                // An API-level error becomes a plain exception. The catch below maps it to
                // NoMsdConnection because it is not a WebException.
                if (responseCollection.ApiErrorRaw != null) throw new Exception(responseCollection.ApiErrorRaw.Message);

                // No data means no answer, and the caller treats a null result as having no
                // service address.
                if (responseCollection.Data == null) return null;

                var responses = responseCollection.Data.ToList();
                // Only the first entry is used.
                var response = responses.FirstOrDefault(); // In advanced grid discovery multiple responses may be returned, but for now we'll just take the first.
                var apiServiceUri = response?.Region?.Api;
                var gridName = response?.Region?.Name;

                // A blank api value gives a null ServiceUri, which DiscoverAndCache rejects; a
                // malformed value throws and ends in the catch below.
                Uri serviceUri = string.IsNullOrWhiteSpace(apiServiceUri) ? null : new Uri(apiServiceUri);
                var authMethods = GetAuthenticationMethods(response?.AuthenticationMethods);

                return new UserDiscoveryResponse(gridName, serviceUri, authMethods);
            }
            catch (Exception ex)
            {
                // Always throws, so discovery failures reach the caller as MsdAuthGlobalException.
                HandleDiscoveryException(ex);
            }
            return null;
        }

        /// <summary>
        /// Turns each raw method string into an AuthMethod based on its first word, compared
        /// case-insensitively. Names not listed here are ignored, so an unknown method just does
        /// not appear in the result.
        /// </summary>
        private IEnumerable<AuthMethod> GetAuthenticationMethods(IEnumerable<string> rawAuthenticationMethods)
        {
            var methods = new List<AuthMethod>();

            foreach (var rawMethod in rawAuthenticationMethods)
            {
                // Splits at the first space only, so "Negotiate-WIA X Y" gives the name and the
                // single parameter "X Y". A blank entry yields no parts and is skipped.
                var splitMethod = rawMethod.Split(new[] { ' ' }, count: 2, options: StringSplitOptions.RemoveEmptyEntries);

                if (splitMethod.Length == 0) continue;

                var authMethodName = splitMethod[0];

                if (authMethodName.Equals("BASIC-CLOUD", StringComparison.InvariantCultureIgnoreCase))
                {
                    methods.Add(new AuthMethod(AuthMethodType.BasicCloud, AuthMethodStatus.ActiveForUser));
                }
                else if (authMethodName.Equals("BASIC-AD", StringComparison.InvariantCultureIgnoreCase))
                {
                    methods.Add(new AuthMethod(AuthMethodType.BasicAd, AuthMethodStatus.ActiveForUser));
                }
                else if (authMethodName.Equals("SAML", StringComparison.InvariantCultureIgnoreCase))
                {
                    methods.Add(new AuthMethod(AuthMethodType.Saml, AuthMethodStatus.ActiveForUser));
                }
                else if (authMethodName.Equals("Negotiate-WIA", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The integrated method needs a parameter. Without one this throws, and inside
                    // Discover that ends the whole discovery with NoMsdConnection.
                    if (splitMethod.Length < 2) throw new ApplicationException("realm not found");

                    var realm = SpnegoHelper.GetRealm(splitMethod[1]);

                    // An empty realm, or one equal to ":0", counts as not configured: an error is
                    // logged and the method is left out instead of failing discovery.
                    if (string.IsNullOrEmpty(realm) || realm.Trim() == ":0")
                    {
                        if (Log.IsErrorEnabled) Log.Error("{0}: Integrated authentication is turned on, but EWS host is not configured.", "DISCO");
                    }
                    else
                    {
                        // Unlike the other methods, this one carries the realm instead of an
                        // ActiveForUser status.
                        methods.Add(new AuthMethod(AuthMethodType.IntegratedWindows, realm));
                    }
                }
            }

            if (Log.IsDebugEnabled) Log.Debug("{0}: Auth methods discovered: {1}.", "DISCO", methods);

            return methods;
        }

        /// <summary>
        /// Loads the stored environment for the session in TlsContext&lt;MswContext&gt;.Current,
        /// not a passed-in id, and copies the service's current capabilities onto it. Returns null
        /// when nothing is stored.
        /// </summary>
        public static UserEnvironment GetUserEnvironment(IMsoService msoService, IPersistence persistence)
        {
            var ue = persistence.GetUserEnvironment(TlsContext<MswContext>.Current.SessionId);

            if (ue != null)
            {
                ue.Capabilities = msoService.Capabilities;
            }

            return ue;
        }

        public static void SetUserEnvironment(IPersistence persistence, ClientSessionId sessionId, UserEnvironment ue)
        {
            persistence.SetUserEnvironemnt(sessionId, ue);
            if (Log.IsDebugEnabled) Log.Debug("StartMcServices: UserEnvironment updated.");
        }

        /// <summary>
        /// Returns the discovered service address after updating msoService and persistence. Throws
        /// MsdAuthGlobalException when the version is too old or discovery fails.
        /// </summary>
        public Uri DiscoverAndCache(IMsoService msoService, IPersistence persistence, ClientSessionId sessionId)
        {
            if (Log.IsDebugEnabled) Log.Debug("{0}: Resetting AuthState to null: {1}", "DISCO", sessionId);
            // Cleared first, so a failed discovery does not leave the previous auth state in
            // place; only the version check below sets a new one before throwing.
            msoService.AuthState = null;

            var versionResult = AppVersionInfo.GetVersionInfo(null, null);

            if (versionResult != null)
            {
                // Only a successful check that disallows this version stops here; a null result or
                // a failed check lets discovery go on.
                if (versionResult.Success && !versionResult.Allowed)
                {
                    msoService.AuthState = new AuthState(GlobalAuthStatus.VersionTooOld, null);

                    throw new MsdAuthGlobalException(GlobalAuthStatus.VersionTooOld, authMethods: null, message: versionResult.Message);
                }
            }
            
            if (Log.IsDebugEnabled) Log.Debug("{0}: STARTING discovery for session: {1}", "DISCO", sessionId);
            // Loaded before discovery, so an existing environment keeps its other values and only
            // region and service address are overwritten.
            var current = GetUserEnvironment(msoService, persistence);
            // Padea is the mailbox value used for discovery.
            var discoveryResponse = DiscoverMsoServiceAddress(sessionId.Padea);

            // A null response and a response without a service address are both reported as
            // NoMsdConnection.
            if (discoveryResponse?.ServiceUri == null)
            {
                throw new MsdAuthGlobalException(GlobalAuthStatus.NoMsdConnection, authMethods: null, message: "Discovery returned no service address.");
            }

            var credentialStore = new CredentialStore(persistence);
            // A missing discovery response or ServiceUri has already been rejected above.
            credentialStore.InitialiseActiveAuthMethods(sessionId, discoveryResponse.AuthMethods);

            // With no stored environment, a new one is started and the service token is cleared
            // along with it.
            if (current == null)
            {
                current = new UserEnvironment();
                msoService.Token = null;
            }

            current.RegionName = discoveryResponse.GridName;
            current.ServiceUri = discoveryResponse.ServiceUri.ToString();

            // Region and address are saved first; then the service's endpoint, auth state and
            // online flag are updated in that order.
            SetUserEnvironment(persistence, sessionId, current);
            msoService.EndpointAddress = discoveryResponse.ServiceUri;
            // Calculated from the methods just initialised for this session.
            msoService.AuthState = credentialStore.CalculateMcAuthenticationState(sessionId);
            msoService.IsOnline = true;

            if (msoService.AuthState != null)
            {
                // The effective method type comes from the service's token, not from the discovery
                // result.
                msoService.AuthState.EffectiveMethodType = msoService.TokenAuthMethodType;
            }

            if (Log.IsDebugEnabled) Log.Debug("{0}: Environment: {1}", "DISCO", current);
            if (Log.IsDebugEnabled) Log.Debug("{0}: COMPLETED discovery, {1}, for session: {2}", "DISCO", msoService.AuthState, sessionId);
            return discoveryResponse.ServiceUri;
        }

        /// <summary>
        /// Reads the grid override from the known settings first and falls back to the app setting.
        /// Returns null when both are blank, so the caller picks a default URL by mailbox.
        /// </summary>
        private static string GetGridOverrideUrl()
        {
            var config = new ConfigMgr(persistence: null, userEnv: null,
                                       mstToolFeed: MstToolFeed.Instance, gpReader: null);


            var gridOverrideSettings = config.Read<string>(KnownSetting.GridOverrideUrl);

            if (string.IsNullOrWhiteSpace(gridOverrideSettings))
            {
                gridOverrideSettings = ConfigurationManager.AppSettings["WebUserDiscovery.MsoServices"];
            }

            if (string.IsNullOrWhiteSpace(gridOverrideSettings))
            {
                return null;
            }

            var overrideUrlStart = gridOverrideSettings.IndexOf("|", StringComparison.OrdinalIgnoreCase);

            // Keeps only the text after the first "|", so "name|base" becomes "base". A "|" in the
            // first position is not stripped, because the index must be above zero.
            if (overrideUrlStart > 0)
            {
                gridOverrideSettings = gridOverrideSettings.Substring(overrideUrlStart + 1);
            }

            if (Log.IsDebugEnabled) Log.Debug("DISCO: Grid override settings:  OverrideUrl: " + gridOverrideSettings);

            //Need to append the path still....
            var discoveryUrl = gridOverrideSettings + DiscoveryUrlRelativePath;

            // The base is used as given, so unlike the follow-up URL any trailing slash stays in
            // front of the path.
            return discoveryUrl;
        }

        /// <summary>
        /// Reads FedRampEnabled anew through a new ConfigMgr on every access; consulted only when
        /// no mailbox suffix matched.
        /// </summary>
        private static bool UseFedRampGrid
        {
            get
            {
                var config = new ConfigMgr(persistence: null, userEnv: null,
                                           mstToolFeed: MstToolFeed.Instance, gpReader: null);

                var useFedRamp = config.Read<bool>(KnownSetting.FedRampEnabled);

                if (Log.IsDebugEnabled) Log.Debug($"DISCO: Use FedRamp Grid: FedRampEnabled = {useFedRamp}");

                return useFedRamp;
            }
        }

        /// <summary>
        /// Checks mailbox suffixes in order for the dev, dev FedRamp and QA endpoints. These checks
        /// take precedence over the FedRamp setting, and any other mailbox gets the FedRamp or
        /// production endpoint.
        /// </summary>
        private string GetInitialDiscoveryUrl(string mailbox)
        {
            if (mailbox.EndsWith("@excore.example", StringComparison.OrdinalIgnoreCase))
            {
                return _defaultDiscoveryUrlDev;
            }

            if (mailbox.EndsWith("@govdev.example", StringComparison.OrdinalIgnoreCase))
            {
                if (Log.IsDebugEnabled) Log.Debug("DISCO: Using Initial DEV FedRamp Discovery Url = " + _defaultDiscoveryUrlDevFedRamp);

                return _defaultDiscoveryUrlDevFedRamp;
            }

            if (mailbox.EndsWith("@qatest.example", StringComparison.OrdinalIgnoreCase))
            {
                return _defaultDiscoveryUrlQa;
            }

            if (UseFedRampGrid)
            {
                if (Log.IsDebugEnabled) Log.Debug("DISCO: Using Initial FedRamp Discovery Url = " + _defaultDiscoveryUrlFedRamp);

                return _defaultDiscoveryUrlFedRamp;
            }

            return _defaultDiscoveryUrl;
        }

        /// <summary>
        /// Logs the failure and always throws MsdAuthGlobalException with the original message,
        /// mapping the cause to a status.
        /// </summary>
        private void HandleDiscoveryException(Exception ex)
        {
            if (Log.IsErrorEnabled) Log.Error("{0}: Failed to perform discovery. ", "DISCO", ex);

            var msdGlobalStatus = GlobalAuthStatus.NoMsdConnection;

            if (ex is WebException webException)
            {
                // DNS, connection and proxy-name failures map to no network, and a timeout maps to
                // NetworkConnectionTimeout. Every other WebException status, and every non-web
                // exception, keeps NoMsdConnection.
                switch (webException.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        msdGlobalStatus = GlobalAuthStatus.NoNetworkConnectionAvailable;
                        break;

                    case WebExceptionStatus.Timeout:
                        msdGlobalStatus = GlobalAuthStatus.NetworkConnectionTimeout;
                        break;
                }
            }

            throw new MsdAuthGlobalException(msdGlobalStatus, authMethods: null, message: ex.Message);
        }
    }
}
