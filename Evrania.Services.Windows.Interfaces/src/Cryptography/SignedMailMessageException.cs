/*
 * Exception for a signed mail message failure that carries an EncryptionErrorId beside the message
 * and inner exception. The id crosses binary serialization by being written under the key
 * "ErrorId" in GetObjectData and read back in the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data.Exceptions;

namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    /// <summary>
    /// Exception that involves a signed mail message.
    /// </summary>
    [Serializable]
    public class SignedMailMessageException : Exception
    {
        /// <summary>
        /// Gets the error id.
        /// </summary>
        [DataMember]
        public EncryptionErrorId ErrorId { get; private set; }

        public SignedMailMessageException(Exception innerException, string message, EncryptionErrorId errorId)
            : base(message, innerException)
        {
            ErrorId = errorId;
        }

        protected SignedMailMessageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one GetObjectData writes, or GetValue throws during
            // deserialization.
            ErrorId = (EncryptionErrorId)info.GetValue("ErrorId", typeof(EncryptionErrorId));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorId", ErrorId, typeof(EncryptionErrorId));
        }
    }
}
