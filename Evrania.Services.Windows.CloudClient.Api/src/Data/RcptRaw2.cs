/*
 * Uses the same two wire keys and the same conversions as RcptRaw, but is a separate type that
 * PitsItemRaw uses for its "from" and "sender" keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class RcptRaw2
    {
        public RcptRaw2()
        {
        }

        public RcptRaw2(MailAddress address)
        {
            // Reading the argument's members means a null MailAddress throws
            // NullReferenceException.
            Address = address.Address;
            Name = address.DisplayName;
        }

        [DataMember(Name = "emailAddress")]
        public string Address { get; set; }

        [DataMember(Name = "displayableName")]
        public string Name { get; set; }

        public MailAddress ToAddress()
        {
            // No address gives null. A display name identical to the address is passed on as null
            // rather than repeated.
            return Address == null ? null : new MailAddress(Name != Address ? Name : null, Address);
        }

        public static MailAddress[] ToAddress(IEnumerable<RcptRaw> raws)
        {
            // A null sequence gives an empty array rather than null.
            return raws?.Select(r => r.ToAddress()).ToArray() ?? new MailAddress[0];
        }
    }
}
