using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Account not recognised by the cloud. It is a sign-in error, unlike the other cloud errors,
    /// so anything catching authentication failures also catches it.
    /// </summary>
    public class ServiceAgentCloudNotFoundException : ServiceAgentAuthenticationException, INotifiedException
    {
        /// <summary>
        /// Initializes a new instance of the ServiceAgentCloudNotFoundException class.
        /// </summary>
        public ServiceAgentCloudNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudNotFoundException"/> class with a specified error
        /// message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceAgentCloudNotFoundException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAgentCloudNotFoundException"/> class with a specified error
        /// message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not null, the current
        /// exception is raised in a catch block that handles the inner exception.</param>
        public ServiceAgentCloudNotFoundException(String message, Exception inner)
            : base(message, inner)
        {
        }

        public override string DisplayMessage => Resources.ThisAccountIsNotAValidEvraniaAccount;
        /// <summary>
        /// Alert text, the same as DisplayMessage.
        /// </summary>
        public string AlertMessage => Resources.ThisAccountIsNotAValidEvraniaAccount;
        /// <summary>
        /// The status line uses a short label.
        /// </summary>
        public string StatusMessage => Resources.AccountNotFound;
    }
}
