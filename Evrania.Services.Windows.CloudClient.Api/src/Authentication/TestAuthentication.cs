/*
 * Tests new configuration settings by running one BasicAuthentication in test mode with the given
 * credentials. Its outcome becomes a TestAuthenticationResponse: success with the serialized
 * binding, or failure with nothing when it returns null.
 */
using System.Security.Authentication;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class TestAuthentication : BasicAuthenticationHttpExceptionHandler
	{
		private static readonly ILog _log = LogFactory.GetLogger(typeof(BasicAuthentication));
		private readonly TestAuthenticationParameters _authenticationParameters;

		/// <summary>
		/// Intended to be used for <b>Test Authentication</b> of new configuration settings.  
		/// <br/>Does not contain retry logic.
		/// </summary>
		/// <param name="authenticationParameters"></param>
		public TestAuthentication(TestAuthenticationParameters authenticationParameters)
		{
			_authenticationParameters = authenticationParameters;
		}

		public TestAuthenticationResponse Authenticate()
		{
			if (_authenticationParameters == null)
			{
				throw new AuthenticationException("Invalid Test Authentication Parameters");
			}

			// The flag passed on is true only for the Evrania method; the Domain method gives
			// false.
			var authParams = new BasicAuthenticationParameters(_authenticationParameters.AuthMethodType == AuthMethodType.Evrania)
			{
				ServiceUri = _authenticationParameters.ServiceUri,
				Username = _authenticationParameters.Username,
				Password = _authenticationParameters.Password,
				TestMode = true
			};

			// Exceptions from BasicAuthentication are not caught here and reach the caller; only a
			// null response becomes Success = false.
			var authentication = new BasicAuthentication(authParams);
			var authenticationResponse = authentication.Authenticate();

			if (authenticationResponse != null)
			{
				if (_log.IsDebugEnabled)
					_log.Debug("{0} Test authentication call was successfull.", "AUTH");

				var apiBinding = authenticationResponse.ApiBinding;
				// Success stays true even when the response has no binding, and in that case the
				// token is null too.
				return new TestAuthenticationResponse(apiBinding?.Serialize(), apiBinding, true);
			}
			else
			{
				return new TestAuthenticationResponse(null, null, false);
			}
		}
	}
}
