using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Base class for sign-in errors. Subclasses override DisplayMessage, and this generic
    /// network-or-administrator text applies only where they do not.
    /// </summary>
    public class ServiceAgentAuthenticationException : ServiceAgentException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentAuthenticationException class.
        /// </summary>
        public ServiceAgentAuthenticationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAuthenticationException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentAuthenticationException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAuthenticationException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentAuthenticationException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Gets the displayable error message.
        /// </summary>
        public override string DisplayMessage => Resources.CouldNotAuthenticateYourAccountCheckYourNetworkConnectionOrContactYour_T;
    }
}
