/*
 * Exception type reporting that the current thread is not marked as primary; the parameterless
 * constructor supplies that default message, and the other constructors pass their arguments to
 * Exception unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Common
{
    [global::System.Serializable]
    public class ThreadNotMainException : Exception
    {
        public ThreadNotMainException() : base("thread is not marked as primary")
        {
        }
        public ThreadNotMainException( string message ) : base( message )
        {
        }
        public ThreadNotMainException( string message, Exception innerException ) : base( message, innerException )
        {
        }
        /// <summary>
        /// Serialization constructor: restores message and inner exception from SerializationInfo,
        /// matching the Serializable attribute above.
        /// </summary>
        protected ThreadNotMainException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}
