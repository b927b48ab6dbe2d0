using System;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Server.Exceptions;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// Why a secure message operation failed.
    /// </summary>
    public enum SecureMessageErrorCode
    {
        General,
        UnableToRetrieveDetailsUsingSmash,
        Oops
    }

    /// <summary>
    /// A secure message operation that failed, with the text to show the user: the message was not found (its
    /// details could not be had), it came back without recipients, or another failure (the cause's own text).
    /// </summary>
    public class SecureMessageException : Exception
    {
        public SecureMessageException(SecureMessageErrorCode errorCode)
            : base(GetMessage(errorCode, null))
        {
            ErrorCode = errorCode;
        }

        public SecureMessageException(Exception innerException)
            : base(GetMessage(GetErrorCode(innerException), innerException), innerException)
        {
            ErrorCode = GetErrorCode(innerException);
        }

        public SecureMessageErrorCode ErrorCode { get; }

        public static SecureMessageException FromErrorCode(SecureMessageErrorCode errorCode)
        {
            return new SecureMessageException(errorCode);
        }

        private static SecureMessageErrorCode GetErrorCode(Exception exception)
        {
            return exception is ServiceAgentDataNotFoundException
                ? SecureMessageErrorCode.UnableToRetrieveDetailsUsingSmash
                : SecureMessageErrorCode.General;
        }

        private static string GetMessage(SecureMessageErrorCode errorCode, Exception exception)
        {
            switch (errorCode)
            {
                case SecureMessageErrorCode.UnableToRetrieveDetailsUsingSmash:
                    return Resources.SecureMessageMessageNotFoundInTheArchive;
                case SecureMessageErrorCode.Oops:
                    return Resources.SecureMessageNoRecipientInformation;
                default:
                    return string.IsNullOrWhiteSpace(exception?.Message) ? Resources.SecureMessageGeneralTitle : exception.Message;
            }
        }
    }
}
