/*
 * Computes a lowercase hex SHA-1 fingerprint of a message from its Internet message ID and a send
 * time. The two Calculate overloads differ only in where they find that time. Both prefer the
 * parsed "date" header and fall back to the item's own timestamps. Both feed
 * CalculateMessageChash, which trims the ID, appends the UTC time as fourteen digits
 * (yyyyMMddHHmmss), UTF-8 encodes the result and hashes it. When the ID or every usable time is
 * missing, they return null instead of a hash.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Evrania.Logging;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.Framework.OOM;

namespace Evrania.Services.Outlook.Framework
{
    public static class LegacySmash
    {
        /// <summary>
        /// One SHA-1 instance is shared by all callers. HashAlgorithm instances are not safe for
        /// concurrent ComputeHash calls, so every use goes through Sha1Lock.
        /// </summary>
        private static readonly HashAlgorithm Sha1 = SHA1.Create();
        private static readonly object Sha1Lock = new object();
        private static readonly ILog log = Log.Default.GetLogger(typeof (LegacySmash));

        private static readonly char[] LowerCaseHexAlphabet = @"0123456789abcdef".ToCharArray();
        private static readonly char[] UpperCaseHexAlphabet = @"0123456789ABCDEF".ToCharArray();
        private const string Rfc2822DateHeaderKey = @"date";

        private static string HashBytesToString(byte[] hashbytes)
        {
            return ByteArrayToHexString(hashbytes, true);
        }

        /// <summary>
        /// Each byte yields two characters, high nibble first. For example, 0x3A becomes "3a" with
        /// lowerCase true. A 20-byte SHA-1 digest therefore becomes 40 characters.
        /// </summary>
        private static string ByteArrayToHexString(byte[] bytes, bool lowerCase)
        {
            var alphabet = lowerCase ? LowerCaseHexAlphabet : UpperCaseHexAlphabet;
            var len = bytes.Length;
            var chars = new char[len*2];
            int j = 0, k = 0;
            while (j < len)
            {
                var @byte = bytes[j++];
                chars[k++] = alphabet[@byte >> 4];
                chars[k++] = alphabet[@byte & 0xF];
            }
            return new string(chars);
        }

        private static string CalculateByteArraySha1(byte[] bytearray)
        {
            lock (Sha1Lock)
            {
                return HashBytesToString(Sha1.ComputeHash(bytearray));
            }
        }

        private static string CalculateStringSha1(string content)
        {
            return CalculateByteArraySha1(Encoding.UTF8.GetBytes(content));
        }

        private static string GetTerseIso8601(DateTime date)
        {
            return date.ToString(@"yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ToUniversalTime leaves Utc values unchanged and treats Local and Unspecified values as
        /// local time. The same instant thus hashes identically only if the caller's DateTime Kind
        /// is right. Seconds are the finest unit kept, so times differing only in milliseconds
        /// produce the same hash.
        /// </summary>
        public static string CalculateMessageChash(string internetId, DateTime sent)
        {
            return CalculateStringSha1(internetId.Trim() + GetTerseIso8601(sent.ToUniversalTime())).ToLower();
        }


        /// <summary>
        /// Requires non-null InternetId and SmtpHeaders, otherwise it returns null. The send time
        /// comes from the parsed "date" header, falling back to DeliveryTimeUtc. cancellationToken
        /// is used only for header parsing.
        /// </summary>
        public static string Calculate(MapiMessage message, CancellationToken cancellationToken)
        {
            string chash = null;
            if (message != null && message.InternetId != null && message.SmtpHeaders != null)
            {
                var headers = SafeMailItem.ParseSmtpHeaders(message.SmtpHeaders, cancellationToken);
                DateTime? sentDate = null;
                DateTime parsedDate;
                if (headers.ContainsKey(Rfc2822DateHeaderKey) &&
                    Rfc2822Utils.TryParseDate(headers[Rfc2822DateHeaderKey], out parsedDate))
                {
                    sentDate = parsedDate;
                }

                if (!sentDate.HasValue)
                {
                    if (message.DeliveryTimeUtc.HasValue)
                    {
                        sentDate = message.DeliveryTimeUtc.Value;
                    }
                }

                if (sentDate.HasValue)
                {
                    chash = CalculateMessageChash(message.InternetId, sentDate.Value);
                }
            }
            return chash;
        }

        /// <summary>
        /// Unlike the MapiMessage overload, this does not check its argument for null. The fallback
        /// order after the "date" header is DeliveryTime, then ReceivedTime, then
        /// DeferredDeliveryTime.
        /// </summary>
        public static string Calculate(SafeMailItem mailItem)
        {
            var internetId = mailItem.InternetMessageId;
            if (internetId != null)
            {
                DateTime? sentDate = null;

                if (mailItem.ReadOnlyHeaders.ContainsKey(Rfc2822DateHeaderKey))
                {
                    var dateString = mailItem.ReadOnlyHeaders[Rfc2822DateHeaderKey];
                    DateTime parsedDate;
                    if (Rfc2822Utils.TryParseDate(dateString, out parsedDate))
                    {
                        sentDate = parsedDate;
                    }
                }

                if (!sentDate.HasValue)
                {
                    var deliveryTime = mailItem.DeliveryTime;
                    // DateTime.MinValue and MaxValue are treated as "not set". A value equal to
                    // either moves the search on to the next timestamp.
                    if (deliveryTime != DateTime.MinValue && deliveryTime != DateTime.MaxValue)
                    {
                        sentDate = deliveryTime;
                    }
                    else if (mailItem.ReceivedTime != DateTime.MinValue &&
                             mailItem.ReceivedTime != DateTime.MaxValue)
                    {
                        sentDate = mailItem.ReceivedTime;
                    }
                    else if (DateTime.MinValue != mailItem.DeferredDeliveryTime &&
                             DateTime.MaxValue != mailItem.DeferredDeliveryTime)
                    {
                        sentDate = mailItem.DeferredDeliveryTime;
                    }
                }

                if (sentDate.HasValue)
                {
                    return CalculateMessageChash(internetId, sentDate.Value);
                }
            }
            return null;
        }
    }
}
