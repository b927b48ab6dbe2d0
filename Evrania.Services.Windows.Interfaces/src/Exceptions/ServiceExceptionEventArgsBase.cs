using System;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Windows.Interfaces.Data.Exceptions
{
    /// <summary>
    /// Exception Event Args
    /// </summary>
    [DataContract]
    public class ServiceExceptionEventArgsBase : EventArgs
    {
        /// <summary>
        /// Construct a Generic Exception Event Args
        /// </summary>
        /// <param name="ex">The inner exception to wrap</param>
        public ServiceExceptionEventArgsBase(Exception ex)
        {
            // Without an explicit status the error is reported as Failed. Use the other
            // constructor when the error belongs to a different auth state.
            Ex = ex;
            AuthStatus = GlobalAuthStatus.Failed;
        }

        /// <summary>
        /// Construct a Generic Exception Event Args
        /// </summary>
        /// <param name="ex">The inner exception to wrap</param>
        /// <param name="globalAuthStatus">The global auth status associated with this error condition</param>
        public ServiceExceptionEventArgsBase(Exception ex, GlobalAuthStatus globalAuthStatus)
        {
            // Ex may be null; neither constructor checks it.
            Ex = ex;
            AuthStatus = globalAuthStatus;
        }

        /// <summary>
        /// The exception instance
        /// </summary>
        [DataMember]
        public Exception Ex { get; private set; }

        /// <summary>
        /// The Global Auth Status
        /// </summary>
        [DataMember]
        public GlobalAuthStatus AuthStatus { get; private set; }
    }
}
