using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Failed cloud web call. It derives directly from ServiceAgentException, not from the
    /// authentication type, and does not implement INotifiedException, so only the display text is
    /// defined.
    /// </summary>
    public class ServiceAgentCloudCallFailedException : ServiceAgentException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentCloudCallFailedException class.
        /// </summary>
        public ServiceAgentCloudCallFailedException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudCallFailedException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentCloudCallFailedException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudCallFailedException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentCloudCallFailedException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// The display text is fixed, whatever message was passed to the constructor.
        /// </summary>
        public override string DisplayMessage => Resources.TheWebCallFailed;
    }
}
