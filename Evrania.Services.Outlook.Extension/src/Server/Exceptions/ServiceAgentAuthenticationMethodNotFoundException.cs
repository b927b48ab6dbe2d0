using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Unsupported authentication method. It does not implement INotifiedException, so there is
    /// only the display text and no separate alert or status text.
    /// </summary>
    public class ServiceAgentAuthenticationMethodNotFoundException : ServiceAgentAuthenticationException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentAuthenticationMethodNotFoundException class.
        /// </summary>
        public ServiceAgentAuthenticationMethodNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAuthenticationMethodNotFoundException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentAuthenticationMethodNotFoundException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentAuthenticationMethodNotFoundException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentAuthenticationMethodNotFoundException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Gets the displayable error message.
        /// </summary>
        public override string DisplayMessage => Resources.TheRequestAuthenticatationMethodIsNotSupported;
    }
}
