/*
 * Contract for authentication: a single call returns a response holding a token and an API
 * binding.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public interface IAuthentication
	{
		IAuthenticationResponse Authenticate();
	}

	public interface IAuthenticationResponse
	{
		string Token { get; set; }
		Binding.ApiBinding ApiBinding { get; set; }
	}
}
