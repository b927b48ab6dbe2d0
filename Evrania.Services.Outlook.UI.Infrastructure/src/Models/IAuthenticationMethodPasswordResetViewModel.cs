/*
 * Declares the contract for a password reset view model. It holds a captcha image and the text
 * typed for it, a reset code, a result token, the chosen notification type from a list, and terms
 * and SMS policy toggles. It also holds the current reset state and the new password pair as
 * SecureString values, alongside a password validator. Commands cover confirmation, reset request,
 * notification, reset, SMS help, captcha validation and cancel, and each of the four async
 * operations yields a bool when awaited.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IAuthenticationMethodPasswordResetViewModel
    {
        #region Public Properties

        ImageSource CaptchaImage { get; set; }

        string CaptchaText { get; set; }

        string ErrorMessage { get; set; }

        bool HasErrorMessage { get; }

        bool HasErrors { get; }

        bool IsBusy { get; set; }

        bool IsNewPasswordValid { get; }

        bool IsSmsPolicyToggled { get; set; }

        bool IsTermsAndCondToggled { get; set; }

        string NotificationDeliveryMessage { get; }

        string ResetCode { get; set; }

        string ResultToken { get; set; }

        NotificationTypeModel CurrentNotificationType { get; set; }

        ResetPasswordStateNames CurrentState { get; set; }

        /// <summary>
        /// Has the same shape as INotifyDataErrorInfo.ErrorsChanged, but the interface does not
        /// derive from it. WPF validation only uses this event if the implementing class also
        /// declares INotifyDataErrorInfo.
        /// </summary>
        event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        // Commands
        ICommand SendConfirmationCommand { get; }
        ICommand RequestResetCommand { get; }
        ICommand SendNotificationCommand { get; }
        ICommand ResetPasswordCommand { get; }
        ICommand SmsHelpCommand { get; }
        ICommand ValidateCaptchaCommand { get; }
        ICommand Cancel { get; }

        ObservableCollection<NotificationTypeModel> NotificationTypes { get; set; }

        SecureStringValidator PasswordValidator { get; set; }

        System.Security.SecureString SecureConfirmNewPassword { get; set; }

        System.Security.SecureString SecureNewPassword { get; set; }

        #endregion

        #region Public Methods
        IEnumerable GetErrors(string propertyName);

        System.Threading.Tasks.Task<bool> PerformPasswordResetAsync();

        System.Threading.Tasks.Task<bool> RequestPasswordResetAsync();

        System.Threading.Tasks.Task<bool> SendConfirmationAsync();

        System.Threading.Tasks.Task<bool> SendNotificationAsync();

        /// <summary>
        /// Takes a property name and a message; GetErrors takes the same kind of name to read
        /// errors back.
        /// </summary>
        void SetErrorOnProperty(string propertyName, string errorMessage);

        #endregion
    }

    #endregion
}
