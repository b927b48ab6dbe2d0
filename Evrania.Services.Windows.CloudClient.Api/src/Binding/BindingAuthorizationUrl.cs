/*
 * Builds the absolute login and binding-reset endpoints from a service base address, and the SAML
 * login endpoint on demand. Both properties stay null with the parameterless constructor, a null
 * base address or a blank email.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
    using System;

    public class BindingAuthorizationUrl
	{
		private const string AuthEndpointV2Saml = "/api/login/get-saml-response";
        private const string RefreshBindingUrlV2 = "/api/login/reset-binding";
        public Uri AuthorizationUriV2 { get; }
        public Uri RefreshBindingUriV2 { get; }
		
		private const string AuthEndpointV2 = "/api/login/login";

        public BindingAuthorizationUrl(Uri serviceUrl, string emailAccount)
		{
			if (serviceUrl == null || string.IsNullOrWhiteSpace(emailAccount))
			{
				return;
			}

		    // The endpoint paths begin with a slash, so they replace any path in the base: a base
		    // whose path is /x/ still yields /api/login/login on the same host.
		    AuthorizationUriV2 = new Uri(serviceUrl, AuthEndpointV2);
            RefreshBindingUriV2 = new Uri(serviceUrl, RefreshBindingUrlV2);
        }

		public BindingAuthorizationUrl()
		{
			AuthorizationUriV2 = null;
			RefreshBindingUriV2 = null;
		}

	    /// <summary>
	    /// Follows the same slash rule and does not depend on what the constructor received.
	    /// </summary>
	    public Uri GetSamlAuthorizationUrlV2(Uri serviceUrl) => new Uri(serviceUrl, AuthEndpointV2Saml);
	}
}
