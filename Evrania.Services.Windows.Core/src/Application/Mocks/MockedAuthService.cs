/*
 * Stands in for the authentication service and returns fixed results. Authenticate and
 * TestAuthentication both return a token built from a fixed prefix and the current local time, and
 * TestAuthentication reports that the test passed. GetSsoData returns no data and Logout always
 * succeeds. No argument is read, so every endpoint, mailbox, method or tunnel gives the same
 * outcome.
 */
#region

using System;
using System.Collections.Specialized;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;

#endregion

namespace Evrania.Services.Windows.Core.Application.Mocks
{
	internal class MockedAuthService : IMcAuthService
	{
		#region IMcAuthService Members

		public McAuthServiceResponse Authenticate(Uri serviceUrl, string mailboxAddress, AuthMethodType methodType,
													  NameValueCollection parameters,
													  ITunnelledIntergatedAuthenticator iwaAuthenticator,
			ITunnelledSsoAuthenticator ssoAuthenticator,
			string oldToken= null)
		{
			return new McAuthServiceResponse("MOCKTOKEN-" + DateTime.Now);
		}

		public SingleSignOnData GetSsoData(Uri serviceUrl, String mailboxAddress)
		{
			return null;
		}

		public McAuthTestAuthenticationResponse TestAuthentication(Uri serviceUrl, string mailboxAddress, AuthMethodType authMethodType,
																	   NameValueCollection parameters)
		{
			return new McAuthTestAuthenticationResponse("MOCKTOKEN-" + DateTime.Now, true, false, false);
		}

		public bool Logout(string currentBinding)
		{
			return true;
		}

		#endregion
	}
}
