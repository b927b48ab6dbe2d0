/*
 * Holds process-wide proxy state and applies it to WebRequest.DefaultWebProxy, which later HTTP
 * requests in the process use. The static constructor captures the framework default proxy, with
 * the current account's credentials, and the OS proxy once. Initialize restores a saved custom
 * proxy from ConfigMgr at startup, SetWebProxy applies and saves settings passed in as
 * WebProxySettings, and GetWebProxy reports the current state in that same shape. When a custom
 * proxy is about to become active, SetWebProxy first tests it through ValidateProxy, which makes
 * one real HTTPS request. All state lives in static fields with no locking, so every caller shares
 * it.
 */
namespace Evrania.Services.Windows.Core
{
    using System;
    using System.Net;
    using System.ServiceModel;

    using Evrania.Logging;
    using Evrania.Services.Windows.Common;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Faults;
    using Evrania.Services.Windows.Model.Configuration;

    /// <summary>
    /// Add functionality to use web proxy settings in our application
    /// </summary>
    public static class GlobalWebProxy
    {
        /// <summary>
        /// Indicates whether or not changes to the default proxy can be saved
        /// </summary>
        private static bool _preventWebProxySettingsUpdate;

        /// <summary>
        /// Indicates whether or not changes to proxy password should be saved
        /// </summary>
        private static bool _preventWebProxySecurityUpdate;

        /// <summary>
        /// Default proxy instance
        /// </summary>
        private static IWebProxy _defaultWebProxy;

        /// <summary>
        /// Web proxy instance based on manual proxy settings
        /// </summary>
        private static WebProxy _customWebProxy;

        /// <summary>
        /// <see cref="ILog"/> instance for logging
        /// </summary>
        private static readonly ILog Log = LogFactory.GetLogger(typeof(GlobalWebProxy));

        /// <summary>
        /// OS proxy instance (system wide settings)
        /// </summary>
        private static IWebProxy _systemWebProxy;

        /// <summary>
        /// Indicates whether or not the global web proxy should use default settings
        /// </summary>
        private static bool _useDefault;

        /// <summary>
        /// Checks whether or not changes to the default ui proxy can be saved
        /// </summary>
        public static bool PreventWebProxySettingsUpdate
        {
            // Only Initialize sets this, from configuration; inside this class it is only reported
            // through GetWebProxy.
            get
            {
                return _preventWebProxySettingsUpdate;
            }

            private set
            {
                _preventWebProxySettingsUpdate = value;
            }
        }

        /// <summary>
        /// Checks whether or not changes to the default ui proxy credentials can be saved
        /// </summary>
        public static bool PreventWebProxySecurityUpdate
        {
            get
            {
                return _preventWebProxySecurityUpdate;
            }

            private set
            {
                _preventWebProxySecurityUpdate = value;
            }
        }

        /// <summary>
        /// Checks whether or not the global web proxy should use default settings
        /// </summary>
        public static bool UseDefault
        {
            // True means requests use the default or OS proxy rather than CustomProxy; it starts
            // true, Initialize and SetWebProxy change it, and SetWebProxy saves its inverse as
            // WebProxyEnabled.
            get
            {
                return _useDefault;
            }

            private set
            {
                _useDefault = value;
            }
        }

        /// <summary>
        /// Custom proxy instance based on manual proxy settings
        /// </summary>
        public static WebProxy CustomProxy
        {
            // Null until Initialize or SetWebProxy builds one; it can be set while UseDefault is
            // true, so it is not necessarily the proxy in use.
            get
            {
                return _customWebProxy;
            }

            private set
            {
                _customWebProxy = value;
            }
        }

        /// <summary>
        /// OS proxy instance (system wide settings)
        /// </summary>
        public static IWebProxy SystemProxy
        {
            get
            {
                return _systemWebProxy;
            }

            private set
            {
                _systemWebProxy = value;
            }
        }

        /// <summary>
        /// Default proxy instance
        /// </summary>
        public static IWebProxy DefaultProxy
        {
            // Captured once in the static constructor and reinstalled by Initialize and
            // SetWebProxy when reverting to defaults; stays null if the constructor threw before
            // assigning it.
            get
            {
                return _defaultWebProxy;
            }

            private set
            {
                _defaultWebProxy = value;
            }
        }

