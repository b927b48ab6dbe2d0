/*
 * Extends the mail message contract with the reason a message is held and its route. Only
 * MailRouteString is serialized. MailRoute is a view over it: the getter parses the text on every
 * read and the setter writes text back, so the two cannot drift apart. GetFilterStrings adds the
 * hold reason and every To recipient to the base message's searchable strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class HoldQueueItem : MailMessage
    {
        [DataMember]
        public string MailRouteString { get; set; }

        /// <summary>
        /// This property is not a DataMember, so a route set here crosses the wire only as the text
        /// in MailRouteString.
        /// </summary>
        public MailRoute MailRoute
        {
            get
            {
                return ParseMailRoute(MailRouteString);
            }
            set
            {
                MailRouteString = ToString(value);
            }
        }

        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        public string ReasonCode { get; set; }

        [DataMember]
        public bool HasAttachments { get; set; }

        public override IEnumerable<string> GetFilterStrings()
        {
            // Base strings come first, then Reason, then the display name and address of each To
            // entry. Null values, such as an unset Reason, are added as they are.
            List<string> texts = new List<string>(base.GetFilterStrings());
            texts.Add(Reason);

            if (To != null)
            {
                foreach (var address in To)
                {
                    texts.Add(address.DisplayName);
                    texts.Add(address.Address);
                }
            }

            return texts;
        }

        private static MailRoute ParseMailRoute(string s)
        {
            // Matching is exact and case-sensitive. "INBOUND" gives Inbound, but "inbound", null
            // or any unknown text falls back to MailRoute.NoRoute.
            MailRoute route = MailRoute.NoRoute;
            if (s != null)
            {
                if (s == "INBOUND")
                {
                    route = MailRoute.Inbound;
                }
                else if (s == "OUTBOUND")
                {
                    route = MailRoute.Outbound;
                }
                else if (s == "INTERNAL")
                {
                    route = MailRoute.Internal;
                }
            }

            return route;
        }

        private static string ToString(MailRoute r)
        {
            switch (r)
            {
                case MailRoute.Internal:
                    return "INTERNAL";
                case MailRoute.Inbound:
                    return "INBOUND";
                case MailRoute.Outbound:
                    return "OUTBOUND";
                // NoRoute and any other unlisted value are stored as null, which parses back to
                // NoRoute.
                default:
                    return null;
            }
        }
    }
}
