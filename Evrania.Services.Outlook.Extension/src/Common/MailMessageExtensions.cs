namespace Evrania.Services.Outlook.Extension.Common
{
    using System;
    using Evrania.Services.Windows.Interfaces.Data;

    /// <summary>
    /// MailMessage and MailMessageInfo extensions
    /// </summary>
    public static class MailMessageExtensions
    {
        /// <summary>
        /// Converts the mail message information into the smaller mail x smash version
        /// </summary>
        /// <param name="message">The mail message information object to convert</param>
        /// <returns>The mail x smash information</returns>
        public static MailXSmash ToMailXSmash(this MailMessage message)
        {
            // A null message throws here. Token is carried across as EvraniaId.
            return new MailXSmash
            {
                ExchangeThreadId = message.ConversationThreadId,
                From = message.From,
                HeaderDate = message.HeaderDate.FromEvraniaDateTime(),
                InternetMessageId = message.InternetMessageId,
                LegacySmash = message.LegacySmash,
                EvraniaId = message.Token,
                Subject = message.Subject
            };
        }
    }
}
