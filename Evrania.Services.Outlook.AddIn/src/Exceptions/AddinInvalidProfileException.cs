/*
 * Exception for an unsupported MAPI profile configuration; catching it as AddinException still
 * yields this user-facing text through DisplayMessage.
 */
using Evrania.Services.Outlook.Assets;
using System;

namespace Evrania.Services.Outlook.AddIn.Exceptions
{
    public class AddinInvalidProfileException : AddinException
    {
        public AddinInvalidProfileException() : base()
        {
        }

        public AddinInvalidProfileException(string message) : base(message)
        {
        }

        public AddinInvalidProfileException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Fixed resource text, the same whatever message or inner exception the constructor
        /// received.
        /// </summary>
        public override string DisplayMessage => Resources.TheMAPIProfileConfigurationIsNotSupported;
    }
}
