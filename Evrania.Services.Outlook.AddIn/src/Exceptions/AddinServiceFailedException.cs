/*
 * Exception for a failed add-in service whose DisplayMessage tells the user the add-in failed to
 * start, whatever message or inner exception it carries.
 */
using Evrania.Services.Outlook.Assets;
using System;

namespace Evrania.Services.Outlook.AddIn.Exceptions
{
    public class AddinServiceFailedException : AddinException
    {
        public AddinServiceFailedException() : base()
        {
        }

        public AddinServiceFailedException(string message) : base(message)
        {
        }

        public AddinServiceFailedException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Read from Resources on each access, since the expression-bodied property stores nothing.
        /// </summary>
        public override string DisplayMessage => Resources.TheEvraniaOutlookAddinFailedToStartCorrectly;
    }
}
