using System;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// A sent large file share, made from the sent item the service reports: active until it expires.
    /// </summary>
    public partial class LfsSentItemDataItemViewModel
    {
        public LfsSentItemDataItemViewModel(LfsSentItem sentItem)
            : base(sentItem?.Id, 0, sentItem?.ToRecipients, sentItem?.Subject, sentItem?.CreatedDate, sentItem?.ExpiryDate,
                   sentItem != null && sentItem.ExpiryDate > DateTime.Now ? LfsMailItemStatus.SentActive : LfsMailItemStatus.SentExpired,
                   (int)(sentItem?.AccessCount ?? 0), sentItem?.TotalFileSize ?? 0, 0, 0)
        {
        }
    }
}
