using System;
using System.Collections.ObjectModel;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// One recipient of a secure message as the status list shows it: who, until when the message can be read, and
    /// whether it was read, recalled or has expired.
    /// </summary>
    public class SecureMessageRecipientModel
    {
        public string EmailAddress { get; set; }

        public string EmailDisplayName { get; set; }

        public DateTime ExpiryDate { get; set; }

        public bool IsExpired { get; set; }

        public bool IsRecalled { get; set; }

        public bool IsUnread { get; set; }

        public bool IsReadNotificationSent { get; set; }

        /// <summary>
        /// One row per recipient of the detail; every row carries the message's expiry date. No detail gives no rows.
        /// </summary>
        public static ObservableCollection<SecureMessageRecipientModel> FromSecureMessageDetails(SecureMessageDetail detail)
        {
            if (detail?.SecureMessageRecipientsStatus == null)
            {
                return new ObservableCollection<SecureMessageRecipientModel>();
            }

            var expiryDate = detail.SecureMessageSettings?.ExpiryDate ?? DateTime.MinValue;
            return new ObservableCollection<SecureMessageRecipientModel>(detail.SecureMessageRecipientsStatus
                .Where(status => status != null)
                .Select(status => new SecureMessageRecipientModel
                {
                    EmailAddress = status.EmailAddress,
                    EmailDisplayName = status.DisplayName,
                    ExpiryDate = expiryDate,
                    IsExpired = status.IsExpired,
                    IsRecalled = status.IsRecalled,
                    IsUnread = status.IsUnread,
                    IsReadNotificationSent = status.IsReadNotificationSent
                }));
        }
    }
}
