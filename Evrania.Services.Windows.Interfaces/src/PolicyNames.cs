/*
 * Names the policy settings, in groups for preferences, web proxy, persistence, service logging,
 * single sign-on and discovery.
 */
namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum PolicyNames
    {
        Preferences,
        PreventPreferencesUpdate,
        PreventHoldNotificationUpdate,

        WebProxy,
        PreventWebProxySettingsUpdate,
        PreventWebProxySecurityUpdate,

        Persistence,
        MaxDataCacheSizeInMB,

        Service,
        LogDirectory,
        LogUsername,
        LoggingOverrideDataFolder,
        LogRolling,

        /// <summary>
        /// The three Sso entries cover whether a domain is required, a timeout in seconds and a
        /// limit on attempts.
        /// </summary>
        SsoAutoAuthenticationRequiresDomain,
        SsoAutoAuthenticationTimeoutSeconds,
        SsoMaxAutoAuthenticationAttempts,

        DiscoverydOverrideUrl,

        DiscoveryWorkarounds
    }
}
