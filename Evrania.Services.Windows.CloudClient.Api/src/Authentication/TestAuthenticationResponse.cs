/*
 * Holds the result of a test login: the serialized binding as the token, the binding, a success
 * flag, and a verification-code flag that the calls in TestAuthentication leave at false.
 */
using Evrania.Services.Windows.CloudClient.Api.Binding;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class TestAuthenticationResponse : IAuthenticationResponse
	{
		public string Token { get; set; }
		public ApiBinding ApiBinding { get; set; }
		public bool Success { get; set; }
		public bool VerificationCodeRequired { get; set; }

		public TestAuthenticationResponse(string token, ApiBinding apiBinding, bool success, bool verificationCodeRequired = false)
		{
			Token = token;
			ApiBinding = apiBinding;
			Success = success;
			VerificationCodeRequired = verificationCodeRequired;
		}
	}
}
