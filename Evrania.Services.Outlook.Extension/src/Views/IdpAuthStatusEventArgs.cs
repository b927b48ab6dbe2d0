/*
 * Event data for an identity-provider sign-in. It carries either the provider's returned
 * parameters, with status SsoProviderCompleted, or only a status, with IdpParams left null.
 */
using System;
using Evrania.Services.Outlook.Extension.Authentication;

namespace Evrania.Services.Outlook.Extension.Views
{
	public class IdpAuthStatusEventArgs : EventArgs
	{
		#region Properties

		public string IdpParams { get; private set; }

		public FederationStates SsoAuthStatus { get; private set; }

		#endregion

		#region Constructors

		public IdpAuthStatusEventArgs(string idpParams)
		{
			IdpParams = idpParams;
			SsoAuthStatus = FederationStates.SsoProviderCompleted;
		}

		public IdpAuthStatusEventArgs(FederationStates authStatus)
		{
			SsoAuthStatus = authStatus;
		}

		#endregion
	}
}
