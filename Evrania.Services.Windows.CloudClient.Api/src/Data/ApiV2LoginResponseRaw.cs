/*
 * Holds a login response whose values all arrive as strings and maps them onto an ApiBinding. The
 * instance ToApiBinding forwards to the static overload. That overload parses the duration, the
 * extend flag and the delivery method, and picks a binding type; text that cannot be parsed falls
 * back to a default rather than throwing. RefreshApiBindingKeys copies only the two keys into a
 * binding that already exists.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data
{
	using System;
	using System.Runtime.Serialization;
	using Binding;

	[DataContract(Namespace = "")]
	public class ApiV2LoginResponseRaw
	{
		[DataMember(Name = "duration")] public string Duration { get; set; }
		[DataMember(Name = "bindingType")] public string BindingType { get; set; }
		[DataMember(Name = "lastUserToken")] public string LastUserToken { get; set; }
		[DataMember(Name = "secretKey")] public string SecretKey { get; set; }
		[DataMember(Name = "accessKey")] public string AccessKey { get; set; }
		[DataMember(Name = "extendOnValidate")] public string ExtendOnValidate { get; set; }
		[DataMember(Name = "changePasswordToken")] public string ChangePasswordToken { get; set; }
		[DataMember(Name = "sessionId")] public string SessionId { get; set; }
		[DataMember(Name = "remoteAccountCode")] public string RemoteAccountCode { get; set; }
		[DataMember(Name = "primaryEmailAddress")] public string PrimaryEmailAddress { get; set; }
		[DataMember(Name = "username")] public string Username { get; set; }
		[DataMember(Name = "verificationCodeDeliveryMethod")] public string VerificationCodeDeliveryMethod { get; set; }
		[DataMember(Name = "verificationCodeDeliveryAddress")] public string VerificationCodeDeliveryAddress { get; set; }
		[DataMember(Name = "registrationUrl")] public string RegistrationUrl { get; set; }
		[DataMember(Name = "otpToken")] public string OtpToken { get; set; }
		[DataMember(Name = "idpUrl")] public string IdpUrl { get; set; }
		[DataMember(Name = "samlPostTarget")] public string SamlPostTarget { get; set; }
		[DataMember(Name = "samlResultPostTarget")] public string SamlResultPostTarget { get; set; }

		public ApiBinding ToApiBinding(Uri serviceUri, string authorizationHeader)
		{
			return ToApiBinding(this, serviceUri, authorizationHeader);
		}

		/// <summary>
		/// Mutates and returns the same binding it was given, overwriting both keys even when this
		/// response holds nulls. A null argument throws NullReferenceException.
		/// </summary>
		public ApiBinding RefreshApiBindingKeys(ApiBinding targetApiBinding)
		{
			targetApiBinding.SecretKey = SecretKey;
			targetApiBinding.AccessKey = AccessKey;
			return targetApiBinding;
		}

		public static ApiBinding ToApiBinding(ApiV2LoginResponseRaw raw, Uri serviceUri, string authorizationHeader)
		{
			if (raw == null)
				return null;

			// TryParse yields false for null, empty or unrecognised text. Only "true", in any
			// letter case, turns extend-on-validate on.
			bool extendOnValidate;
			bool.TryParse(raw.ExtendOnValidate, out extendOnValidate);

			// A missing or blank value gives SingleStep, "two_step" gives SecondStep and
			// "one_step" keeps SingleStep. Any other text, for example "pending", gives FirstStep.
			// All comparisons ignore case.
			var bindingType = Binding.BindingType.SingleStep;
			if (!string.IsNullOrWhiteSpace(raw.BindingType))
			{
				if (string.Equals(raw.BindingType, "two_step", StringComparison.OrdinalIgnoreCase))
					bindingType = Binding.BindingType.SecondStep;
				else if (!string.Equals(raw.BindingType, "one_step", StringComparison.OrdinalIgnoreCase))
					bindingType = Binding.BindingType.FirstStep;
			}

			// A non-numeric value such as "sms" ends as 0, because a failed TryParse writes 0 to
			// its out argument.
			var authenticationCodeDeliveryMethod = 0;
			if (!string.IsNullOrWhiteSpace(raw.VerificationCodeDeliveryMethod))
				int.TryParse(raw.VerificationCodeDeliveryMethod, out authenticationCodeDeliveryMethod);

			// "3600" becomes 3600. Text that is non-numeric or overflows a long becomes 0.
			long duration = 0;
			if (!string.IsNullOrWhiteSpace(raw.Duration))
				long.TryParse(raw.Duration, out duration);

			// Email is filled from the username field. GridUrl is the absolute form of the service
			// URI, or null when no URI is passed.
			return new ApiBinding
				{
					BindingDuration = duration,
					AccessKey = raw.AccessKey,
					SecretKey = raw.SecretKey,
					Email = raw.Username,
					ExtendOnValidate = extendOnValidate,
					BindingType = bindingType,

					AuthenticationCodeDeliveryAddress = raw.VerificationCodeDeliveryAddress,
					AuthenticationCodeDeliveryMethod = authenticationCodeDeliveryMethod,
					RegistrationUrl = raw.RegistrationUrl,
					OtpToken = raw.OtpToken,
					GridUrl = serviceUri != null ? serviceUri.AbsoluteUri : null,

					AuthorizationHeader = authorizationHeader,
					ApplicationId = "YOUR_APPLICATION_ID"
				};
		}
	}
}
