/*
 * Catch-all add-in exception; wrapping the original error through the inner-exception constructor
 * keeps its details while the user sees generic text.
 */
using Evrania.Services.Outlook.Assets;
using System;

namespace Evrania.Services.Outlook.AddIn.Exceptions
{
    public class AddinUnexpectedException : AddinException
    {
        public AddinUnexpectedException() : base()
        {
        }

        public AddinUnexpectedException(string message) : base(message)
        {
        }

        public AddinUnexpectedException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Same text for every instance, so specifics belong in Message or the inner exception.
        /// </summary>
        public override string DisplayMessage => Resources.AnUnexpectedExceptionOccurred;
    }
}
