/*
 * Translates between two authentication status enums, AuthMethodStatus and GlobalAuthStatus, and
 * between either of them and a plain bool. Each enum-to-enum method is a switch that maps
 * same-named members across and sends any value it does not list to Unknown. The two maps are not
 * exact inverses. GlobalAuthStatus has members, such as ServerUnavailable or
 * UsernameFormatNotValid, that fold into a nearby AuthMethodStatus, so a round trip from
 * GlobalAuthStatus can land on a different member. The bool conversions keep only granted versus
 * not granted, so a round trip through bool turns every failure into Denied.
 */
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    /// <summary>
    /// Class AuthenticationExtensions.
    /// </summary>
    public static class AuthenticationExtensions
    {
        /// <summary>
        /// Convert the specified value to GlobalAuthStatus.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>GlobalAuthStatus.</returns>
        public static GlobalAuthStatus ConvertToGlobalAuthStatus(this AuthMethodStatus value)
        {
            // There is one case per AuthMethodStatus member. A member added to that enum needs its
            // own case here; otherwise it falls to the default and is reported as Unknown.
            switch (value)
            {
                // This is the only renamed pair in this direction. ConvertToAuthMethodStatus maps
                // AuthenticationAborted back to Cancelled, so this pair survives a round trip.
                case AuthMethodStatus.Cancelled:
                    return GlobalAuthStatus.AuthenticationAborted;
                case AuthMethodStatus.Denied:
                    return GlobalAuthStatus.Denied;
                // Granted is the only member that ConvertToBool turns into true, in either enum.
                case AuthMethodStatus.Granted:
                    return GlobalAuthStatus.Granted;
                case AuthMethodStatus.InvalidCredentials:
                    return GlobalAuthStatus.InvalidCredentials;
                // InvalidLogin becomes LoginFailure. The reverse map sends both LoginFailure and
                // UsernameFormatNotValid to InvalidLogin, so InvalidLogin always comes back as
                // LoginFailure.
                case AuthMethodStatus.InvalidLogin:
                    return GlobalAuthStatus.LoginFailure;
                // The multiple-factor members carry the same names in both enums and map one to
                // one.
                case AuthMethodStatus.MultipleFactorAccountLocked:
                    return GlobalAuthStatus.MultipleFactorAccountLocked;
                case AuthMethodStatus.MultipleFactorAuthenticationUnavailable:
                    return GlobalAuthStatus.MultipleFactorAuthenticationUnavailable;
                case AuthMethodStatus.MultipleFactorAuthenticationAborted:
                    return GlobalAuthStatus.MultipleFactorAuthenticationAborted;
                case AuthMethodStatus.MultipleFactorAuthenticationException:
                    return GlobalAuthStatus.MultipleFactorAuthenticationException;
                case AuthMethodStatus.MultipleFactorAuthenticationFailed:
                    return GlobalAuthStatus.MultipleFactorAuthenticationFailed;
                case AuthMethodStatus.MultipleFactorAuthenticationInvalidCode:
                    return GlobalAuthStatus.MultipleFactorAuthenticationInvalidCode;
                case AuthMethodStatus.MultipleFactorAuthenticationSpoofDetected:
                    return GlobalAuthStatus.MultipleFactorAuthenticationSpoofDetected;
                case AuthMethodStatus.MultipleFactorAuthenticationTimeout:
                    return GlobalAuthStatus.MultipleFactorAuthenticationTimeout;
                // The OAuth members also map by name. OAuthServerUnavailable is also the target of
                // GlobalAuthStatus.ServerUnavailable in the reverse map.
                case AuthMethodStatus.OAuthAccessDenied:
                    return GlobalAuthStatus.OAuthAccessDenied;
                case AuthMethodStatus.OAuthAuthenticationAborted:
                    return GlobalAuthStatus.OAuthAuthenticationAborted;
                case AuthMethodStatus.OAuthBadClientConfiguration:
                    return GlobalAuthStatus.OAuthBadClientConfiguration;
                case AuthMethodStatus.OAuthInvalidClientGrant:
                    return GlobalAuthStatus.OAuthInvalidClientGrant;
                case AuthMethodStatus.OAuthInvalidRequest:
                    return GlobalAuthStatus.OAuthInvalidRequest;
                case AuthMethodStatus.OAuthInvalidRequestScope:
                    return GlobalAuthStatus.OAuthInvalidRequestScope;
                case AuthMethodStatus.OAuthInvalidResource:
                    return GlobalAuthStatus.OAuthInvalidResource;
                case AuthMethodStatus.OAuthInvalidTokenGrant:
                    return GlobalAuthStatus.OAuthInvalidTokenGrant;
                case AuthMethodStatus.OAuthServerUnavailable:
                    return GlobalAuthStatus.OAuthServerUnavailable;
                case AuthMethodStatus.OAuthUnauthorizedClient:
                    return GlobalAuthStatus.OAuthUnauthorizedClient;
                case AuthMethodStatus.OAuthNonInteractiveAccessDenied:
                    return GlobalAuthStatus.OAuthNonInteractiveAccessDenied;
                case AuthMethodStatus.TokenProviderFailure:
                    return GlobalAuthStatus.TokenProviderFailure;
                case AuthMethodStatus.Unknown:
                    return GlobalAuthStatus.Unknown;
                // A value matched by no case, such as an integer cast to AuthMethodStatus that
                // names no member, yields Unknown rather than an exception.
                default:
                    return GlobalAuthStatus.Unknown;
            }
        }

        /// <summary>
        /// Convert the specified value to AuthMethodStatus.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>AuthMethodStatus.</returns>
        public static AuthMethodStatus ConvertToAuthMethodStatus(this GlobalAuthStatus value)
        {
            // Several GlobalAuthStatus members share a target here, so this map loses information.
            // For example, ServerUnavailable and OAuthServerUnavailable both become
            // OAuthServerUnavailable.
            switch (value)
            {
                case GlobalAuthStatus.Granted:
                    return AuthMethodStatus.Granted;
                case GlobalAuthStatus.AuthenticationAborted:
                    return AuthMethodStatus.Cancelled;
                // ServerUnavailable has no plain counterpart in AuthMethodStatus, so it is folded
                // into OAuthServerUnavailable. Converted back, it becomes
                // GlobalAuthStatus.OAuthServerUnavailable, not ServerUnavailable.
                case GlobalAuthStatus.ServerUnavailable:
                    return AuthMethodStatus.OAuthServerUnavailable;
                // An invalid OAuth access token is reported as InvalidCredentials, so it reads
                // back as GlobalAuthStatus.InvalidCredentials.
                case GlobalAuthStatus.OAuthAccessTokenInvalid:
                    return AuthMethodStatus.InvalidCredentials;
                // A badly formatted user name counts as InvalidLogin, the same result that
                // LoginFailure gets below.
                case GlobalAuthStatus.UsernameFormatNotValid:
                    return AuthMethodStatus.InvalidLogin;
                case GlobalAuthStatus.Denied:
                    return AuthMethodStatus.Denied;
                // AuthChannelUnavailable has no matching AuthMethodStatus member and becomes
                // Unknown, which reads back as Unknown.
                case GlobalAuthStatus.AuthChannelUnavailable:
                    return AuthMethodStatus.Unknown;
                case GlobalAuthStatus.LoginFailure:
                    return AuthMethodStatus.InvalidLogin;
                case GlobalAuthStatus.OAuthAccessDenied:
                    return AuthMethodStatus.OAuthAccessDenied;
                case GlobalAuthStatus.InvalidCredentials:
                    return AuthMethodStatus.InvalidCredentials;
                case GlobalAuthStatus.OAuthAuthenticationAborted:
                    return AuthMethodStatus.OAuthAuthenticationAborted;
                case GlobalAuthStatus.MultipleFactorAccountLocked:
                    return AuthMethodStatus.MultipleFactorAccountLocked;
                case GlobalAuthStatus.MultipleFactorAuthenticationUnavailable:
                    return AuthMethodStatus.MultipleFactorAuthenticationUnavailable;
                case GlobalAuthStatus.MultipleFactorAuthenticationAborted:
                    return AuthMethodStatus.MultipleFactorAuthenticationAborted;
                case GlobalAuthStatus.MultipleFactorAuthenticationException:
                    return AuthMethodStatus.MultipleFactorAuthenticationException;
                case GlobalAuthStatus.MultipleFactorAuthenticationFailed:
                    return AuthMethodStatus.MultipleFactorAuthenticationFailed;
                case GlobalAuthStatus.MultipleFactorAuthenticationInvalidCode:
                    return AuthMethodStatus.MultipleFactorAuthenticationInvalidCode;
                case GlobalAuthStatus.MultipleFactorAuthenticationSpoofDetected:
                    return AuthMethodStatus.MultipleFactorAuthenticationSpoofDetected;
                case GlobalAuthStatus.MultipleFactorAuthenticationTimeout:
                    return AuthMethodStatus.MultipleFactorAuthenticationTimeout;
                case GlobalAuthStatus.OAuthBadClientConfiguration:
                    return AuthMethodStatus.OAuthBadClientConfiguration;
                case GlobalAuthStatus.OAuthInvalidClientGrant:
                    return AuthMethodStatus.OAuthInvalidClientGrant;
                case GlobalAuthStatus.OAuthInvalidRequest:
                    return AuthMethodStatus.OAuthInvalidRequest;
                case GlobalAuthStatus.OAuthInvalidRequestScope:
                    return AuthMethodStatus.OAuthInvalidRequestScope;
                case GlobalAuthStatus.OAuthInvalidResource:
                    return AuthMethodStatus.OAuthInvalidResource;
                case GlobalAuthStatus.OAuthInvalidTokenGrant:
                    return AuthMethodStatus.OAuthInvalidTokenGrant;
                case GlobalAuthStatus.OAuthServerUnavailable:
                    return AuthMethodStatus.OAuthServerUnavailable;
                case GlobalAuthStatus.OAuthUnauthorizedClient:
                    return AuthMethodStatus.OAuthUnauthorizedClient;
                case GlobalAuthStatus.OAuthNonInteractiveAccessDenied:
                    return AuthMethodStatus.OAuthNonInteractiveAccessDenied;
                case GlobalAuthStatus.TokenProviderFailure:
                    return AuthMethodStatus.TokenProviderFailure;
                case GlobalAuthStatus.Unknown:
                    return AuthMethodStatus.Unknown;
                // As in the other direction, values outside the listed cases fall back to Unknown.
                default:
                    return AuthMethodStatus.Unknown;
            }
        }

        /// <summary>
        /// Convert the specified value to bool.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>bool.</returns>
        public static bool ConvertToBool(this GlobalAuthStatus value)
        {
            // Only Granted yields true; every other status, including Unknown, counts as not
            // granted.
            return value == GlobalAuthStatus.Granted;
        }

        /// <summary>
        /// Convert the specified value to bool.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>bool.</returns>
        public static bool ConvertToBool(this AuthMethodStatus value)
        {
            // The same rule holds for AuthMethodStatus: only Granted yields true.
            return value == AuthMethodStatus.Granted;
        }

        /// <summary>
        /// Convert the specified value to GlobalAuthStatus.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>GlobalAuthStatus.</returns>
        public static GlobalAuthStatus ConvertToGlobalAuthStatus(this bool value)
        {
            // false always maps to Denied. A specific failure such as OAuthAccessDenied, converted
            // to bool and back, therefore becomes Denied.
            return value ? GlobalAuthStatus.Granted : GlobalAuthStatus.Denied;
        }

        /// <summary>
        /// Convert the specified value to AuthMethodStatus.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>AuthMethodStatus.</returns>
        public static AuthMethodStatus ConvertToAuthMethodStatus(this bool value)
        {
            // This mirrors the GlobalAuthStatus version: true gives Granted and false gives
            // Denied.
            return value ? AuthMethodStatus.Granted : AuthMethodStatus.Denied;
        }
    }
}