        /// <summary>
        /// Construct a new <see cref="GlobalWebProxy"/>.
        /// </summary>
        static GlobalWebProxy()
        {
            // Starting true means GetWebProxy reports default settings until Initialize or
            // SetWebProxy runs.
            _useDefault = true;

            try
            {
                // The credentials are set on the framework default proxy before it is captured, so
                // DefaultProxy can authenticate with the account the process runs as.
                WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
                DefaultProxy = WebRequest.DefaultWebProxy;
                // GetSystemWebProxy builds a proxy from the OS proxy settings; SetToSystemWebProxy
                // installs this instance later.
                SystemProxy = WebRequest.GetSystemWebProxy();
            }
            catch (Exception ex)
            {
                // The failure is only logged; whichever of DefaultProxy and SystemProxy was not
                // yet assigned stays null.
                Log.Error("Setting DefaultWebProxy.Credentials to default has thrown.", ex);
            }
        }

        /// <summary>
        /// Gets the proxy settings based on the current ui settings.
        /// </summary>
        /// <returns>Current web proxy settings</returns>
        public static WebProxySettings GetWebProxy()
        {
            // The three flags are always copied; address and credentials are filled in only when a
            // custom proxy exists.
            var proxySettings = new WebProxySettings
            {
                UseDefault = UseDefault,
                PreventWebProxySettingsUpdate = PreventWebProxySettingsUpdate,
                PreventWebProxySecurityUpdate = PreventWebProxySecurityUpdate
            };

            if (null != CustomProxy)
            {
                var address = CustomProxy.Address.ToString();
                address = address.Substring(address.IndexOf("://", StringComparison.Ordinal) + 3);

                if (address.EndsWith("/"))
                {
                    address = address.Substring(0, address.Length - 1);
                }

                proxySettings.Address = address;

                // Credentials that are not a NetworkCredential leave Username and Password unset;
                // a NetworkCredential's password is returned in plain text.
                var credential = CustomProxy.Credentials as NetworkCredential;
                if (null != credential)
                {
                    proxySettings.Username = credential.UserName;
                    proxySettings.Password = credential.Password;
                }
            }
            return proxySettings;
        }

        public static void SetToSystemWebProxy()
        {
            // Returns without change while a custom proxy is active; otherwise installs the OS
            // proxy captured at startup, which is null if the static constructor failed.
            if (!UseDefault)
            {
                return;
            }

            WebRequest.DefaultWebProxy = SystemProxy;
        }

