/*
 * Converts a full raw message detail into a MailMessage, including sender, recipients,
 * attachments, body types, headers and secure-message details. Dates go through a private parser
 * that maps blank text to DateTime.MinValue. Attachments go through RawMailAttachmentConverter and
 * secure-message parts through SecureMessageDetailRaw. The overload taking a UserProfile runs the
 * same conversion and then attaches the sender profile.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces.Data;

    public sealed class RawMessageDetailConverter : RawClassConverter<MessageDetailRaw, MailMessage>
    {
        /// <summary>
        /// A null or unknown Status leaves the message with the default status value.
        /// </summary>
        public override MailMessage Convert(MessageDetailRaw msgRaw)
        {
            // A null detail gives an empty MailMessage, so this method never returns null.
            if (msgRaw == null)
            {
                return new MailMessage();
            }

            MailMessageStatus status;
            Enum.TryParse(msgRaw.Status, true, out status);

            var msg = new MailMessage(
                status,
                msgRaw.Subject,
                GetTimeFromApiDateTime(msgRaw.DateReceivedString),
                GetTimeFromApiDateTime(msgRaw.DateProcessedString),
                msgRaw.HeaderDate,
                msgRaw.Size,
                msgRaw.LegacySmash
                );

            msg.Token = msgRaw.Token;
            msg.From = msgRaw.From?.ToAddress();

            // The envelope sender is used only when the header sender is missing.
            if (msg.From == null && msgRaw.FromEnvelope != null)
            {
                msg.From = msgRaw.FromEnvelope.ToAddress();
            }

            msg.To = RcptRaw.ToAddress(msgRaw.To);
            msg.Cc = RcptRaw.ToAddress(msgRaw.Cc);

            // A null attachment list converts to an empty array, and a null raw attachment becomes
            // a null element.
            var attachments = new RawMailAttachmentConverter().Convert(msgRaw.Attachments);
            if (attachments != null)
            {
                msg.Attachments = attachments.ToArray();
            }

            msg.InternetMessageId = msgRaw.InternetMessageId;
            msg.BodyPreview = msgRaw.BodyPreview;

            bool hasTextBody = msgRaw.HasTextBody;
            bool hasHtmlBody = msgRaw.HasHtmlBody;

            // The order is fixed, Text before Html. A message with neither body gets an empty
            // array, not null.
            var types = new List<BodyType>();
            if (hasTextBody) types.Add(BodyType.Text);
            if (hasHtmlBody) types.Add(BodyType.Html);
            msg.BodyTypes = types.ToArray();

            // Headers and AllHeaders stay unset when the raw message has no headers.
            if (msgRaw.Headers != null && msgRaw.Headers.Length != 0)
            {
                msg.Headers = new StringMap();
                msg.AllHeaders = new KeyValuePairList();

                foreach (KeyValuesPairRaw header in msgRaw.Headers)
                {
                    if (header.Values != null && header.Values.Length != 0)
                    {  // i.e. at least one header exists 
                        // Headers keeps only the first value of each entry, while AllHeaders keeps
                        // every value. An entry Received with values a and b gives
                        // Headers[Received] = a plus two AllHeaders pairs. Entries with no values
                        // are skipped entirely.
                        msg.Headers[header.Key] = header.Values[0];
                        foreach (var headerValue in header.Values)
                        {
                            msg.AllHeaders.Add(header.Key, headerValue);
                        }
                    }
                }
                // The marker header is added only inside this block, so a secure message with no
                // raw headers gets no marker.
                if (msgRaw.IsCcm)
                {
                    msg.Headers[@"x-mc-isccm"] = "true";
                }
            }

         
            // Secure Message

            msg.IsSecureMessage = msgRaw.IsCcm;
            // Details are built only for secure messages, from five raw parts plus the message
            // token.
            if (msg.IsSecureMessage)
            {
                var rawCommonSecureMsgProps = msgRaw.SecureMessageAllowedActionsRaw;
                var rawSecureMessageSettings = msgRaw.SecureMessageSettingsRaw;
                var rawRecipientStatus = msgRaw.SecureMessageRecipientsStatusRaw;
                var rawSecureMessageUserPolicyTags = msgRaw.SecureMessageUserPolicyTagsRaw;
                var rawSecureMessageUserStatus = msgRaw.SecureMessageUserStatusRaw;
                var mailToken = msgRaw.Token;

                SecureMessageDetail secureMessageDetail = SecureMessageDetailRaw.GenerateSecureMessageDetails(rawCommonSecureMsgProps, rawSecureMessageSettings, rawRecipientStatus, rawSecureMessageUserPolicyTags, rawSecureMessageUserStatus, mailToken);
                msg.SecureMessageDetail = secureMessageDetail;
            }
            return msg;
        }

        /// <summary>
        /// Convert above never returns null, so the profile is always attached.
        /// </summary>
        public MailMessage Convert(MessageDetailRaw msgRaw, UserProfile fromUserProfile)
        {
            MailMessage message = Convert(msgRaw);
            if (message != null) message.FromUserProfile = fromUserProfile;
            return message;
        }

        /// <summary>
        /// Hides the inherited helper and keeps the same rule: blank text becomes
        /// DateTime.MinValue, and other text goes to FromApiDateTime.
        /// </summary>
        private DateTime GetTimeFromApiDateTime(string dateTime)
        {
            if (!string.IsNullOrWhiteSpace(dateTime))
            {
                return dateTime.FromApiDateTime();
            }
            return DateTime.MinValue;
        }
    }
}
