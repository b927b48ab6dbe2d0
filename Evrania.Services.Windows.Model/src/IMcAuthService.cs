/*
 * Declares the authentication operations against a service URL for a mailbox: full authentication,
 * fetching single sign-on data, a credential test, and logout of a binding.
 */
using System.Collections.Specialized;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

using System;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Interface covering authentication functions
    /// </summary>
    internal interface IMcAuthService
    {
        /// <summary>
        /// Receives both tunnelled authenticator callbacks with the method type and parameters;
        /// oldToken is optional and defaults to null.
        /// </summary>
        McAuthServiceResponse Authenticate(Uri serviceUrl,
            string mailboxAddress, AuthMethodType authMethodType,
            NameValueCollection parameters,
            ITunnelledIntergatedAuthenticator authenticator,
            ITunnelledSsoAuthenticator ssoAuthenticator,
            string oldToken = null);

        SingleSignOnData GetSsoData(Uri serviceUrl, string mailboxAddress);

        McAuthTestAuthenticationResponse TestAuthentication(Uri serviceUrl,
            string mailboxAddress, AuthMethodType authMethodType,
            NameValueCollection parameters);

        bool Logout(string currentBinding);
    }
}
