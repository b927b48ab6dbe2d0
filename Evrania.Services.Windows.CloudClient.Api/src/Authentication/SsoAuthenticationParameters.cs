/*
 * Holds the parameters for SSO login, fixed to the Sso method type. They carry an optional preset
 * SAML key and the tunnelled callback used to obtain a key when none is preset.
 */
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class SsoAuthenticationParameters : AuthenticationParameters
	{
		public SsoAuthenticationParameters()
		{
			AuthMethodType = AuthMethodType.Sso;
		}

		public string SamlKey { get; set; }
		public ITunnelledSsoAuthenticator Authenticator { get; set; }
	}
}
