/*
 * Contract for a service that manages login to the cloud service: it exposes the available
 * authentication methods as view models, logs in with or without a password model, and reports
 * changes through AuthenticationStateChanged. It also tests logins, updates and saves credentials,
 * fetches password rules and runs a multi-step password reset. It must be initialised before use.
 */
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    public interface IAuthenticationService : IRequireInitialisation
    {
        event EventHandler<AuthenticationStateChangedEventArgs> AuthenticationStateChanged;

        bool IsAuthenticated { get; }
        IAuthenticationMethodViewModel GetAuthMethodVm(AuthMethodType authType);
        ObservableCollection<IAuthenticationMethodViewModel> GetAuthMethodVmList();

        Task<ObservableCollection<IAuthenticationMethodViewModel>> RefreshAsync(TaskScheduler taskScheduler);
        Task<AuthState> GetAuthStatesAsync();
        Task<AuthState> LoginAsync(IPasswordAuthenticationMethodViewModel vm);
        Task<AuthState> LoginAsync();
        Task<TestLoginResult> TestLoginAsync(IPasswordAuthenticationMethodViewModel vm);
        Task<string> UpdatePasswordAsync(IPasswordAuthenticationMethodViewModel vm);

        Task<bool> IsFullLoginRequiredAsync(AuthMethodType authMethodType);
        Task<bool> SaveLoginCredentialsAsync(IPasswordAuthenticationMethodViewModel vm);

        Task<PasswordRules> GetPasswordRules();
        /// <summary>
        /// Reset steps run in order: request, validate captcha, send notification, confirm code,
        /// perform reset; every step after the first takes the token string, and the last two also
        /// take the reset code.
        /// </summary>
        Task<RequestResetCloudPasswordResultData> ResetPasswordRequestResetAsync();
		Task<ValidateCaptchaResetCloudPasswordResultData> ResetPasswordValidateCaptchaAsync(string token, string captchaText);
		Task<SendNotificationResetPasswordResultData> ResetPasswordSendNotificationAsync(string token, string notificationType);
		Task<SendConfirmationResetCloudPasswordResultData> ResetPasswordSendConfirmationAsync(string token, string resetCode);
		Task<ResetPasswordResultData> ResetPasswordPerformResetAsync(string token, string resetCode, string newpassword);

        /// <summary>
        /// Reports a connectivity problem as a returned Exception rather than by throwing;
        /// checkAuthentication extends the check to login.
        /// </summary>
        Task<Exception> CheckServiceConnectivityAsync(bool checkAuthentication);

        /// <summary>
        /// Discards credentials held for the current session.
        /// </summary>
        void FlushSessionCredentials();
    }
}
