using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using System;

namespace Evrania.Services.Windows.Core.Application
{
    /// <summary>
    /// Class <see cref="TunnelledSsoAuthenticatorAdapter"/> adapts the tunnelled sso authentication callback of <see cref="Evrania.Services.Windows.Interfaces.IOutlookCallback"/> to <see cref="ITunnelledSsoAuthenticator"/>
    /// </summary>
    class TunnelledSsoAuthenticatorAdapter : ITunnelledSsoAuthenticator
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards.
        /// </summary>
        readonly Evrania.Services.Windows.Interfaces.IOutlookCallback _oc;

        /// <summary>
        /// Constructs a <see cref="TunnelledSsoAuthenticatorAdapter"/>
        /// </summary>
        /// <param name="oc">Outlook callback the authentication is delegated to</param>
        public TunnelledSsoAuthenticatorAdapter(Evrania.Services.Windows.Interfaces.IOutlookCallback oc)
        {
            // Rejects null here so a missing callback fails at construction instead of at the
            // first authentication.
            if (oc == null) throw new ArgumentNullException(nameof(oc));
            _oc = oc;
        }

        #region ITunnelledSsoAuthenticator members

        /// <summary>
        /// Callback function for the tunnelled single-sign-on authentication.
        /// </summary>
        /// <param name="ssoData"><see cref="SingleSignOnData"/> containing parameters relevant to the authentication</param>
        /// <param name="samlKey">SAML key returned by the callback</param>
        /// <param name="success">Boolean indicating the callback status result</param>
        public void TunneledSsoAuthCallback(SingleSignOnData ssoData, out string samlKey, out bool success)
        {
            // Pure pass-through: samlKey and success come straight from the Outlook callback
            // unchanged, and any exception it throws reaches the caller.
            _oc.TunnelledSsoAuth(ssoData, out samlKey, out success);
        }

        #endregion
    }
}
