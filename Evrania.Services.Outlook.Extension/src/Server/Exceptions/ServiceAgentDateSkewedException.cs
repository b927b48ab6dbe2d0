/*
 * Signals an authentication date or time skew; all three message properties return
 * AuthenticationDateTimeSkewedErrorMessage.
 */
using System;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.Server.Exceptions
{
    /// <summary>
    /// Derives from ServiceAgentException directly, not ServiceAgentAuthenticationException, so
    /// catch blocks for the latter will not see it.
    /// </summary>
    public class ServiceAgentDateSkewedException : ServiceAgentException, INotifiedException
    {
        public ServiceAgentDateSkewedException() { }

        public ServiceAgentDateSkewedException(string message) : base(message) { }

        public ServiceAgentDateSkewedException(string message, Exception inner) : base(message, inner) { }

        public override string DisplayMessage => Resources.AuthenticationDateTimeSkewedErrorMessage;
        public string AlertMessage => Resources.AuthenticationDateTimeSkewedErrorMessage;
        public string StatusMessage => Resources.AuthenticationDateTimeSkewedErrorMessage;
    }
}
