namespace Evrania.Services.Windows.Core.Modules.Outlook
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;

    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.Authentication;
    using Evrania.Services.Windows.Model;
    using Evrania.Services.Windows.Model.Exceptions;

    /// <summary>
    /// Sign-in and credential state.
    /// </summary>
    internal partial class OutlookService
    {
        /// <summary>
        /// Discovers the user's grid and registers the device there. When the session has no
        /// usable token, the cloud service's interceptor renews it from the cached sign-in methods
        /// before the registration runs, and a failure reaches the add-in as an authentication
        /// fault carrying the resulting state.
        /// </summary>
        public UserEnvironment AuthenticateMcService()
        {
            var sessionId = SessionId;
            if (_log.IsDebugEnabled) _log.Debug("{0}: AuthenticateMcService, session: {1}", "AUTH", sessionId);

            RegisterCallback();
            EnsureWebProxyInitialised();

            var isInDomain = TlsContext<MswContext>.Current.IsInDomain;
            if (isInDomain.HasValue)
            {
                Credentials.SetSeenInDomain(sessionId, isInDomain.Value.ToString());
            }

            _discovery.DiscoverAndCache(_msoService, _persistence, sessionId);

            bool is64Bit;
            var outlookVersion = Evrania.Services.Windows.Common.OfficeHelper.GetOutlookVersion(out is64Bit);
            var platform = new Platform(Environment.OSVersion.VersionString, outlookVersion);
            var productKey = new ProductKey(
                is64Bit ? "X64" : "X32",
                _outlookCultureName ?? CultureInfo.CurrentUICulture.Name,
                _productName,
                _productVersion ?? GetType().Assembly.GetName().Version.ToString());

            var environment = _msoService.RegisterDevice(platform, productKey, _persistence);

            if (_log.IsDebugEnabled) _log.Debug("{0}: AuthenticateMcService, registered, state: {1}", "AUTH", _msoService.AuthState);

            StartSessionServices(sessionId, environment);

            return environment;
        }

        /// <summary>
        /// Signs in with the password (and the verification code of a two-step sign-in) the user
        /// entered; a refused sign-in is recorded for the method and thrown.
        /// </summary>
        public void SetMcServiceBasicCredential(AuthMethodType method, string password, string verificationCode)
        {
            var parameters = new NameValueCollection
            {
                { AuthMethod.PasswordParamKey, password },
                { AuthMethod.VerificationcodeParamKey, verificationCode }
            };

            Login(method, parameters);
        }

        public void SetMcServiceSsoKey(string samlKey)
        {
            var parameters = new NameValueCollection
            {
                { AuthMethod.SamlKeyParamKey, samlKey }
            };

            Login(AuthMethodType.Saml, parameters);
        }

        /// <summary>
        /// Tries the credentials without keeping them; a successful binding is held until
        /// SaveLoginCredentials stores it.
        /// </summary>
        public TestLoginResult TestLogin(AuthMethodType method, string password, string verificationCode, string samlKey)
        {
            var sessionId = SessionId;

            try
            {
                EnsureEndpoint(sessionId);
            }
            catch (MsdAuthGlobalException ex)
            {
                return new TestLoginResult(ex.AuthState, false, ex.Message);
            }

            var parameters = new NameValueCollection
            {
                { AuthMethod.PasswordParamKey, password },
                { AuthMethod.VerificationcodeParamKey, verificationCode },
                { AuthMethod.SamlKeyParamKey, samlKey }
            };

            var response = _authService.TestAuthentication(_msoService.EndpointAddress, sessionId.Padea, method, parameters);

            var status = response.Success ? AuthMethodStatus.Succeeded : AuthMethodStatus.InvalidCredential;
            var methods = Credentials.GetCachedState(sessionId)
                .Select(m => m.Type == method ? new AuthMethod(method, status, m.ExtraValue) : m)
                .ToList();
            if (methods.All(m => m.Type != method))
            {
                methods.Add(new AuthMethod(method, status));
            }

            if (response.Success)
            {
                _testedBindings[method] = response.ApiBinding;

                return new TestLoginResult(new AuthState(methods, method, GlobalAuthStatus.Succeeded), true)
                {
                    TwoStepAuthenticationVerificationCodeRequired = response.VerificationCodeRequired
                };
            }

            var failure = response.LegacySingleStepBlocked ? GlobalAuthStatus.SingleStepAuthenticationNotEnabledError : GlobalAuthStatus.InvalidCredential;
            return new TestLoginResult(new AuthState(methods, AuthMethodType.None, failure), true);
        }

        /// <summary>
        /// Keeps the credentials of the method's last successful TestLogin as the session's
        /// sign-in.
        /// </summary>
        public void SaveLoginCredentials(AuthMethodType method)
        {
            var sessionId = SessionId;

            string binding;
            if (!_testedBindings.TryRemove(method, out binding))
            {
                throw new InvalidOperationException("no successful test login to save for " + method);
            }

            StoreLogin(sessionId, Credentials, method, binding);
        }

        public void ChangeMcPassword(string currentPassword, string newPassword)
        {
            _msoService.ChangePassword(currentPassword, newPassword);
        }

        public SingleSignOnData GetSingleSignOnData()
        {
            var sessionId = SessionId;
            EnsureEndpoint(sessionId);

            return _authService.GetSsoData(_msoService.EndpointAddress, sessionId.Padea);
        }

        /// <summary>
        /// Signs the session out of the cloud and forgets its token and sign-in results, so the
        /// next authentication starts afresh.
        /// </summary>
        public void ResetMcAuthenticationCache()
        {
            var sessionId = SessionId;
            if (_log.IsDebugEnabled) _log.Debug("{0}: ResetMcAuthenticationCache, session: {1}", "AUTH", sessionId);

            _testedBindings.Clear();
            _authService.Logout(_msoService.Token);
            Credentials.InvalidateUserCredentials(_msoService, sessionId, null, AuthMethodStatus.McClientAuthNeeded, false);
        }

        public AuthMethod[] GetCredentialStoreState()
        {
            var sessionId = SessionId;
            var credentialStore = Credentials;

            return credentialStore.GetCachedState(sessionId)
                .Select(m =>
                {
                    m.HasCachedCredential = credentialStore.HasCredential(sessionId, m.Type);
                    return m;
                })
                .ToArray();
        }

        public AuthState GetMcAuthenticationState()
        {
            return _msoService.AuthState ?? Credentials.CalculateEffectiveAuthState(SessionId, _msoService.TokenAuthMethodType);
        }

        public PasswordRules GetPasswordRules()
        {
            return _msoService.GetPasswordRules();
        }

        /// <summary>
        /// Authenticates the session's mailbox with the given method; on success the binding
        /// becomes the session's token, on a refused method its result is recorded and the error
        /// goes back to the add-in.
        /// </summary>
        private void Login(AuthMethodType method, NameValueCollection parameters)
        {
            var sessionId = SessionId;
            if (_log.IsDebugEnabled) _log.Debug("{0}: Login with {1}, session: {2}", "AUTH", method, sessionId);

            EnsureEndpoint(sessionId);

            var credentialStore = Credentials;
            try
            {
                var response = _authService.Authenticate(_msoService.EndpointAddress, sessionId.Padea, method, parameters, null, null, credentialStore.GetToken(sessionId));
                if (response == null || response.ApiBinding == null)
                {
                    throw new MsdAuthMethodException(new AuthMethod(method, AuthMethodStatus.AuthenticationFailed), "no binding was returned");
                }

                StoreLogin(sessionId, credentialStore, method, response.ApiBinding);
            }
            catch (MsdAuthMethodException ex)
            {
                credentialStore.MarkLoginResult(sessionId, ex.Method, ex.Method.AuthStatus, true);
                _msoService.AuthState = credentialStore.CalculateEffectiveAuthState(sessionId, _msoService.TokenAuthMethodType);
                throw;
            }
        }

        /// <summary>
        /// Makes the binding the session's token and records the method as signed in.
        /// </summary>
        private void StoreLogin(ClientSessionId sessionId, CredentialStore credentialStore, AuthMethodType method, string binding)
        {
            if (binding != null)
            {
                credentialStore.SaveToken(sessionId, binding);
                _msoService.Token = binding;
            }

            credentialStore.SaveCred(sessionId, method);
            credentialStore.MarkSuccessfulLogin(sessionId, method);
            _msoService.AuthState = credentialStore.CalculateEffectiveAuthState(sessionId, _msoService.TokenAuthMethodType);

            if (_log.IsDebugEnabled) _log.Debug("{0}: Login with {1} stored, state: {2}", "AUTH", method, _msoService.AuthState);
        }
    }
}
