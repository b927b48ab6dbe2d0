/*
 * Abstract base for add-in exceptions: subclasses supply a user-facing DisplayMessage, kept apart
 * from the technical Message passed through these constructors.
 */
using System;

namespace Evrania.Services.Outlook.AddIn.Exceptions
{
    public abstract class AddinException : ApplicationException
    {
        public abstract string DisplayMessage { get; }

        public AddinException() : base()
        {
        }

        public AddinException(string message) : base(message)
        {
        }

        public AddinException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
