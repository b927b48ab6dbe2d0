namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// Values from Forbidden through LegacySingleStepBlocked carry implicit numbers, so inserting a
    /// member in the middle shifts every later value. The enum parallels GlobalAuthStatus, but its
    /// numbering is different.
    /// </summary>
    public enum AuthMethodStatus
    {
        /// <summary>
        /// This auth method is forbidden for the user.
        /// </summary>
        Forbidden = 0,

        /// <summary>
        /// This auth method has not been tried.
        /// </summary>
        NotTried,

        /// <summary>
        /// This auth method succeeded. Access key should be available.
        /// </summary>
        Succeeded,

        /// <summary>
        /// This auth method failed, tried to use next method.
        /// </summary>
        Failed,

        /// <summary>
        /// The credential submitted is invalid (for example, wrong password).
        /// Next auth method should be used again if any (without a credential).
        /// </summary>
        InvalidCredential,

        /// <summary>
        /// This method requires a verification code be submitted to complete auth.
        /// </summary>
        VerificationCodeRequired,

        /// <summary>
        /// The submitted verification code was invalid.
        /// </summary>
        InvalidVerificationCode,

        /// <summary>
        /// The submitted verification code is/was valid but expired; new code was sent.
        /// </summary>
        VerificationCodeExpired,

        /// <summary>
        /// The submitted verification code was invalid too many times; new code was sent.
        /// </summary>
        VerificationCodeTooManyAttempts,

        /// <summary>
        /// The administrator changed the authentication method and a new code was sent to the new device.
        /// </summary>
        AdministratorChangedLoginMethod,

        /// <summary>
        /// The client does not support two-step authentication.
        /// </summary>
        TwoStepAuthenticationNotSupported,

        /// <summary>
        /// The entire domain is being logged in with Single Sign On.
        /// </summary>
        SingleSignOnRequired,

        /// <summary>
        /// There is no account-specific session, and user must supply a credential.
        /// </summary>
        NeedCredential,

        /// <summary>
        /// The provided IP is not permitted.
        /// </summary>
        InvalidIpRange,

        /// <summary>
        /// Your account has been locked out due to entering invalid credentials numerous times. As an additional security precaution, you may have been asked for an authorization other than your normal login. Contact your account administrator for more details, or try resetting your password.
        /// </summary>
        AccountLockedOut,

        /// <summary>
        /// not yet supported... NTLM authentication not supported any more
        /// </summary>
        AccessKeyCannotBeRefreshed,

        /// <summary>
        /// Remote wipe has been requested
        /// </summary>
        RemoteWipeRequested,

        /// <summary>
        /// Too many device bindings for one user
        /// </summary>
        TooManyBindings,

        /// <summary>
        /// Your password has expired, change it - Outlook for Mac and iOS
        /// </summary>
        PasswordExpired,

        /// <summary>
        /// Please check that your device time/date/time zone is set properly.
        /// </summary>
        DeviceTimeSkewed,

        /// <summary>
        /// No internet connection available.
        /// </summary>
        NoInternetConnection,

        /// <summary>
        /// no azure configuration to run
        /// </summary>
        DomainNotManagedOnGrid,

        /// <summary>
        /// AD auth method is not configured <seealso cref="Shared.Authentication.Interfaces.Responses.AuthMethodStatus.NotFound"/>
        /// </summary>
        NotFound,

        /// <summary>
        /// This method requires a verification code be submitted to complete auth using outlook.
        /// </summary>
        VerificationCodeRequiredTotp,

        /// <summary>
        /// The You access Evrania through the Outlook plug-in, which is not supported by this version of the plug-in.
        /// </summary>
        EndOfLifeExpired,

        /// <summary>
        /// No summary here; this value sits between EndOfLifeExpired and LegacySingleStepBlocked,
        /// and its position fixes its numeric value.
        /// </summary>
        ApplicationDisabled,

        /// <summary>
        /// no 2fa fallback
        /// </summary>
        LegacySingleStepBlocked,

        // Names the callers in the other parts use; "A = B" names the existing value B.
        AccessDenied,
        AccountIsDisabled,
        ActiveForUser,
        ApprovalPending,
        AuthTypeLockedOut,
        Available,
        Basic,
        BasicFailure,
        BlockedInternationally,
        Cancelled,
        ChallengeResponseNotMatch,
        ChallengeResponseRequired,
        Completed,
        Configured,
        Denied,
        Disabled,
        DisabledByAdmin,
        Error,
        FederatedPending,
        InitialClientRegistrantionRequired,
        InvalidLogin,
        InvalidSingleSignOn,
        InvalidWbsReference,
        InvalidWorkstation,
        KnowledgeBasedQuestionsRequired,
        LoginTypeChanged,
        MaxLoginAttemptsReached,
        McClientAuthNeeded,
        MsdPending,
        MultipleFactorAccountLocked,
        MultipleFactorAuthenticationAborted,
        MultipleFactorAuthenticationException,
        MultipleFactorAuthenticationFailed,
        MultipleFactorAuthenticationInvalidCode,
        MultipleFactorAuthenticationSpoofDetected,
        MultipleFactorAuthenticationTimeout,
        MultipleFactorAuthenticationUnavailable,
        NewUserRegistrationRequired,
        NotCompleted,
        OAuthAccessDenied,
        OAuthAuthenticationAborted,
        OAuthBadClientConfiguration,
        OAuthInvalidClientGrant,
        OAuthInvalidRequest,
        OAuthInvalidRequestScope,
        OAuthInvalidResource,
        OAuthInvalidTokenGrant,
        OAuthNonInteractiveAccessDenied,
        OAuthServerUnavailable,
        OAuthUnauthorizedClient,
        PasswordChangeRequired,
        PasswordComplexityInvalid,
        PasswordInvalidOnPresenceOfLockoutWarning,
        PolicyForbidden,
        RateLimitExceeded,
        ReCaptchaFailed,
        ReCaptchaFailedTooManyAttempts,
        ReCaptchaRequired,
        RegistrationRequired,
        RequiredCredentialSecureMessagingPortal,
        RequiredTotpRegistration,
        RequiredTotpRegistrationAndTwoStepVerification,
        SsoKeyRequired,
        TemporaryLock,
        TestFailed,
        TokenCreationFailed,
        TokenExpired,
        TokenProviderFailure,
        TwoStepApplicationAuthenticationRequired,
        TwoStepAuthenticationFailed,
        TwoStepAuthenticationSetupRequired,
        TwoStepMobileAuthenticationRequired,
        TwoStepNumberAuthenticationRequired,
        TwoStepNumberAuthenticationTotpRequired,
        UnableToAuthenticateUser,
        Unfinished,
        Unknown,
        UnknownLoginWarning,
        UserIsDisabled,
        UserNotFound,
        VerificationFailed,
        UnTried = NotTried,
        Success = Succeeded,
        OK = Succeeded,
        Granted = Succeeded,
        Authenticated = Succeeded,
        Valid = Succeeded,
        AuthenticationFailed = Failed,
        InvalidCredentials = InvalidCredential,
        BasicFailedLogin = InvalidCredential,
        IncorrectVerificationCode = InvalidVerificationCode,
        AppDisabled = ApplicationDisabled,
        TwoStepAuthenticationRequired = VerificationCodeRequired,
        TwoStepVerificationRequired = VerificationCodeRequired,
        RequiredTwoStepVerification = VerificationCodeRequired,
        TwoStepAuthenticationTotpRequired = VerificationCodeRequiredTotp,
        TwoStepTotpAuthenticationRequired = VerificationCodeRequiredTotp,
        UserAccountLocked = AccountLockedOut,
        PasswordRequired = NeedCredential,
        LegacySingleStepAuthenticationDisabled = LegacySingleStepBlocked,
        Unreachable = NoInternetConnection
    }
}
