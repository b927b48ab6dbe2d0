/*
 * Holds the result of submitting a verification code: the new binding plus the code that was sent,
 * with the null token that TwoStepAuthentication passes.
 */
using Evrania.Services.Windows.CloudClient.Api.Binding;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class TwoStepAuthenticationResponse : IAuthenticationResponse
	{
		public string Token { get; set; }
		public ApiBinding ApiBinding { get; set; }
		public string VerificationCode { get; set; }

		public TwoStepAuthenticationResponse(string token, string verificationCode, ApiBinding apiBinding)
		{
			Token = token;
			VerificationCode = verificationCode;
			ApiBinding = apiBinding;
		}
	}
}
