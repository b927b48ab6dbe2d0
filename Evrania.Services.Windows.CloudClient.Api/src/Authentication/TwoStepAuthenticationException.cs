/*
 * Defines the exceptions raised when a login needs more than its first step. Both build their
 * message as the method status followed by the status description in parentheses, and a null
 * description gives empty parentheses. FromUnauthorizedResponse maps a 401's subcode onto a
 * specific second-step status, and IsTwoStepAuthenticationErrorCode reports whether a subcode is
 * one that this mapping names.
 */
using Evrania.Services.Windows.CloudClient.Api.Binding;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model.Exceptions;
using System;
using System.Net;

namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	public class LegacySingleStepAuthenticationException : MsdAuthException
	{
		public AuthMethod Method { get; private set; }

		public LegacySingleStepAuthenticationException(AuthMethod method, string statusDescription) : base($"{method.AuthStatus} ({statusDescription ?? string.Empty})")
		{
			Method = method ?? throw new ArgumentNullException(nameof(method));
		}
	}

	public class TwoStepAuthenticationException : MsdAuthException
	{
		public AuthMethod Method { get; private set; }
		/// <summary>
		/// The binding may be null, since the constructor does not check it.
		/// </summary>
		public ApiBinding ApiBinding { get; private set; }

		public TwoStepAuthenticationException(ApiBinding apiBinding, AuthMethod method, string statusDescription) : base($"{method.AuthStatus} ({statusDescription ?? string.Empty})")
		{
			Method = method ?? throw new ArgumentNullException(nameof(method));
			ApiBinding = apiBinding;
		}

		public static bool IsTwoStepAuthenticationErrorCode(int subCode)
		{
			// The seven subcodes are exactly the cases of the switch below; any other value maps
			// to TwoStepAuthenticationFailed there.
			return subCode.EqualsAny(16, 23, 20, 19, 13, 17, 18);
		}

		public static TwoStepAuthenticationException FromUnauthorizedResponse(AuthMethodType authMethodType, ApiBinding twoStepAuthenticationBinding, HttpStatusCode httpStatus, string statusDescription, Exception innerException)
		{
			// The subcode is read from a MsoServiceWebException built from the status and
			// description. For example, subcode 23 yields TwoStepNumberAuthenticationTotpRequired
			// and 18 yields TwoStepAuthenticationTotpRequired.
			var msoException = new MsoServiceWebException(httpStatus, statusDescription, innerException);
			var subCode = msoException.Subcode;

			switch (subCode)
			{
				case 16:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepNumberAuthenticationRequired), statusDescription);
				case 23:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepNumberAuthenticationTotpRequired), statusDescription);
				case 20:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepAuthenticationRequired), statusDescription);
				case 19:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepAuthenticationSetupRequired), statusDescription);
				case 13:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepApplicationAuthenticationRequired), statusDescription);
				case 17:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepMobileAuthenticationRequired), statusDescription);
				case 18:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepAuthenticationTotpRequired), statusDescription);
				// A subcode not listed still produces a TwoStepAuthenticationException, with
				// status TwoStepAuthenticationFailed.
				default:
					return new TwoStepAuthenticationException(twoStepAuthenticationBinding, new AuthMethod(authMethodType, AuthMethodStatus.TwoStepAuthenticationFailed), statusDescription);
			}
		}
	}
}
