using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.SmartCompose.Models
{
    /// <summary>
    /// An attachment found in the archive, with the message it came in: one row of the attach-from-cloud list.
    /// </summary>
    public class AttachmentItemModel : BindableBase
    {
        private bool _isSelected;

        public AttachmentItemModel(MailAttachment mailAttachment, MailMessage mailMessage)
        {
            MailAttachment = mailAttachment;
            MailMessage = mailMessage;
        }

        public MailAttachment MailAttachment { get; }

        public MailMessage MailMessage { get; }

        public string AttachmentName => MailAttachment?.Name;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        /// <summary>
        /// One model per attachment of the message.
        /// </summary>
        public static IEnumerable<AttachmentItemModel> FromEnumerable(IEnumerable<MailAttachment> mailAttachments, MailMessage mailMessage)
        {
            return mailAttachments?.Where(attachment => attachment != null).Select(attachment => new AttachmentItemModel(attachment, mailMessage))
                ?? Enumerable.Empty<AttachmentItemModel>();
        }
    }
}
