using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Faults
{
    /// <summary>
    /// Fault reporting why a web proxy check failed.
    /// </summary>
    [DataContract]
    public class WebProxyFault : MswFault
    {
        /// <summary>
        /// Serialized by member name; renaming a value breaks older peers on the other end of the
        /// pipe.
        /// </summary>
        public enum ValidationState
        {
            Unknown,

            ConnectionTimeout,      // tcp

            ConnectionFailure,      // refused (tcp:ff)

            NameResolutionFailure,  // WebException? (Name cannot be resolved)

            AuthenticationFailure,  // WebException? (Unauthorized (401))

            TrustFailure,           // WebExeption: ssl

            // Names the callers in the other parts use; "A = B" names the existing value B.
            CannotConnect = ConnectionFailure,
            ConnectionTimedOut = ConnectionTimeout,
            NameResolutionFailed = NameResolutionFailure,
            AuthenticationFailed = AuthenticationFailure,
            None = Unknown,
            GenericError = Unknown
        }

        [DataMember]
        public ValidationState State { get; set; }

        /// <summary>
        /// Leaves Message null; only State describes the failure.
        /// </summary>
        public static WebProxyFault FromState(ValidationState state)
        {
            return new WebProxyFault
            {
                State = state
            };
        }

        public WebProxyFault()
        {
        }
    }
}
