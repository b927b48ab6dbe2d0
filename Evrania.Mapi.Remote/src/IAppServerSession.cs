/*
 * Contract for one connected client: it receives commands through ExecuteCommand, pushes
 * unsolicited events with ThrowEvent and reports disconnection.
 */
namespace Evrania.Mapi.Remote
{
    using System;


    public interface IAppServerSession : IDisposable
    {
        event EventHandler<DisconnectedEventArgs> Disconnected;
        
		event EventHandler<ExecuteCommandEventArgs> ExecuteCommand;

        void ThrowEvent(ushort commandIndex, byte[] eventData);

        string ClientIdentity { get; }

    	void Disconnect();
    }
}
