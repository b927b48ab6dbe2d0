using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Invalid-credentials sign-in error. The alert repeats the display text, while the status line
    /// uses the separate AuthenticationFailed_1 text rather than AuthenticationFailed.
    /// </summary>
    public class ServiceAgentCredentialsInvalidException : ServiceAgentAuthenticationException, INotifiedException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentCredentialsInvalidException class.
        /// </summary>
        public ServiceAgentCredentialsInvalidException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCredentialsInvalidException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentCredentialsInvalidException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCredentialsInvalidException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentCredentialsInvalidException(String message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage => Resources.TheCredentialsAreNotValid;
        /// <summary>
        /// Alert text, the same as DisplayMessage.
        /// </summary>
        public string AlertMessage => Resources.TheCredentialsAreNotValid;

        /// <summary>
        /// The status line uses a different text from the alert.
        /// </summary>
        public string StatusMessage => Resources.AuthenticationFailed_1;
    }
}
