/*
 * Finds the service address for a mailbox, or discovers it using the service, persistence and
 * session.
 */
using System;

namespace Evrania.Services.Windows.Model
{
    public interface IUserDiscovery
    {
        UserDiscoveryResponse DiscoverMsoServiceAddress(string mailbox);
        Uri DiscoverAndCache(IMsoService msoService, IPersistence persistence, ClientSessionId sessionId);
    }
}