        /// <summary>
        /// Validates the provided <see cref="WebProxySettings"/>, updates the default <see cref="IWebProxy"/> instance
        /// and writes the configuration fields using <see cref="ConfigMgr"/>
        /// </summary>
        /// <param name="proxy">Proxy settings</param>
        /// <param name="config">Config settings</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if config is null
        /// </exception>
        /// <exception cref="FaultException{TDetail}">
        /// Thrown if the custom proxy fails validation
        /// </exception>
        public static void SetWebProxy(WebProxySettings proxy, ConfigMgr config)
        {
            if (null == config)
            {
                throw new ArgumentNullException("config");
            }

            // A null argument, or default mode without an address, resets fully: reinstall
            // DefaultProxy, save the System type, clear URL and credentials in config, and drop
            // CustomProxy.
            if (null == proxy || (proxy.UseDefault && string.IsNullOrWhiteSpace(proxy.Address)))
            {
                WebRequest.DefaultWebProxy = DefaultProxy;

                config.Write(KnownSetting.WebProxyType, ProxyType.System);
                config.Write<string>(KnownSetting.WebProxyUrl, null);
                config.Write<string>(KnownSetting.WebProxyUserName, null);
                config.Write<string>(KnownSetting.WebProxyPassword, null);

                UseDefault = true;
                CustomProxy = null;
            }
            else
            {
                // webProxy stays null when no address is given, which here means proxying enabled
                // without an address; that case is saved as the Default type with cleared
                // credentials, and the installed proxy is left as it was.
                WebProxy webProxy = null;

                if (!string.IsNullOrWhiteSpace(proxy.Address))
                {
                    // Default secure connection is with HTTPS so for HTTP request we have to provide full HTTP address
                    webProxy = new WebProxy(string.Format("http://{0}", proxy.Address));

                    // Both values must be non-blank; a username given without a password is
                    // dropped.
                    if (!string.IsNullOrWhiteSpace(proxy.Username) && !string.IsNullOrWhiteSpace(proxy.Password))
                    {
                        // When proxy username and password are provided force use those credentials
                        webProxy.UseDefaultCredentials = false;
                        webProxy.Credentials = new NetworkCredential(proxy.Username, proxy.Password);
                    }

                    // Only a proxy about to become active is tested; a failed test throws before
                    // any config write or state change, so the earlier settings stay in effect.
                    if (!proxy.UseDefault)
                    {
                        WebProxyFault proxyFault = ValidateProxy(webProxy);
                        if (null != proxyFault)
                        {
                            throw new FaultException<WebProxyFault>(proxyFault);
                        }
                    }
                    else
                    {
                        // In default mode the address is still saved, but the proxy uses the
                        // current account's credentials instead of any explicit NetworkCredential
                        // set above.
                        webProxy.UseDefaultCredentials = true;
                    }

                    // In default mode the installed proxy is not touched here, so whatever was
                    // active stays active.
                    if (!proxy.UseDefault)
                    {
                        WebRequest.DefaultWebProxy = webProxy;
                    }
                }

                if (null != webProxy)
                {
                    config.Write(KnownSetting.WebProxyUrl, proxy.Address);
                    // Custom marks the saved proxy as active; Default means an address is
                    // remembered but not applied.
                    config.Write(KnownSetting.WebProxyType, !proxy.UseDefault ? ProxyType.Custom : ProxyType.Default);
                    var credential = webProxy.Credentials as NetworkCredential;
                    if (null != credential)
                    {
                        config.Write(KnownSetting.WebProxyUserName, credential.UserName);
                        // The password is saved only through DataProtection.Protect; Initialize
                        // reverses it with Unprotect.
                        config.Write(KnownSetting.WebProxyPassword, DataProtection.Protect(credential.Password));
                    }
                    else
                    {
                        config.Write<string>(KnownSetting.WebProxyUserName, null);
                        config.Write<string>(KnownSetting.WebProxyPassword, null);
                    }
                }
                else
                {
                    config.Write(KnownSetting.WebProxyType, ProxyType.Default);
                    config.Write<string>(KnownSetting.WebProxyUserName, null);
                    config.Write<string>(KnownSetting.WebProxyPassword, null);
                }

                // The static state is updated only after all config writes in this branch.
                UseDefault = proxy.UseDefault;
                CustomProxy = webProxy;
            }

            // Written on every path; when the saved type is Custom, Initialize reads it back to
            // decide UseDefault.
            config.Write<bool?>(KnownSetting.WebProxyEnabled, !UseDefault);
        }

        /// <summary>
        /// Initialize from the service configuration
        /// </summary>
        /// <param name="config">Service config manager</param>
        /// <exception cref="ArgumentNullException">throws if config is null</exception>
        public static void Initialize(ConfigMgr config)
        {
            if (null == config)
            {
                throw new ArgumentNullException("config");
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("restoring proxy settings from config...");
            }

            // Cleared first so an empty or unparsable address leaves no proxy from an earlier
            // call.
            CustomProxy = null;

            PreventWebProxySettingsUpdate = config.Read<bool>(KnownSetting.PreventWebProxySettingsUpdate);
            PreventWebProxySecurityUpdate = config.Read<bool>(KnownSetting.PreventWebProxySecurityUpdate);

            // The Default type leaves UseDefault as it was, Custom rebuilds a proxy, and any other
            // type forces UseDefault to true.
            var proxyType = config.Read<ProxyType>(KnownSetting.WebProxyType);

            if (proxyType != ProxyType.Default)
            {
                if (proxyType == ProxyType.Custom)
                {
                    var address = config.Read<string>(KnownSetting.WebProxyUrl);
                    var port = config.Read<int>(KnownSetting.WebProxyPort);
                    // A port is appended only when the address has no colon, e.g. proxy.local with
                    // port 8080 gives proxy.local:8080, while proxy.local:3128 is kept as is.
                    var fulllAddress = string.IsNullOrEmpty(address) || address.Contains(":") ? address : string.Join(":", address, port);
                    var username = config.Read<string>(KnownSetting.WebProxyUserName);
                    // Unprotect reverses the Protect call SetWebProxy uses when saving the
                    // password.
                    var password = DataProtection.Unprotect(config.Read<string>(KnownSetting.WebProxyPassword));

                    if (!string.IsNullOrEmpty(address))
                    {
                        try
                        {
                            Log.Info("web proxy address: {0}, custom proxy enabled: {1}", address, !_useDefault);

                            var wp = new WebProxy(fulllAddress);
                            // Credentials are attached when either value is present, unlike
                            // SetWebProxy, which needs both.
                            if (!string.IsNullOrEmpty(username) || !string.IsNullOrEmpty(password))
                            {
                                wp.Credentials = new NetworkCredential(username, password);
                            }

                            CustomProxy = wp;
                        }
                        catch (Exception ex)
                        {
                            // The error is only logged; CustomProxy stays null and the method
                            // carries on.
                            Log.Error(
                                "failed to parse proxy settings ({0}), address: {1}, username: {2}. Using default proxy.",
                                ex.Message,
                                address,
                                username);
                        }
                    }
                    else
                    {
                        Log.Warn("custom proxy address is empty");
                    }

                    // check what the config says about proxying
                    var proxyingEnabled = config.Read<bool?>(KnownSetting.WebProxyEnabled);
                    // With no saved flag, proxying is on whenever the combined address is
                    // non-blank; a saved flag wins, even if the proxy could not be built.
                    if (proxyingEnabled == null)
                    {
                        UseDefault = string.IsNullOrWhiteSpace(fulllAddress);
                    }
                    else
                    {
                        UseDefault = !proxyingEnabled.Value;
                    }
                }
                else
                {
                    UseDefault = true;
                }
            }

            // CustomProxy can be null here when the address was empty or failed to parse; a null
            // DefaultWebProxy makes requests bypass any proxy.
            if (!UseDefault)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("applying custom proxy settings");
                }

