namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// None is -1 so the real methods can start at 0 and be used as array indexes without gaps.
    /// </summary>
    public enum AuthMethodType
    {
        None = -1,
        // first 4 methods must be ordered exactly as in Brain\src\cfg\common-user.cfg\source\cfg\common-user.cfg\public\authentication\methods.lua and should not have gaps between index values because some arrays are constructed for these values and have no gaps in them.

        BasicCloud = 0, // Account is created on the cloud and will authenticate here.
        /// <summary>
        /// Values 0 to 3 must stay contiguous and in this order, per the comment above.
        /// </summary>
        BasicAd = 1, // Credential will be passed to configured AD for authentication.
        Integrated = 2, // Authentication will go through cloud authenticator that will enforce policies.
        SingleSignOn = 3,

        // Names the callers in the other parts use; "A = B" names the existing value B.
        Azure,
        OAuth2,
        ManualLogin,
        ManuallyEnteredUsernamePassword,
        CredentialOutlook,
        CredentialSecureMessagingPortal,
        Federation,
        Unknown = None,
        Cloud = BasicCloud,
        PasswordCloud = BasicCloud,
        Password = BasicCloud,
        Normal = BasicCloud,
        Evrania = BasicCloud,
        ActiveDirectory = BasicAd,
        Domain = BasicAd,
        ClientCertificate = BasicAd,
        IntegratedWindows = Integrated,
        IntegratedWindowsAuthentication = Integrated,
        IntegratedAuthentication = Integrated,
        Sso = SingleSignOn,
        Saml = SingleSignOn,
        SsoIdpIntegration = SingleSignOn,
        MsdSso = SingleSignOn,
        IntegratedSso = SingleSignOn
    }
}
