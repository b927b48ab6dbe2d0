namespace Evrania.Services.Windows.Model
{

    /// <summary>
    /// Latest methods from the Evrania toolkit have replaced the old methodology of an
    /// object needing to know its id. This provides backward compatibility while the client is changed
    /// to use the new Evrania SDK
    /// </summary>
    public interface ITunnelledIntergatedAuthenticator
    {
        /// <summary>
        /// Callback for one round of the tunnelled integrated challenge. completed tells the caller
        /// when the exchange is done.
        /// </summary>
        void TunneledIntegratedAuthCallback(string challenge, string realm, out string rchallenge, out bool completed);

        /// <summary>
        /// Session id of the authenticator.
        /// </summary>
        ClientSessionId Id { get; }
    }
}
