using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Authentication;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using FederationStates = Evrania.Services.Outlook.Extension.Authentication.FederationStates;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    ///     Represents Sso authentication method view model based on AuthenticationMethodBaseViewModel
    /// </summary>
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Models.AuthenticationMethodBaseViewModel" />
    /// <seealso cref="Evrania.Services.Outlook.UI.Infrastructure.Models.ISsoAuthenticationMethodViewModel" />
    public class SsoAuthenticationMethodViewModel : AuthenticationMethodBaseViewModel, ISsoAuthenticationMethodViewModel
    {
        private readonly IServiceAgent _serviceAgent;
        private readonly IAnalyticService _analyticService;
        private FederationStates _ssoAuthStatus;
        private string _providerUrl;
        private string _redirectUrl;
        private ICommand _federate;

        /// <summary>
        ///     Gets or sets the flag of whether Sso is authenticated.
        /// </summary>
        /// <value>
        ///     Authentication State.
        /// </value>
        public FederationStates State
        {
            get { return _ssoAuthStatus; }
            set { SetProperty(ref _ssoAuthStatus, value); }
        }

        /// <summary>
        ///     Gets or sets the Sso provider URL.
        /// </summary>
        /// <value>
        ///     The provider URL.
        /// </value>
        public string ProviderUrl
        {
            get { return _providerUrl; }
            set { SetProperty(ref _providerUrl, value); }
        }

        /// <summary>
        ///     Gets or sets the URL of the redirect.
        /// </summary>
        /// <value>
        ///     The redirect URL.
        /// </value>
        public string RedirectUrl
        {
            get { return _redirectUrl; }
            set { SetProperty(ref _redirectUrl, value); }
        }

        /// <summary>
        ///     Gets or sets the login.
        /// </summary>
        /// <value>
        ///     The login.
        /// </value>
        public ICommand Login
        {
            get { return _federate; }
            set { SetProperty(ref _federate, value); }
        }

        /// <summary>
        /// Shared by Save and Login and replaced by Reset(MethodActionStatus.Canceled). Work
        /// already started keeps the token of the source that was cancelled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Initializes a new instance of the <see cref="SsoAuthenticationMethodViewModel"/> class.
        /// </summary>
        public SsoAuthenticationMethodViewModel()
        {
            // This constructor creates no commands.
            AuthType = AuthMethodType.SsoIdpIntegration;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SsoAuthenticationMethodViewModel" /> class.
        /// </summary>
        /// <param name="regionManager">DI region manager</param>
        /// <param name="eventAggregator">Event aggregator (will be dep.injected)</param>
        /// <param name="service">The service.</param>
        /// <param name="profileService">The profile service.</param>
        /// <param name="windowService">The window service.</param>
        /// <param name="authManager">The authentication manager.</param>
        /// <param name="analyticService">The analytic service.</param>
        [ImportingConstructor]
        public SsoAuthenticationMethodViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IWindowService windowService, IAuthenticationService authManager, IAnalyticService analyticService) : base(regionManager, eventAggregator, service, profileService, windowService, authManager)
        {
            _serviceAgent = service;
            _analyticService = analyticService;
            AuthType = AuthMethodType.SsoIdpIntegration;

            Edit = new DelegateCommand<ISsoAuthenticationMethodViewModel>(vm => ExecuteEdit(vm), vm => CanExecuteEdit());
            // The lambda reads _cancellationTokenSource when the command runs, not when it is
            // built. A Save issued after a cancel therefore gets the replacement source's token.
            Save = new DelegateCommand<ISsoAuthenticationMethodViewModel>(async vm => await ExecuteFederationAsync(vm, _cancellationTokenSource.Token), vm => CanExecuteFederation());
            Login = new DelegateCommand<FederationParameter>(parameter => ExecuteFederatedLogin(parameter), parameter => CanExecuteFederatedLogin());
            Cancel = new DelegateCommand<ISsoAuthenticationMethodViewModel>(vm => ExecuteCancel(vm), vm => CanExecuteCancel());
        }

        /// <summary>
        ///     Invalidates the commands.
        /// </summary>
        public override void InvalidateCommands()
        {
            base.InvalidateCommands();
            (Edit as DelegateCommand<ISsoAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (Login as DelegateCommand<FederationParameter>)?.RaiseCanExecuteChanged();
            (Save as DelegateCommand<ISsoAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (Cancel as DelegateCommand<ISsoAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        ///     Federation as an asynchronous operation on when save command button pressed.
        /// </summary>
        /// <param name="vm">The view model.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        ///     A task that represents the asynchronous federation operation
        /// </returns>
        private Task ExecuteFederationAsync(ISsoAuthenticationMethodViewModel vm, CancellationToken cancellationToken)
        {
            // Task.Run also receives the token. If the source is already cancelled before the task
            // starts, the whole body is skipped, including DisplayAuthenticationResponse.
            return Task.Run(() =>
            {
                if (Log.IsDebugEnabled) Log.Debug($@"Save request for Authentication method {AuthType} for user {ProfileService.PrimaryPadea.MailboxAddress.Address}");

                // While TestStatus is Running, CanExecuteFederation keeps Save disabled.
                TestStatus = MethodActionStatus.Running;
                State = FederationStates.FetchingRedirectInformation;

                // get the target redirect information.
                SingleSignOnData federationInformation = default(SingleSignOnData);
                Exception exception = default(Exception);

                try
                {
                    // A cancellation raised here is caught below like any other exception and
                    // shown as a retrieval failure.
                    cancellationToken.ThrowIfCancellationRequested();
                    federationInformation = _serviceAgent.Instance.GetSingleSignOnData();
                }
                catch (Exception e)
                {
                    exception = e;
                }
                finally
                {
                    // Runs on success and failure alike. On failure both URLs are null and the
                    // exception is set, which DisplayAuthenticationResponse reports as Failed.
                    vm.DisplayAuthenticationResponse(federationInformation?.IdpUrl, federationInformation?.ExpectedRedirect, exception);
                }

                // CanExecuteFederation reads TestStatus, so the command states are re-queried
                // after the fetch has changed it.
                InvalidateCommands();
            }, cancellationToken);
        }

        /// <summary>
        ///     Determines whether this instance can execute federated login which return boolean.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can execute federated login; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteFederatedLogin()
        {
            return true;
        }

        /// <summary>
        ///     <summary>
        ///         Executes when the login command button presses after federation process.
        ///     </summary>
        ///     Based on the intercepted url the federation parameter will be one of three options
        ///     which are SsoProviderCompleted,other and  Error Codes(401/509/500) to send the login request.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteFederatedLogin(FederationParameter parameter)
        {
            if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLogin - Starting.");

            // True only after LoginWithSso returned without throwing. The analytics event and the
            // navigation run only then.
            if (ExecuteFederatedLoginInternal(this, parameter, _cancellationTokenSource.Token))
            {
                _analyticService?.Track(new AnalyticsData(AnalyticEvents.AuthenticationReAuthentication, "Manual SSO Authentication"));

                // If by happenstance the SSO authentication corrects while this function is called it is stuck on the authentication page.
                if (AuthManager.IsAuthenticated)
                {
                    if (Log.IsDebugEnabled) Log.Debug($@"ExecuteFederatedLogin - Navigating back to Auth Lit on re-auth.");

                    // Returns to the settings list only when the authentication manager reports an
                    // authenticated session.
                    RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.SettingsAuthenticationView.ToString(), UriKind.Relative));
                }
            }
        }

        private bool ExecuteFederatedLoginInternal(ISsoAuthenticationMethodViewModel vm, FederationParameter parameter, CancellationToken cancellationToken)
        {
            // prerequisites.
            if (parameter?.Url == null) return false;
            if (vm == null || vm.RedirectUrl == null) return false;

            try
            {
                if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLoginInternal - Starting.");
                if (cancellationToken.IsCancellationRequested) return false;

                // Only an intercepted URL that starts with the expected redirect URL counts as the
                // provider's reply. Any other URL falls through to the page title checks below.
                // StartsWith(string) compares using the current culture.
                if (parameter.Url.OriginalString.StartsWith(vm.RedirectUrl))
                {
                    if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLoginInternal - SsoProviderCompleted.");

                    // Set before the query is checked; each failure branch below overwrites it.
                    vm.State = FederationStates.SsoAuthenticationSucceed;

                    // handle a non-valid extraction status
                    if (!ExtractFederationStatusAsync(parameter.Url.Query))
                    {
                        if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLoginInternal - InvalidCredentials.");

                        // handle invalid credentials
                        vm.State = FederationStates.InvalidCredentials;

                        vm.AuthStatus = AuthMethodStatus.Error;
                        vm.MessageInfo = Translator.Convert(vm.State, typeof(object), null, Thread.CurrentThread.CurrentUICulture) as string;
                        return false;
                    }

                    // handle a non-valid key extraction
                    string key = ExtractFederationKeyAsync(parameter.Url.Query);
                    if (string.IsNullOrEmpty(key))
                    {
                        if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLoginInternal - InvalidSamlKey.");

                        // handle invalid key
                        vm.State = FederationStates.InvalidSamlKey;
                        return false;
                    }

                    if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLoginInternal - FetchingBinding.");

                    vm.State = FederationStates.FetchingBinding;
                    // Last cancellation check. Once LoginWithSso starts, cancelling no longer
                    // stops it.
                    if (cancellationToken.IsCancellationRequested) return false;

                    if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLoginInternal - Login With SSO.");

                    // A ServiceAgentCloudCallFailedException from this call lands in the first
                    // catch, which shows the exception's own message instead of a translated one.
                    _serviceAgent.Instance.LoginWithSso(key);

                    if (Log.IsDebugEnabled) Log.Debug("ExecuteFederatedLoginInternal - Logged in with SSO.");

                    vm.MessageInfo = string.Empty;

                    vm.AuthStatus = AuthMethodStatus.Authenticated;
                    vm.TestStatus = MethodActionStatus.Completed;

                    Log.Info("ExecuteFederatedLogin - ExecuteLoginRequest message sent.");
                    return true;
                }

                string exception;
                FederationStates state;
                // A URL that matches neither the redirect nor an error title changes nothing, and
                // the method returns false.
                if (ContainsFederationException(parameter.Title, out state, out exception))
                {
                    Log.Error($@"ExecuteFederatedLogin - State: {state}, Exception = {exception}.");

                    vm.State = state;
                    vm.MessageInfo = Translator.Convert(vm.State, typeof(object), null, Thread.CurrentThread.CurrentUICulture) as string;

                    vm.AuthStatus = AuthMethodStatus.Failed;
                    vm.TestStatus = MethodActionStatus.Failed;
                }
            }
            catch (ServiceAgentCloudCallFailedException fail)
            {
                // The inner exception's message is preferred when one is present.
                string message = fail.InnerException?.Message ?? fail.Message;

                vm.MessageInfo = message;
                vm.State = FederationStates.PostValidationInformationFailed;
                vm.AuthStatus = AuthMethodStatus.Failed;
                vm.TestStatus = MethodActionStatus.Failed;
                Log.Error("ExecuteFederatedLogin - " + message);
            }
            catch (Exception ex)
            {
                // MessageInfo is translated from the state reached before the failure, such as
                // FetchingBinding, and only then is State overwritten. Swapping these two lines
                // would always show the PostValidationInformationFailed text.
                vm.MessageInfo = Translator.Convert(vm.State, typeof(object), null, Thread.CurrentThread.CurrentUICulture) as string;
                vm.State = FederationStates.PostValidationInformationFailed;
                vm.AuthStatus = AuthMethodStatus.Failed;
                vm.TestStatus = MethodActionStatus.Failed;
                Log.Error("ExecuteFederatedLogin - " + ex.Message);
            }

            return false;
        }

        /// <summary>
        ///     Determines whether this instance can execute federation.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can execute federation; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteFederation()
        {
            // Prevents a second fetch while one is running.
            return TestStatus != MethodActionStatus.Running;
        }

        /// <summary>
        ///     Execute Edit button Command.
        /// </summary>
        private void ExecuteEdit(ISsoAuthenticationMethodViewModel vm)
        {
            // The log line reads vm with ?. because the null check comes after it.
            if (Log.IsDebugEnabled) Log.Debug($@"Edit request for Authentication method {vm?.AuthType} for user {ProfileService.PrimaryPadea.MailboxAddress.Address}");

            if (vm == null)
            {
                return;
            }

            // vm is reset before navigating, which clears both URLs and flushes the session
            // credentials, so the edit view starts with no fetched data.
            Breadcrumb = Resources.Settings_AuthTitle + " > " + vm.AuthTypeString;
            vm.Reset();

            var p = new NavigationParameters();
            p.Add("AuthMethod", vm);

            RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.AuthEditSsoMethodView.ToString(), UriKind.Relative), p);
        }

        /// <summary>
        ///     Determines whether this instance can execute edit.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can execute edit; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteEdit()
        {
            return true;
        }

        /// <summary>
        ///     Executes the cancel.
        /// </summary>
        /// <param name="vm">The authentication method view model.</param>
        private void ExecuteCancel(ISsoAuthenticationMethodViewModel vm)
        {
            try
            {
                if (Log.IsDebugEnabled) Log.Debug($@"Cancel request for Authentication method {AuthType} for user {ProfileService.PrimaryPadea.MailboxAddress.Address}");

                // Reset with Canceled also cancels the shared token source. This stops a fetch or
                // login that has not yet passed its cancellation checks.
                vm?.Reset(MethodActionStatus.Canceled);
                RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.SettingsAuthenticationView.ToString(), UriKind.Relative));
            }
            catch (Exception ex)
            {
                // Any exception from the reset or the navigation is logged as a warning and not
                // rethrown.
                Log.Warn("CloseFederationWindow - Cannot close the external window: (" + ex.Message + ")");
            }
        }

        /// <summary>
        ///     Determines whether this instance can execute Cancel.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance can execute Cancel; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteCancel()
        {
            return true;
        }

        /// <summary>
        ///     Resets the status and activity of the Sso authentication.
        /// </summary>
        /// <param name="testState">State of the test.</param>
        public void Reset(MethodActionStatus testState = MethodActionStatus.NotStarted)
        {
            // With RedirectUrl cleared, ExecuteFederatedLoginInternal returns false until
            // DisplayAuthenticationResponse stores a new one.
            ProviderUrl = null;
            RedirectUrl = null;
            State = FederationStates.NotStarted;
            AuthStatus = AuthMethodStatus.Unfinished;
            TestStatus = testState;
            MessageInfo = string.Empty;

            // Every reset flushes the session credentials, not only a cancel.
            AuthManager.FlushSessionCredentials();
            
            InvalidateCommands();
            if (testState == MethodActionStatus.Canceled)
            {
                // The order is cancel, then dispose, then replace. Holders of the old token see
                // the cancellation, and the next Save or Login reads the new source from the
                // field.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();

                _cancellationTokenSource = new CancellationTokenSource();
            }
        }

        /// <summary>
        ///     Display the Sso authenticai0n response.
        /// </summary>
        /// <param name="providerUrl">The Sso provider URL.</param>
        /// <param name="redirectUrl">The redirect URL.</param>
        /// <param name="exception">The exception.</param>
        public void DisplayAuthenticationResponse(string providerUrl, string redirectUrl, Exception exception)
        {
            if (exception == null)
            {
                // Both addresses are required. If either is blank, nothing is stored, the earlier
                // URLs stay in place, and the test is marked Incomplete.
                if (string.IsNullOrWhiteSpace(providerUrl) || string.IsNullOrWhiteSpace(redirectUrl))
                {
                    MessageInfo = Resources.MissingRequiredInformation;
                    TestStatus = MethodActionStatus.Incomplete;
                    return;
                }

                RedirectUrl = redirectUrl;
                ProviderUrl = providerUrl;
            }
            else
            {
                // The URLs are left unchanged on failure as well.
                MessageInfo = Resources.FailedRetrievedData;
                TestStatus = MethodActionStatus.Failed;
            }
        }

        /// <summary>
        ///     Determines whether the specified title is a federation exception.
        /// </summary>
        /// <param name="title">The title of web browser page.</param>
        /// <param name="state">The state.</param>
        /// <param name="exception">The exception.</param>
        /// <returns>
        ///     <c>true</c> if the specified title contains exception; otherwise, <c>false</c>.
        /// </returns>
        private bool ContainsFederationException(string title, out FederationStates state, out string exception)
        {
            state = FederationStates.NotStarted;
            exception = null;

            if (title == null)
            {
                return false;
            }

            // Checked in this order, and the first match wins. A title holding both "401" and
            // "HTTP 500" becomes InvalidCredentials. Contains is ordinal and case-sensitive.
            if (title.Contains("401"))
            {
                state = FederationStates.InvalidCredentials;

                // This writes MessageInfo on this instance; the caller then sets vm.MessageInfo
                // from the same state.
                MessageInfo = Translator.Convert(state, typeof(object), null, Thread.CurrentThread.CurrentUICulture) as string;
            }
            else if (title.Contains("Certificate Error"))
            {
                state = FederationStates.InvalidCertificate;

                MessageInfo = Translator.Convert(state, typeof(object), null, Thread.CurrentThread.CurrentUICulture) as string;
            }
            else if (title.Contains("HTTP 500"))
            {
                state = FederationStates.PostValidationInformationFailed;

                MessageInfo = Translator.Convert(state, typeof(object), null, Thread.CurrentThread.CurrentUICulture) as string;
            }
            else if (title.Contains("This page can"))
            {
                state = FederationStates.WrongUrl;

                MessageInfo = Translator.Convert(state, typeof(object), null, Thread.CurrentThread.CurrentUICulture) as string;
            }

            // NotStarted marks "no match"; a branch above must set a different state for the error
            // to be reported.
            if (state != FederationStates.NotStarted)
            {
                // The log text is translated with the en-US culture, so it does not follow the UI
                // language. MessageInfo above uses the UI culture.
                exception = Translator.Convert(state, typeof(object), null, new System.Globalization.CultureInfo("en-US")) as string;
            }

            return state != FederationStates.NotStarted;
        }

        /// <summary>
        ///     Extracts the status from Sso authentication.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>If it is false, that means an error occur`sed.</returns>
        private bool ExtractFederationStatusAsync(string query)
        {
            const string SingleSignOnStatusFlag = "status=";
            const char SingleSignOnStatusSeperatorCharacter = '&';

            if (string.IsNullOrWhiteSpace(query))
            {
                Log.Error("ExtractFederationStatus - Invalid status (Empty).");
                return false;
            }

            // Finds the first "status=" anywhere in the query, using ordinal comparison. For
            // "?status=true&key=abc", startIndex is 1 and moves to 8, endIndex is 12, and status
            // is "true".
            int startIndex = query.IndexOf(SingleSignOnStatusFlag, StringComparison.Ordinal);

            if (startIndex < 0)
            {
                Log.Error("ExtractFederationStatus -  Invalid status. Unable to find the status parameter.");
                return false;
            }

            startIndex = startIndex + SingleSignOnStatusFlag.Length;

            int endIndex = query.IndexOf(SingleSignOnStatusSeperatorCharacter, startIndex);

            string status = endIndex == -1 ? query.Substring(startIndex) : query.Substring(startIndex, endIndex - startIndex);

            bool success;
            
            // TryParse accepts "true" or "false" in any case, with surrounding whitespace.
            // Anything else, including an empty value, leaves success false.
            bool.TryParse(status, out success);

            return success;
        }

        /// <summary>
        ///     Extracts the federation key.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>The saml key.</returns>
        private string ExtractFederationKeyAsync(string query)
        {
            const string SAMLKeyFlag = "key=";
            const char SAMLKeySeperatorCharacter = '&';

            // prerequisites
            if (string.IsNullOrWhiteSpace(query))
            {
                Log.Error("ExtractFederationKey - Invalid saml key (Empty).");

                return null;
            }

            // For "?status=true&key=abc", "key=" is found at 13 and the value starts at 17. No '&'
            // follows, so key is "abc".
            int startIndex = query.IndexOf(SAMLKeyFlag, StringComparison.Ordinal);

            if (startIndex < 0)
            {
                Log.Error("ExtractFederationKey - Invalid saml key. (Unable to find the key parameter. (" + query + "))");

                return null;
            }

            startIndex = startIndex + SAMLKeyFlag.Length;

            int endIndex = query.IndexOf(SAMLKeySeperatorCharacter, startIndex);

            string key = endIndex != -1 ? query.Substring(startIndex, endIndex - startIndex) : query.Substring(startIndex);

            // A literal "null" in any case is rejected. An empty value, as in "key=&", returns ""
            // and the caller's IsNullOrEmpty check rejects it.
            if (string.Compare(key, "null", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                Log.Error("ExtractFederationKey - Invalid saml key. (The key is null) (" + query + "))");
                return null;
            }

            // The value is returned exactly as it appears in the query, without URL decoding.
            return key;
        }
    }
}
