/*
 * Signals data that could not be found; the display, alert and status text are all the single
 * DataNotFound resource.
 */
using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    public class ServiceAgentDataNotFoundException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentDataNotFoundException() { }

        public ServiceAgentDataNotFoundException(string message) : base(message) { }

        public ServiceAgentDataNotFoundException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Each read looks the text up again rather than caching it.
        /// </summary>
        public override string DisplayMessage => Resources.DataNotFound;
        public string AlertMessage => Resources.DataNotFound;
        public string StatusMessage => Resources.DataNotFound;
    }
}
