/*
 * Drives a multi-step password reset for a WPF settings view. The steps run in order: fetch a
 * captcha, check the typed captcha, pick how the code is delivered, confirm the received code,
 * then set a new password checked against rules sent by the server. Each step sends the current
 * ResultToken to the authentication service and, on success, stores the token that comes back and
 * moves CurrentState forward. The commands, the expiry timer and the per-property error store
 * share this one instance. A failed step shows either a field error or a general message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Authentication
{
    /// <summary>
    /// Exported as a shared part, so one instance and its state outlive each navigation;
    /// OnNavigatedTo and Reset are what return it to a clean start.
    /// </summary>
    [Export(typeof(AuthenticationMethodPasswordResetViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuthenticationMethodPasswordResetViewModel : NavigationAwareViewModelBase, INotifyDataErrorInfo, IAuthenticationMethodPasswordResetViewModel
    {
        protected readonly ILog _log = Evrania.Logging.Log.Default.GetLogger<AuthenticationMethodPasswordResetViewModel>();
        private readonly IAuthenticationService _authenticationService;
        private readonly IAlertService _alertService;
        /// <summary>
        /// Used as the DispatcherTimer interval, so a sent verification code is treated as expired
        /// 15 minutes after the latest successful send.
        /// </summary>
        private readonly double DEFAULT_VERIFICATION_CODE_TIMEOUT_MINUTES = 15;

        private ObservableCollection<NotificationTypeModel> _notificationTypes;
        private NotificationTypeModel _currentNotificationType;
        /// <summary>
        /// Stays null until SendConfirmationAsync receives password rules, and IsNewPasswordValid
        /// is false while it is null.
        /// </summary>
        private SecureStringValidator _passwordValidator;

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            // IsBusy feeds SmsHelpCommand's CanExecute, so the commands are re-queried whenever it
            // actually changes.
            set
            {
                if (SetProperty(ref _isBusy, value))
                {
                    InvalidateCommands();
                }
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            // HasErrorMessage is computed from this value, so it is passed along with the change.
            set { SetProperty(ref _errorMessage, value, () => HasErrorMessage); }
        }

        public bool HasErrorMessage
        {
            get { return !string.IsNullOrWhiteSpace(ErrorMessage); }
        }

        private ResetPasswordStateNames _currentState;
        public ResetPasswordStateNames CurrentState
        {
            get { return _currentState; }
            // HandleCurrentState runs after every assignment, even one that repeats the current
            // state, so assigning RequestReset always starts a new request.
            set
            {
                SetProperty(ref _currentState, value);
                HandleCurrentState();
            }
        }

        /// <summary>
        /// Holds the opaque token returned by the latest successful service call; each following
        /// call sends it and replaces it on success, so the steps must run in order.
        /// </summary>
        public string ResultToken { get; set; }

        private string _captchaText;
        public string CaptchaText
        {
            get { return _captchaText; }
            // Any edit clears every stored error, not only the captcha one, so a mismatch message
            // disappears as soon as the user types.
            set
            {
                if (HasErrors)
                {
                    ClearErrors();
                }

                if (SetProperty(ref _captchaText, value))
                {
                    InvalidateCommands();
                }
            }
        }

        private ImageSource _captchaImage;
        public ImageSource CaptchaImage
        {
            get { return _captchaImage; }
            set { SetProperty(ref _captchaImage, value); }
        }

        private ICommand _cancelCommand;
        public ICommand Cancel
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(
                    () =>
                    {
                        // Reset stops the expiry timer and wipes captcha, code and passwords
                        // before leaving, so nothing entered survives for the next visit.
                        Reset();

                        RegionManager.RequestNavigate(
                            Evrania.Services.Outlook.UI.Infrastructure.RegionNames.ContentRegion,
                            new Uri(Evrania.Services.Outlook.ViewNames.AuthenticationMethodListView.ToString(), UriKind.Relative));
                    },
                    () =>
                    {
                        return true;
                    }));
            }
        }

        private ICommand _requestResetCommand;
        public ICommand RequestResetCommand
        {
            get
            {
                return _requestResetCommand ?? (_requestResetCommand = new DelegateCommand(
                    async () =>
                    {
                        // Runs the whole request again, which replaces the captcha image and the
                        // ResultToken.
                        await RequestPasswordResetAsync();
                    },
                    () =>
                    {
                        return true;
                    }));
            }
        }

        private ICommand _validateCaptchaCommand;
        public ICommand ValidateCaptchaCommand
        {
            get
            {
                return _validateCaptchaCommand ?? (_validateCaptchaCommand = new DelegateCommand(
                    async () =>
                    {
                        await ValidateCaptchaAsync();
                    },
                    () =>
                    {
                        // Re-evaluated when CaptchaText changes, because its setter calls
                        // InvalidateCommands.
                        return !string.IsNullOrWhiteSpace(CaptchaText);
                    }));
            }
        }
        public ObservableCollection<NotificationTypeModel> NotificationTypes
        {
            get { return _notificationTypes; }
            set { SetProperty(ref _notificationTypes, value); }
        }

        public NotificationTypeModel CurrentNotificationType
        {
            get { return _currentNotificationType; }
            set
            {
                // A change here also changes NotificationDeliveryMessage, which is computed from
                // the selected type.
                if (SetProperty(ref _currentNotificationType, value, () => NotificationDeliveryMessage))
                {
                    // Deliver Sms Policy or Terms & Conditions are only applied to SMS
                    // It's necessary to reset them when type is changed
                    IsSmsPolicyToggled = false;
                    IsTermsAndCondToggled = false;

                    InvalidateCommands();
                }
            }
        }

        public string NotificationDeliveryMessage
        {
            get
            {
                // Returns the email text or the mobile text for those two types, and null for any
                // other type or when nothing is selected.
                if (CurrentNotificationType?.NotificationType == PasswordResetNotificationTypeNames.Email)
                {
                    return Resources.Settings_ResetPasswordView_ResetCodeSentToYourEmail;
                }
                else if (CurrentNotificationType?.NotificationType == PasswordResetNotificationTypeNames.Sms)
                {
                    return Resources.Settings_ResetPasswordView_ResetCodeSentToYourMobile;
                }
                return null;
            }
        }

        public string ResetCode
        {
            get { return _resetCode; }
            set
            {
                if (HasErrors)
                {
                    ClearErrors();
                }

                // Refreshes SendConfirmationCommand, whose CanExecute needs a non-empty code; a
                // null code gives a null length, which compares as false.
                if (SetProperty(ref _resetCode, value))
                {
                    InvalidateCommands();
                }
            }
        }
        private string _resetCode;

        public SecureString SecureNewPassword
        {
            [SecuritySafeCritical]
            get { return _secureNewPassword; }
            set
            {
                // The new command state makes ResetPasswordCommand read IsNewPasswordValid again,
                // which re-runs the validator on both passwords.
                if (SetProperty(ref _secureNewPassword, value))
                {
                    InvalidateCommands();
                }
            }
        }
        private SecureString _secureNewPassword;

        public SecureString SecureConfirmNewPassword
        {
            [SecuritySafeCritical]
            get { return _secureConfirmNewPassword; }
            set
            {
                if (SetProperty(ref _secureConfirmNewPassword, value))
                {
                    InvalidateCommands();
                }
            }
        }
        private SecureString _secureConfirmNewPassword;

        public bool IsNewPasswordValid
        {
            // Reading this property runs validation each time, so the validator's rule states
            // update as a side effect.
            get { return IsNewPaswordValid(); }
        }
        public SecureStringValidator PasswordValidator
        {
            get { return _passwordValidator; }
            set { SetProperty(ref _passwordValidator, value); }
        }

        private bool _isSmsPolicyToggled;
        public bool IsSmsPolicyToggled
        {
            get
            {
                return _isSmsPolicyToggled;
            }
            set
            {
                // Deliver Sms Policy is only available for SMS type
                // When enabled Terms & Conditions have to be disabled 
                if (SetProperty(ref _isSmsPolicyToggled, value) && IsSmsPolicyToggled)
                {
                    IsTermsAndCondToggled = false;
                }
            }
        }

        private bool _isTermsAndCondToggled;
        public bool IsTermsAndCondToggled
        {
            get
            {
                return _isTermsAndCondToggled;
            }
            set
            {
                // Terms & Conditions are only available for SMS type
                // When enabled Deliver Sms Policy have to be disabled 
                if (SetProperty(ref _isTermsAndCondToggled, value) && IsTermsAndCondToggled)
                {
                    IsSmsPolicyToggled = false;
                }
            }
        }

        private ICommand _sendNotificationCommand;
        public ICommand SendNotificationCommand
        {
            get
            {
                return _sendNotificationCommand ?? (_sendNotificationCommand = new DelegateCommand(
                    async () =>
                    {
                        await SendNotificationAsync();
                    },
                    () =>
                    {
                        // The selected type is required because SendNotificationAsync reads its
                        // TypeName without a null check.
                        return CurrentNotificationType != null;
                    }));
            }
        }

        private ICommand _sendConfirmationCommand;
        public ICommand SendConfirmationCommand
        {
            get
            {
                return _sendConfirmationCommand ?? (_sendConfirmationCommand = new DelegateCommand(
                    async () =>
                    {
                        await SendConfirmationAsync();
                    },
                    () =>
                    {
                        return ResetCode?.Length > 0;
                    }));
            }
        }

        private ICommand _resetPasswordCommand;
        public ICommand ResetPasswordCommand
        {
            get
            {
                return _resetPasswordCommand ?? (_resetPasswordCommand = new DelegateCommand(
                    async () =>
                    {
                        // PerformPasswordResetAsync has already shown any error, so a false result
                        // just leaves the user on the page.
                        bool result = await PerformPasswordResetAsync();

                        if (result)
                        {
                            _alertService.CreateSuccessAlert(
                                Resources.Settings_ResetPasswordView_PasswordHasBeenReset_AlertTitle,
                                Resources.Settings_ResetPasswordView_PasswordHasBeenReset_AlertMessage,
                                AlertPersistencyMode.Persistent, null);

                            // The returned value is matched by its exception type. A remote-wipe
                            // result returns before navigating. A missing-credentials result
                            // raises a login-required alert and then navigates. Any other value
                            // just navigates.
                            var authenticate = await _authenticationService.CheckServiceConnectivityAsync(checkAuthentication: true);
                            switch (authenticate)
                            {
                                case ServiceAgentRemoteWipeMethodException ex:
                                    return;
                                case ServiceAgentCredentialsMissingException ex:
                                    string alertTitle;
                                    string alertMessage;
                                    ServiceAgentExceptionFactory.GetAuthenticationErrorAlertMessage(Windows.Interfaces.Data.Authentication.GlobalAuthStatus.UserLoginRequired, out alertTitle, out alertMessage);
                                    _alertService.CreateErrorAlert(alertTitle, alertMessage, null);
                                    break;
                                default:
                                    break;
                            }

                            RegionManager.RequestNavigate(
                                Evrania.Services.Outlook.UI.Infrastructure.RegionNames.ContentRegion,
                                new Uri(Evrania.Services.Outlook.ViewNames.AuthenticationMethodListView.ToString(), UriKind.Relative));
                        }
                    },
                    () =>
                    {
                        return IsNewPasswordValid;
                    }));
            }
        }

        private ICommand _smsHelpCommand;
        public ICommand SmsHelpCommand
        {
            get
            {
                return _smsHelpCommand ?? (_smsHelpCommand = new DelegateCommand<string>(
                    async (url) =>
                    {
                        // Marking busy disables this command through its CanExecute while the URL
                        // opens on a pool thread.
                        IsBusy = true;
                        await OpenUrlAsync(url);
                        IsBusy = false;
                    },
                    (url) =>
                    {
                        return !IsBusy;
                    }));
            }
        }

        /// <summary>
        /// Created on the first successful send and set back to null by CancelTimer, so after a
        /// Reset the next send builds a new timer.
        /// </summary>
        private DispatcherTimer _notificationTimer;

        // INotifyDataErrorInfo implementation
        private readonly Dictionary<string, List<ValidationResult>> _errors = new Dictionary<string, List<ValidationResult>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        [ImportingConstructor]
        public AuthenticationMethodPasswordResetViewModel(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent serviceAgent,
            IProfileService profileService,
            IWindowService windowService,
            IAuthenticationService authService,
            IAlertService alertService,
            IHelpService helpService)
            : base(regionManager, eventAggregator, serviceAgent, profileService, windowService)
        {
            // The base constructor receives the region, event, agent, profile and window services;
            // only the authentication and alert services are stored here.
            _authenticationService = authService;
            _alertService = alertService;
        }

        protected override void OnNavigatedTo(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext)
        {
            // Errors are cleared before the state change, because assigning RequestReset
            // immediately starts a request for a new captcha.
            ClearErrors();

            CurrentState = ResetPasswordStateNames.RequestReset;

            IsSmsPolicyToggled = false;
            IsTermsAndCondToggled = false;
        }

        protected override void OnNavigatedFrom(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext)
        {
            // Stops the expiry timer so it cannot switch to the expired state after the user has
            // left the view.
            CancelTimer();
        }

        private System.Threading.Tasks.Task OpenUrlAsync(string url)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                // Only non-blank, well-formed absolute URIs are opened; anything else is ignored
                // without a message.
                if (!string.IsNullOrWhiteSpace(url) && Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    try
                    {
                        // With a URL string, Process.Start hands the address to the shell, so the
                        // system's default handler opens it.
                        Process.Start(url);
                    }
                    catch (Exception e)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            // Failures are swallowed and logged only at debug level, so the user
                            // gets no feedback.
                            _log.Debug($"OpenUrlAsync('{url}') - Failed to open url: {e.Message}");
                        }
                    }
                }
            });
        }

        protected virtual async void HandleCurrentState()
        {
            // Only RequestReset starts work. The other states are set from inside the async
            // methods, so they must do nothing here, or those methods would call themselves again.
            switch (CurrentState)
            {
                case ResetPasswordStateNames.RequestReset:
                    await RequestPasswordResetAsync();
                    break;
            }
        }

        private async System.Threading.Tasks.Task<bool> ValidateCaptchaAsync()
        {
            ClearErrors();
            ErrorMessage = null;

            // IsBusy is set for the call and cleared in finally, so it drops on every exit path,
            // including exceptions.
            Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = true; });
            try
            {
                ValidateCaptchaResetCloudPasswordResultData result = await _authenticationService.ResetPasswordValidateCaptchaAsync(ResultToken, CaptchaText);
                if (result.Success)
                {
                    // A success with no delivery types falls through to the general error message,
                    // just like an exception.
                    if (result.NotificationTypes?.Any() ?? false)
                    {
                        ResultToken = result.ResponseToken;

                        // Transform Api model to Settings UI model
                        NotificationTypes = new ObservableCollection<NotificationTypeModel>(result.NotificationTypes.Select<string, NotificationTypeModel>(name => new NotificationTypeModel(name)));
                        CurrentState = ResetPasswordStateNames.SendNotification;
                        return true;
                    }
                }
                else
                {
                    // A wrong captcha shows a field error on CaptchaText instead of the general
                    // message, and the state stays where it is.
                    SetErrorOnProperty("CaptchaText", Resources.Settings_ResetPasswordView_EnteredTextDoesNotMatch);
                    return false;
                }
            }
            catch (Exception ex)
            {
                _log.Error($"ValidateCaptchaAsync(): {ex}");
            }
            finally
            {
                Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = false; });
            }

            ErrorMessage = Resources.Settings_ResetPasswordView_SomethingWentWrong;
            return false;
        }

        public async Task<bool> RequestPasswordResetAsync()
        {
            ClearErrors();
            ErrorMessage = null;

            Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = true; });
            // Clears data from any earlier attempt and stops a running timer before the new
            // captcha is requested.
            Reset();
            try
            {
                RequestResetCloudPasswordResultData result = await _authenticationService.ResetPasswordRequestResetAsync();
                if (result.Success)
                {
                    if (!string.IsNullOrWhiteSpace(result.CaptchaBase64))
                    {
                        // From base 64 string to byte array
                        byte[] data = Convert.FromBase64String(result.CaptchaBase64);

                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        // The MemoryStream wraps the decoded bytes, and EndInit builds the image
                        // from them.
                        image.StreamSource = new MemoryStream(data);
                        image.EndInit();

                        CaptchaImage = image;
                        ResultToken = result.ResponseToken;
                        CurrentState = ResetPasswordStateNames.ValidateCaptcha;
                        return true;
                    }
                    else
                    {
                        _log.Warn("RequestPasswordResetAsync(): Captcha image not received.");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error($"RequestPasswordResetAsync(): {ex}");
            }
            finally
            {
                Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = false; });
            }

            // On any failure the fields are cleared again and the captcha step is shown with the
            // general error and no image, so the user can retry with RequestResetCommand.
            Reset();
            CurrentState = ResetPasswordStateNames.ValidateCaptcha;
            ErrorMessage = Resources.Settings_ResetPasswordView_SomethingWentWrong;
            return false;
        }

        public async Task<bool> SendNotificationAsync()
        {
            ClearErrors();
            ErrorMessage = null;

            Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = true; });

            try
            {
                // CurrentNotificationType must be set; SendNotificationCommand's CanExecute
                // ensures that when the call comes from the command.
                SendNotificationResetPasswordResultData result = await _authenticationService.ResetPasswordSendNotificationAsync(ResultToken, CurrentNotificationType.TypeName);
                if (result.Success)
                {
                    ResultToken = result.ResponseToken;
                    CurrentState = ResetPasswordStateNames.ValidateVerificationCode;

                    // Start DispatcherTimer
                    if (_notificationTimer == null)
                    {
                        _notificationTimer = new DispatcherTimer();
                        _notificationTimer.Interval = TimeSpan.FromMinutes(DEFAULT_VERIFICATION_CODE_TIMEOUT_MINUTES);
                        _notificationTimer.Tick += NotificationTimerDelegate;
                    }
                    else
                    {
                        // Stopping and starting again restarts the full interval, so resending a
                        // code gives the user 15 minutes from the new send.
                        _notificationTimer.Stop();
                    }

                    _notificationTimer.Start();
                    return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error($"SendNotificationAsync(): {ex}");
            }
            finally
            {
                Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = false; });
            }

            ErrorMessage = Resources.Settings_ResetPasswordView_SomethingWentWrong;
            return false;
        }

        private void NotificationTimerDelegate(object sender, EventArgs eventArgs)
        {
            // A tick in any other state does nothing, for example after the code was confirmed.
            if (CurrentState == ResetPasswordStateNames.ValidateVerificationCode)
            {
                // The state and message change on the UI thread because bindings observe them.
                RunOnUiThread(() =>
                {
                    // Leave Reset Verification Code page when it has expired
                    CurrentState = ResetPasswordStateNames.ResetCodeExpired;
                    ErrorMessage = Resources.Settings_ResetPasswordView_VerificationCodeExpired;
                    _notificationTimer.Stop();
                });
            }
        }

        public async Task<bool> SendConfirmationAsync()
        {
            ClearErrors();
            ErrorMessage = null;

            Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = true; });

            try
            {
                // Don't wait for it. The backend will throw an error (State is over).
                _notificationTimer.Stop();

                SendConfirmationResetCloudPasswordResultData result = await _authenticationService.ResetPasswordSendConfirmationAsync(ResultToken, ResetCode);
                if (result.Success)
                {
                    ResultToken = result.ResponseToken;
                    // The rules that come back define what the new password must satisfy, so the
                    // validator can only be built at this step.
                    SetPasswordValidator(result.PasswordRules);
                    CurrentState = ResetPasswordStateNames.ResetPassword;
                    return true;
                }
                else
                {
                    // A wrong code shows a field error on ResetCode, and the state stays on code
                    // entry.
                    SetErrorOnProperty("ResetCode", Resources.Settings_ResetPasswordView_EnteredTextDoesNotMatch);
                    return false;
                }
            }
            catch (Exception ex)
            {
                _log.Error($"SendConfirmationAsync(): {ex}");
            }
            finally
            {
                Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = false; });
            }

            ErrorMessage = Resources.Settings_ResetPasswordView_SomethingWentWrong;
            return false;
        }

        public async Task<bool> PerformPasswordResetAsync()
        {
            ClearErrors();
            ErrorMessage = null;

            Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = true; });

            try
            {
                // The confirmed code is sent again together with the latest token; the new
                // password leaves its SecureString only for this call.
                ResetPasswordResultData result = await _authenticationService.ResetPasswordPerformResetAsync(ResultToken, ResetCode, SecureNewPassword.ToUnsecureString());
                if (result.Success)
                {
                    CurrentState = ResetPasswordStateNames.PasswordReset;
                    return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error($"PerformPasswordResetAsync(): {ex}");
            }
            finally
            {
                Dispatcher.CurrentDispatcher.Invoke(() => { return IsBusy = false; });
            }

            ErrorMessage = Resources.Settings_ResetPasswordView_SomethingWentWrong;
            return false;
        }

        private bool IsNewPaswordValid()
        {
            // The new password is checked against the confirmation; no old password is compared.
            PasswordValidator?.Validate(SecureNewPassword, null, SecureConfirmNewPassword);

            // False when no validator exists, for example when the server sent no rules.
            return PasswordValidator?.AreAllRulesValidated() ?? false;
        }

        private void Reset()
        {
            ClearErrors();
            CancelTimer();

            // Going through the setters raises change notifications, and CaptchaText's setter also
            // clears errors and refreshes the commands.
            CaptchaText = null;
            CaptchaImage = null;
            ResetCode = string.Empty;
            // New empty SecureString instances replace the old ones, so nothing typed earlier
            // remains bound.
            SecureNewPassword = new SecureString();
            SecureConfirmNewPassword = new SecureString();
        }

        private void CancelTimer()
        {
            if (_notificationTimer != null)
            {
                // Cancel DispatcherTimer
                _notificationTimer.Stop();
                // Setting it to null makes SendNotificationAsync create a new timer; the stopped
                // instance keeps its Tick handler but no longer fires.
                _notificationTimer = null;
            }
        }

        protected void SetPasswordValidator(PasswordRules passwordRules)
        {
            // When no rules arrive, the earlier validator, which may be null, stays in place.
            if (passwordRules != null)
            {
                // Define a validator from the data received from the backend
                PasswordValidator = new SecureStringValidator(new List<ISecureStringRule>
                {
                    new SecureStringRegExValidationRule(
                        "PasswordMinLength",
                        string.Format(Resources.Settings_Password_AMinimumOfCharacters, passwordRules.PasswordMinLength),
                        $"^(?=.{{{passwordRules.PasswordMinLength.ToString()},}})",
                        passwordRules.PasswordMinLength > 0),

                    new SecureStringRegExValidationRule(
                        "PasswordLowerChar",
                        Resources.Settings_Password_IncludeAtLeastOneLowercaseCharacter,
                        @"^(?=.*[a-z])",
                        passwordRules.PasswordLowerChar),

                    new SecureStringRegExValidationRule(
                        "PasswordUpperChar",
                        Resources.Settings_Password_IncludeAtLeastOneUppercaseCharacter,
                        @"^(?=.*[A-Z])",
                        passwordRules.PasswordUpperChar),

                    new SecureStringRegExValidationRule(
                        "PasswordNumericChar",
                        Resources.Settings_Password_IncludeAtLeastOneNumericCharacter,
                        @"^(?=.*\d)",
                        passwordRules.PasswordNumericChar),

                    new SecureStringRegExValidationRule(
                        "PasswordSpecialChar",
                        Resources.Settings_Password_IncludeAtLeastOneSpecialCharacter,
                        $@"^(?=.*[\(\)\{"{"}\{"}"}\[\]*+=/\-_<>?~&^%$£!@#$.;])",
                        passwordRules.PasswordSpecialChar),

                    new SecureStringEqualComparisonRule(
                        "NewAndConfirmationPwdAreEqual",
                        Resources.Settings_Password_NewAndConfirmPasswordsMustBeEquals,
                        true)
                });
            }
        }

        private void ValidatePassword(SecureString securePassword, SecureString secureOldPassword = null, SecureString secureOtherPassword = null)
        {
            // Does nothing when no validator is set.
            PasswordValidator?.Validate(securePassword, secureOldPassword, secureOtherPassword);
        }

        /// <summary>
        /// Reading each command property creates the command on first use. The casts require that
        /// each one is the concrete Prism command type built above.
        /// </summary>
        private void InvalidateCommands()
        {
            ((DelegateCommand)RequestResetCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand)ValidateCaptchaCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand)SendNotificationCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand)SendConfirmationCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand)ResetPasswordCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand)Cancel)?.RaiseCanExecuteChanged();
            ((DelegateCommand<string>)SmsHelpCommand)?.RaiseCanExecuteChanged();
        }

        #region INotifyDataErrorInfo

        public bool HasErrors
        {
            // True when any property has a stored entry; ClearErrors and SetErrorOnProperty are
            // the only writers.
            get { return _errors.Any(); }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // A blank name returns null rather than object-level errors, so only per-property
            // errors are reported.
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                if (!_errors.ContainsKey(propertyName))
                {
                    return null;
                }
                else
                {
                    return _errors[propertyName];
                }
            }
            return null;
        }

        private void RaiseErrorsChanged(string propertyName = null)
        {
            // A null name means all properties by the INotifyDataErrorInfo convention; HasErrors
            // is then announced because it may have changed.
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            OnPropertyChanged("HasErrors");
        }

        public void SetErrorOnProperty(string propertyName, string errorMessage)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("The argument propertyName must not be null or empty.");
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                throw new ArgumentException("The argument errorMessage must not be null or empty.");
            }

            ValidationResult validationResult = new ValidationResult(errorMessage);

            // Existing messages for the property are replaced rather than added to, so the view
            // shows only the latest one.
            if (_errors.ContainsKey(propertyName))
            {
                _errors[propertyName].Clear();
                _errors[propertyName].Add(validationResult);
            }
            else
            {
                _errors.Add(propertyName, new List<ValidationResult>() { validationResult });
            }

            RaiseErrorsChanged(propertyName);
        }

        private void ClearErrors()
        {
            _errors?.Clear();
            // Raised for all properties even when nothing was stored, which keeps bound controls
            // in step after a reset.
            RaiseErrorsChanged();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Stops the expiry timer so it cannot fire after the view model is disposed.
            CancelTimer();
        }
    }
}
