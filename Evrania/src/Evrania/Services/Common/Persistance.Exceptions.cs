/*
 * Defines three exception types for binding, deserialisation and serialisation failures in
 * persistence code, so callers can catch each kind of failure separately. Each type is marked
 * serializable and uses the usual exception pattern: parameterless, message, and
 * message-plus-inner constructors, all passing straight to Exception. None of them adds state or
 * behaviour.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evrania.Services.Common
{
    #region Exceptions

    [Serializable]
    public class PersistanceBindingException : Exception
    {
        public PersistanceBindingException()
        { }

        public PersistanceBindingException(string message)
            : base(message)
        { }

        /// <summary>
        /// The inner exception keeps the underlying error and its stack trace when a lower-level
        /// failure is wrapped.
        /// </summary>
        public PersistanceBindingException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the message and inner exception from stored data when an instance is
        /// deserialised, and is protected so subclasses can chain to it.
        /// </summary>
        protected PersistanceBindingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    public class PersistanceDeserialisationException : Exception
    {
        public PersistanceDeserialisationException()
        { }

        public PersistanceDeserialisationException(string message)
            : base(message)
        { }

        public PersistanceDeserialisationException(string message, Exception inner)
            : base(message, inner)
        { }

        protected PersistanceDeserialisationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    public class PersistanceSerialisationException : Exception
    {
        public PersistanceSerialisationException()
        { }

        public PersistanceSerialisationException(string message)
            : base(message)
        { }

        public PersistanceSerialisationException(string message, Exception inner)
            : base(message, inner)
        { }

        protected PersistanceSerialisationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    #endregion
}
