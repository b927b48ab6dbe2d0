/*
 * Exception type reporting that the current thread is not marked as STA; the parameterless
 * constructor supplies that default message, and the other constructors pass their arguments to
 * Exception unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Common
{
    [global::System.Serializable]
    public class ThreadNotSTAException : Exception
    {
        public ThreadNotSTAException() : base("thread is not marked as STA")
        {
        }
        public ThreadNotSTAException( string message ) : base( message )
        {
        }
        public ThreadNotSTAException( string message, Exception innerException ) : base( message, innerException )
        {
        }
        /// <summary>
        /// Serialization constructor: restores message and inner exception from SerializationInfo,
        /// matching the Serializable attribute above.
        /// </summary>
        protected ThreadNotSTAException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}
