/*
 * Converts a raw message-list entry into a summary MailMessage with sender, recipient text,
 * status, size, received date and secure-message flags.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using System;
    using Interfaces.Data;

    public sealed class RawMessageConverter : RawClassConverter<MessageRaw, MailMessage>
    {
        public override MailMessage Convert(MessageRaw msgRaw)
        {
            // A null entry, or one with a blank Id, gives an empty MailMessage, so every message
            // built from data has a Token.
            if (string.IsNullOrWhiteSpace(msgRaw?.Id))
            {
                return new MailMessage();
            }
            // Status parsing ignores case. Unknown or null text falls back to the default status,
            // while a numeric string such as "7" parses to that number even if no status uses it.
            // A null To leaves IndexedToString null, and a blank received date gives
            // DateTime.MinValue.
            var mailMessage = new MailMessage()
            {
                Token = msgRaw.Id,
                Status = Enum.TryParse(msgRaw.Status, true, out MailMessageStatus status) ? status : default(MailMessageStatus),
                From = msgRaw.From != null ? msgRaw.From.ToAddress() : new MailAddress(),
                IndexedToString = msgRaw.To?.ToAddress().ToString(),
                Subject = msgRaw.Subject,
                ReceivedDate = GetTimeFromApiDateTime((msgRaw.DateReceivedString)),
                Size = msgRaw.Size,
                LegacySmash = msgRaw.LegacySmash,
                AttachmentCount = msgRaw.AttachmentCount,
                IsSecureMessage = msgRaw.IsCcm,
                IsSecureMessageExpired = msgRaw.IsExpired,
                IsSecureMessageRead = msgRaw.IsRead,
                IsSecureMessageRecalled = msgRaw.IsRecalled
            };
            return mailMessage;
        }       
    }
}
