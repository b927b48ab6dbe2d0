/*
 * Carries one recipient's address and display name for the "emailAddress" and "displayableName"
 * keys, and converts it to and from the MailAddress type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class RcptRaw
    {
        public RcptRaw()
        {
        }

        /// <summary>
        /// Copies Address and DisplayName, so a null argument throws NullReferenceException.
        /// </summary>
        public RcptRaw(MailAddress address)
        {
            Address = address.Address;
            Name = address.DisplayName;
        }

        [DataMember(Name = "emailAddress")]
        public string Address { get; set; }

        [DataMember(Name = "displayableName")]
        public string Name { get; set; }

        public MailAddress ToAddress()
        {
            return Address == null ? null : new MailAddress(Name != Address ? Name : null, Address);
        }

        public static MailAddress[] ToAddress(IEnumerable<RcptRaw> raws)
        {
            return raws?.Select(r => r.ToAddress()).ToArray() ?? new MailAddress[0];
        }
    }
}
