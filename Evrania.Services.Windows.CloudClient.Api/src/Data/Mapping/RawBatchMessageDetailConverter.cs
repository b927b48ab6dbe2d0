/*
 * Converts one entry of a batch message-detail reply into a MailMessage. Entries with detail go to
 * RawMessageDetailConverter; an entry without detail becomes a bare error message.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using Interfaces.Data;

    public sealed class RawBatchMessageDetailConverter : RawClassConverter<BatchMessageDetailRaw, MailMessage>
    {
        public override MailMessage Convert(BatchMessageDetailRaw rawMsg)
        {
            if (rawMsg == null)
            {
                return new MailMessage();
            }

            if (rawMsg.MessageDetail == null)
            {
                // The error message carries the batch Id as its Token, the entry's exception text
                // and the default status.
                return CreateEmptyErrorMailMessage(rawMsg.Id, rawMsg.Exception);
            }
            // Copying the batch Id into the detail first makes it the resulting message's Token,
            // because the detail converter copies Token across. This changes the raw input.
            rawMsg.MessageDetail.Token = rawMsg.Id;

            return new RawMessageDetailConverter().Convert(rawMsg.MessageDetail);
        }

        private static MailMessage CreateEmptyErrorMailMessage(string id, string exception)
        {
            return new MailMessage
            {
                Status = default(MailMessageStatus),
                Token = id,
                Exception = exception
            };
        }
    }
}
