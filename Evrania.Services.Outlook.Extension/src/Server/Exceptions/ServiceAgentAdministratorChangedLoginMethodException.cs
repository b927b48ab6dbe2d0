using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Sign-in error for a changed login method. The alert uses the same text as the display
    /// message, while the status line shows the shorter credentials-incomplete text.
    /// </summary>
    public class ServiceAgentAdministratorChangedLoginMethodException : ServiceAgentAuthenticationException, INotifiedException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentAdministratorChangedLoginMethodException class.
        /// </summary>
        public ServiceAgentAdministratorChangedLoginMethodException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAdministratorChangedLoginMethodException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentAdministratorChangedLoginMethodException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAdministratorChangedLoginMethodException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentAdministratorChangedLoginMethodException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Gets the displayable error message.
        /// </summary>
        public override string DisplayMessage => Resources.InvalidCredentialsAdministratorChangedLoginMethod;

        /// <summary>
        /// Alert text, the same as DisplayMessage.
        /// </summary>
        public string AlertMessage => Resources.InvalidCredentialsAdministratorChangedLoginMethod;

        /// <summary>
        /// The status line uses a shorter text than the alert.
        /// </summary>
        public string StatusMessage => Resources.CredentialsIncomplete;
    }
}
