using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Cloud call rejected as not allowed. Although it is a permission error, it derives directly
    /// from ServiceAgentException, not from the authentication type, and defines only a display
    /// text.
    /// </summary>
    public class ServiceAgentCloudCallForbiddenException : ServiceAgentException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentCloudCallForbiddenException class.
        /// </summary>
        public ServiceAgentCloudCallForbiddenException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudCallForbiddenException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentCloudCallForbiddenException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudCallForbiddenException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentCloudCallForbiddenException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The display text is fixed, whatever message was passed to the constructor.
        /// </summary>
        public override string DisplayMessage => Resources.ThisCallIsNotAllowed;
    }
}
