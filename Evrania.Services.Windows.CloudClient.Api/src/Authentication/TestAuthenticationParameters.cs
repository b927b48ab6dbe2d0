using Evrania.Services.Windows.Interfaces.Data.Authentication;
using System;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class TestAuthenticationParameters : AuthenticationParameters
	{
		/// <summary>
		/// Only Domain and Evrania can be tested; any other method type throws at construction.
		/// </summary>
		public TestAuthenticationParameters(AuthMethodType authMethodType)
		{
			if (authMethodType == AuthMethodType.Domain || authMethodType == AuthMethodType.Evrania)
				AuthMethodType = authMethodType;
			else
				throw new Exception("Unsupported Auth Method Type for testing authentication.");
		}

		public string Password { get; set; }
	}
}
