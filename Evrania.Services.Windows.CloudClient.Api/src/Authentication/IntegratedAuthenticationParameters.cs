/*
 * Holds the inputs for integrated authentication: the constructor fixes the method type, Realm
 * goes to SSPI or the tunnel, and a non-null Authenticator selects tunnelled mode.
 */
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.CloudClient.Api.Binding;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    public class IntegratedAuthenticationParameters : AuthenticationParameters
    {
        public IntegratedAuthenticationParameters()
        {
            AuthMethodType = AuthMethodType.IntegratedWindowsAuthentication;
        }

        public string Realm { get; set; }
        public ITunnelledIntergatedAuthenticator Authenticator { get; set; }
    }
}
