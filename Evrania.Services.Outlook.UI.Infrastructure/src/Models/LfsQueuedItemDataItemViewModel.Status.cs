using System.Linq;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// A queued or uploading large file send, made from the upload status the service reports.
    /// </summary>
    public partial class LfsQueuedItemDataItemViewModel
    {
        public LfsQueuedItemDataItemViewModel(LfsMessageUploadStatus uploadStatus)
            : base(uploadStatus?.MailItemEntryId, uploadStatus?.RepositoryId ?? 0, uploadStatus?.To?.Select(a => a?.Address).ToList(),
                   uploadStatus?.MessageSubject, uploadStatus?.QueuedTime, null, LfsMailItemStatusOf(uploadStatus), 0,
                   uploadStatus?.AttachmentsSize ?? 0, uploadStatus?.TotalChunks ?? 0, uploadStatus?.CompletedChunks ?? 0)
        {
        }

        /// <summary>
        /// The UI's status for an upload state: the same name, a sent upload is an active sent item, no status is
        /// Unknown.
        /// </summary>
        internal static LfsMailItemStatus LfsMailItemStatusOf(LfsMessageUploadStatus uploadStatus)
        {
            if (uploadStatus == null)
            {
                return LfsMailItemStatus.Unknown;
            }

            switch (uploadStatus.State)
            {
                case LfsMessageState.Created:
                    return LfsMailItemStatus.Created;
                case LfsMessageState.Queued:
                    return LfsMailItemStatus.Queued;
                case LfsMessageState.Uploading:
                    return LfsMailItemStatus.Uploading;
                case LfsMessageState.Committing:
                    return LfsMailItemStatus.Committing;
                case LfsMessageState.Sending:
                    return LfsMailItemStatus.Sending;
                case LfsMessageState.Sent:
                    return LfsMailItemStatus.SentActive;
                case LfsMessageState.Failed:
                    return LfsMailItemStatus.Failed;
                case LfsMessageState.Cancelled:
                    return LfsMailItemStatus.Cancelled;
                default:
                    return LfsMailItemStatus.Unknown;
            }
        }
    }
}
