/*
 * Carries the integrated authentication result: the ApiBinding from the login endpoint and Token,
 * its serialized form, which callers return later to refresh the binding.
 */
using Evrania.Services.Windows.CloudClient.Api.Binding;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    public class IntegratedAuthenticationResponse : IAuthenticationResponse
    {
        public string Token { get; set; }
        public ApiBinding ApiBinding { get; set; }

        public IntegratedAuthenticationResponse()
        {
        }

        public IntegratedAuthenticationResponse(string token, ApiBinding apiBinding)
        {
            Token = token;
            ApiBinding = apiBinding;
        }
    }
}
