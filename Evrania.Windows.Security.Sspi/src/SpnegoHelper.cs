using System;
using System.Collections.Specialized;

namespace Evrania.Windows.Security.Sspi
{
    /// <summary>
    /// A challenge token the server sent in a Negotiate exchange.
    /// </summary>
    public class SpnegoChallenge
    {
        public SpnegoChallenge(byte[] token)
        {
            Token = token;
        }

        public byte[] Token { get; }
    }

    /// <summary>
    /// Reads and writes the Negotiate tokens of the cloud API's integrated sign-in (v2): the
    /// request header is "Negotiate-WIA &lt;base64 token&gt;", the challenge comes back as
    /// "Negotiate… &lt;base64 token&gt;" in WWW-Authenticate or in an error message.
    /// </summary>
    public static class SpnegoHelper
    {
        private const string AuthorizationHeaderName = "Authorization";
        private const string AuthenticateHeaderName = "WWW-Authenticate";
        private const string Scheme = "Negotiate";
        private const string SchemeV2 = "Negotiate-WIA";

        public static void SetAuthHeaderV2(NameValueCollection headers, byte[] token)
        {
            headers[AuthorizationHeaderName] = SchemeV2 + " " + Convert.ToBase64String(token);
        }

        /// <summary>
        /// The first Negotiate challenge among the WWW-Authenticate headers, or null.
        /// </summary>
        public static SpnegoChallenge GetChallenge(NameValueCollection headers)
        {
            string[] values = headers?.GetValues(AuthenticateHeaderName);
            if (values == null)
                return null;
            foreach (string value in values)
            {
                SpnegoChallenge challenge = FromString(value);
                if (challenge != null)
                    return challenge;
            }
            return null;
        }

        /// <summary>
        /// Reads "Negotiate… &lt;base64&gt;" or a bare base64 token; null when the text is neither.
        /// </summary>
        public static SpnegoChallenge FromString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            string[] parts = value.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2 && !parts[0].StartsWith(Scheme, StringComparison.OrdinalIgnoreCase))
                return null;
            try
            {
                return new SpnegoChallenge(Convert.FromBase64String(parts[parts.Length - 1].Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// The realm (server host) of a "Negotiate-WIA" discovery entry's argument.
        /// </summary>
        public static string GetRealm(string value)
        {
            return value?.Trim().Trim('"');
        }
    }
}
