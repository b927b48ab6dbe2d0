/*
 * Reports invalid search syntax, through DisplayMessage only.
 */
using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Does not implement INotifiedException, so it offers no alert or status text of its own.
    /// </summary>
    public class ServiceAgentMuseException : ServiceAgentException
    {
        public ServiceAgentMuseException() { }

        public ServiceAgentMuseException(string message) : base(message) { }

        public ServiceAgentMuseException(string message, Exception inner) : base(message, inner) { }

        public override string DisplayMessage => Resources.InvalidSearchSyntax;
    }
}
