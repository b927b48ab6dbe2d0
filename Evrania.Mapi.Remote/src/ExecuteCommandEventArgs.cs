/*
 * Passes one received command to ExecuteCommand handlers and carries their reply back. Handlers
 * read Header, UserName and RequestData and set ResponseData, which the session then reads through
 * GetResponseData.
 */
namespace Evrania.Mapi.Remote
{
    using System;

    public class ExecuteCommandEventArgs : EventArgs
    {
        #region Constructors

        public ExecuteCommandEventArgs(MessageHeader hdr, string userName, byte[] requestData)
        {
            this.Header = hdr;
            this.UserName = userName;
            this.RequestData = requestData;
        }
        #endregion

        #region Properties
        public MessageHeader Header { get; private set; }

        /// <summary>
        /// windows-user name and domain of the client
        /// </summary>
        public String UserName { get; set; }
        public byte[] RequestData { get; private set; }

        /// <summary>
        /// Handlers can only write this. If they leave it null, the reply goes out with a
        /// zero-length body.
        /// </summary>
        public byte[] ResponseData { private get; set; }
        #endregion

        #region Methods

        public byte[] GetResponseData()
        {
            return this.ResponseData;
        }
        #endregion
    }
}
