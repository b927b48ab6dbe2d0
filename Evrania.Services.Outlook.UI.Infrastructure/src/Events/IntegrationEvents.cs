/*
 * Event argument types reporting a change in connection state as a flag and a change in
 * authentication state as an AuthState value.
 */
using System;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.UI.Infrastructure.Events
{
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; set; }
    }

    public class AuthenticationStateChangedEventArgs : EventArgs
    {
        public AuthenticationStateChangedEventArgs(AuthState state)
        {
            State = state;
        }

        public AuthState State { get; set; }
    }
}
