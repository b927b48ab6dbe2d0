/*
 * Holds one message read from a store: its entry id, internet id, SMTP headers, subject and
 * delivery time.
 */
using System;

namespace Evrania.Mapi.Utils
{
    public class MapiMessage
    {
        public MapiMessage()
        {
            DeliveryTimeUtc = null;
        }

        public MapiMessage(string entryId, string internetId, string smtpHeaders, string subject, long deliveryTimeUtc)
        {
            EntryId = entryId;
            InternetId = internetId;
            SmtpHeaders = smtpHeaders;
            Subject = subject;
            try
            {
                // The native value is a Windows FILETIME in UTC; a value that FromFileTimeUtc
                // rejects, such as -1, leaves DeliveryTimeUtc null rather than failing the whole
                // read.
                DeliveryTimeUtc = DateTime.FromFileTimeUtc(deliveryTimeUtc);
            }
            catch (ArgumentOutOfRangeException)
            {
                DeliveryTimeUtc = null;
            }
        }

        public string EntryId { get; private set; }

        public string InternetId { get; set; }

        public string SmtpHeaders { get; set; }

        public string Subject { get; set; }

        public DateTime? DeliveryTimeUtc { get; set; }


    }
}
