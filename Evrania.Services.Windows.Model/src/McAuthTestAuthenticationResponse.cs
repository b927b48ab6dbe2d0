namespace Evrania.Services.Windows.Model
{
    public class McAuthTestAuthenticationResponse : McAuthServiceResponse
    {
        /// <summary>
        /// The two optional flags default to false, so a plain success or failure call sets
        /// neither.
        /// </summary>
        public McAuthTestAuthenticationResponse(string serializedApiBinding, bool success, bool verificationCodeRequired = false, 
            bool legacySingleStepBlocked = false)
            : base(serializedApiBinding)
        {
            Success = success;
            VerificationCodeRequired = verificationCodeRequired;
            LegacySingleStepBlocked = legacySingleStepBlocked;
        }

        /// <summary>
        /// Get if the authentication succeeded.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// Get if the authentication is multi-factor, and needs a verification code added as second step.
        /// </summary>
        public bool VerificationCodeRequired { get; private set; }

        /// <summary>
        /// Get if the authentication failed due to use of new individual credentials in place of legacy single step
        /// using secret
        /// </summary>
        public bool LegacySingleStepBlocked { get; private set; }
    }
}
