namespace Evrania.Services.Windows.CloudClient.Api.Authentication
{
    using Evrania.Services.Windows.CloudClient.Api.Binding;
    using Evrania.Services.Windows.Interfaces.Data.Authentication;

    /// <summary>
    /// Authentication parameters for basic authentication.
    /// </summary>
    public class BasicAuthenticationParameters : AuthenticationParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicAuthenticationParameters"/> class.
        /// </summary>
        /// <param name="useCloud">
        /// Cloud vs OnPremise
        /// </param>
        public BasicAuthenticationParameters(bool useCloud)
        {
            // The flag is fixed at construction; the protected setter stops callers from changing
            // the method later.
            this.AuthMethodType = useCloud ? AuthMethodType.Cloud : AuthMethodType.ActiveDirectory;
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the representation is in Test Mode.
        /// </summary>
        public bool TestMode { get; set; }

        /// <summary>
        /// Gets or sets password to log in.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the verification code for Two Step Authentication.
        /// </summary>
        public string VerificationCode { get; set; }

        /// <summary>
        /// Gets or sets the two step authentication binding to facilitate the transaction.
        /// </summary>
        public ApiBinding TwoStepAuthenticationBinding { get; set; }
    }
}
