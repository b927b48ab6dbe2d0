namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    using Evrania.Services.Windows.CloudClient.Api.Binding;

    /// <summary>
    /// Basic Authentication response provides a token to be used in the session.
    /// </summary>
    public class BasicAuthenticationResponse : IAuthenticationResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicAuthenticationResponse"/> class.
        /// </summary>
        /// <param name="token">
        /// Login Token (previously known as a WBS Reference).
        /// </param>
        /// <param name="apiBinding">
        /// Api Binding specific to this instance.
        /// </param>
        /// <param name="twoStepAuthenticationBinding">
        /// Two Step Authentication Binding used during 2SA Login.
        /// </param>
        public BasicAuthenticationResponse(string token, ApiBinding apiBinding, ApiBinding twoStepAuthenticationBinding = null)
        {
            // The token is expected to be the serialized form of apiBinding, which is how
            // BasicAuthentication builds it.
            this.Token = token;
            this.ApiBinding = apiBinding;
            // Stays null on every path in BasicAuthentication; only the optional argument sets it.
            this.TwoStepAuthenticationBinding = twoStepAuthenticationBinding;
        }

        /// <summary>
        /// Gets token representation of Only Login Response
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets the Api Binding for the consuming application.
        /// </summary>
        public ApiBinding ApiBinding { get; set; }

        /// <summary>
        /// Gets the two step authentication binding.
        /// </summary>
        public ApiBinding TwoStepAuthenticationBinding { get; private set; }
    }
}
