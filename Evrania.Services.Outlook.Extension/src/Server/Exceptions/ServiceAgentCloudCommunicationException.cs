using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Cloud communication failure. It derives directly from ServiceAgentException and does not
    /// implement INotifiedException, so it has no separate alert or status text. The base class
    /// stays ServiceAgentException rather than the authentication type.
    /// </summary>
    public class ServiceAgentCloudCommunicationException : ServiceAgentException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentCloudCommunicationException class.
        /// </summary>
        public ServiceAgentCloudCommunicationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudCommunicationException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentCloudCommunicationException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudCommunicationException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentCloudCommunicationException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Gets the displayable error message.
        /// </summary>
        public override string DisplayMessage => Resources.CloudCommunicationException;
    }
}
