/*
 * Server contract: start and stop accepting clients, and announce connections through
 * ClientConnected.
 */
namespace Evrania.Mapi.Remote
{
    using System;

    public interface IAppServer : IDisposable
    {
		event EventHandler<ClientConnectedEventArgs> ClientConnected;

        void Start();

        void Stop();
    }
}
