/*
 * Callback that takes single sign-on data and returns a SAML key and a success flag.
 */
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Model
{
    public interface ITunnelledSsoAuthenticator
    {
        void TunneledSsoAuthCallback(SingleSignOnData ssoData, out string samlKey, out bool success);
    }
}
