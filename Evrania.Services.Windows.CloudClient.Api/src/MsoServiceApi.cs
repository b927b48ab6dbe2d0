/*
 * Client for a cloud service reached over WCF web channels. It keeps two channels built from the
 * same endpoint, proxy settings and auth behavior: a buffered one for regular calls and a streamed
 * one for large transfers. Setting EndpointAddress builds both channel factories. MailboxName and
 * Token push credentials into the shared auth behavior, but only once a factory exists, so the
 * endpoint setter reapplies them. GetCurrentContinuityEvent and RegisterDevice first run
 * CheckState, which reopens faulted channels and requires an endpoint, mailbox and token.
 * RegisterDevice registers the device, gathers settings and profiles in parallel, stores the
 * resulting user environment and derives capabilities and the effective auth state from it.
 */
namespace Evrania.Services.Windows.CloudClient.Api
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net;
    using System.Runtime.ExceptionServices;
    using System.Security;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Web;
    using System.Threading.Tasks;
    using Binding;
    using Data;
    using Data.Mapping;
    using Interfaces.Data;
    using Model;
    using Model.Exceptions;
    using Model.Resources;
    using Utility;
    using Wcf;
    using Xdk;
    using AuthMethodType = Interfaces.Data.Authentication.AuthMethodType;
    using AuthState = Interfaces.Data.Authentication.AuthState;
    using GlobalAuthStatus = Interfaces.Data.Authentication.GlobalAuthStatus;
    using AuthMethodStatus = Interfaces.Data.Authentication.AuthMethodStatus;

    internal partial class MsoServiceApi : XdkClientBase, IMsoService
    {
        /// <summary>
        /// Only the EndpointAddress setter takes this lock, so concurrent endpoint or proxy changes
        /// rebuild the factories one at a time; reads and the Token and MailboxName setters do not
        /// lock.
        /// </summary>
        private readonly object _endpointSync = new object();

        /// <summary>
        /// Returned as is by Options and never replaced, so callers share this one collection
        /// instance.
        /// </summary>
        private readonly NameValueCollection _options = new NameValueCollection();

        /// <summary>
        /// When true, CallRegisterDevice throws a ProtocolException before the RegisterDevice call;
        /// see ThrowProtocolExceptionIfSimulatingSkeyExpiry.
        /// </summary>
        private bool _simulateSkeyExpiry;

        /// <summary>
        /// Sent as the application id argument of RegisterDevice.
        /// </summary>
        private const string AppId = "MSO";

        private const string RegisterDeviceTag = "REGDEV";

        /// <summary>
        /// Buffered channel created from _factory by ReopenProxies; it is replaced on each endpoint
        /// change and whenever CheckState finds a channel faulted.
        /// </summary>
        private IMsoServiceRaw _cloudProxy;

        private IMsoStreamingServiceRaw _cloudProxyStreams;

        private string _userName;

        private UserEnvironment _ue;

        /// <summary>
        /// Channel view of _cloudProxy, used for OperationContextScope and for the fault check in
        /// IsProxyOnline.
        /// </summary>
        private IContextChannel _context;

        private IContextChannel _streamsContext;

        /// <summary>
        /// Null until first assigned; while it is null, CheckState throws a SecurityException.
        /// </summary>
        private Uri _endpointAddress;

        private WebChannelFactory<IMsoServiceRaw> _factory;

        private WebChannelFactory<IMsoStreamingServiceRaw> _streamsFactory;

        private readonly IMsoStreamingXdkUri _msoStreamingXdkUri;

        private const int CommonMaxPageSize = 100;

        /// <summary>
        /// 134217728 bytes is 128 MiB (2^27). It caps the received message size, buffer size and
        /// string content length on the buffered binding only.
        /// </summary>
        private const int MaxRequestSize = 134217728;

        /// <summary>
        /// Maximum nesting depth the buffered binding's reader quota accepts in a message.
        /// </summary>
        private const int MaxNodeDepth = 256;

        /// <summary>
        /// Serialized ApiBinding. GetApiBinding deserializes it again on every read of
        /// TokenAuthMethodType or IsTwoStepAuthentication and in each setter that pushes
        /// credentials.
        /// </summary>
        private string _token;

        private AuthState _authState;

        /// <summary>
        /// Applied to both bindings whenever the factories are built; null selects the system
        /// default proxy.
        /// </summary>
        private WebProxy _proxy;

        private readonly MsoServiceInterceptorApi _interceptor;

        /// <summary>
        /// No channels are created here; calls that need a channel cannot run until EndpointAddress
        /// has been set.
        /// </summary>
        public MsoServiceApi(IWebClient webClient, MsoServiceInterceptorApi interceptor) : base(webClient)
        {
            this._interceptor = interceptor;
            this._msoStreamingXdkUri = new MsoStreamingXdkUri();
        }

        /// <summary>
        /// Cleared at the start of RegisterDevice and whenever AuthState is set with GlobalDisabled
        /// status, and filled from the registered user environment.
        /// </summary>
        public ClientCapability[] Capabilities { get; set; }

        /// <summary>
        /// Assigning this rebuilds all channel state. Proxy also reassigns it, which is how a new
        /// proxy takes effect.
        /// </summary>
        public Uri EndpointAddress
        {
            get => this._endpointAddress;

            set
            {
                lock (this._endpointSync)
                {
                    this._endpointAddress = value;

                    var isEndPointHttps = value.ToString().StartsWith("https://");

                    // Two bindings are needed because buffered and streamed transfer modes cannot
                    // share one binding.
                    var baseBinding = new WebHttpBinding();
                    var baseStreamBinding = new WebHttpBinding();

                    // No cookies in regular and streamed transfer
                    baseBinding.AllowCookies = baseStreamBinding.AllowCookies = false;

                    var webHttpSecBase = baseBinding.Security;
                    var webHttpSecStreamBase = baseStreamBinding.Security;

                    webHttpSecStreamBase.Transport.ClientCredentialType = webHttpSecBase.Transport.ClientCredentialType =
                        HttpClientCredentialType.None;
                    // Transport (TLS) mode for https endpoints and None for plain http; both
                    // bindings always get the same mode.
                    webHttpSecStreamBase.Mode = webHttpSecBase.Mode =
                        (WebHttpSecurityMode)Enum.Parse(typeof(WebHttpSecurityMode),
                            isEndPointHttps
                                ? WebHttpSecurityMode.Transport.ToString()
                                : WebHttpSecurityMode.None.ToString());

                    // The size quotas apply only to the buffered binding; the streamed binding
                    // instead gets an int.MaxValue receive limit.
                    baseBinding.MaxReceivedMessageSize = baseBinding.MaxBufferSize = MaxRequestSize;
                    baseBinding.ReaderQuotas.MaxStringContentLength = MaxRequestSize;
                    baseBinding.ReaderQuotas.MaxDepth = MaxNodeDepth;
                    // Streamed mode lets large bodies flow without being held whole in memory,
                    // hence the separate factory and channel.
                    baseStreamBinding.TransferMode = TransferMode.Streamed;
                    baseStreamBinding.MaxReceivedMessageSize = int.MaxValue;

                    // Uses the proxy stored by the Proxy setter; when none was set, both bindings
                    // fall back to the default web proxy.
                    this.SetProxy(baseBinding, this._proxy);
                    this.SetProxy(baseStreamBinding, this._proxy);

                    // Both factories are rebuilt on every endpoint change. Any proxy set earlier
                    // through Proxy is applied to the new bindings.
                    this._factory = new WebChannelFactory<IMsoServiceRaw>(baseBinding, this._endpointAddress);
                    this._streamsFactory = new WebChannelFactory<IMsoStreamingServiceRaw>(baseStreamBinding, this._endpointAddress);

                    // One behavior instance is attached to both endpoints. SetToken finds it
                    // through _factory alone, and because the instance is shared, the update
                    // reaches the streaming endpoint too.
                    var authBehavior = new McAuthBehavior();
                    this._factory.Endpoint.Behaviors.Add(authBehavior);
                    this._streamsFactory.Endpoint.Behaviors.Add(authBehavior);

                    // The serializer quota is raised only on the buffered factory.
                    ChannelFactorySupport.SetSerializerQuota(this._factory, int.MaxValue);

                    // Creates fresh channels from the new factories; without this step,
                    // _cloudProxy would still point at the previous endpoint.
                    this.ReopenProxies();

                    // The new auth behavior starts empty, so the current mailbox and token are
                    // pushed into it here. A Token or MailboxName set before any endpoint was a
                    // no-op in SetToken and first takes effect at this point.
                    var binding = GetApiBinding(this.Token);
                    this.SetToken(this.MailboxName, binding);
                    this.BaseUri = value;

                    this.SetSignatureData(binding);
                }
            }
        }

        /// <summary>
        /// Returns null for a null, empty or whitespace token; otherwise the binding comes from
        /// ApiBinding.Deserialize.
        /// </summary>
        private static ApiBinding GetApiBinding(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return null;
            }

            return ApiBinding.Deserialize(token);
        }

        /// <summary>
        /// The getter recomputes IsTwoStepAuthentication from the current token on every read, so
        /// the flag follows later token changes. The setter clears Capabilities when the global
        /// status is GlobalDisabled.
        /// </summary>
        public AuthState AuthState
        {
            get
            {
                if (this._authState != null)
                {
                    this._authState.IsTwoStepAuthentication = this.IsTwoStepAuthentication;
                }

                return this._authState;
            }

            set
            {
                this._authState = value;

                if (this._authState != null && this._authState.GlobalStatus == GlobalAuthStatus.GlobalDisabled)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: Setting Capabilities to null because a remote wipe is requested.", "AUTH");
                    }

                    this.Capabilities = null;
                }
            }
        }

        public NameValueCollection Options => this._options;

        public DateTime LastCallTimeUtc { get; set; }

        public bool IsOnline { get; set; }

        /// <summary>
        /// True only when the token deserializes to a binding of type FirstStep or SecondStep;
        /// false for no token or any other binding type.
        /// </summary>
        private bool IsTwoStepAuthentication
        {
            get
            {
                var binding = GetApiBinding(this.Token);

                if (binding == null)
                {
                    return false;
                }

                return binding.BindingType == BindingType.FirstStep || binding.BindingType == BindingType.SecondStep;
            }
        }

        /// <summary>
        /// Picks the method by prefix of the authorization header, with a case-sensitive match. For
        /// example, "SAML abc" yields Saml, while "basic-ad x" matches no prefix and yields Unknown
        /// with an error log. A null binding or blank header yields Unknown with a debug log.
        /// </summary>
        public static AuthMethodType GetEffectiveAuthMethodType(ApiBinding effectiveBinding)
        {
            if (effectiveBinding == null || string.IsNullOrWhiteSpace(effectiveBinding.AuthorizationHeader))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: EffectiveAuthMethod unknown, binding or auth header not found.", "AUTH");
                }

                return AuthMethodType.Unknown;
            }

            if (effectiveBinding.AuthorizationHeader.StartsWith("BASIC-AD"))
            {
                return AuthMethodType.ActiveDirectory;
            }

            if (effectiveBinding.AuthorizationHeader.StartsWith("BASIC-CLOUD"))
            {
                return AuthMethodType.PasswordCloud;
            }

            if (effectiveBinding.AuthorizationHeader.StartsWith("Negotiate-WIA"))
            {
                return AuthMethodType.IntegratedWindows;
            }

            if (effectiveBinding.AuthorizationHeader.StartsWith("SAML"))
            {
                return AuthMethodType.Saml;
            }

            if (_log.IsErrorEnabled)
            {
                _log.Error("{0}: EffectiveAuthMethod unknown, unexpected AuthorizationHeader.", "AUTH");
            }

            return AuthMethodType.Unknown;
        }

        public AuthMethodType TokenAuthMethodType
        {
            get
            {
                var binding = GetApiBinding(this.Token);
                return GetEffectiveAuthMethodType(binding);
            }
        }

        /// <summary>
        /// Does nothing unless both factories exist. Only the buffered channel must expose
        /// IContextChannel; otherwise an ApplicationException is thrown after both channels have
        /// already been assigned.
        /// </summary>
        private void ReopenProxies()
        {
            if (this._factory != null && this._streamsFactory != null)
            {
                this._cloudProxy = this._factory.CreateChannel();
                this._cloudProxyStreams = this._streamsFactory.CreateChannel();
                this._context = this._cloudProxy as IContextChannel;
                this._streamsContext = this._cloudProxyStreams as IContextChannel;

                if (this._context == null)
                {
                    throw new ApplicationException("could not cast proxy to " + typeof(IContextChannel).FullName);
                }
            }
        }

        /// <summary>
        /// Returns null in two cases: the service answers 204 No Content, or it returns no event
        /// id. Any other failure is rethrown.
        /// </summary>
        public virtual ContinuityEvent GetCurrentContinuityEvent()
        {
            this.CheckState();

            // The scope makes WebOperationContext.Current refer to this call's context, which the
            // catch block reads for the response status.
            using (new OperationContextScope(this._context))
            {
                string createTime, description, endMessage, endTime, startTime, groupId, eventId;
                bool isMobile, isMso;
                string notes, startMessage;

                try
                {
                    // The mailbox name is URI-escaped because it is sent as part of the request
                    // path or query.
                    this._cloudProxy.GetCurrentContinuityEvent(Uri.EscapeDataString(this._userName), out createTime,
                        out description,
                        out endMessage, out endTime, out startTime, out groupId, out eventId,
                        out isMobile, out isMso, out notes, out startMessage);
                }
                catch (Exception)
                {
                    // Check if 204 - Not Content was the cause
                    var woc = WebOperationContext.Current;
                    // IncomingResponse is read only after woc has been checked for null. Any
                    // status other than 204 falls through to the rethrow.
                    if (woc != null && woc.IncomingResponse.StatusCode == HttpStatusCode.NoContent)
                    {
                        return null;
                    }

                    // rethrow current exception if there is no 204 HTTP status code
                    throw;
                }

                // Return null if no continuity event exists
                if (string.IsNullOrWhiteSpace(eventId))
                {
                    return null;
                }

                // Return continuity event if one exists
                return new ContinuityEvent
                {
                    EventId = eventId,
                    StartTime = GetTimeFromApiDateTime(startTime),
                    EndTime = GetTimeFromApiDateTime(endTime),
                    CreateTime = GetTimeFromApiDateTime(createTime),
                    StartMessage = startMessage,
                    EndMessage = endMessage,
                    Description = description,
                    GroupId = groupId,
                    IsMobile = isMobile,
                    IsMso = isMso,
                    Notes = notes
                };
            }
        }

        /// <summary>
        /// False if either channel is missing or faulted. The short-circuit keeps _context from
        /// being read while _cloudProxy is null.
        /// </summary>
        private bool IsProxyOnline => this._cloudProxy != null && this._context.State != CommunicationState.Faulted &&
                                      this._cloudProxyStreams != null &&
                                      this._streamsContext.State != CommunicationState.Faulted;

        /// <summary>
        /// Reopening happens before validation, so faulted channels are recreated even when a later
        /// check throws. The checks then run in order: endpoint, mailbox, token. Each failure
        /// throws a SecurityException with a localized message.
        /// </summary>
        private void CheckState()
        {
            if (!this.IsProxyOnline)
            {
                this.ReopenProxies();
            }

            if (null == this._endpointAddress)
            {
                throw new SecurityException(Strings.MsoService_NoAssociatedEndpoint);
            }

            if (this._userName == null)
            {
                throw new SecurityException(Strings.MsoService_NoAssociatedMailbox);
            }

            if (this._token == null)
            {
                throw new SecurityException(Strings.MsoService_NoToken);
            }
        }

        public string AccountCode { get; set; }

        /// <summary>
        /// Only the proxy address and credential type are placed on the binding. The proxy's
        /// credentials themselves are not copied here. A null binding is ignored.
        /// </summary>
        private void SetProxy(WebHttpBinding binding, WebProxy proxy)
        {
            if (binding != null)
            {
                if (proxy == null) // no proxy
                {
                    binding.UseDefaultWebProxy = true;
                    binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
                }
                else // user specified proxy
                {
                    binding.UseDefaultWebProxy = false;
                    binding.ProxyAddress = proxy.Address;
                    if (proxy.Credentials == null) // no proxy authentication
                    {
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
                    }
                    else // basic proxy authentication
                    {
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
                    }
                }
            }
        }

        /// <summary>
        /// Needs EndpointAddress set first; otherwise this setter throws.
        /// </summary>
        public WebProxy Proxy
        {
            set
            {
                this._proxy = value;
                // Reassigning the current endpoint rebuilds both factories and channels with the
                // new proxy.
                this.EndpointAddress = this._endpointAddress;
            }
        }

        /// <summary>
        /// The setter pushes the new name, together with the binding from the current token, into
        /// the auth behavior. This is a no-op until EndpointAddress has created a factory.
        /// </summary>
        public string MailboxName
        {
            get => this._userName;

            set
            {
                this._userName = value;
                this.SetToken(this.MailboxName, GetApiBinding(this.Token));

                this.SetSignatureData(GetApiBinding(this.Token));
            }
        }

        /// <summary>
        /// Valid means the token is non-blank, deserializes to a binding and carries a non-blank
        /// AuthorizationHeader.
        /// </summary>
        public static bool IsValidToken(string token)
        {
            if (!string.IsNullOrWhiteSpace(token))
            {
                var binding = GetApiBinding(token);

                if (binding != null)
                {
                    return !string.IsNullOrWhiteSpace(binding.AuthorizationHeader);
                }
            }

            return false;
        }

        /// <summary>
        /// The setter has the same effect as MailboxName's: it updates the shared auth behavior and
        /// signature data from the deserialized binding, or from null for a blank token.
        /// </summary>
        public string Token
        {
            get => this._token;

            set
            {
                this._token = value;
                this.SetToken(this.MailboxName, GetApiBinding(this._token));

                this.SetSignatureData(GetApiBinding(this._token));
            }
        }

        /// <summary>
        /// Returns silently before the first endpoint is set. Afterwards, the behavior added in
        /// EndpointAddress is always present on _factory.
        /// </summary>
        private void SetToken(string mailboxName, ApiBinding apiBinding)
        {
            if (this._factory == null)
            {
                return;
            }

            var behavior = this._factory.Endpoint.Behaviors.Find<McAuthBehavior>();
            behavior.SetToken(mailboxName, apiBinding);
        }

        /// <summary>
        /// When the flag is set, it makes a real web request and then throws a ProtocolException.
        /// The exception wraps a WebException with ProtocolError status and the closed response.
        /// </summary>
        private void ThrowProtocolExceptionIfSimulatingSkeyExpiry()
        {
            if (this._simulateSkeyExpiry)
            {
                var getFake500 = (HttpWebRequest)WebRequest.Create("https://www.evrania.com");
                var webResponse = (HttpWebResponse)getFake500.GetResponse();
                webResponse.Close();

                throw new ProtocolException("FAKE sKey Expiry",
                    new WebException("FAKE sKey Expiry", null, WebExceptionStatus.ProtocolError, webResponse));
            }
        }

        private void GetGatewayPolicyHeaderEncryptionKey(out string gpdPublicKey, out string gpdPublicKeyAlias)
        {
            this._cloudProxy.GetGatewayPolicyHeaderEncryptionKey(out gpdPublicKey, out gpdPublicKeyAlias);
        }

        /// <summary>
        /// Always returns null, so RegistrationSettings receives null alternative host names.
        /// </summary>
        private string[] GetAlternativeHostNames()
        {
            return null;
        }

        /// <summary>
        /// Four independent service calls run concurrently through Parallel.Invoke, each writing
        /// its own locals. Parallel.Invoke waits for all of them, even when one throws. The gateway
        /// encryption key is then fetched on the calling thread, and all results are packed into a
        /// RegistrationSettings. internalDomains is never assigned and is passed as null.
        /// </summary>
        private RegistrationSettings GetRegistrationSettings()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(
                    $"{RegisterDeviceTag}: GetRegistrationSettings: MaxRequestSize: {MaxRequestSize} MaxNodeDepth: {MaxNodeDepth}");
            }

            UserProfile primaryUserProfile = null;
            UserProfile[] alternateUserProfiles = null;
            string[] aliases = null;
            string[] alternates = null;

            string gdpEncryptionKey;
            string gdpEncryptionKeyAlias;
            string[] alternativeHostNames = null;
            string[] internalDomains = null;
            LargeFileSendSettingsRaw lfsSettingsRaw = null;
            ClientCapabilitiesRaw capabilitiesRaw = null;
            Mso4Settings mso4SettingsRaw = null;
            Settings settingsRaw = null;
            var applicationDescription = string.Empty;

            // Execute concurrently because these are all network calls but don't depend on each other
            try
            {
            Parallel.Invoke(
                () => {
                    this._cloudProxy.GetClientSettings(Uri.EscapeDataString(this.MailboxName), "MSW", out applicationDescription, out capabilitiesRaw, out lfsSettingsRaw, out mso4SettingsRaw, out settingsRaw);

                    // A blank application name becomes "Unknown", so RegistrationSettings never
                    // receives an empty description.
                    if (string.IsNullOrWhiteSpace(applicationDescription))
                    {
                        applicationDescription = "Unknown";
                    } 

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: Client Settings retrieved. Name={1}, CAP={2}, LFS={3}, MSO4={4}", RegisterDeviceTag, applicationDescription, capabilitiesRaw != null ? "Yes" : "No", lfsSettingsRaw != null ? "Yes" : "No", mso4SettingsRaw != null ? "Yes" : "No");
                    }

                    // The service can disable the application: a present but disabled
                    // ApplicationMso4 capability aborts registration. When a token and auth
                    // methods exist, each method is first marked DisabledByAdmin, so the thrown
                    // exception carries those statuses.
                    if (capabilitiesRaw?.ApplicationMso4 != null && !capabilitiesRaw.ApplicationMso4.Enabled)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug($"{RegisterDeviceTag}: MFO application is disabled in the administration console capabilities.");
                        }

                        if (_authState?.Methods != null && Token != null)
                        {
                            foreach (var authMethod in _authState.Methods)
                            {
                                authMethod.AuthStatus = AuthMethodStatus.DisabledByAdmin;
                            }
                        }

                        throw new MsdAuthGlobalException(GlobalAuthStatus.ApplicationDisabled, AuthState?.Methods, "The application is disabled in the administration console.");
                    }
                },
                () => {
                    // Tries three times in a row: first with the avatar, then without it, and
                    // finally a minimal profile holding only the email address. As a result,
                    // primaryUserProfile is never null after this branch.
                    primaryUserProfile = this.GetUserProfile(this._userName, true);

                    if (primaryUserProfile != null)
                    {
                        return;
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug(
                            "{0}: Second attempt to get the primary user profile without avatar. Email address {1}", RegisterDeviceTag, this._userName);
                    }

                    primaryUserProfile = this.GetUserProfile(this._userName, false);

                    if (primaryUserProfile != null)
                    {
                        return;
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug(
                            "{0}: Failed to get primary user profile. Falling back to primary user profile with email address {1}", RegisterDeviceTag, this._userName);
                    }

                    primaryUserProfile = new UserProfile(this._userName, string.Empty, null);
                },
                () => {
                    try
                    {
                        // A failure here is only logged and leaves aliases null, so registration
                        // goes on without aliases.
                        this._cloudProxy.GetUserAliases(out aliases);

                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("{0}: User Aliases={1}", RegisterDeviceTag, aliases);
                        }
                    }
                    catch (Exception e)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("{0}: Failed to get user aliases.", RegisterDeviceTag, e);
                        }                        
                    }
                },
                () => {
                    try
                    {
                        this._cloudProxy.GetUserDelegates(out alternates);
                    }
                    catch (Exception e)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("{0}: Failed to get user delegates.", RegisterDeviceTag, e);
                        }
                    }

                    // Delegates are sorted case-insensitively before their profiles are fetched.
                    // When there are none, or the call failed, alternates becomes an empty array
                    // and alternateUserProfiles stays null.
                    if (alternates != null && alternates.Any())
                    {
                        Array.Sort(alternates, StringComparer.InvariantCultureIgnoreCase);

                        alternateUserProfiles = this.GetAlternateUserProfiles(alternates, true);
                    }
                    else
                    {
                        alternates = new string[0];
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: User Delegates={1}", RegisterDeviceTag, alternates);
                    }
                });
            }
            catch (AggregateException ae)
            {
                // Unwraps the aggregate and rethrows its first inner exception with the original
                // stack trace. Callers see, for example, MsdAuthGlobalException instead of
                // AggregateException. Any further inner exceptions are dropped.
                ExceptionDispatchInfo.Capture(ae.InnerException).Throw();
                throw;
            }

            // Runs only after all parallel branches have succeeded. An exception from this call is
            // not caught here.
            this.GetGatewayPolicyHeaderEncryptionKey(out gdpEncryptionKey, out gdpEncryptionKeyAlias);

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: GDP Encryption.  Key={1}, Alias={2}", RegisterDeviceTag, string.IsNullOrEmpty(gdpEncryptionKey) ? "No" : "Yes", gdpEncryptionKeyAlias ?? "No");
            }

            alternativeHostNames = this.GetAlternativeHostNames();
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Alternative Host Names={1}", RegisterDeviceTag, alternativeHostNames);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Known Internal Domains={1}", RegisterDeviceTag, internalDomains);
            }

            var result = new RegistrationSettings(primaryUserProfile, gdpEncryptionKey, gdpEncryptionKeyAlias, aliases, alternates, alternateUserProfiles, alternativeHostNames, internalDomains, applicationDescription, lfsSettingsRaw, capabilitiesRaw, mso4SettingsRaw, settingsRaw);

            return result;
        }

        /// <summary>
        /// Fetches each profile in parallel. Failed lookups return null and are skipped, so the
        /// result can be shorter than the input. ConcurrentBag does not keep insertion order, so
        /// the result order is not tied to the sorted input order.
        /// </summary>
        [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
        [SuppressMessage("ReSharper", "UnusedVariable")]
        private UserProfile[] GetAlternateUserProfiles(string[] alternateEmailList, bool requestAvatar)
        {
            var alternateUserProfiles = new ConcurrentBag<UserProfile>();

            Parallel.ForEach(alternateEmailList, emailAddress =>
            {
                var userProfile = this.GetUserProfile(emailAddress, requestAvatar);

                if (userProfile != null)
                {
                    alternateUserProfiles.Add(userProfile);
                }
            });

            return alternateUserProfiles.ToArray();
        }

        /// <summary>
        /// Any failure is logged with the address and turns into null; callers use that null for
        /// fallback or skipping. The second out value is discarded.
        /// </summary>
        private UserProfile GetUserProfile(string emailAddress, bool requestAvatar)
        {
            try
            {
                UserProfileLinksRaw[] userProfileLinksRaw;
                _cloudProxy.GetUserProfile(Uri.EscapeDataString(emailAddress), requestAvatar, out var displayName,
                    out _,
                    out var signInFirstStep, out var avatarMimeType, out var base64Avatar, out var isE2E, out var company,
                    out var accountCode, out var isTitan, out var email, out var externalAccount,
                    out var isLocalPasswordSet, out userProfileLinksRaw);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug(
                        "{0}: User Profile. AccountCode={1}, Company={2}, Email={3}, External={4}, LocalPassword={5}", RegisterDeviceTag, accountCode, company, email, externalAccount, isLocalPasswordSet);
                }

                UserProfileLinks[] userProfileLinks = null;
                // The mapper converts raw link records. When it produces no instances, the profile
                // gets null links rather than an empty array.
                var mapper =
                    new RawClassMapper<UserProfileLinksRaw, UserProfileLinks>(userProfileLinksRaw);
                if (mapper.Instances != null)
                {
                    userProfileLinks = mapper.Instances.ToArray();
                }

                var avatar = new Avatar(avatarMimeType, base64Avatar);
                return new UserProfile(emailAddress, displayName, signInFirstStep, accountCode, company, avatar, userProfileLinks, isE2E, isTitan, externalAccount, isLocalPasswordSet);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Failed to get user profile for: {1}. {2}", RegisterDeviceTag, emailAddress, ex.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Sends one batched request for all addresses. A null or empty input, an empty or null
        /// result, and any exception all give null. Successful entries carry only email, display
        /// name and avatar.
        /// </summary>
        public UserProfile[] GetBasicUserProfile(string[] emailAddress)
        {
            if (emailAddress == null || !emailAddress.Any())
            {
                return null;
            }

            try
            {
                BasicProfileRaw[] result;

                var basicProfileRequestsRaw = emailAddress
                    .Select(s => new BasicProfileRequestRaw(s, true)).ToArray();

                using (new OperationContextScope(this._context))
                {
                    this._cloudProxy.GetBasicUserProfile(basicProfileRequestsRaw, out result);
                }

                if (result == null || !result.Any())
                {
                    return null;
                }

                return result.Select(raw =>
                    new UserProfile(raw.EmailAddress, raw.DisplayName,
                        new Avatar(raw.AvatarMimeType, raw.Base64Avatar))).ToArray();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: Failed to get basic user profiles for: {1}. {2}", RegisterDeviceTag, string.Join(";", emailAddress), ex.Message);
                }
            }

            return null;
        }        

        /// <summary>
        /// Must run inside the scope so the registration call carries this channel's context. After
        /// registering, it gathers registration settings and builds the user environment. It then
        /// publishes the capabilities, stores the environment through persistence when one is
        /// given, and copies the account code.
        /// </summary>
        private UserEnvironment CallRegisterDevice(ClientSessionId sessionId, Platform platform, ProductKey productKey, IPersistence persistence)
        {
            using (new OperationContextScope(this._context))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Registering device, version: {1}", RegisterDeviceTag, productKey.Version);
                }

                this.ThrowProtocolExceptionIfSimulatingSkeyExpiry();

                this._cloudProxy.RegisterDevice(
                    productKey.Bitness,
                    "MSW",
                    productKey.CultureCode,
                    null,
                    null,
                    platform.OsVersion,
                    AppId,
                    platform.OutlookVersion,
                    productKey.Version,
                    null);

                var regSettings = this.GetRegistrationSettings();
                this._ue = regSettings.GetUserEnvironment();

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Registered CFG options: {1}", RegisterDeviceTag, this._ue.RawOptions);
                }

                // ServiceUri is stamped only when capabilities were returned and an endpoint is
                // known.
                if (this._ue.Capabilities != null && this._endpointAddress != null)
                {
                    this._ue.ServiceUri = this._endpointAddress.ToString();
                }
            }

            // Set outside the scope, after registration fully succeeded. Any earlier exception
            // leaves Capabilities null, as RegisterDevice cleared it.
            this.Capabilities = this._ue.Capabilities;

            if (persistence != null)
            {
                persistence.SetUserEnvironemnt(sessionId, this._ue);
            }
            else if (_log.IsErrorEnabled)
            {
                _log.Error("{0}: Persistence == null. Unable to SetUserEnvironment.", RegisterDeviceTag);
            }

            AccountCode = _ue.AccountCode;

            return this._ue;
        }

        /// <summary>
        /// Capabilities is cleared first, so a failed registration never leaves stale capabilities.
        /// A session from TlsContext is required, since its SessionId keys both persisted data and
        /// credential state.
        /// </summary>
        public virtual UserEnvironment RegisterDevice(Platform platform, ProductKey productKey, IPersistence persistence)
        {
            this.Capabilities = null;
            this.CheckState();

            if (TlsContext<MswContext>.Current == null)
            {
                throw new InvalidOperationException("you need to be in session to register device");
            }

            var sessionId = TlsContext<MswContext>.Current.SessionId;

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: CallRegisterDevice for {1}", RegisterDeviceTag, sessionId);
            }

            // On success, the login is recorded for the token's auth method, and the effective
            // auth state is recalculated.
            this._ue = this.CallRegisterDevice(sessionId, platform, productKey, persistence);

            var tokenType = this.TokenAuthMethodType;

            var cs = new CredentialStore(persistence);
            cs.MarkSuccessfulLogin(sessionId, tokenType);

            // If the calculated state is GlobalDisabled, the AuthState setter nulls the
            // Capabilities that CallRegisterDevice just set.
            this.AuthState = cs.CalculateEffectiveAuthState(sessionId, tokenType);

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Register Device Completed for {1}", RegisterDeviceTag, sessionId);
            }

            return this._ue;
        }

        /// <summary>
        /// Maps each block type to its wire text, for example Whitelist becomes "whiteList". Any
        /// value without a case becomes "unknown".
        /// </summary>
        private string ToString(BlockType bt)
        {
            switch (bt)
            {
                case BlockType.Auto:
                    return "auto";

                case BlockType.Blocked:
                    return "blocked";

                case BlockType.Manual:
                    return "manual";

                case BlockType.Whitelist:
                    return "whiteList";

                default:
                    return "unknown";
            }
        }
    }
}
