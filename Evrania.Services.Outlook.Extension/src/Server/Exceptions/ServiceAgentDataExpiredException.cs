/*
 * Signals expired data; display, alert and status text are all the same MessageHasExpired resource
 * string.
 */
using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Implements INotifiedException, so notification code can read AlertMessage and StatusMessage
    /// as well as DisplayMessage.
    /// </summary>
    public class ServiceAgentDataExpiredException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentDataExpiredException() { }

        public ServiceAgentDataExpiredException(string message) : base(message) { }

        public ServiceAgentDataExpiredException(string message, Exception inner) : base(message, inner) { }

        public override string DisplayMessage => Resources.MessageHasExpired;
        public string AlertMessage => Resources.MessageHasExpired;
        public string StatusMessage => Resources.MessageHasExpired;
    }
}
