using System;

namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    /// <summary>
    /// Exception representing a signature failure.
    /// </summary>
    public class MailSignatureException : Exception
    {
        /// <summary>
        /// The current <see cref="ErrorId">Error</see>.
        /// </summary>
        public enum ErrorId
        {
            /// <summary>
            /// Values count up from zero in this order, so adding or reordering members changes
            /// their numeric values.
            /// </summary>
            InvalidHashCheck,
            InvalidSignatureContent,
            SignatureVerificationFailed
        }

        /// <summary>
        /// Gets the current <see cref="ErrorId">Error</see>.
        /// </summary>
        public ErrorId Error { get; private set; }

        public MailSignatureException(Exception innerException, string message, ErrorId errorId)
            : base(message, innerException)
        {
            // Error is fixed at construction.
            Error = errorId;
        }
    }
}
