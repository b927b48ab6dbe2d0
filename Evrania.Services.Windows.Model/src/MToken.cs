using System;
namespace Evrania.Services.Windows.Model {

    /// <summary>
    /// Object representation of a Evrania authentication token
    ///
    /// Class will allow c# semantic for string/MToken conversion
    /// </summary>
    public class MToken {
        /// <summary>
        /// Only the exact upper-case prefix is recognised here. A lower-case "mtoken:" token is
        /// neither prefixed again nor typed.
        /// </summary>
        public const string MtokenPrefix = "MTOKEN:";
        private const string XtokenPrefix = "XTOKEN:";
        private const int LegacySmashLength = 40; // a legacy length indicator of a smash (XToken)

        private readonly string _token;
        private readonly MTokenType _type;

        /// <summary>
        /// A new MToken passing in a raw token string from the server
        /// Lazy typing of strings.
        /// </summary>
        /// <param name="token"></param>
        public MToken(string token) {
            // check for nulls
            if (token == null) {
                throw new ArgumentNullException("token");
            }

            // The token is stored as given. Only an unprefixed, non-legacy string gets the MToken
            // prefix added below.
            this._token = token;
            // determin type based on contents of string
            if (token.StartsWith(MtokenPrefix)) {
                _type = MTokenType.MToken;
            } else if (token.StartsWith(XtokenPrefix) || token.Length == LegacySmashLength) {
                _type = MTokenType.XToken;
            } else if (!token.ToUpperInvariant().StartsWith(MtokenPrefix)) {
                // For example "abc" becomes "MTOKEN:abc" and is typed MToken.
                _token = MtokenPrefix + token;
                _type = MTokenType.MToken;
            }
        }

        /// <summary>
        /// The MTokenType of this MToken object
        /// </summary>
        public MTokenType MTokenType {
            get {
                return _type;
            }
        }

        /// <summary>
        /// Overridden - Returns the string representation of this MToken as a string
        /// </summary>
        /// <returns>This MToken object as a string</returns>
        public override string ToString() {
            return _token;
        }

        /// <summary>
        /// Converts the string into a evrania authentication token MToken object
        /// Allows for strict typing on string and MToken implementation.
        /// </summary>
        /// <param name="mtoken"></param>
        public static explicit operator string(MToken mtoken) {
            // Returns the possibly prefixed form, not the string that was passed in.
            return mtoken._token;
        }

        /// <summary>
        /// Converts the evrania authentication token object on to the MToken object.
        /// </summary>
        /// <param name="token"></param>
        public static explicit operator MToken(string token) {
            return new MToken(token);
        }
    }

}
