namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// Succeeded is 0 and the rest count upward implicitly. The order differs from
    /// AuthMethodStatus, so mapping between the two must go by name, not by number.
    /// </summary>
    public enum GlobalAuthStatus
    {
        Succeeded = 0,
        Forbidden,
        Offline,
        ConnectFailed,
        UserNotRecognized,
        UserNotConfigured,
        NoAuthenticationMethodsAvailable,
        InvalidCredential,
        NeedCredential,
        Failed,
        NotFromValidIp,
        VerificationCodeRequired,
        InvalidVerificationCode,
        VerificationCodeExpired,
        VerificationCodeTooManyAttempts,
        AdministratorChangedLoginMethod,
        TwoStepAuthenticationNotSupported,
        SingleSignOnRequired,
        AccountLockedOut,
        AccessKeyCannotBeRefreshed,
        /// <summary>
        /// On this status the client is expected to un-configure itself at once.
        /// </summary>
        RemoteWipeRequested, // dictates that the remote support has wiped this mobile device and we should immediately un-configure evrania
        TooManyBindings, // hopefully abstracts to User: You have reached the maximum number of bindings Evrania allows you. Use your Evrania desktop app to remove a binding and try adding a new one.
        PasswordExpired,
        DeviceTimeSkewed,
        NoInternetConnection,
        /// <summary>
        /// Means the cloud-side configuration for the domain is missing.
        /// </summary>
        DomainNotManagedOnGrid, // Domain needs to be configured in the cloud, azure auth configuration is missing 
        NotFound, // AD auth method is not configured <seealso cref="Shared.Authentication.Interfaces.Responses.AuthMethodStatus.NotFound"/>  
        VerificationCodeRequiredTotp,
        EndOfLifeExpired,
        ApplicationDisabled,
        LegacySingleStepBlocked
    }
}
