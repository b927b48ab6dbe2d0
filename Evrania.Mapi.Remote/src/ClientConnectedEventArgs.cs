/*
 * Carries the session of a newly connected client to ClientConnected handlers. The constructor
 * rejects a null session, so Session is never null afterwards.
 */
namespace Evrania.Mapi.Remote
{
    using System;

    public class ClientConnectedEventArgs : EventArgs
    {
        #region Constructors

        public ClientConnectedEventArgs(IAppServerSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.Session = session;
        }
        #endregion

        #region Properties
        public IAppServerSession Session { get; private set; }
        #endregion
    }
}
