/*
 * WCF service contract for sending attachments as streams, with a Ping operation. A download can
 * fault with MswFault, AuthenticationFault or McFault, but an upload only with MswFault.
 */
using System.IO;
using System.ServiceModel;

using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Faults;

namespace Evrania.Services.Windows.Interfaces
{
    [ServiceContract]
    public interface IOutlookServiceStreams
    {
        #region Common

        [OperationContract]
        void Ping();

        #endregion

        #region Blob and Stream transfer

        /// <summary>
        /// When a caller leaves out isEncrypted, it is passed as false.
        /// </summary>
        [FaultContract(typeof(MswFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(McFault))]
        [OperationContract]
        Stream DownloadMailMessageAttachment(string mToken, bool isEncrypted = false);

        [FaultContract(typeof(MswFault))]
        [OperationContract]
        void UploadAttachment(UploadAttachmentMessage s);

        #endregion
    }
}
