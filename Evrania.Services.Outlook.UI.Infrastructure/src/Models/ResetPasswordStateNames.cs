namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
	/// <summary>
	/// The steps are listed in the order the reset flow runs. VerificationCodeExpired comes last
	/// and is not a step of that sequence.
	/// </summary>
	public enum ResetPasswordStateNames
	{
		RequestReset,
		ValidateCaptcha,
		SendNotification,
		SendConfirmation,
		ResetPassword,
		ResetComplete,
		VerificationCodeExpired,
		// The names 026's password reset view model uses.
		ValidateVerificationCode = SendConfirmation,
		ResetCodeExpired = VerificationCodeExpired,
		PasswordReset = ResetComplete
	}
}
