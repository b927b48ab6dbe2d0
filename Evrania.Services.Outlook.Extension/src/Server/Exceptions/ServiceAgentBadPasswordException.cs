/*
 * Failure whose display text is the wrapped exception's message rather than a resource string.
 */
using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    class ServiceAgentBadPasswordException : ServiceAgentException
    {
        public ServiceAgentBadPasswordException(string call, Exception ex) : base(call, ex) { }
        /// <summary>
        /// Needs the inner exception passed as ex to be non-null.
        /// </summary>
        public override string DisplayMessage { get { return InnerException.Message; } }
    }
}
