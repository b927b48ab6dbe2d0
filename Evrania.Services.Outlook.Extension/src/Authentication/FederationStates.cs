namespace Evrania.Services.Outlook.Extension.Authentication
{
    /// <summary>
    /// Lists the states that federated Single-Sign-On (SSO) authentication can be in.
    /// </summary>
    public enum FederationStates
    {
        /// <summary>
        /// Identifies the default federated SSO state for an non-inizialized instance property.
        /// </summary>
        Unknown,

        /// <summary>
        /// Identifies the ready state, when a new authentication process is initiated by the user.
        /// </summary>
        Ready,

        /// <summary>
        /// Identifies the state in which the system is fetching data of the SSO provider configured for a user.
        /// </summary>
        FetchingIdpData,

        /// <summary>
        /// Identifies the state in which the all data of the SSO provider of an user have been retrieved.
        /// </summary>
        IdpDataRetrieved,

        /// <summary>
        /// Identifies the state in which the system is loading the external page of the SSO provider.
        /// </summary>
        HandoverToSsoProvider,

        /// <summary>
        /// Identifies the state in which the system has successfully authenticated against the SSO provider.
        /// </summary>
        SsoProviderCompleted,

        /// <summary>
        /// Identifies the state in which the system is retrieving the binding information to be used by Outlook.
        /// </summary>
        FetchingBinding,

        /// <summary>
        /// Identifies a success state where the authentication flow has completed.
        /// </summary>
        AuthenticationCompleted,

        /// <summary>
        /// Identifies an error state where the user has provided invalid credentials during the SSO authentication process.
        /// </summary>
        InvalidCredentials,

        /// <summary>
        /// Identifies an error state where a certificate error has been detected.
        /// </summary>
        CertificateError,

        /// <summary>
        /// Identifies an error state where the SAML key provided is empty or invalid.
        /// </summary>
        InvalidSamlKey,

        /// <summary>
        /// Identifies an error state where the SSO Provider has returned an HTTP 5xx status code.
        /// </summary>
        InternalServerError,

        /// <summary>
        /// Identifies an error state where a page error is encountered. Usually means the server returns a 404 status code.
        /// </summary>
        PageError,

        /// <summary>
        /// Identifies a generic error state where the authentication cannot complete.
        /// </summary>
        Failed,

        NotStarted = Unknown,

        FetchingRedirectInformation = FetchingIdpData,

        SsoAuthenticationSucceed = AuthenticationCompleted,

        PostValidationInformationFailed = Failed,

        InvalidCertificate = CertificateError,

        WrongUrl = PageError
    }
}
