/*
 * Produces service URLs for logout and for resetting a user's one-time-password setup by appending
 * fixed relative paths to the binding's GridUrl. The reset call also builds the JSON request body
 * and returns it through the out parameter.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Binding
{
	using System.Text;
	using System.Web;

	public class BindingExtender
	{
       private const string LogoutUrlV2 = "api/login/logout";

	    private const string ResetTotpUrlV2 = "api/login/reset-otp";
	    
        public string GetLogoutUrlV2(ApiBinding binding)
        {
           // Plain concatenation with no separator, so GridUrl must end in a slash: a GridUrl
           // ending in /grid/ yields a path ending in /grid/api/login/logout.
           return $"{binding.GridUrl + LogoutUrlV2}";
        }
		
		public string GetResetTotpUrlV2(ApiBinding binding, string emailAddressToReset, out string payload)
		{
			var payloadStringBuilder = new StringBuilder();
			// The body is {"data":[{"emailAddress":"…"}]}. A null, empty or blank address falls
			// back to the binding's own Email.
			payloadStringBuilder.Append("{\"data\":[{\"emailAddress\":\"");
			// The address is JSON-escaped before it is inserted into the payload.
			payloadStringBuilder.Append(HttpUtility.JavaScriptStringEncode(string.IsNullOrWhiteSpace(emailAddressToReset) ? binding.Email : emailAddressToReset));
			payloadStringBuilder.Append("\"}]}");

			payload = payloadStringBuilder.ToString();
			return binding.GridUrl + ResetTotpUrlV2;
		}
	}
}
