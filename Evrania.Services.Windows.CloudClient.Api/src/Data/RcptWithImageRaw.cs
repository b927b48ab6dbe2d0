/*
 * Holds a recipient with an avatar, taken from the "name", "avatarMimeType" and "avatar" keys, and
 * turns it into a MailAddress the same way RcptRaw does.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class RcptWithImageRaw
    {
        [DataMember(Name = "emailAddress")]
        public string Address { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "avatarMimeType")]
        public string AvatarMimeType { get; set; }

        /// <summary>
        /// The avatar stays a raw string, and AvatarMimeType names its type, but neither is used by
        /// ToAddress.
        /// </summary>
        [DataMember(Name = "avatar")]
        public string Avatar { get; set; }

        public MailAddress ToAddress()
        {
            // Without an address the result is null, and a Name equal to Address becomes a null
            // display name.
            return Address == null ? null : new MailAddress(Name != Address ? Name : null, Address);
        }

        public static MailAddress[] ToAddress(IEnumerable<RcptWithImageRaw> raws)
        {
            // A null input gives an empty array, and every element is mapped in order.
            return raws?.Select(r => r.ToAddress()).ToArray() ?? new MailAddress[0];
        }
    }
}
