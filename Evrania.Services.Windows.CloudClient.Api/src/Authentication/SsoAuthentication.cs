/*
 * Runs SAML single sign-on against the cloud API in two stages. GetSsoData posts a SAML login that
 * carries only the username and expects a 401 whose error holds the identity-provider URL and the
 * result post target. Authenticate then posts the username and a SAML key to get an ApiBinding,
 * which it serializes as the response token. When no key is preset, GetAuthorisationUriV2 fetches
 * the SSO data and passes it to the tunnelled authenticator callback, which supplies the key. A
 * previous binding in the parameters switches Authenticate to a signed refresh call instead, and
 * Logout invalidates a binding.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.ServiceModel;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Xdk;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Exceptions;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class SsoAuthentication : BasicAuthenticationHttpExceptionHandler, ISingleSignOnAuthentication
	{
		private static readonly ILog _log = LogFactory.GetLogger(typeof(SsoAuthentication));

		/// <summary>
		/// The redirection target is sent only in the SSO-data request payload; the payloads built
		/// in Authenticate do not carry it.
		/// </summary>
		private const string DefaultRedirectionEndpoint = "https://sso-redirect.example/connectivity";
		/// <summary>
		/// The API error message is searched for this substring to pick out the 401 that means SSO
		/// is required from other unauthorised failures.
		/// </summary>
		private const string IdpErrorCode = "0021";

		/// <summary>
		/// This is null when the instance was built from a service URI and username. Authenticate
		/// then throws AuthenticationException, so such instances can only use GetSsoData and
		/// Logout.
		/// </summary>
		private readonly SsoAuthenticationParameters _authenticationParameters;
		private readonly Uri _serviceUri;
		private readonly string _username;

		public SsoAuthentication(SsoAuthenticationParameters authenticationParameters)
		{
			if (authenticationParameters == null)
				throw new ArgumentNullException(nameof(authenticationParameters));


			_authenticationParameters = authenticationParameters;
			_serviceUri = authenticationParameters.ServiceUri;
			_username = authenticationParameters.Username;
		}

		public SsoAuthentication(Uri serviceUri, string username)
		{
			if (serviceUri == null)
				throw new ArgumentNullException(nameof(serviceUri));

			if (string.IsNullOrWhiteSpace(username))
				throw new ArgumentNullException(nameof(username));

			_serviceUri = serviceUri;
			_username = username;
		}

		public SingleSignOnData GetSsoData()
		{
			// The same authorization URI serves both as the client's target and as the upload
			// address.
			var bindingUrlForSaml = new BindingAuthorizationUrl(_serviceUri, _username);
			var uriSaml = bindingUrlForSaml.AuthorizationUriV2;

			using (var webClientV2 = WebClientFactory.GetWebClientV2(uriSaml))
			{
				try
				{
					// The SAML scheme with no credentials, together with a payload of only the
					// username and the redirect endpoint, asks the API which identity provider to
					// use; it does not log in.
					webClientV2.Headers[HttpRequestHeader.Authorization] = "SAML";
					var parameters = new ApiV2LoginPayloadRaw(_username, null, null, null, null, DefaultRedirectionEndpoint);
					webClientV2.UploadString(uriSaml, parameters.JsonPayload);
				}
				catch (WebException webEx)
				{
					if (_log.IsErrorEnabled)
						_log.Error("AUTH Authentication Request Failed. " + webEx.Message);

					// API will return 401 if SSO authentication is required.
					if (!(webEx.Response is HttpWebResponse webResponse))
						throw new MsdAuthMethodException(new AuthMethod(AuthMethodType.Sso, AuthMethodStatus.AuthenticationFailed), "SSO Authentication Failed.");

					// The error body is parsed because the SSO details arrive inside the failed
					// response. A failure without an HTTP response has no body and was already
					// reported above as AuthenticationFailed.
					var apiV2ResponseRaw = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(webEx.Response);

					// Only a 401 whose message contains IdpErrorCode counts. The details come from
					// the failure object's Key, and a missing Key falls through to
					// TranslateException like any other error.
					if (IsSsoAuthenticationError(webResponse, apiV2ResponseRaw))
					{
						// Expected behaviour
						var loginResponse = apiV2ResponseRaw?.ApiFailureRaw?.Key;

						if (loginResponse != null)
						{
							return new SingleSignOnData(loginResponse.IdpUrl, loginResponse.SamlResultPostTarget);
						}
					}

					// If TranslateException returns instead of throwing, control leaves the catch
					// and reaches the null return.
					TranslateException(apiV2ResponseRaw, AuthMethodType.Sso, _serviceUri, "SAML");
				}
			}

			// This return is also reached when the upload succeeds, so a non-error reply yields
			// null rather than SSO data.
			return null;
		}

		/// <summary>
		/// Both a 401 status and an error message containing IdpErrorCode are required. A null
		/// response, a null message or a whitespace-only message gives false.
		/// </summary>
		private static bool IsSsoAuthenticationError(HttpWebResponse response, ApiV2ResponseRaw<ApiV2LoginResponseRaw> responseRaw)
		{
			if (response?.StatusCode != HttpStatusCode.Unauthorized)
				return false;

			string errorCode = responseRaw?.ApiErrorRaw?.Message;

			if (errorCode == null)
				return false;

			return !string.IsNullOrWhiteSpace(errorCode) && errorCode.Contains(IdpErrorCode);
		}

		/// <summary>
		/// Chooses the endpoint and the SAML key for Authenticate. With a previous binding it
		/// returns the refresh URI and passes through whatever SamlKey is set, even none. Otherwise
		/// a preset SamlKey is used as it is. Without one, the SSO data is fetched and given to the
		/// callback, and a failed or blank key throws with status SsoKeyRequired.
		/// </summary>
		private Uri GetAuthorisationUriV2(ApiBinding oldApiBinding, out string samlKey)
		{
			var bindingUrlForSaml = new BindingAuthorizationUrl(_authenticationParameters.ServiceUri, _authenticationParameters.Username);

			if (oldApiBinding != null)
			{
				//SSO Refresh Keys / Binding
				if (_log.IsDebugEnabled)
					_log.Debug("{0} Refreshing SSO Binding.", "AUTH");

				samlKey = _authenticationParameters.SamlKey;
				return bindingUrlForSaml.RefreshBindingUriV2;
			}

			if (!string.IsNullOrWhiteSpace(_authenticationParameters.SamlKey))
			{
				samlKey = _authenticationParameters.SamlKey;
			}
			else
			{

				// ssoData can be null here, because GetSsoData returns null on success or on an
				// unrecognised error; it is passed to the callback unchanged.
				var ssoData = GetSsoData();

				if (!GetSamlKey(ssoData, out samlKey) || string.IsNullOrWhiteSpace(samlKey))
					throw new MsdAuthMethodException(new AuthMethod(AuthMethodType.Sso, AuthMethodStatus.SsoKeyRequired), "samlKey required for SSO");
			}

			return bindingUrlForSaml.GetSamlAuthorizationUrlV2(_authenticationParameters.ServiceUri);
		}

		/// <summary>
		/// An aborted callback channel is rethrown as ApplicationException so the caller learns
		/// that the client closed the tunnel. Any other exception is logged and turns into false
		/// with a null key.
		/// </summary>
		private bool GetSamlKey(SingleSignOnData ssoData, out string samlKey)
		{
			try
			{
				_authenticationParameters.Authenticator.TunneledSsoAuthCallback(ssoData, out samlKey, out var success);
				return success;
			}
			catch (CommunicationObjectAbortedException commsEx)
			{
				throw new ApplicationException("callback tunnel was closed by a client", commsEx);
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("{0}: GetSamlKey exception ", "AUTH", ex);
			}

			samlKey = null;
			return false;
		}

		/// <summary>
		/// The parameter check must come first because GetAuthorisationUriV2 reads the parameters
		/// directly. That call may also run the whole SSO-data and callback exchange before this
		/// method sends its own request.
		/// </summary>
		public virtual IAuthenticationResponse Authenticate()
		{
			if (_authenticationParameters == null)
			{
				throw new AuthenticationException("Invalid SSO Authentication Parameters");
			}

			//This should only happen when we are doing an automatic binding refresh for SSO.
			var oldApiBinding = _authenticationParameters.OldApiBinding;
			string responseMessage = null;
			var bindingUrlForPassword = GetAuthorisationUriV2(oldApiBinding, out var samlKey);

			using (var webClientAuthV2 = WebClientFactory.GetWebClientV2(bindingUrlForPassword))
			{
				try
				{
					ApiV2LoginPayloadRaw apiLoginPayload = null;
					// A refresh signs the request with the old binding and sends an empty payload.
					// A first login instead uses the SAML scheme with the username and the key.
					if (oldApiBinding != null)
					{
						apiLoginPayload = new ApiV2LoginPayloadRaw(null, null, null, null, null);
						RequestSigning.SignV2(bindingUrlForPassword, webClientAuthV2.Headers, oldApiBinding);
					}
					else
					{
						webClientAuthV2.Headers[HttpRequestHeader.Authorization] = "SAML";
						apiLoginPayload = new ApiV2LoginPayloadRaw(_authenticationParameters.Username, samlKey, null, true);
					}

					responseMessage = webClientAuthV2.UploadString(bindingUrlForPassword, apiLoginPayload.JsonPayload);
				}
				catch (WebException webEx)
				{
					if (_log.IsErrorEnabled)
						_log.Error("AUTH SSO Authentication Request Failed. " + webEx.Message);

					var webResponseError = webEx.Response as HttpWebResponse;
					if (webResponseError == null)
						throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, AuthMethodStatus.AuthenticationFailed), " SSO Authentication Failed.");

					var apiV2ResponseRawError = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(webEx.Response);

					// If TranslateException returns, responseMessage stays null and is parsed
					// below.
					TranslateException(apiV2ResponseRawError, _authenticationParameters.AuthMethodType, _authenticationParameters.ServiceUri, "SAML");
				}
			}

			var apiResponse = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(responseMessage);

			// Null Data means there is no usable body, and an empty list means a body without any
			// binding; both are reported as AuthenticationFailed.
			if (apiResponse.Data == null)
				throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, AuthMethodStatus.AuthenticationFailed), "SSO Authentication login call did not return a response.");

			var loginResponse = apiResponse.Data.ToList();

			if (!loginResponse.Any())
				throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, AuthMethodStatus.AuthenticationFailed), "SSO Authentication Failed. API did not return a binding.");

			ApiBinding apiBinding = null;
			var loginResponseRaw = loginResponse.First();

			// Keys are refreshed into the old binding only when that binding is itself
			// single-sign-on. Any other old binding, even though it chose the refresh URI and
			// signing above, is replaced by a new binding built for the service URI with the SAML
			// header.
			if ((oldApiBinding != null) && (oldApiBinding.IsSingleSignOn))
			{
				apiBinding = loginResponseRaw.RefreshApiBindingKeys(oldApiBinding);
			}
			else
			{
				apiBinding = loginResponseRaw.ToApiBinding(_authenticationParameters.ServiceUri, "SAML");
			}

			if (apiBinding != null)
			{
				// A binding is accepted only with a SecretKey. On success the serialized binding
				// is returned both as the token and as the binding itself.
				if (apiBinding.SecretKey == null)
				{
					throw new MsdAuthMethodException(new AuthMethod(_authenticationParameters.AuthMethodType, AuthMethodStatus.AuthenticationFailed), "API did not return a response key.");
				}
				else
				{
					if (_log.IsDebugEnabled)
						_log.Debug("{0} Binding received via SSO Authentication.", "AUTH");

					var token = apiBinding.Serialize();
					return new BasicAuthenticationResponse(token, apiBinding);
				}
			}
			else
			{
				TranslateException(apiResponse, _authenticationParameters.AuthMethodType, _authenticationParameters.ServiceUri, "SAML");
			}

			return null;
		}

		/// <summary>
		/// Returns false for a null binding or when invalidation throws; otherwise it returns
		/// BindingInvalidation's own result.
		/// </summary>
		public bool Logout(ApiBinding currentBinding)
		{
			if (currentBinding == null)
				return false;

			try
			{
				var logout = new BindingInvalidation(currentBinding);
				return logout.Logout();
			}
			catch (Exception ex)
			{
				if (_log.IsErrorEnabled)
					_log.Error("{0}: Logout Failed: ", "AUTH", ex.Message);
			}
			return false;
		}
	}
}
