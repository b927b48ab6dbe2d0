using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Base of the errors the service agent raises; <see cref="ServiceAgentExceptionFactory.From"/> maps service and
    /// channel failures to its subtypes. <see cref="DisplayMessage"/> is the text shown to the user.
    /// </summary>
    [Serializable]
    public abstract class ServiceAgentException : Exception
    {
        protected ServiceAgentException()
        {
        }

        protected ServiceAgentException(string message)
            : base(message)
        {
        }

        protected ServiceAgentException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ServiceAgentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the displayable error message; the exception's own message unless a subtype names its text.
        /// </summary>
        public virtual string DisplayMessage
        {
            get { return Message; }
        }
    }
}
