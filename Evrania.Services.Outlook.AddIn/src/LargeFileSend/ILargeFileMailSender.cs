using Evrania.Services.Outlook.Framework;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    /// <summary>
    /// Sends large-file mail through the local service and pauses or resumes its uploads.
    /// </summary>
    public interface ILargeFileMailSender
    {
        string Send(OutlookProfile outlookProfile, ILargeFileMailItem largeFileMailItem, LfsMetaData metaData);

        void EnableUploads(bool enable);
    }
}
