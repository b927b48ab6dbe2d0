namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    using System;

    using Evrania.Services.Windows.CloudClient.Api.Binding;
    using Evrania.Services.Windows.Interfaces.Data.Authentication;

    /// <summary>
    /// Wrapper between a client and the CloudAPI for performing Authentication.
    /// </summary>
    public abstract class AuthenticationParameters
    {
        /// <summary>
        /// The application on the end of this Uri is responsible for processing the login request.
        /// </summary>
        public Uri ServiceUri { get; set; }

        /// <summary>
        /// Username for login, such as username@domain
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Identifies the authentication method for this client.
        /// </summary>
        public AuthMethodType AuthMethodType { get; protected set; }

        /// <summary>
        /// Optional old binding which is used for Single Sign On and Two Step Verification.
        /// This allows the existing binding to fill in the details and refresh the existing binding.
        /// </summary>
        public ApiBinding OldApiBinding { get; set; }
    }
}
