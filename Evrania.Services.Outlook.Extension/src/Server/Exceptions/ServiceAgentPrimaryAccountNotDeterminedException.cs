/*
 * Signals that the user's primary account could not be determined, with one resource string
 * serving as display, alert and status text.
 */
using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Sits directly under ServiceAgentException, outside the authentication exception branch.
    /// </summary>
    public class ServiceAgentPrimaryAccountNotDeterminedException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentPrimaryAccountNotDeterminedException() { }

        public ServiceAgentPrimaryAccountNotDeterminedException(string message) : base(message) { }

        public ServiceAgentPrimaryAccountNotDeterminedException(string message, Exception inner) : base(message, inner) { }

        public override string DisplayMessage => Resources.PrimaryAccountForTheUserCannotBeDetermined;
        public string AlertMessage => Resources.PrimaryAccountForTheUserCannotBeDetermined;
        public string StatusMessage => Resources.PrimaryAccountForTheUserCannotBeDetermined;
    }
}
