/*
 * Extends the authentication method contract for password logins. The current, new and
 * confirmation passwords are held as SecureString values, with a password validator. It adds a
 * verification code with its delivery address and method, two-step and Totp registration flags, a
 * registration URL, a change status and a busy flag. Commands cover reset, change request, update
 * and SMS help.
 */
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public interface IPasswordAuthenticationMethodViewModel : IAuthenticationMethodViewModel
    {
        System.Security.SecureString SecurePassword { get; set; }

        System.Security.SecureString SecureNewPassword { get; set; }

        System.Security.SecureString SecureConfirmNewPassword { get; set; }

        /// <summary>
        /// These are get-only, so change and reset availability come from the implementation rather
        /// than from callers.
        /// </summary>
        bool CanChangePassword { get; }

        bool CanResetPassword { get; }

        string VerificationCode { get; set; }

        bool IsTwoStepAuthentication { get; set; }

        string RegistrationUrl { get; set; }

        bool IsTotpRegistrationProcessActive { get; set; }

        string VerificationCodeDeliveryAddress { get; set; }

        VerificationCodeDeliveryMethod VerificationCodeDeliveryMethod { get; set; }

        MethodActionStatus ChangeStatus { get; set; }

        ICommand ResetPassword { get; set; }

        ICommand RequestChangePassword { get; set; }

        ICommand UpdatePassword { get; set; }

        ICommand SmsHelpCommand { get; set; }

        bool IsBusy { get; set; }

        void ResetSecureFields();

        SecureStringValidator PasswordValidator { get; set; }
    }
}
