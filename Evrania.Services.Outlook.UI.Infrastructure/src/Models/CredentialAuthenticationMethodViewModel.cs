/*
 * Runs the settings screens for a password authentication method: editing and testing credentials,
 * finishing two-step verification, and changing or resetting the password. The importing
 * constructor builds the commands as delegates. All but the SMS help command take the target view
 * model as their parameter and mostly change that instance, not this one. The password, two-step
 * and registration URL setters re-run validation or recompute the workflow state, then call
 * InvalidateCommands so bound buttons re-query whether they can run. Navigation always targets
 * "ContentRegion", and the view model is passed under the "AuthMethod" key to the views that need
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Outlook.Extension.Server.Exceptions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Holds one password method's form state for binding. Most of its commands are defined here
    /// but receive the view model to act on as a parameter, so the same command code can drive any
    /// IPasswordAuthenticationMethodViewModel.
    /// </summary>
    public sealed class CredentialAuthenticationMethodViewModel : AuthenticationMethodBaseViewModel,
                                                                  IPasswordAuthenticationMethodViewModel, IActiveAware
    {
        /// <summary>
        /// These two toggles exclude each other: switching one on clears the other through its
        /// setter.
        /// </summary>
        private bool _isSmsPolicyToggled;
        private bool _isTermsAndCondToggled;

        /// <summary>
        /// Copied from a failed login state in Save when a two-step code must be delivered, and
        /// cleared by Edit.
        /// </summary>
        private string _verificationCodeDeliveryAddress;
        private VerificationCodeDeliveryMethod _verificationCodeDeliveryMethod;
        /// <summary>
        /// The three secure strings are replaced, not cleared, by ResetSecureFields. Each
        /// replacement goes through a setter that re-runs ValidatePassword.
        /// </summary>
        private SecureString _securePassword;
        private SecureString _secureNewPassword;
        private SecureString _secureConfirmNewPassword;
        private string _verificationCode;

        private bool _isTwoStepAuthentication;
        private string _registrationUrl;
        /// <summary>
        /// Tracks the change-password flow separately from TestStatus, which tracks the login test.
        /// </summary>
        private MethodActionStatus _changeStatus;

        private ICommand _resetPassword;
        private ICommand _requestChangePassword;
        private ICommand _requestResetPassword;
        private ICommand _updatePassword;
        private ICommand _smsHelpCommand;

        /// <summary>
        /// Disables SmsHelpCommand while a help URL is being opened.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// Stays null until RequestChangePassword has fetched the password rules, and
        /// UpdatePassword cannot run while it is null.
        /// </summary>
        private SecureStringValidator _passwordValidator;
        /// <summary>
        /// Cleared by Cancel; nothing in this class sets it to true.
        /// </summary>
        private bool _isTotpRegistrationProcessActive;

        /// <summary>
        /// This is the default constructor that was used to enable the Designer to instantiate the type.
        /// The default constructor should not be used by any other class due to it contains no parameters
        /// therefore prohibiting the ability to maintain the loosely couple approach and allowing
        /// DI to instantiate the type and manage the life cycle.
        /// </summary>
        public CredentialAuthenticationMethodViewModel()
        {
            // Unlike the importing constructor, this one sets up no services and no commands. Each
            // assignment below still runs its property setter, so validation and command refresh
            // run while this class's command properties are null, and the null-conditional casts
            // in InvalidateCommands skip them.
            ChangeStatus = MethodActionStatus.NotStarted;
            SecurePassword = new SecureString();
            SecureNewPassword = new SecureString();
            SecureConfirmNewPassword = new SecureString();
            IsTwoStepAuthentication = false;
            VerificationCode = string.Empty;
        }

        /// <summary>
        /// Constructor that allows for services to be passed
        /// </summary>
        [ImportingConstructor]
        public CredentialAuthenticationMethodViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IWindowService windowService, IAuthenticationService authManager, IHelpService helpService, IAlertService alertService, IAnalyticService analyticService)
            : base(regionManager, eventAggregator, service, profileService, windowService, authManager)
        {
            // AnalyticService may be null; Save checks it before each tracking call.
            HelpService = helpService;
            AnalyticService = analyticService;

            ChangeStatus = MethodActionStatus.NotStarted;
            IsTwoStepAuthentication = false;
            // The validator is still null here, so each ValidatePassword run triggered by the
            // reset only resets TestStatus, ChangeStatus and MessageInfo.
            ResetSecureFields();

            // Edit opens the method's detail view and returns the target view model to a fresh
            // password-entry state. For a null parameter it only logs and returns.
            Edit = new DelegateCommand<IPasswordAuthenticationMethodViewModel>(vm =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("Edit request for Authentication method {0} for user {1}", vm?.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                }

                if (vm == null)
                    return;

                // With a settings title T and type label P, the breadcrumb becomes "T > P".
                Breadcrumb = Evrania.Services.Outlook.Assets.Resources.Settings_AuthTitle + " > " + vm.AuthTypeString;
                RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.AuthenticationMethod.ToString(), UriKind.Relative), new NavigationParameters { { "AuthMethod", vm } });
                // In this class, clearing RegistrationUrl while IsTwoStepAuthentication is still
                // true can let SetAuthWorkflowState pick a TOTP state. The explicit PasswordEntry
                // assignment further down overrides whatever the setters chose on the way.
                vm.ChangeStatus = MethodActionStatus.NotStarted;
                vm.RegistrationUrl = null;
                vm.ResetSecureFields();
                vm.IsTwoStepAuthentication = false;
                vm.VerificationCodeDeliveryMethod = VerificationCodeDeliveryMethod.Unavailable;
                vm.VerificationCodeDeliveryAddress = null;
                vm.AuthWorkflowState = AuthWorkflowState.PasswordEntry;
                vm.InvalidateCommands();
            });

            // Save runs in up to three stages. If the method's status is not a two-step status, it
            // first tests the login, and several outcomes end the command early. Otherwise, or
            // when the test says a full login is still required, it falls through to a full
            // LoginAsync and applies that result.
            Save = new DelegateCommand<IPasswordAuthenticationMethodViewModel>(async vm =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("Save request for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                }

                TestLoginResult result = null;
                // Marks this instance as running and refreshes its commands before the first
                // await. The target's own TestStatus is set to Running only at the full login
                // stage.
                TestStatus = MethodActionStatus.Running;
                InvalidateCommands();

                // A method already waiting on a two-step step, such as a pending verification
                // code, skips the test and goes straight to the full login.
                if (!IsTwoStepAuthenticationResponse(vm.AuthStatus))
                {
                    // if this is a not a Two step authentication test, test the login
                    result = await AuthManager.TestLoginAsync(vm);
                    // The test passed but needs a second factor. If the service says no full login
                    // is needed, the method is marked valid and the user is sent back. Otherwise
                    // control falls out of this if-chain to the full login below.
                    if (result.TwoStepAuthenticationVerificationCodeRequired)
                    {
                        // Test succeeded and requires 2FA
                        var isFullLoginRequiredForSsFlow = await AuthManager.IsFullLoginRequiredAsync(vm.AuthType);

                        if (AnalyticService != null)
                        {
                            await AnalyticService.TrackAsync(new AnalyticsData(AnalyticEvents.LoginSettingsAuthenticated, "Manual Authentication - Two Step"));
                        }

                        if (!isFullLoginRequiredForSsFlow)
                        {
                            vm.AuthStatus = AuthMethodStatus.Valid;
                            vm.TestStatus = MethodActionStatus.Completed;
                            vm.MessageInfo = string.Empty;

                            vm.InvalidateCommands();

                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(string.Format("Full login is NOT required for TWO Authentication method {0} for user {1}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }

                            NavigateToAuthenticationView();
                            return;
                        }
                    }
                    else if (result.AuthState.GlobalStatus == GlobalAuthStatus.SingleStepAuthenticationNotEnabledError)
                    {
                        Log.Debug(string.Format("Login Test Failed for Authentication method {0} for user {1}. Error: {2}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address, result.Error));

                        vm.AuthStatus = AuthMethodStatus.Disabled;
                        vm.TestStatus = MethodActionStatus.Canceled;

                        vm.InvalidateCommands();

                        alertService.CreateErrorAlert(Evrania.Services.Outlook.Assets.Resources.SingleStepAlert_Title,
                                                      Evrania.Services.Outlook.Assets.Resources.SingleStepAlert_Description);
                        return;
                    }
                    else if (!result.LoginSucess)
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug(string.Format("Login Test Failed for Authentication method {0} for user {1}. Error: {2}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address, result.Error));
                        }

                        vm.AuthStatus = AuthMethodStatus.TestFailed;
                        vm.TestStatus = MethodActionStatus.Failed;
                        vm.InvalidateCommands();

                        return;
                    }
                    else
                    {
                        // A successful single-step test is marked valid at once, before the
                        // service is asked whether a full login is still required.
                        vm.AuthStatus = AuthMethodStatus.Valid;
                        vm.TestStatus = MethodActionStatus.Completed;
                        vm.MessageInfo = string.Empty;

                        vm.InvalidateCommands();

                        // track analytics
                        if (AnalyticService != null)
                        {
                            // track the event
                            await AnalyticService.TrackAsync(new AnalyticsData(AnalyticEvents.LoginSettingsAuthenticated, "Manual Authentication"));
                        }

                        // When a full login is required, this branch ends without returning, so
                        // control reaches the full login stage below.
                        var isFullLoginRequired = await AuthManager.IsFullLoginRequiredAsync(vm.AuthType);
                        
                        if (!isFullLoginRequired)
                        {
                            // take the status of this method from the test result
                            vm.AuthStatus = result.AuthState.Methods.First(method => method.Type == vm.AuthType).AuthStatus;
                            vm.InvalidateCommands();

                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(string.Format("Full login is NOT required for Authentication method {0} for user {1}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }

                            // Whether or not saving succeeds, the user is sent back to the
                            // authentication view; only the debug message differs.
                            var saveSuccessful = await AuthManager.SaveLoginCredentialsAsync(vm);
                            if (saveSuccessful)
                            {
                                if (Log.IsDebugEnabled)
                                {
                                    Log.Debug(string.Format("Saved credentials for Authentication method {0} for user {1}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                                }

                                // save the creds so navigate back to authentication view
                                NavigateToAuthenticationView();
                                return;
                            }

                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(string.Format("Failed to save credentials for Authentication method {0} for user {1}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }

                            NavigateToAuthenticationView();
                            return;
                        }
                    }
                }

                // Full login stage, reached for two-step statuses and for tests that need a full
                // login.
                vm.TestStatus = MethodActionStatus.Running;
                vm.InvalidateCommands();

                // test with login
                AuthState loginState;
                // A null state counts as success. A non-null state describes why the login did not
                // complete.
                loginState = await AuthManager.LoginAsync(vm);

                if (loginState == null)
                {
                    // update all methods
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(string.Format("Connection Test completed for Authentication method {0} for user {1}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                    }

                    // After success, every method is refreshed on the current task scheduler
                    // before the target is marked completed and the view closes.
                    await AuthManager.RefreshAsync(TaskScheduler.Current);
                    vm.TestStatus = MethodActionStatus.Completed;
                    vm.MessageInfo = string.Empty;
                    vm.InvalidateCommands();
                    NavigateToAuthenticationView();
                }
                else
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(string.Format("Connection Test Failed for Authentication method {0} for user {1}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                    }

                    // update the vm
                    var method = loginState.Methods?.FirstOrDefault(auth => auth.Type == AuthType);
                    if (method != null)
                    {
                        // After the refresh, the view model is looked up again by type, and the
                        // failure details go to that instance rather than to vm. If none comes
                        // back, only a debug line is written.
                        await AuthManager.RefreshAsync(TaskScheduler.Current);

                        IPasswordAuthenticationMethodViewModel updatedVm = AuthManager.GetAuthMethodVm(method.Type) as IPasswordAuthenticationMethodViewModel;
                        if (updatedVm == null)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(string.Format("Connection Test Failed for Removed Authentication method {0} for user {1}", AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                            }
                        }
                        else
                        {
                            // The status is assigned before the two-step properties. In this
                            // class, the IsTwoStepAuthentication and RegistrationUrl setters then
                            // recompute the workflow state from the new status. For example,
                            // RegistrationRequired with a non-empty URL ends in
                            // TotpRegistrationRequired.
                            updatedVm.AuthStatus = loginState.GlobalStatus.ConvertToAuthMethodStatus();
                            if (IsTwoStepAuthenticationResponse(loginState.GlobalStatus))
                            {
                                updatedVm.IsTwoStepAuthentication = true;
                                updatedVm.TestStatus = MethodActionStatus.Incomplete;
                                updatedVm.RegistrationUrl = loginState.RegistrationUrl;
                                updatedVm.VerificationCodeDeliveryAddress = loginState.VerificationCodeDeliveryAddress;
                                updatedVm.VerificationCodeDeliveryMethod = loginState.VerificationCodeDeliveryMethod;

                                // An expired code is wiped so the user must enter a new one. While
                                // the method's status counts as two-step, Save stays disabled
                                // until the code is non-empty again.
                                if (loginState.GlobalStatus == GlobalAuthStatus.VerificationCodeExpired)
                                {
                                    updatedVm.VerificationCode = string.Empty;
                                }
                                else if ((loginState.VerificationCodeDeliveryMethod == VerificationCodeDeliveryMethod.Sms
                                          || loginState.VerificationCodeDeliveryMethod == VerificationCodeDeliveryMethod.Email)
                                         && string.IsNullOrWhiteSpace(loginState.VerificationCodeDeliveryAddress))
                                {
                                    updatedVm.AuthStatus = AuthMethodStatus.TestFailed;
                                    Log.Error("Verification code delivery address is missing for Delivery method: {0}.",
                                              loginState.VerificationCodeDeliveryMethod);
                                }
                            }
                            else
                            {
                                // A failure that is not a two-step step drops the registration URL
                                // and all typed secrets, and marks the test Failed.
                                updatedVm.RegistrationUrl = null;
                                updatedVm.ResetSecureFields();
                                updatedVm.TestStatus = MethodActionStatus.Failed;
                            }

                            updatedVm.InvalidateCommands();
                        }
                    }
                }

                // The predicate that follows enables Save only for a non-null target that is not
                // already running and has a non-empty password. While the target's status is
                // two-step it also needs a verification code. For example, status
                // VerificationCodeRequired, an 8-character password and an empty code gives false.
                vm.InvalidateCommands();
            }, vm => vm != null && vm.TestStatus != MethodActionStatus.Running && ((!IsTwoStepAuthenticationResponse(vm.AuthStatus) && vm.SecurePassword?.Length > 0) || (IsTwoStepAuthenticationResponse(vm.AuthStatus) && vm.SecurePassword?.Length > 0 && vm.VerificationCode.Length > 0)));

            // Cancel returns to the authentication list and clears the target's change status,
            // registration URL, TOTP flag and secrets. Its only can-execute condition is a
            // non-null target.
            Cancel = new DelegateCommand<IPasswordAuthenticationMethodViewModel>(vm =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("Cancel request for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                }

                RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.Authentication.ToString(), UriKind.Relative));
                vm.ChangeStatus = MethodActionStatus.NotStarted;
                vm.TestStatus = MethodActionStatus.Canceled;
                vm.RegistrationUrl = null;
                vm.IsTotpRegistrationProcessActive = false;
                vm.ResetSecureFields();
                vm.InvalidateCommands();
            }, vm => vm != null);

            // The predicate reads this instance's CanChangePassword and ignores its parameter.
            // Navigation to the password view happens before the rules are fetched. If
            // GetPasswordRules returns null, PasswordValidator keeps whatever value it had, and
            // when it was null UpdatePassword stays disabled.
            RequestChangePassword = new DelegateCommand<IPasswordAuthenticationMethodViewModel>(async vm =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("Password Update/Reset request for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                }

                // Extends the Edit breadcrumb with a third part, for example "T > P > C".
                Breadcrumb = Evrania.Services.Outlook.Assets.Resources.Settings_AuthTitle + " > " + vm.AuthTypeString + " > " + Evrania.Services.Outlook.Assets.Resources.Settings_AuthChangePassword;

                vm.ChangeStatus = MethodActionStatus.NotStarted;
                vm.TestStatus = MethodActionStatus.NotStarted;
                vm.ResetSecureFields();

                // Points online help at the password topic while the change-password view is
                // shown.
                HelpService.SetContext(new HelpContext() { Id = OnlineHelpAspectId.AuthenticationMethodPassword});

                RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.Password.ToString(), UriKind.Relative), new NavigationParameters { { "AuthMethod", vm } });
                vm.InvalidateCommands();

                PasswordRules passwordRulesInUse = await authManager.GetPasswordRules();
                if(passwordRulesInUse != null)
                {
                    // Each rule's last argument comes from the matching PasswordRules flag; for
                    // the length rule it is whether the minimum is above zero. The two comparison
                    // rules get fixed true and false. A minimum of 8 builds "^(?=.{8,})", which
                    // matches any input of at least 8 characters. The special-character pattern is
                    // a lookahead for one character from the listed set.
                    vm.PasswordValidator = new SecureStringValidator(new List<ISecureStringRule>
                    {
                        new SecureStringRegExValidationRule(
                            nameof(PasswordRules.PasswordMinLength),
                            string.Format(Evrania.Services.Outlook.Assets.Resources.Settings_Password_AMinimumOfCharacters, passwordRulesInUse.PasswordMinLength),
                            "^(?=.{" + passwordRulesInUse.PasswordMinLength + ",})", passwordRulesInUse.PasswordMinLength > 0),
                        new SecureStringRegExValidationRule(
                            nameof(PasswordRules.PasswordLowerChar),
                            Evrania.Services.Outlook.Assets.Resources.Settings_Password_IncludeAtLeastOneLowercaseCharacter,
                            "^(?=.*[a-z])", 
                            passwordRulesInUse.PasswordLowerChar),
                        new SecureStringRegExValidationRule(
                            nameof(PasswordRules.PasswordUpperChar),
                            Evrania.Services.Outlook.Assets.Resources.Settings_Password_IncludeAtLeastOneUppercaseCharacter,
                            "^(?=.*[A-Z])", 
                            passwordRulesInUse.PasswordUpperChar),
                        new SecureStringRegExValidationRule(
                            nameof(PasswordRules.PasswordNumericChar),
                            Evrania.Services.Outlook.Assets.Resources.Settings_Password_IncludeAtLeastOneNumericCharacter,
                            "^(?=.*\\d)", 
                            passwordRulesInUse.PasswordNumericChar),
                        new SecureStringRegExValidationRule(
                            nameof(PasswordRules.PasswordSpecialChar), 
                            Evrania.Services.Outlook.Assets.Resources.Settings_Password_IncludeAtLeastOneSpecialCharacter,
                            "^(?=.*[\\(\\)\\{\\}\\[\\]*+=/\\-_<>?~&^%$£!@#$.;])",
                            passwordRulesInUse.PasswordSpecialChar),
                        new SecureStringEqualComparisonRule(
                            "NewAndConfirmationPwdAreEqual",
                            Evrania.Services.Outlook.Assets.Resources.Settings_Password_NewAndConfirmPasswordsMustBeEquals,
                            true),
                        new SecureStringSimilarityComparisonRule(
                            "PasswordNotSimilarValid",
                            Evrania.Services.Outlook.Assets.Resources.Settings_Password_CurrentAndNewPasswordAreTooSimilar,
                            false)
                    });
                }
            }, vm => CanChangePassword);

            // The predicate reads this instance's CanResetPassword. ChangeStatus is set to Reset
            // after ResetSecureFields, because in this class the setters run by that reset put it
            // back to NotStarted. The PasswordReset view is opened without navigation parameters.
            ResetPassword = new DelegateCommand<IPasswordAuthenticationMethodViewModel>(vm =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("Password Reset request for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                }

                vm.ResetSecureFields();
                vm.ChangeStatus = MethodActionStatus.Reset;
                vm.TestStatus = MethodActionStatus.NotStarted;
                vm.MessageInfo = string.Empty;

                RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.PasswordReset.ToString(), UriKind.Relative));
                vm.InvalidateCommands();
            }, vm => CanResetPassword);

            // UpdatePassword treats a null or whitespace error string as success. It then checks
            // service connectivity and reacts to the exception type returned. A remote wipe ends
            // the command without navigation. Missing credentials raise the PasswordChangeRequired
            // alert before returning to the authentication view.
            UpdatePassword = new DelegateCommand<IPasswordAuthenticationMethodViewModel>(async vm =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("Password Update request for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                }

                vm.ChangeStatus = MethodActionStatus.Running;
                vm.TestStatus = MethodActionStatus.NotStarted;
                vm.MessageInfo = string.Empty;

                vm.InvalidateCommands();

                string errorMessage = await AuthManager.UpdatePasswordAsync(vm);
                if (string.IsNullOrWhiteSpace(errorMessage))
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(string.Format("Password Update completed for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                    }

                    vm.ChangeStatus = MethodActionStatus.Completed;

                    var exception = await AuthManager.CheckServiceConnectivityAsync(true);

                    if (exception is ServiceAgentRemoteWipeMethodException)
                    {
                        // Remote wipe is performed in response so no alert required
                        return;
                    }
                    if (exception is ServiceAgentCredentialsMissingException)
                    {
                        var alertTitle = "";
                        var alertMessage = "";
                       
                        ServiceAgentExceptionFactory.GetAuthenticationErrorAlertMessage(GlobalAuthStatus.PasswordChangeRequired, out alertTitle, out alertMessage);
                        alertService.CreateErrorAlert(alertTitle, alertMessage);
                    }
                    RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.Authentication.ToString(), UriKind.Relative));
                }
                else
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug(string.Format("Password Update Failed for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                    }
                    // In this class, each secure-string assignment runs ValidatePassword, which
                    // resets ChangeStatus and MessageInfo. Failed and the error text are set
                    // afterwards so they are not wiped.
                    vm.SecurePassword = new SecureString();
                    vm.SecureNewPassword = new SecureString();
                    vm.SecureConfirmNewPassword = new SecureString();
                    vm.ChangeStatus = MethodActionStatus.Failed;
                    vm.MessageInfo = errorMessage;
                    // The predicate that follows needs a Password-type target with all three
                    // password fields non-empty, a built validator, and every rule currently
                    // satisfied.
                    vm.InvalidateCommands();
                }
            }, vm => vm != null
                     && vm.AuthType == AuthMethodType.Password
                     && vm.SecurePassword.Length > 0
                     && vm.SecureNewPassword.Length > 0
                     && vm.SecureConfirmNewPassword.Length > 0
                     && vm.PasswordValidator != null
                     && vm.PasswordValidator.AreAllRulesValidated());

            // Opens the target's registration URL with the system shell. Only when that succeeds
            // does this instance move to TotpRegisteredVerificationCodeEntry. A failure is logged
            // and leaves the state unchanged. The command is enabled only when the target has a
            // non-blank URL.
            NavigateToRegistrationUrl = new DelegateCommand<IPasswordAuthenticationMethodViewModel>(vm =>
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("NavigateToRegistrationUrl request for Authentication method {0} for user {1}", vm.AuthType, ProfileService.PrimaryPadea.MailboxAddress.Address));
                }

                try
                {
                    Process.Start(new ProcessStartInfo(vm.RegistrationUrl));
                    
                    AuthWorkflowState = Models.AuthWorkflowState.TotpRegisteredVerificationCodeEntry;
                }
                catch (Exception ex)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("AUTH: Failed to navigate to registration url for two step authentication totp. " + ex.Message);
                    }
                }
                vm.InvalidateCommands();
            }, vm => !string.IsNullOrWhiteSpace(vm?.RegistrationUrl));

            // The can-execute reads IsBusy, so a second click is refused while a URL is opening.
            // OpenUrlAsync catches Process.Start failures inside its task, so the line after the
            // await still clears IsBusy.
            SmsHelpCommand = new DelegateCommand<string>(async url =>
            {
                IsBusy = true;
                await OpenUrlAsync(url);
                IsBusy = false;
            }, url => !IsBusy);
        }

        /// <summary>
        /// Runs on the thread pool and opens only absolute, well-formed URIs. A blank or relative
        /// value such as "help/sms" is ignored without a log entry. Failures from Process.Start are
        /// logged at debug level only.
        /// </summary>
        private Task OpenUrlAsync(string url)
        {
            return Task.Run(() =>
            {
                if (!string.IsNullOrWhiteSpace(url) &&
                    Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    try
                    {
                        Process.Start(url);
                    }
                    catch (Exception ex)
                    {
                        if (AuthenticationMethodBaseViewModel.Log.IsDebugEnabled)
                        {
                            AuthenticationMethodBaseViewModel.Log.Debug(
                                $"OpenUrlAsync('{url}') - Failed to open url: {ex.Message}");
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Shared exit used by Save to return to the authentication method list.
        /// </summary>
        private void NavigateToAuthenticationView()
        {
            RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.Authentication.ToString(), UriKind.Relative));
        }

        #region Private members

        /// <summary>
        /// Two overloads cover different enums with different members. The GlobalAuthStatus set,
        /// from login results, includes initialization, invalid-code and waiting-for-approval
        /// statuses. The AuthMethodStatus set, read from a view model, includes ApprovalPending,
        /// AuthenticationFailed and VerificationFailed. A method whose status is
        /// AuthenticationFailed is therefore handled by Save as a two-step case needing a
        /// verification code.
        /// </summary>
        private bool IsTwoStepAuthenticationResponse(GlobalAuthStatus status)
        {
            return (status == GlobalAuthStatus.TwoStepAuthenticationInitialization
                    || status == GlobalAuthStatus.RegistrationRequired
                    || status == GlobalAuthStatus.VerificationCodeRequired
                    || status == GlobalAuthStatus.VerificationCodeExpired
                    || status == GlobalAuthStatus.VerificationCodeInvalid
                    || status == GlobalAuthStatus.WaitingForApproval);
        }

        private bool IsTwoStepAuthenticationResponse(AuthMethodStatus status)
        {
            return (status == AuthMethodStatus.ApprovalPending
                    || status == AuthMethodStatus.RegistrationRequired
                    || status == AuthMethodStatus.VerificationCodeRequired
                    || status == AuthMethodStatus.VerificationCodeExpired
                    || status == AuthMethodStatus.AuthenticationFailed
                    || status == AuthMethodStatus.VerificationFailed);
        }

        private IHelpService HelpService { get; set; }

        private IAnalyticService AnalyticService { get; set; }

        #endregion

        /// <summary>
        /// The setter does not check whether the value changed. Assigning even the same instance
        /// re-runs validation and resets the statuses. All three password setters pass the fields
        /// in the same order (new, current, confirmation), so the validator sees the same arguments
        /// whichever field changed.
        /// </summary>
        public SecureString SecurePassword
        {
            get
            {
                return _securePassword;
            }
            set
            {
                SetProperty(ref _securePassword, value);
                ValidatePassword(SecureNewPassword, SecurePassword, SecureConfirmNewPassword);
            }
        }

        public SecureString SecureNewPassword
        {
            get
            {
                return _secureNewPassword;
            }
            set
            {
                SetProperty(ref _secureNewPassword, value);
                ValidatePassword(SecureNewPassword, SecurePassword, SecureConfirmNewPassword);
            }
        }

        public SecureString SecureConfirmNewPassword
        {
            get
            {
                return _secureConfirmNewPassword;
            }
            set
            {
                SetProperty(ref _secureConfirmNewPassword, value);
                ValidatePassword(SecureNewPassword, SecurePassword, SecureConfirmNewPassword);
            }
        }

        /// <summary>
        /// Validation and command refresh run only when the text actually changes, so re-assigning
        /// the same code does not clear MessageInfo.
        /// </summary>
        public string VerificationCode
        {
            get
            {
                return _verificationCode;
            }
            set
            {
                if (SetProperty(ref _verificationCode, value))
                {
                    ValidateVerificationCode();
                    InvalidateCommands();
                }
            }
        }

        /// <summary>
        /// Input containing '@' shows a hint to enter a valid verification code, so "123@x" shows
        /// the hint. Any other input, such as "123456" or empty, sets MessageInfo to null, which
        /// also removes a message set elsewhere.
        /// </summary>
        private void ValidateVerificationCode()
        {
            var userInput = VerificationCode;
            if (!string.IsNullOrWhiteSpace(userInput) && userInput.Contains('@'))
            {
                MessageInfo = Evrania.Services.Outlook.Assets.Resources.Settings_AuthTotpPleaseEnterValidVerificationCode;
                return;
            }

            MessageInfo = null;
        }

        /// <summary>
        /// Recomputes the workflow state and refreshes commands on every assignment, changed or
        /// not.
        /// </summary>
        public bool IsTwoStepAuthentication
        {
            get
            {
                return _isTwoStepAuthentication;
            }
            set
            {
                SetProperty(ref _isTwoStepAuthentication, value);
                SetAuthWorkflowState();
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Like IsTwoStepAuthentication, every assignment feeds SetAuthWorkflowState, since whether
        /// the URL is blank separates the two RegistrationRequired outcomes.
        /// </summary>
        public string RegistrationUrl
        {
            get
            {
                return _registrationUrl;
            }
            set
            {
                SetProperty(ref _registrationUrl, value);
                SetAuthWorkflowState();
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Plain bindable value; nothing else is recomputed when it changes.
        /// </summary>
        public string VerificationCodeDeliveryAddress
        {
            get
            {
                return _verificationCodeDeliveryAddress;
            }
            set
            {
                SetProperty(ref _verificationCodeDeliveryAddress, value);
            }
        }

        public VerificationCodeDeliveryMethod VerificationCodeDeliveryMethod
        {
            get
            {
                return _verificationCodeDeliveryMethod;
            }
            set
            {
                SetProperty(ref _verificationCodeDeliveryMethod, value);
            }
        }

        /// <summary>
        /// Only switching this on clears the other toggle. When the other setter then receives
        /// false, its own guard stops the chain. For example, with terms on, setting SMS to true
        /// leaves SMS on and terms off.
        /// </summary>
        public bool IsSmsPolicyToggled
        {
            get
            {
                return _isSmsPolicyToggled;
            }
            set
            {
                if (SetProperty(ref _isSmsPolicyToggled, value) &&
                    IsSmsPolicyToggled
                   )
                {
                    IsTermsAndCondToggled = false;
                }
            }
        }

        /// <summary>
        /// Mirror of IsSmsPolicyToggled: switching this on clears the SMS toggle, and switching it
        /// off leaves the SMS toggle alone.
        /// </summary>
        public bool IsTermsAndCondToggled
        {
            get
            {
                return _isTermsAndCondToggled;
            }
            set
            {
                if (SetProperty(ref _isTermsAndCondToggled, value) &&
                    IsTermsAndCondToggled
                   )
                {
                    IsSmsPolicyToggled = false;
                }
            }
        }

        /// <summary>
        /// Bindable flag; in this class only Cancel writes it, setting it to false.
        /// </summary>
        public bool IsTotpRegistrationProcessActive {
            get
            {
                return _isTotpRegistrationProcessActive;
            }
            set {
                SetProperty(ref _isTotpRegistrationProcessActive, value);
            }
        }

        /// <summary>
        /// Set to Running, Completed, Failed or Reset by the password commands and reset to
        /// NotStarted by ValidatePassword.
        /// </summary>
        public MethodActionStatus ChangeStatus
        {
            get
            {
                return _changeStatus;
            }
            set
            {
                SetProperty(ref _changeStatus, value);
            }
        }

        /// <summary>
        /// Computed on each read; InvalidateCommands raises its change notification because nothing
        /// stores it.
        /// </summary>
        public bool CanChangePassword
        {
            get { return AuthStatus == AuthMethodStatus.Valid && AuthType == AuthMethodType.Password && IsChangePasswordCapabilityEnabled; }
        }

        /// <summary>
        /// True only for Password methods still in the PasswordEntry step, so the reset option
        /// disappears once a two-step state has been entered.
        /// </summary>
        public bool CanResetPassword
        {
            get { return AuthType == AuthMethodType.Password && AuthWorkflowState == AuthWorkflowState.PasswordEntry; }
        }

        /// <summary>
        /// Checks if the Change Password capability for this extension is enabled
        /// </summary>
        private bool IsChangePasswordCapabilityEnabled
        {
            // Returns false until the service instance is initialised. After that, a null
            // capabilities result also counts as disabled, and otherwise the
            // "Common.Options.ChangePassword" flag decides.
            get
            {
                if (!Service.IsInstanceInitialised)
                {
                    return false;
                }

                var capabilities = Service.Instance.GetCapabilities(default(ExtensionCapabilities));

                return capabilities != null
                       && capabilities.IsEnabled("Common.Options.ChangePassword");
            }
        }

        /// <summary>
        /// Gets or sets the ResetPassword.
        /// </summary>
        public ICommand ResetPassword
        {
            // Replacing a command triggers a refresh so bound controls query the new instance.
            get
            {
                return _resetPassword;
            }
            set
            {
                SetProperty(ref _resetPassword, value);
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Gets or sets the RequestChangePassword.
        /// </summary>
        public ICommand RequestChangePassword
        {
            get
            {
                return _requestChangePassword;
            }
            set
            {
                SetProperty(ref _requestChangePassword, value);
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Gets or sets the RequestResetPassword.
        /// </summary>
        public ICommand RequestResetPassword
        {
            get
            {
                return _requestResetPassword;
            }
            set
            {
                SetProperty(ref _requestResetPassword, value);
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Gets or sets the UpdatePassword.
        /// </summary>
        public ICommand UpdatePassword
        {
            get
            {
                return _updatePassword;
            }
            set
            {
                SetProperty(ref _updatePassword, value);
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Holds the SMS help command created in the constructor; its setter refreshes commands
        /// like the other command properties.
        /// </summary>
        public ICommand SmsHelpCommand
        {
            get
            {
                return _smsHelpCommand;
            }
            set
            {
                SetProperty(ref _smsHelpCommand, value);
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Refreshes commands only on a real change, so repeated assignments of the same value cost
        /// nothing.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                if (SetProperty(ref _isBusy, value))
                {
                    InvalidateCommands();
                }
            }
        }

        /// <summary>
        /// Each command is cast to the view-model-typed DelegateCommand; a null or differently
        /// typed command is skipped by the null-conditional. Change notices for the two computed
        /// flags follow, then a WPF-wide requery for commands that rely on CommandManager.
        /// </summary>
        public override void InvalidateCommands()
        {
            base.InvalidateCommands();

            (Edit as DelegateCommand<IPasswordAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (Cancel as DelegateCommand<IPasswordAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (Save as DelegateCommand<IPasswordAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (NavigateToRegistrationUrl as DelegateCommand<IPasswordAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (RequestChangePassword as DelegateCommand<IPasswordAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (ResetPassword as DelegateCommand<IPasswordAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();
            (UpdatePassword as DelegateCommand<IPasswordAuthenticationMethodViewModel>)?.RaiseCanExecuteChanged();

            OnPropertyChanged(() => CanChangePassword);
            OnPropertyChanged(() => CanResetPassword);

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Assigns new empty instances through the setters, which runs ValidatePassword three times
        /// and resets TestStatus, ChangeStatus and MessageInfo. Callers must therefore set any
        /// status they want after calling this. The verification code is cleared last and, if it
        /// changed, sets MessageInfo to null.
        /// </summary>
        public void ResetSecureFields()
        {
            SecurePassword = new SecureString();
            SecureNewPassword = new SecureString();
            SecureConfirmNewPassword = new SecureString();
            VerificationCode = string.Empty;
        }

        /// <summary>
        /// Acts only in two-step mode, and the three checks are independent. RegistrationRequired
        /// with a URL gives TotpRegistrationRequired. RegistrationRequired with a blank URL gives
        /// TotpRegisteredVerificationCodeEntry. VerificationCodeRequired gives
        /// TwoStepVerificationCodeEntry. Any other status leaves the state as it was.
        /// </summary>
        private void SetAuthWorkflowState()
        {
            if (IsTwoStepAuthentication)
            {
                if (AuthStatus == AuthMethodStatus.RegistrationRequired && !string.IsNullOrWhiteSpace(RegistrationUrl))
                {
                    AuthWorkflowState = AuthWorkflowState.TotpRegistrationRequired;
                }

                if (AuthStatus == AuthMethodStatus.RegistrationRequired && string.IsNullOrWhiteSpace(RegistrationUrl))
                {
                    AuthWorkflowState = AuthWorkflowState.TotpRegisteredVerificationCodeEntry;
                }

                if (AuthStatus == AuthMethodStatus.VerificationCodeRequired)
                {
                    AuthWorkflowState = AuthWorkflowState.TwoStepVerificationCodeEntry;
                }
            }
        }

        /// <summary>
        /// Replaced by each RequestChangePassword run that gets rules; UpdatePassword reads its
        /// results.
        /// </summary>
        public SecureStringValidator PasswordValidator
        {
            get
            {
                return _passwordValidator;
            }
            set
            {
                SetProperty(ref _passwordValidator, value);
            }
        }

        /// <summary>
        /// The second and third parameters receive the current and confirmation passwords.
        /// Validation is skipped while no validator exists. Any edit to a password field then
        /// resets both statuses and clears MessageInfo, so an earlier result or error does not
        /// remain visible next to changed input.
        /// </summary>
        private void ValidatePassword(SecureString securePassword, SecureString secureOldPassword = null, SecureString secureOtherPassword = null)
        {
            // validate as per repopulated rules
            PasswordValidator?.Validate(securePassword, secureOldPassword, secureOtherPassword);

            // Reset test status
            TestStatus = MethodActionStatus.NotStarted;
            ChangeStatus = MethodActionStatus.NotStarted;
            MessageInfo = string.Empty;

            InvalidateCommands();
        }
    }
}
