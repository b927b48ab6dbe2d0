/*
 * Packs a sequence of MailXSmash values into the array sent under the "messages" key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    internal class MailXSmashRawCollection
    {
        [DataMember(Name = "messages")]
        public MailXSmashRaw[] MailXSmashes { get; set; }

        /// <summary>
        /// Projects each item in input order and copies the result into an array at once. The
        /// sequence and every item's From must be non-null, because From.Address is read directly
        /// here, unlike the null-tolerant MailXSmashRaw constructor. Id is never set, so it is
        /// omitted from each entry.
        /// </summary>
        public static MailXSmashRawCollection FromMailXSmashes(IEnumerable<MailXSmash> xsmashes)
        {
            var collection = new MailXSmashRawCollection {MailXSmashes = xsmashes.Select(x => new MailXSmashRaw
            {
                LegacySmash = x.LegacySmash,
                Subject = x.Subject,
                HeaderDate = x.HeaderDate.ToApiDateTimeLookup(),
                From = x.From.Address,
                RecipientAddress = x.RecipientAddress,
                ExchangeThreadId = x.ExchangeThreadId,
                InternetMessageId = x.InternetMessageId
            }).ToArray()};

            return collection;
        }
    }
}
