using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Framework
{
    /// <summary>
    /// How the attachments of a message from the service reach the item built from it.
    /// </summary>
    public enum AttachmentType
    {
        /// <summary>The attachment's token is the path of a local file holding its content.</summary>
        File,

        /// <summary>The content is downloaded from the service.</summary>
        DownloadAttachment,

        /// <summary>As DownloadAttachment, for the inline attachments (those with a content id) only, as a reply keeps.</summary>
        DownloadFilteringAttachment
    }

    /// <summary>
    /// Builds mail items in the profile's Drafts folder: received-looking copies of messages the service holds, and
    /// mail items carrying a meeting request.
    /// </summary>
    public class MailItemBuilder
    {
        private static MailItemBuilder _instance;
        private readonly OutlookProfile _profile;

        public MailItemBuilder(OutlookProfile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            _profile = profile;
        }

        /// <summary>
        /// The builder of the add-in's profile; null until <see cref="SetDefaultInstance"/>.
        /// </summary>
        public static MailItemBuilder Instance => _instance;

        public static void SetDefaultInstance(OutlookProfile profile)
        {
            _instance = new MailItemBuilder(profile);
        }

        public static void DestroyDefaultInstance()
        {
            _instance = null;
        }

        /// <summary>
        /// An empty sent item in Drafts.
        /// </summary>
        public SafeMailItem CreateSentMailMessage()
        {
            using (var drafts = _profile.GetKnownFolder(OlDefaultFolders.olFolderDrafts))
            {
                return SafeMailItem.CreateSentMailItem(_profile, drafts);
            }
        }

        /// <summary>
        /// A sent item in Drafts holding the message: its headers, addresses, body and attachments. A forwarded
        /// message is built the same way; with scanForCalendarAttachments, calendar files among the attachments are
        /// imported into the calendar too.
        /// </summary>
        public SafeMailItem CreateSentMailMessage(MailMessage message, bool createAsRead, AttachmentType attachmentType, bool forwardedMessage = false, bool scanForCalendarAttachments = false)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            SafeMailItem item;
            using (var drafts = _profile.GetKnownFolder(OlDefaultFolders.olFolderDrafts))
            {
                item = SafeMailItem.CreateSentMailItem(_profile, drafts, message.ReceivedDate);
            }

            try
            {
                using (var properties = new SafePropertyAccessor(item.UnsafeItemBase, _profile))
                {
                    if (!string.IsNullOrEmpty(message.RawHeaders))
                    {
                        properties.SetProperty(MapiTags.PR_TRANSPORT_MESSAGE_HEADERS_A, message.RawHeaders);
                    }
                }

                if (!string.IsNullOrEmpty(message.InternetMessageId))
                {
                    item.InternetMessageId = message.InternetMessageId;
                }

                item.Subject = message.Subject;
                if (message.From != null)
                {
                    item.Sender = message.From;
                    item.RepresentingSender = message.OnBehalfOf ?? message.From;
                }

                AddRecipients(item, message.To, OlMailRecipientType.olTo);
                AddRecipients(item, message.Cc, OlMailRecipientType.olCC);
                AddRecipients(item, message.Bcc, OlMailRecipientType.olBCC);
                item.Importance = message.Importance;
                item.UnRead = !createAsRead;

                if (message.BodyTypes != null && message.BodyTypes.Contains(BodyType.Html))
                {
                    item.HtmlBody = ServiceAgent.Instance.GetMailMessageBody(message.Token, BodyType.Html);
                }
                else
                {
                    item.PlainTextBody = ServiceAgent.Instance.GetMailMessageBody(message.Token, BodyType.PlainText);
                }

                var calendarFiles = AddAttachments(item, message, attachmentType);
                item.Save();

                if (scanForCalendarAttachments)
                {
                    foreach (var calendarFile in calendarFiles)
                    {
                        SafeAppointmentItem.Import(_profile, calendarFile);
                    }
                }

                return item;
            }
            catch
            {
                item.HardDelete(_profile);
                item.Dispose();
                throw;
            }
        }

        /// <summary>
        /// A mail item carrying the meeting as a calendar attachment, to the meeting's recipients; null when the
        /// meeting has no appointment.
        /// </summary>
        public SafeMailItem CreateMailMessage(SafeMeetingItem meetingItem)
        {
            var appointment = meetingItem.GetAssociatedAppointment(false);
            if (appointment == null)
            {
                return null;
            }

            using (var safeAppointment = new SafeAppointmentItem(_profile, appointment))
            {
                var mail = safeAppointment.ForwardAsVcal();
                if (mail == null)
                {
                    return null;
                }

                var item = new SafeMailItem(_profile, mail);
                item.Subject = meetingItem.Subject;
                item.HtmlBody = meetingItem.HtmlBody;
                item.AddRecipients(meetingItem.Recipients);
                item.Save();
                return item;
            }
        }

        private static void AddRecipients(SafeMailItem item, MailAddress[] addresses, OlMailRecipientType type)
        {
            if (addresses != null && addresses.Length > 0)
            {
                item.AddRecipients(addresses, type);
            }
        }

        /// <summary>
        /// Attaches the message's attachments through files named as the attachments; returns the calendar files
        /// among them (left for the import, the others are removed once attached).
        /// </summary>
        private List<string> AddAttachments(SafeMailItem item, MailMessage message, AttachmentType attachmentType)
        {
            var calendarFiles = new List<string>();
            if (message.Attachments == null)
            {
                return calendarFiles;
            }

            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var attachment in message.Attachments)
            {
                if (attachmentType == AttachmentType.DownloadFilteringAttachment && string.IsNullOrWhiteSpace(attachment.ContentId))
                {
                    continue;
                }

                var file = Path.Combine(folder, item.GetFileName(attachment));
                if (attachmentType == AttachmentType.File)
                {
                    File.Copy(attachment.Token, file, true);
                }
                else
                {
                    using (var content = ServiceAgent.Instance.GetMailMessageAttachment(attachment.Token))
                    using (var target = File.Create(file))
                    {
                        content.CopyTo(target);
                    }
                }

                item.CreateAttachment(attachment, file);

                var extension = Path.GetExtension(file);
                if (string.Equals(extension, SafeAppointmentItem.CalendarFileExtensionVersion1, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(extension, SafeAppointmentItem.CalendarFileExtensionVersion2, StringComparison.OrdinalIgnoreCase))
                {
                    calendarFiles.Add(file);
                }
                else
                {
                    File.Delete(file);
                }
            }

            return calendarFiles;
        }
    }
}
