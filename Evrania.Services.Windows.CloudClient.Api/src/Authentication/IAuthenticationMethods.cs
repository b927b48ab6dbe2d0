namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
	/// <summary>Sign-in with a user name and password (BASIC-CLOUD or BASIC-AD).</summary>
	public interface IBasicAuthentication : IAuthentication
	{
	}

	/// <summary>Integrated Windows sign-in (Negotiate).</summary>
	public interface IIntegratedAuthentication : IAuthentication
	{
	}

	/// <summary>Single sign-on (SAML).</summary>
	public interface ISingleSignOnAuthentication : IAuthentication
	{
	}

	/// <summary>The verification code step of a two-step sign-in.</summary>
	public interface ITwoStepAuthentication : IAuthentication
	{
	}
}
