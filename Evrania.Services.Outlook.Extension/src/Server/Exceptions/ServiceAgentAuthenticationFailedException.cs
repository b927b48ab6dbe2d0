using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Sign-in error for credentials that could not be validated. The alert repeats the display
    /// text, while the status line shows the short failed label.
    /// </summary>
    public class ServiceAgentAuthenticationFailedException : ServiceAgentAuthenticationException, INotifiedException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentAuthenticationFailedException class.
        /// </summary>
        public ServiceAgentAuthenticationFailedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAuthenticationFailedException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentAuthenticationFailedException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAuthenticationFailedException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentAuthenticationFailedException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Gets the displayable error message.
        /// </summary>
        public override string DisplayMessage => Resources.YourCredentialsCouldNotBeValidatedPleaseContactYourAdministrator;
        /// <summary>
        /// Alert text, the same as DisplayMessage.
        /// </summary>
        public string AlertMessage => Resources.YourCredentialsCouldNotBeValidatedPleaseContactYourAdministrator;

        /// <summary>
        /// The status line uses a short label.
        /// </summary>
        public string StatusMessage => Resources.AuthenticationFailed;
    }
}
