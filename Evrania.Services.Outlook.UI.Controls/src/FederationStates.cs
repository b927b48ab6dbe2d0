namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// The federated SSO states an <see cref="SsoControl"/> shows a page for. The values match the extension's
    /// Authentication.FederationStates, which the infrastructure's FederationConverter casts to this type by value.
    /// </summary>
    public enum FederationStates
    {
        Unknown,

        Ready,

        FetchingIdpData,

        IdpDataRetrieved,

        HandoverToSsoProvider,

        SsoProviderCompleted,

        FetchingBinding,

        AuthenticationCompleted,

        InvalidCredentials,

        CertificateError,

        InvalidSamlKey,

        InternalServerError,

        PageError,

        Failed,
    }
}
