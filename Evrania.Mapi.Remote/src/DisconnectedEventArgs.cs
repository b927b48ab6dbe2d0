/*
 * Empty event data raised when a session's client has gone away.
 */
namespace Evrania.Mapi.Remote
{
    using System;

    public class DisconnectedEventArgs : EventArgs
    {
        #region Constructors

        public DisconnectedEventArgs()
        {
        }
        #endregion
    }
}
