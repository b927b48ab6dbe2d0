/*
 * Defines an exception type that carries an optional message and an inner cause, using the
 * standard set of exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Common
{
    [Serializable]
    public class GzipException : Exception
    {
        public GzipException()
        {
        }

        public GzipException(string message) : base(message)
        {
        }

        public GzipException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which the Serializable attribute relies on
        /// during deserialization.
        /// </summary>
        protected GzipException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
