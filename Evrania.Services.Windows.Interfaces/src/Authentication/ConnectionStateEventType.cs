namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    public enum ConnectionStateEventType
    {
        /// <summary>
        /// Only the first value is explicit; the others follow as 1, 2 and 3.
        /// </summary>
        AuthenticationStateChanged = 0, // Authentication State has been changed, check AuthenticationState to see new value.
        CloudConnectionChanged, // cloud is online or offline, check isOffline to see new value.
        ClientDisconnected, // client cannot be reached, check isOffline to see new value (it's almost always true).
        ClientConnectionRestored, // client connection has been restored.
        // Names the callers in the other parts use; "A = B" names the existing value B.
        RecoveringFromError,
        RecoveryComplete,
        Unavailable,
        AuthStateChanged = AuthenticationStateChanged,
        ConnectionEstablished = AuthenticationStateChanged, // raised by the client after AuthenticateMcService with the state read back
        ConnectionAttemptCompleted = AuthenticationStateChanged, // what the add-in's AuthenticationService waits for after that attempt
        AuthenticationChange = AuthenticationStateChanged,
        CloudAvailabilityChange = CloudConnectionChanged,
        ConnectivityChanged = CloudConnectionChanged,
        McOnlineStatusChanged = CloudConnectionChanged,
        MailOnlineChanged = CloudConnectionChanged,
        ConnectionAvailability = CloudConnectionChanged,
        ServiceStatus = CloudConnectionChanged,
        Disconnected = ClientDisconnected,
        ServiceOffline = ClientDisconnected,
        ConnectionRestored = ClientConnectionRestored,
        ServiceOnline = ClientConnectionRestored
    }
}
