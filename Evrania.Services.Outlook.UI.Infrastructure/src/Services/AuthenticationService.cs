/*
 * Wraps the service agent's live instance to read authentication state, log in, test and save
 * credentials, change or reset a password and check connectivity, running each remote call on a
 * thread-pool task through Task.Run. RefreshAsync reads the current auth state, falls back to a
 * login with stored credentials when that read yields null, and reconciles one shared collection
 * of per-method view models with the methods returned. Initialise must run once the service
 * instance exists; it forwards completed connection attempts whose global status is not available
 * as AuthenticationStateChanged events. Most calls turn failures into null, default or message
 * results, while the password-reset calls log and rethrow. The Shared creation policy makes MEF
 * hand every importer the same instance, so the view-model collection and the event subscription
 * are shared too.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Events;
    using Extension.Authentication;

    using Logging;

    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Regions;

    using Evrania.Services.Outlook.Extension;
    using Evrania.Services.Outlook.Extension.Server.Exceptions;

    using Evrania.Services.Windows.Interfaces.Data.Authentication;
    using Evrania.Services.Windows.Interfaces.Faults;

    using Models;
    using Extensions;

    /// <summary>
    ///     Supports authentication for a specific user account.
    /// </summary>
    [Export(typeof(IAuthenticationService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuthenticationService : BindableBase, IAuthenticationService, IRequireInitialisation
    {
        /// <summary>
        ///     The logging.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger<AuthenticationService>();

        /// <summary>
        ///     The is initialized.
        /// </summary>
        private bool _isInitialised;

        /// <summary>
        /// Stays null until the first RefreshAsync and is then kept and changed in place, so
        /// anything bound to the returned collection sees later refreshes without rebinding.
        /// </summary>
        private ObservableCollection<IAuthenticationMethodViewModel> _authMethodsVm;

        /// <summary>
        ///     Occurs when [the authentication state has changed].
        /// </summary>
        public event EventHandler<AuthenticationStateChangedEventArgs> AuthenticationStateChanged;

        /// <summary>
        /// Leaves every service property unset; only the importing constructor fills them.
        /// </summary>
        public AuthenticationService()
        { }

        /// <summary>
        /// MEF calls this constructor and supplies each service; each one is stored in a private
        /// property that the methods below read.
        /// </summary>
        [ImportingConstructor]
        public AuthenticationService(IRegionManager regionManager, IEventAggregator eventAggregator, 
            IServiceAgent serviceAgent, IProfileService profileService, IWindowService windowService,
            IHelpService helpService, IAlertService alertService, IAnalyticService analyticService)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            Service = serviceAgent;
            ProfileService = profileService;
            WindowService = windowService;
            HelpService = helpService;
            AlertService = alertService;
            AnalyticService = analyticService;
        }

        /// <summary>
        /// The &amp;&amp; short-circuit reads Instance only after IsInstanceInitialised is true, so
        /// this returns false, not touching Instance, while the agent is not yet set up.
        /// </summary>
        public bool IsAuthenticated => Service.IsInstanceInitialised && Service.Instance.IsUserAuthenticated;

        /// <summary>
        /// Returns null before the first RefreshAsync has created the collection, and also when no
        /// view model of that type is present.
        /// </summary>
        public IAuthenticationMethodViewModel GetAuthMethodVm(AuthMethodType authType) => _authMethodsVm?.FirstOrDefault(vm => Equals(vm.AuthType, authType));

        /// <summary>
        /// Hands out the live collection rather than a copy, and returns null before the first
        /// refresh.
        /// </summary>
        public ObservableCollection<IAuthenticationMethodViewModel> GetAuthMethodVmList() => _authMethodsVm;

        #region Private properties

        /// <summary>
        ///     Gets the region manager.
        /// </summary>
        private IRegionManager RegionManager { get; set; }

        /// <summary>
        ///     Gets the event aggregator.
        /// </summary>
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        ///     Gets the service.
        /// </summary>
        private IServiceAgent Service { get; set; }

        /// <summary>
        ///     Gets or sets the profile service.
        /// </summary>
        private IProfileService ProfileService { get; set; }

        /// <summary>
        ///     Gets or sets the window service.
        /// </summary>
        private IWindowService WindowService { get; set; }

        /// <summary>
        ///     Gets or sets the help service.
        /// </summary>
        private IHelpService HelpService { get; set; }

        /// <summary>
        ///     Gets or sets the alert service.
        /// </summary>
        private IAlertService AlertService { get; set; }

        /// <summary>
        ///     Gets or sets the analytic service.
        /// </summary>
        private IAnalyticService AnalyticService { get; set; }
        #endregion

        /// <summary>
        ///     Performs service initialization.
        /// </summary>
        /// <param name="data">
        ///     Optional data passed provided by the initiator.
        /// </param>
        [SecurityCritical]
        [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
        public void Initialise(object data = null)
        {
            // Repeat calls return here, so the handler below is attached once and each state
            // change raises AuthenticationStateChanged once, not once per call.
            if (_isInitialised)
            {
                return;
            }

            // Subscribes on Service.Instance, so the agent's instance must already exist when
            // Initialise is called.
            Service.Instance.ConnectionStateChanged += (obj, cs) =>
                {
                    // Intermediate connection events are ignored; only the end of a connection
                    // attempt can report a new auth state.
                    if (cs.ConnectionStateEventType != ConnectionStateEventType.ConnectionAttemptCompleted)
                    {
                        return;
                    }

                    // Nothing is raised when there is no auth state or it is globally available,
                    // so subscribers hear only about states that may need user action.
                    if (cs.AuthState == null || cs.AuthState.GlobalStatus == GlobalAuthStatus.GloballyAvailable)
                    {
                        return;
                    }

                    // The null-conditional call skips raising when there are no subscribers;
                    // handlers run on whatever thread raised ConnectionStateChanged.
                    this.AuthenticationStateChanged?.Invoke(this, new AuthenticationStateChangedEventArgs(cs.AuthState));
                };

            // Set only after the subscription succeeds, so if Service.Instance throws, a later
            // call tries again.
            this._isInitialised = true;
        }

        /// <summary>
        /// Any exception, including one from building the debug message, is logged and turned into
        /// a null result, so callers read null as "state unknown" rather than getting a faulted
        /// task.
        /// </summary>
        public Task<AuthState> GetAuthStatesAsync()
        {
            return Task.Run(
                () =>
                    {
                        try
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("Reading Authentication state for user "
                                          + this.ProfileService.PrimaryPadea.MailboxAddress.Address);
                            }

                            return this.Service.Instance.OutlookService.GetMcAuthenticationState();
                        }
                        catch (Exception exception)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("Failed to get the authentication state. ", exception);
                            }

                            return null;
                        }
                    });
        }

      

        /// <summary>
        /// Returns true when the requested method needs a full login. Null state or no Available
        /// method means true. For the effective method, true unless its entry is Available.
        /// Otherwise the method's position in Methods is compared with the effective one: with
        /// [Integrated, Cloud, Sso] and Cloud effective, Integrated (0 &lt; 1) gives true and Sso
        /// (2 &gt; 1) gives false.
        /// </summary>
        public async Task<bool> IsFullLoginRequiredAsync(AuthMethodType authMethodType)
        {
            AuthState authState = await GetAuthStatesAsync();
            // A failed state read is treated as needing a full login.
            if (authState is null) { return true;}

            // When no method reports Available, every method needs a full login.
            bool anyActiveMethods = authState.Methods.Any(method => method.AuthStatus == AuthMethodStatus.Available);
            if (!anyActiveMethods) { return true;}

            AuthMethodType currentAuthMethod = authState.EffectiveMethodType;
            if (authMethodType == currentAuthMethod)
            {
                // Several entries could share a type; only the first one found decides the answer
                // below.
                List<AuthMethod> selectedAuthMethodList = authState.Methods
                    .Where(method => method.Type == authMethodType).ToList();
                bool isSelectedAuthMethodActive = selectedAuthMethodList.First().AuthStatus == AuthMethodStatus.Available;
                return !isSelectedAuthMethodActive;
            }

            // Order in Methods acts as a ranking: a method listed before the effective one counts
            // as needing a full login.
            List<AuthMethod> authMethodList = authState.Methods.ToList();
            int currentAuthMethodIndex = authMethodList.FindIndex(method => method.Type == currentAuthMethod);
            // FindIndex returns -1 for a type that is not listed, so an unlisted requested method
            // with a listed effective one gives true, while an unlisted effective method makes
            // every listed requested method return false.
            int selectedAuthMethodIndex = authMethodList.FindIndex(method => method.Type == authMethodType);

            if (selectedAuthMethodIndex < currentAuthMethodIndex)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        ///     Test logins using the current authentication credentials at an asynchronous scope.
        /// </summary>
        /// <param name="vm">
        ///     The authentication method viewmodel.
        /// </param>
        /// <returns>
        ///     The <see cref="Task" />.
        /// </returns>
        [SecurityCritical]
        public Task<TestLoginResult> TestLoginAsync(IPasswordAuthenticationMethodViewModel vm)
        {
            // The SecureString is turned into a plain string only for the duration of the call;
            // any exception is logged and replaced by a new default TestLoginResult, so the task
            // itself never faults.
            return Task.Run(
                () =>
                    {
                        try
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    string.Format(
                                        "Test Login requested for Authentication method {0} for user {1}",
                                        vm.AuthType,
                                        this.ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }

                            // The fourth argument is always passed as null here.
                            return this.Service.Instance.TestLogin(
                                vm.AuthType,
                                vm.SecurePassword.ToUnsecureString(),
                                vm.VerificationCode,
                                null);
                        }
                        catch (Exception exception)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error(
                                    string.Format(
                                        "Test Login failed for method {0} for user {1} .",
                                        vm.AuthType,
                                        this.ProfileService.PrimaryPadea.MailboxAddress.Address),
                                    exception);
                            }

                            return new TestLoginResult();
                        }
                    });
        }

        /// <summary>
        /// Resolves to true when SaveLoginCredentials returned without throwing and false after any
        /// exception. No password is passed, so what gets saved comes from state the service
        /// instance already holds.
        /// </summary>
        [SecurityCritical]
        public Task<bool> SaveLoginCredentialsAsync(IPasswordAuthenticationMethodViewModel vm)
        {
            return Task.Run(
                () =>
                    {
                        try
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    string.Format(
                                        "Saving credentials for Authentication method {0} for user {1}",
                                        vm.AuthType,
                                        this.ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }

                            this.Service.Instance.SaveLoginCredentials(vm.AuthType);
                            return true;
                        }
                        catch (Exception exception)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error(
                                    string.Format(
                                        "Failed to save credentials for method {0} for user {1} .",
                                        vm.AuthType,
                                        this.ProfileService.PrimaryPadea.MailboxAddress.Address),
                                    exception);
                            }

                            return false;
                        }
                    });
        }

        /// <summary>
        ///     Refreshes the AuthState for the current Padea at an asynchronous scope.
        /// </summary>
        /// <param name="taskScheduler">
        ///     The task scheduler.
        /// </param>
        /// <returns>
        ///     The <see cref="Task" />.
        /// </returns>
        public async Task<ObservableCollection<IAuthenticationMethodViewModel>> RefreshAsync(TaskScheduler taskScheduler)
        {
            // Created lazily on first use and then reused across refreshes, so the collection
            // handed out earlier stays the one being updated.
            if (this._authMethodsVm == null)
            {
                this._authMethodsVm = new ObservableCollection<IAuthenticationMethodViewModel>();
            }

            // A null result means the state read failed, not that no methods exist.
            var authState = await this.GetAuthStatesAsync();

            if (authState == null)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(
                        "GetAuthState returned null. Attempting to login with existing credentials for user "
                        + this.ProfileService.PrimaryPadea.MailboxAddress.Address);
                }

                // The parameterless LoginAsync returns an auth state even when a login fails with
                // an authentication fault carrying one, so the method list can still be built from
                // a rejected login.
                authState = await this.LoginAsync();
            }

            // A null state, null Methods or an empty array all take the else branch, which leaves
            // the existing view models as they were instead of clearing them.
            if (authState?.Methods?.Length > 0)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(
                        "Processing Authentication methods for user "
                        + this.ProfileService.PrimaryPadea.MailboxAddress.Address);
                }

                // Drops view models whose type is no longer offered. ToList takes a snapshot
                // first, because removing from an ObservableCollection while enumerating it throws
                // InvalidOperationException.
                this._authMethodsVm.Where(vm => authState.Methods.All(m => m.Type != vm.AuthType)).ToList()
                    .ForEach(vm => this._authMethodsVm.Remove(vm));

                // add / update vms

                foreach (var authMethod in authState.Methods)
                {
                    // Stays null for method types not handled by the switch; those are logged and
                    // skipped below.
                    IAuthenticationMethodViewModel viewModel = null;

                    // Cloud and Azure share the credential view model with AuthType set to tell
                    // them apart; the Integrated view model is built without setting AuthType
                    // here.
                    switch (authMethod.Type)
                    {
                        case AuthMethodType.Integrated:
                            viewModel = new IntegratedAuthenticationMethodViewModel(
                                this.RegionManager,
                                this.EventAggregator,
                                this.Service,
                                this.ProfileService, this.WindowService, this);
                            break;
                        case AuthMethodType.Cloud:
                        case AuthMethodType.Azure:
                            viewModel = new CredentialAuthenticationMethodViewModel(
                                            this.RegionManager,
                                            this.EventAggregator,
                                            this.Service,
                                            this.ProfileService,
                                            this.WindowService,
                                            this,
                                            this.HelpService,
                                            this.AlertService,
                                            this.AnalyticService)
                                            {
                                                AuthType = authMethod.Type
                                            };
                            break;
                        case AuthMethodType.Sso:
                            viewModel = new SsoAuthenticationMethodViewModel(this.RegionManager,
                                this.EventAggregator,
                                this.Service,
                                this.ProfileService,
                                this.WindowService, this, this.AnalyticService) { AuthType = authMethod.Type };
                            break;
                    }

                    
                    // Matched by AuthType, so a method already shown keeps its existing view model
                    // object.
                    var existingViewModel =
                        this._authMethodsVm.FirstOrDefault(vm => Equals(vm.AuthType, authMethod.Type));
                    // A fresh view model is always built first; when one already exists the fresh
                    // one is thrown away, so bound views keep the same object and only its
                    // properties change.
                    if (viewModel != null)
                    {
                        if (existingViewModel != null)
                        {
                            viewModel = existingViewModel;
                        }

                        // Only the effective method is marked selected; every other entry is reset
                        // to false on each refresh.
                        viewModel.IsSelected = authState.EffectiveMethodType == authMethod.Type;
                        viewModel.AuthStatus = authMethod.AuthStatus;
                        viewModel.MessageInfo = authMethod.AuthStatusExplanation;

                        // New entries are appended, so on screen the order follows first
                        // appearance, not the order of Methods in this refresh.
                        if (existingViewModel == null)
                        {
                            _authMethodsVm.Add(viewModel);
                        }
                        // Each remaining view model matched a supported method in this state, so
                        // every entry is cleared here before the last one is flagged below.
                        viewModel.IsLastItem = false;
                        // Re-evaluates command availability after AuthStatus and selection
                        // changed.
                        viewModel.InvalidateCommands();
                    }
                    else if (Log.IsWarnEnabled)
                    {
                        Log.Warn(
                            $"No ViewModel-Model was created for {authMethod.Type} Authentication method because this is not yet supported / implemented.");
                    }
                }

                // The flag goes to the last entry of the collection, not to the last method
                // processed: with existing [Cloud, Sso] and Methods [Sso, Cloud], Sso is still
                // last.
                var lastVm = this._authMethodsVm.LastOrDefault();
                if (lastVm != null)
                {
                    lastVm.IsLastItem = true;
                }
            }
            else
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(
                        "Unable to get login methods (AuthState) with existing credentials for user "
                        + this.ProfileService.PrimaryPadea.MailboxAddress.Address);
                }

                // Note: we should no-longer alert when it is self detection
            }

            // The same collection instance is returned whether it was updated or left as it was.
            return this._authMethodsVm;
        }

        /// <summary>
        ///     Performs login using the current authentication credentials and Padea at an asynchronous scope.
        /// </summary>
        /// <param name="vm">
        ///     The view-model to login with.
        /// </param>
        /// <returns>
        ///     The <see cref="Task" />.
        /// </returns>
        public Task<AuthState> LoginAsync(IPasswordAuthenticationMethodViewModel vm)
        {
            // Resolves to null after a successful Login call, since its result is not used. An
            // authentication fault yields the fault's AuthState, or null when the fault has no
            // detail, and any other exception faults the task. So null does not always mean
            // success.
            return Task.Run(
                () =>
                    {
                        try
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    string.Format(
                                        "Login requested for Authentication method {0} for user {1}",
                                        vm.AuthType,
                                        this.ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }

                            // The plain-text password and the verification code are passed
                            // straight to the service instance.
                            this.Service.Instance.Login(vm.AuthType, vm.SecurePassword.ToUnsecureString(), vm.VerificationCode);
                        }
                        catch (FaultException<AuthenticationFault> exception)
                        {
                            return exception.Detail != null ? exception.Detail.AuthState : null;
                        }

                        return null;
                    });
        }

        /// <summary>
        ///     Performs login using the last authentication credentials and Padea at an asynchronous scope.
        /// </summary>
        /// <returns>
        ///     The <see cref="Task" />.
        /// </returns>
        public Task<AuthState> LoginAsync()
        {
            // Never faults: a successful login returns the service's state, an authentication
            // fault returns its detail's state, a ServiceAgentException wrapping such a fault
            // returns the inner detail's state, and anything else returns null.
            return Task.Run(
                () =>
                    {
                        try
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    "Login with existing credentials requested for user "
                                    + this.ProfileService.PrimaryPadea.MailboxAddress.Address);
                            }

                            // Uses the credentials the service instance already holds; no password
                            // is passed.
                            return this.Service.Instance.Login();
                        }
                        catch (FaultException<AuthenticationFault> faultException)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("Failed to login with existing credentials " + faultException.Message);
                            }

                            return faultException.Detail != null ? faultException.Detail.AuthState : null;
                        }
                        catch (Exception exception)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("Failed to login with existing credentials " + exception.Message);
                            }

                            // Only a ServiceAgentException is inspected further; every other
                            // exception ends with null.
                            var saException = exception as ServiceAgentException;
                            if (saException == null)
                            {
                                return null;
                            }

                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("Service agent exception " + saException.DisplayMessage);
                            }

                            // The as-cast yields null when the inner exception is not an
                            // authentication fault, and the null-conditional chain below then
                            // falls through to null.
                            var saEx = saException.InnerException as FaultException<AuthenticationFault>;

                            // A state with no methods is still returned after being logged;
                            // RefreshAsync then takes its no-methods branch because of its Length
                            // > 0 check.
                            if (saEx?.Detail?.AuthState != null)
                            {
                                if (saEx.Detail.AuthState.Methods == null
                                    || !saEx.Detail.AuthState.Methods.Any())
                                {
                                    if (Log.IsErrorEnabled)
                                    {
                                        Log.Error("Service returned auth state without any authentication methods.");
                                    }
                                }

                                return saEx.Detail?.AuthState;
                            }

                            if (Log.IsErrorEnabled)
                            {
                                Log.Error("Service returned null auth state without any authentication methods.");
                            }

                            return null;
                        }
                    });
        }

        /// <summary>
        ///     changes the user password at an asynchronous scope.
        /// </summary>
        /// <param name="vm">
        ///     The authentication method vm.
        /// </param>
        /// <returns>
        ///     The <see cref="Task" />.
        /// </returns>
        [SecurityCritical]
        public Task<string> UpdatePasswordAsync(IPasswordAuthenticationMethodViewModel vm)
        {
            // Resolves to null on success and to an error text on failure, so callers test for
            // null rather than catching. The first catch whose type matches wins, so the
            // authentication fault's message takes priority over the general ones.
            return Task.Run(
                () =>
                    {
                        try
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(
                                    string.Format(
                                        "Password update requested for Authentication method {0} for user {1}",
                                        vm.AuthType,
                                        this.ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }

                            // Both the current and the new SecureString are converted to plain
                            // strings for the call.
                            this.Service.Instance.ChangePassword(
                                vm.SecurePassword.ToUnsecureString(),
                                vm.SecureNewPassword.ToUnsecureString());

                            return null;
                        }
                        catch (FaultException<AuthenticationFault> exception)
                        {
                            // For an authentication fault the text comes from the fault detail
                            // rather than the exception message.
                            return exception.Detail.Message;
                        }
                        catch (ServiceAgentException exception)
                        {
                            return exception.DisplayMessage;
                        }
                        catch (Exception exception)
                        {
                            return exception.Message;
                        }
                    });
        }

        /// <summary>
        /// Gets the password rules.
        /// </summary>
        /// <returns>
        /// The <see cref="Task" />.
        /// </returns>
        [SecurityCritical]
        public Task<PasswordRules> GetPasswordRules()
        {
            // Any failure is logged and a new default PasswordRules is returned instead of
            // faulting, so callers cannot tell a failed read from default rules.
            return Task.Run(() =>
            {
                try
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(
                            "Getting Password Rules for user "
                            + this.ProfileService.PrimaryPadea.MailboxAddress.Address);
                    }

                    return Service.Instance.GetPasswordRules();

                }
                catch (FaultException<AuthenticationFault> exception)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(exception.Detail.Message, exception);
                    }
                }
                catch (ServiceAgentException exception)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(exception.DisplayMessage, exception);
                    }
                }
                catch (Exception exception)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(exception.Message, exception);
                    }
                }

                // Reached only after one of the catch blocks ran, since the try block returns
                // directly.
                return new PasswordRules();
            });
        }

        [SecurityCritical]
        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public Task<Evrania.Services.Windows.Interfaces.Data.RequestResetCloudPasswordResultData>
            ResetPasswordRequestResetAsync()
        {
            // Unlike most other calls here, failures are logged and rethrown, so the returned task
            // faults and the caller must handle the exception.
            return Task.Run(() =>
            {
                try
                {
                    return Service.Instance.ResetPasswordRequestReset();
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("RequestResetCloudPassword(): {0}",
                            ex.Message);
                    }
                    // A bare throw keeps the original exception and its stack trace.
                    throw;
                }  
            });
        }

        [SecurityCritical]
        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public Task<Evrania.Services.Windows.Interfaces.Data.ValidateCaptchaResetCloudPasswordResultData>
            ResetPasswordValidateCaptchaAsync(string token, string captchaText)
        {
            // Token and captcha text pass unchanged to the service instance; any exception is
            // logged and rethrown, faulting the task.
            return Task.Run(() =>
            {
                try
                {
                    return Service.Instance.ResetPasswordValidateCaptcha(token, captchaText);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("ResetPasswordValidateCaptcha(): {0}",
                            ex.Message);
                    }
                    throw;
                }
            });
        }

        [SecurityCritical]
        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public Task<Evrania.Services.Windows.Interfaces.Data.SendNotificationResetPasswordResultData>
            ResetPasswordSendNotificationAsync(string token, string notificationType)
        {
            // Token and notification type pass unchanged to the service instance; failures fault
            // the returned task after logging.
            return Task.Run(() =>
            {
                try
                {
                    return Service.Instance.ResetPasswordSendNotification(token, notificationType);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("ResetPasswordSendNotification(): {0}",
                            ex.Message);
                    }
                    throw;
                }
            });
        }

        [SecurityCritical]
        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public Task<Evrania.Services.Windows.Interfaces.Data.SendConfirmationResetCloudPasswordResultData>
            ResetPasswordSendConfirmationAsync(string token, string resetCode)
        {
            // Token and reset code pass unchanged to the service instance; failures fault the
            // returned task after logging.
            return Task.Run(() =>
            {
                try
                {
                    return Service.Instance.ResetPasswordSendConfirmation(token, resetCode);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("ResetPasswordSendConfirmation(): {0}",
                            ex.Message);
                    }
                    throw;
                }
            });
        }

        [SecurityCritical]
        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public Task<Evrania.Services.Windows.Interfaces.Data.ResetPasswordResultData>
            ResetPasswordPerformResetAsync(string token, string resetCode, string newpassword)
        {
            // Token, reset code and new password pass unchanged as plain strings; failures fault
            // the returned task after logging.
            return Task.Run(() =>
            {
                try
                {
                    return Service.Instance.ResetPasswordPerformReset(token, resetCode, newpassword);
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("ResetPasswordPerformReset(): {0}",
                            ex.Message);
                    }
                    throw;
                }
            });
        }




        /// <summary>
        ///     Performs to validate the connectivity to the underlying service.
        /// </summary>
        /// <param name="checkAuthentication">
        ///    Checks the users authentication if it's set to true.
        /// </param>
        /// <returns>
        ///     The <see cref="Task" />.
        /// </returns>
        [SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
        public Task<Exception> CheckServiceConnectivityAsync(bool checkAuthentication)
        {
            // Hands back the caught exception as the result instead of faulting the task; a null
            // result means the connectivity check passed.
            return Task.Run(
                () =>
                    {
                        try
                        {
                            Service.Instance.CheckServiceConnectivity(checkAuthentication);
                        }
                        catch (Exception exception)
                        {
                            if (Log.IsErrorEnabled)
                            {
                                Log.Error(
                                    $"{"AUTH"}: Failed to check for service connectivity checkAuthentication={checkAuthentication}. {exception.Message}");
                            }

                            return exception;
                        }

                        return null;
                    });
        }

        /// <summary>
        /// Goes through the static CredentialsManager, not the service agent, so it works even
        /// before Service.Instance is set up.
        /// </summary>
        public void FlushSessionCredentials() => CredentialsManager.FlushCredentials();
    }
}
