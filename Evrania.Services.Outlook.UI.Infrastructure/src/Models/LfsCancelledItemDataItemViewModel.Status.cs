using System.Linq;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// A cancelled or failed large file send, made from the upload status the service reports (kept for resending
    /// and restoring).
    /// </summary>
    public partial class LfsCancelledItemDataItemViewModel
    {
        public LfsCancelledItemDataItemViewModel(LfsMessageUploadStatus uploadStatus)
            : base(uploadStatus?.MailItemEntryId, uploadStatus?.RepositoryId ?? 0, uploadStatus?.To?.Select(a => a?.Address).ToList(),
                   uploadStatus?.MessageSubject, uploadStatus?.QueuedTime, null, LfsQueuedItemDataItemViewModel.LfsMailItemStatusOf(uploadStatus), 0,
                   uploadStatus?.AttachmentsSize ?? 0, uploadStatus?.TotalChunks ?? 0, uploadStatus?.CompletedChunks ?? 0)
        {
            _lfsMessageUploadStatus = uploadStatus;
        }
    }
}
