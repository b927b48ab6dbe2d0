using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Framework.Exceptions
{
    /// <summary>
    /// Exception that is thrown for a private message.
    /// </summary>
    public class PrivateMessageException : Exception
    {
        /// <summary>
        /// Private Message Exception
        /// </summary>
        public PrivateMessageException() : base(Resources.PrivateMessageExceptionString)
        {
        }

        /// <summary>
        /// Private Message Exception
        /// </summary>
        public PrivateMessageException(string message) : base(message)
        {
        }

        /// <summary>
        /// Private Message Exception
        /// </summary>
        public PrivateMessageException(string message, Exception inner) : base
        (
            message,
            inner
        )
        {
        }
    }
}
