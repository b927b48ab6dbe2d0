/*
 * Routed event data for an identity-provider sign-in. Building it from provider parameters sets
 * the status to SsoProviderCompleted, while the other constructor carries only the given status.
 */
using System.Windows;

namespace Evrania.Services.Outlook.Extension.Authentication
{
	public class IdpAuthStatusRoutedEventArgs : RoutedEventArgs
	{
		public string IdpParams { get; private set; }

		public FederationStates SsoAuthStatus { get; private set; }

		public IdpAuthStatusRoutedEventArgs(string idpParams)
		{
			IdpParams = idpParams;
			SsoAuthStatus = FederationStates.SsoProviderCompleted;
		}

		public IdpAuthStatusRoutedEventArgs(FederationStates authStatus)
		{
			SsoAuthStatus = authStatus;
		}
	}
}