                WebRequest.DefaultWebProxy = CustomProxy;
            }
            else
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("applying default proxy settings");
                }

                WebRequest.DefaultWebProxy = DefaultProxy;
            }
        }

        /// <summary>
        /// Validate that the service is reachable using the provided proxy. 
        /// </summary>
        /// <param name="proxy">Proxy settings</param>
        /// <returns>null if successfull, <see cref="WebProxyFault"/> if failed</returns>
        public static WebProxyFault ValidateProxy(System.Net.IWebProxy proxy)
        {
            // Returns null on success; every failure becomes a WebProxyFault instead of an
            // exception.
            WebProxyFault fault = null;
            try
            {
                using (var wc = new WebClient
                {
                    Proxy = proxy
                })
                {
                    // One GET through the given proxy to a fixed HTTPS connectivity endpoint; the
                    // body is discarded.
                    wc.DownloadString("https://eu-api.vendor.example/connectivity");
                }
            }
            catch (WebException wex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("wex status: " + wex.Status);
                }

                // Statuses without a case of their own, and those whose case only breaks (closed
                // connection, secure channel failure), end up as GenericError below.
                switch (wex.Status)
                {
                    case WebExceptionStatus.ConnectionClosed:
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        fault = WebProxyFault.FromState(WebProxyFault.ValidationState.CannotConnect);
                        break;
                    case WebExceptionStatus.SecureChannelFailure:
                        break;
                    case WebExceptionStatus.NameResolutionFailure:
                        fault = WebProxyFault.FromState(WebProxyFault.ValidationState.NameResolutionFailed);
                        break;
                    case WebExceptionStatus.ServerProtocolViolation:
                        fault = WebProxyFault.FromState(WebProxyFault.ValidationState.GenericError);
                        break;
                    case WebExceptionStatus.TrustFailure:
                        fault = WebProxyFault.FromState(WebProxyFault.ValidationState.TrustFailure);
                        break;
                    case WebExceptionStatus.ProtocolError:
                        // Only 408 and 504 map to ConnectionTimeout and 407 to
                        // AuthenticationFailed; any other HTTP error becomes GenericError.
                        if (wex.Response is HttpWebResponse response)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("http exception, status code: " + response.StatusCode);
                            }

                            switch (response.StatusCode)
                            {
                                case HttpStatusCode.RequestTimeout:
                                case HttpStatusCode.GatewayTimeout:
                                    fault = WebProxyFault.FromState(WebProxyFault.ValidationState.ConnectionTimeout);
                                    break;
                                case HttpStatusCode.ProxyAuthenticationRequired:
                                    fault = WebProxyFault.FromState(WebProxyFault.ValidationState.AuthenticationFailed);
                                    break;
                            }
                        }
                        break;
                }
                fault = fault ?? WebProxyFault.FromState(WebProxyFault.ValidationState.GenericError);
            }
            catch
            {
                // unexpected error
                fault = WebProxyFault.FromState(WebProxyFault.ValidationState.GenericError);
            }

            return fault;
        }
    }
}
