/*
 * Completes the second login step by posting a verification code, signed with the binding from the
 * first step, to a fixed endpoint under the binding's grid URL. It returns the new binding the API
 * sends back. Errors with an HTTP response go through the inherited TranslateException, while
 * other errors and empty replies become MsdAuthMethodException. The static helpers let other login
 * code recognise a 401 that asks for a second step, by searching the status description or the
 * parsed error message for known codes.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model.Exceptions;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class TwoStepAuthentication : BasicAuthenticationHttpExceptionHandler, ITwoStepAuthentication
	{
		private readonly ILog _log = LogFactory.GetLogger(typeof(TwoStepAuthentication));

		/// <summary>
		/// The path starts with a slash, so combining it with GridUrl replaces any path there: a
		/// grid URL ending in /grid/ still yields /api/login/submit-verification-code.
		/// </summary>
		private const string TwoStepAuthenticationEndPoint = "/api/login/submit-verification-code";
		private const string SecondStepErrorCode = "0016";
		private const string SecondStepErrorCodeTotp = "0023";
		private const string SecondStepErrorCodeInvalidSms = "0024";

		private readonly ApiBinding _apiBinding;
		private readonly string _verificationCode;
		private readonly AuthMethodType _authMethodType;

		public TwoStepAuthentication(ApiBinding apiBinding, string verificationCode, AuthMethodType authMethodType)
		{
			_apiBinding = apiBinding;
			_verificationCode = verificationCode;
			_authMethodType = authMethodType;
		}

		public IAuthenticationResponse Authenticate()
		{
			// Both checks run before any request is sent, and a whitespace-only code is rejected
			// like null.
			if (_apiBinding == null)
			{
				throw new AuthenticationException("Invalid Api Binding (null) for two-step authentication request.");
			}

			if (string.IsNullOrWhiteSpace(_verificationCode))
			{
				throw new AuthenticationException("Invalid verification code (null) for two-step authentication request.");
			}

			var authenticationUri = new Uri(new Uri(_apiBinding.GridUrl), TwoStepAuthenticationEndPoint);

			if (_log.IsDebugEnabled)
				_log.Debug("Authenticating using two-step authentication process: " + authenticationUri.AbsoluteUri);

			string responseMessage = null;

			using (var webClientV2 = WebClientFactory.GetWebClientV2(_apiBinding, TwoStepAuthenticationEndPoint))
			{
				try
				{
					var apiLoginPayload = new ApiV2LoginVerificationCodePayloadRaw(_verificationCode);
					responseMessage = webClientV2.UploadString(authenticationUri, apiLoginPayload.JsonPayload);
				}
				catch (WebException webEx)
				{
					if (_log.IsErrorEnabled)
						_log.Error("AUTH Authentication Request Failed. " + webEx.Message);

					var webResponseError = webEx.Response as HttpWebResponse;
					if (webResponseError == null)
						throw new MsdAuthMethodException(new AuthMethod(_authMethodType, AuthMethodStatus.AuthenticationFailed), "Authentication Failed.");

					var apiV2ResponseRawError = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(webEx.Response);

					// If TranslateException returns instead of throwing, responseMessage stays
					// null and is parsed below.
					TranslateException(apiV2ResponseRawError, _authMethodType, new Uri(_apiBinding.GridUrl), _apiBinding.AuthorizationHeader);
				}
			}

			var apiResponse = new ApiV2ResponseRaw<ApiV2LoginResponseRaw>(responseMessage);

			if (apiResponse.Data == null)
				throw new MsdAuthMethodException(new AuthMethod(_authMethodType, AuthMethodStatus.AuthenticationFailed), "Authentication login call did not return a response.");

			var loginResponse = apiResponse.Data.ToList();

			if (!loginResponse.Any())
				throw new MsdAuthMethodException(new AuthMethod(_authMethodType, AuthMethodStatus.AuthenticationFailed), "Authentication Failed. API did not return a binding.");

			var loginResponseRaw = loginResponse.First();

			// Only the first binding in the reply is used, and it keeps the old binding's grid URL
			// and authorization header. The response carries no token, only the code that was
			// sent.
			var apiBinding = loginResponseRaw.ToApiBinding(new Uri(_apiBinding.GridUrl), _apiBinding.AuthorizationHeader);
			return new TwoStepAuthenticationResponse(null, _verificationCode, apiBinding);
		}

		/// <summary>
		/// Reads the codes from the HTTP status description and checks only two of the three; the
		/// V2 overloads also accept SecondStepErrorCodeInvalidSms.
		/// </summary>
		public static bool IsTwoStepAuthenticationError(HttpWebResponse response)
		{
			if (response?.StatusCode != HttpStatusCode.Unauthorized)
				return false;

			var errorDescription = response.StatusDescription;

			return !string.IsNullOrWhiteSpace(errorDescription) && (errorDescription.Contains(SecondStepErrorCode) || errorDescription.Contains(SecondStepErrorCodeTotp));
		}

		/// <summary>
		/// The description is passed in separately, and the response is used only for its 401
		/// status.
		/// </summary>
		public static bool IsTwoStepAuthenticationErrorV2(HttpWebResponse response, string statusDescription)
		{
			if (response?.StatusCode != HttpStatusCode.Unauthorized)
				return false;

			return !string.IsNullOrWhiteSpace(statusDescription) && (statusDescription.Contains(SecondStepErrorCode) || statusDescription.Contains(SecondStepErrorCodeTotp) || statusDescription.Contains(SecondStepErrorCodeInvalidSms));
		}

		/// <summary>
		/// Works from the parsed body alone. Meta, the error message and the failure Key must all
		/// be present, the Meta status must be 401, and the message must contain one of the three
		/// codes. Matching is by substring, so a code embedded in longer text still counts.
		/// </summary>
		public static bool IsTwoStepAuthenticationErrorV2(ApiV2ResponseRaw<ApiV2LoginResponseRaw> response)
		{

			if (response?.Meta == null || response.ApiErrorRaw?.Message == null || response.ApiFailureRaw?.Key == null)
				return false;

			var statusCode = response.Meta.Status;
			var errorDescription = response.ApiErrorRaw.Message;

			if (statusCode != HttpStatusCode.Unauthorized)
				return false;

			return !string.IsNullOrWhiteSpace(errorDescription)
			       && (errorDescription.Contains(SecondStepErrorCode)
			       || errorDescription.Contains(SecondStepErrorCodeTotp)
				   || errorDescription.Contains(SecondStepErrorCodeInvalidSms));
		}
	}
}
