using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Remote-wipe sign-in error. The alert repeats the display text, while the status line reports
    /// the authentication as revoked.
    /// </summary>
    public class ServiceAgentRemoteWipeMethodException : ServiceAgentAuthenticationException, INotifiedException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentRemoteWipeMethodException class.
        /// </summary>
        public ServiceAgentRemoteWipeMethodException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentRemoteWipeMethodException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentRemoteWipeMethodException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentRemoteWipeMethodException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentRemoteWipeMethodException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Gets the displayable error message.
        /// </summary>
        public override string DisplayMessage => Resources.AuthenticationRemoteWipeRequested;

        /// <summary>
        /// Alert text, the same as DisplayMessage.
        /// </summary>
        public string AlertMessage => Resources.AuthenticationRemoteWipeRequested;

        /// <summary>
        /// The status line uses a different text from the alert.
        /// </summary>
        public string StatusMessage => Resources.AuthenticationRevoked;
    }
}
