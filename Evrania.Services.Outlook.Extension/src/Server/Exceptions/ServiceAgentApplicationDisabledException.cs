using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Sign-in error for a disabled application. Display, alert and status all use the same text.
    /// </summary>
    public class ServiceAgentApplicationDisabledException : ServiceAgentAuthenticationException, INotifiedException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentApplicationDisabledException class.
        /// </summary>
        public ServiceAgentApplicationDisabledException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentApplicationDisabledException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentApplicationDisabledException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentApplicationDisabledException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentApplicationDisabledException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Gets the displayable error message.
        /// </summary>
        public override string DisplayMessage => Resources.Enum_AuthMethodStatus_ApplicationDisabled;

        /// <summary>
        /// Alert text, the same as DisplayMessage.
        /// </summary>
        public string AlertMessage => Resources.Enum_AuthMethodStatus_ApplicationDisabled;

        /// <summary>
        /// The status line also reuses the same text.
        /// </summary>
        public string StatusMessage => Resources.Enum_AuthMethodStatus_ApplicationDisabled;
    }
}
