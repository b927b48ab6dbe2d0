/*
 * Supplies fixed sample values for the password reset view model interface and is exported through
 * MEF as one shared instance. The constructor first fixes the current step, then fills two
 * notification types, then sets only the properties for the step it fixed. SetPasswordValidator
 * turns the numbers and flags of a PasswordRules object into an ordered list of secure-string
 * rules, which is stored in PasswordValidator. The remaining members keep whatever value they are
 * assigned or their defaults.
 */
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    /// <summary>
    /// Provides a mock implementation of the <see cref="IAuthenticationMethodPasswordResetViewModel"/> interface.
    /// </summary>
    [Export(typeof(MoqAuthenticationMethodPasswordResetViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoqAuthenticationMethodPasswordResetViewModel : IAuthenticationMethodPasswordResetViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime.MoqAuthenticationMethodPasswordResetViewModel class.
        /// </summary>
        [ImportingConstructor]
        public MoqAuthenticationMethodPasswordResetViewModel()
        {
            // The state must be set before the checks below, because each branch reads it to
            // decide which sample properties to fill.
            CurrentState = ResetPasswordStateNames.ResetPassword;
            // The order matters: email is first and sms is last, and the SendConfirmation and
            // SendNotification branches pick between them with First and Last.
            NotificationTypes = new ObservableCollection<NotificationTypeModel>(new[] { new NotificationTypeModel("email"), new NotificationTypeModel("sms") });
            if (CurrentState == ResetPasswordStateNames.ResetPassword)
            {
                // The rules object is passed to SetPasswordValidator, which reads its minimum
                // length and character-class flags to build the validator.
                SetPasswordValidator(new PasswordRules(8, true, true, true, true, 30, false));
                // Empty secure strings let the new and confirmation password properties start with
                // zero characters instead of null.
                SecureNewPassword = new System.Security.SecureString();
                SecureConfirmNewPassword = new System.Security.SecureString();
            }
            if (CurrentState == ResetPasswordStateNames.SendNotification)
            {
                // This selects "sms", the last of the two types added above, and turns on the
                // terms toggle while leaving the SMS policy toggle off.
                CurrentNotificationType = NotificationTypes.Last();
                IsTermsAndCondToggled = true;
                IsSmsPolicyToggled = false;
            }
            if (CurrentState == ResetPasswordStateNames.SendConfirmation)
            {
                // This selects "email", the first of the two types.
                CurrentNotificationType = NotificationTypes.First();
            }
            if (CurrentState == ResetPasswordStateNames.VerificationCodeExpired)
            {
                // The message is read from the resource table, so its text follows the current UI
                // culture.
                ErrorMessage = Resources.Settings_ResetPasswordView_VerificationCodeExpired;
            }
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Sets the password validator.
        /// </summary>
        /// <param name="passwordRules">The password rules.</param>
        protected void SetPasswordValidator(PasswordRules passwordRules)
        {
            // The expression parses as (passwordRules is null) == false, so a null argument leaves
            // any earlier PasswordValidator in place.
            if (passwordRules is null == false)
            {
                // Each regex is a lookahead anchored at the start, so it checks one condition over
                // the whole text without consuming it. With a minimum length of 8, the pattern
                // becomes "^(?=.{8,})" and needs eight or more non-newline characters. The length
                // rule's last argument is true only when the minimum is above zero, and each
                // character-class rule takes its last argument from the matching flag. The list
                // ends with a comparison rule whose message says the new and confirmation
                // passwords must be equal.
                PasswordValidator = new SecureStringValidator(new List<ISecureStringRule>
                {
                    new SecureStringRegExValidationRule("PasswordMinLength",  string.Format(Resources.Settings_Password_AMinimumOfCharacters, passwordRules.PasswordMinLength), "^(?=.{" + passwordRules.PasswordMinLength.ToString() + ",})", passwordRules.PasswordMinLength > 0),
                    new SecureStringRegExValidationRule("PasswordLowerChar", Resources.Settings_Password_IncludeAtLeastOneLowercaseCharacter, "^(?=.*[a-z])", passwordRules.PasswordLowerChar),
                    new SecureStringRegExValidationRule("PasswordUpperChar", Resources.Settings_Password_IncludeAtLeastOneUppercaseCharacter, "^(?=.*[A-Z])", passwordRules.PasswordUpperChar),
                    new SecureStringRegExValidationRule("PasswordNumericChar", Resources.Settings_Password_IncludeAtLeastOneNumericCharacter, @"^(?=.*\d)", passwordRules.PasswordNumericChar),
                    new SecureStringRegExValidationRule("PasswordSpecialChar", Resources.Settings_Password_IncludeAtLeastOneSpecialCharacter, @"^(?=.*[\(\)\{\}\[\]*+=/\-_<>?~&^%$£!@#$.;])", passwordRules.PasswordSpecialChar),
                    new SecureStringEqualComparisonRule("NewAndConfirmationPwdAreEqual", Resources.Settings_Password_NewAndConfirmPasswordsMustBeEquals, true)
                });
            }
        }

        #endregion


        #region IAuthenticationMethodPasswordResetViewModel Implementation

        /// <inheritdoc/>
        public ImageSource CaptchaImage { get; set; }


        /// <inheritdoc/>
        public System.Windows.Input.ICommand Cancel { get; }


        /// <inheritdoc/>
        public NotificationTypeModel CurrentNotificationType { get; set; }


        /// <inheritdoc/>
        public ResetPasswordStateNames CurrentState { get; set; }
        

        /// <inheritdoc/>
        public string ErrorMessage { get; set; }


        /// <inheritdoc/>
        public bool HasErrorMessage { get; }


        /// <inheritdoc/>
        public bool HasErrors { get; }


        /// <inheritdoc/>
        public bool IsNewPasswordValid { get; }


        /// <inheritdoc/>
        public string NotificationDeliveryMessage { get; }


        /// <inheritdoc/>
        public ObservableCollection<NotificationTypeModel> NotificationTypes { get; set; }


        /// <inheritdoc/>
        public SecureStringValidator PasswordValidator { get; set; }

        
        /// <inheritdoc/>
        public string ResetCode { get; set; }


        /// <inheritdoc/>
        public System.Windows.Input.ICommand RequestResetCommand { get; }


        /// <inheritdoc/>
        public ICommand ResetPasswordCommand { get; }


        /// <inheritdoc/>
        public string ResultToken { get; set; }


        /// <inheritdoc/>
        public System.Windows.Input.ICommand SendConfirmationCommand { get; }

        
        /// <inheritdoc/>
        public System.Windows.Input.ICommand SendNotificationCommand { get; }


        /// <inheritdoc/>
        public ICommand SmsHelpCommand { get; }


        /// <inheritdoc/>
        public System.Security.SecureString SecureConfirmNewPassword { get; set; }


        /// <inheritdoc/>
        public System.Security.SecureString SecureNewPassword { get; set; }


        /// <inheritdoc/>
        public ICommand ValidateCaptchaCommand { get; }


        /// <inheritdoc/>
        public bool IsBusy { get; set; }


        /// <inheritdoc/>
        public string CaptchaText { get; set; }


        /// <inheritdoc/>
        public bool IsSmsPolicyToggled { get; set; }


        /// <inheritdoc/>
        public bool IsTermsAndCondToggled { get; set; }


        #endregion


        #region INotifyDataErrorInfo Implementation

        /// <inheritdoc/>
        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;


        /// <inheritdoc/>
        public IEnumerable GetErrors(string propertyName)
        {
            // The return value carries no error entries for any property name, whatever name is
            // passed.
            return null;
        }


        /// <inheritdoc/>
        public Task<bool> PerformPasswordResetAsync()
        {
            return null;
        }


        /// <inheritdoc/>
        public Task<bool> RequestPasswordResetAsync()
        {
            return null;
        }


        /// <inheritdoc/>
        public Task<bool> SendConfirmationAsync()
        {
            return null;
        }


        /// <inheritdoc/>
        public Task<bool> SendNotificationAsync()
        {
            return null;
        }


        /// <inheritdoc/>
        public void SetErrorOnProperty(string propertyName, string errorMessage)
        {
        }
        #endregion
    }
}
