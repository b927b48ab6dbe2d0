/*
 * String helpers for date parsing, mail-domain extraction, key/value splitting, HTML stripping,
 * quote handling, skipping blanks and hex decoding. FromEvraniaDateTime chains three parsers: the
 * fixed-width digit format of ParseIso8601, then Rfc2822Utils, then DateTime.TryParse with the
 * current culture. It throws only when all three fail.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;

namespace System
{
    public static class StringExtensions
    {
        /// <summary>
        /// Convenience method to parse a date/time value from any set of (astonishing number of supported) formats.
        /// </summary>
        /// <param name="rawApiDateTime">The date/time string.</param>
        /// <returns>Immutable DateTime value object. Default if invalid.</returns>
        public static DateTime FromApiDateTime(this string rawApiDateTime)
        {
            DateTime value;
            // Null or unparsable input makes TryParse return false, which gives DateTime.MinValue.
            // An offset in the text is converted to UTC by AdjustToUniversal.
            var succeeded = DateTime.TryParse(
                rawApiDateTime,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal,
                out value
            );

            return succeeded ? value : DateTime.MinValue;
        }

        /// <summary>
        /// Reads fixed-width digits yyyyMMddHHmmss with optional fff, taking each field only if the
        /// length reaches it. Lengths 4 to 7 leave month or day at 0, which the DateTime
        /// constructor rejects. Lengths 15 and 16 ignore the extra digits, because milliseconds are
        /// read only at exactly 17. Null or empty input throws ArgumentNullException outside the
        /// try, and every other failure, including non-digits, becomes FormatException.
        /// </summary>
        private static DateTime ParseIso8601(string date)
        {
            if (string.IsNullOrEmpty(date))
            {
                throw new ArgumentNullException("date");
            }
            if (date == "0")
            {
                return DateTime.MinValue;
            }

            var length = date.Length;

            var year = 0;
            var month = 0;
            var day = 0;
            var hour = 0;
            var minute = 0;
            var second = 0;
            var millisecond = 0;

            try
            {
                if (length >= 4)
                {
                    year = Convert.ToInt32(date.Substring(0, 4));
                }
                if (length >= 6)
                {
                    month = Convert.ToInt32(date.Substring(4, 2));
                }
                if (length >= 8)
                {
                    day = Convert.ToInt32(date.Substring(6, 2));
                }
                if (length >= 10)
                {
                    hour = Convert.ToInt32(date.Substring(8, 2));
                }
                if (length >= 12)
                {
                    minute = Convert.ToInt32(date.Substring(10, 2));
                }
                if (length >= 14)
                {
                    second = Convert.ToInt32(date.Substring(12, 2));
                }
                if (length == 17)
                {
                    millisecond = Convert.ToInt32(date.Substring(14, 3));
                }
                // Not valid - just throw something so we can convert to FormatException
                if (length > 17)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return new DateTime(year, month, day, hour, minute, second, millisecond, DateTimeKind.Utc);
            }
            catch (Exception ex)
            {
                throw new FormatException("date [" + date + "] is not valid iso8601", ex);
            }
        }

        /// <summary>
        /// Any failure, null included, returns false with value left at DateTime.MinValue.
        /// </summary>
        public static bool TryParseIso8601(this string date, out DateTime value)
        {
            value = DateTime.MinValue;

            try
            {
                value = StringExtensions.ParseIso8601(date);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Convenience method to parse a date/time value from any set of (astonishing number of supported) formats.
        /// </summary>
        /// <param name="s">The date/time string.</param>
        /// <returns>Immutable DateTime value object.</returns>
        public static DateTime FromEvraniaDateTime(this string s)
        {
            DateTime value;

            // Probably closest to Evrania API support formats
            if (StringExtensions.TryParseIso8601(s, out value)) return value;

            // Fallback to email servers format
            if (Rfc2822Utils.TryParseDate(s, out value)) return value;

            // Fall back to the final, most inclusive set of formats
            if (DateTime.TryParse(s, out value)) return value;

            throw new FormatException("invalid date format");
        }

        /// <summary>
        /// Uses DateTime.Parse with the current culture and default styles, so unlike
        /// FromApiDateTime it does not adjust to UTC. Invalid or null input throws.
        /// </summary>
        public static DateTime FromUtc(this string s)
        {
            return DateTime.Parse(s);
        }

        /// <summary>
        /// Returns the text after the first '@'. "a@b@c" gives "b@c", "user@" gives an empty
        /// string, text without '@' gives null, and a null address throws.
        /// </summary>
        public static string GetMailAddressDomain(this string mailAddress)
        {
            int i = mailAddress.IndexOf('@');
            if (i != -1)
            {
                return mailAddress.Substring(i + 1);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Splits the text into rows, trims each row, and splits it once at the first column
        /// separator. With ';' and '=', "a=1; b=2=3;c;=4" gives (a,1) and (b,2=3), while "c" and
        /// "=4" have only one non-empty part and are dropped. Inner spaces stay, so "a = 1" gives
        /// key "a " and value " 1". Duplicate keys are all kept, and null gives an empty list.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> AsTwoColumnTable(this string s, char rowSeparator, char columnSeparator)
        {
            var columns = new List<KeyValuePair<string, string>>();
            if (s != null)
            {
                foreach (var record in s.Split(new[] { rowSeparator }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!string.IsNullOrEmpty(record))
                    {
                        var parts = record.Trim().Split(new[] { columnSeparator }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 2)
                        {
                            columns.Add(new KeyValuePair<string, string>(parts[0], parts[1]));
                        }
                    }
                }
            }
            return columns;
        }

        /// <summary>
        /// Null and empty input both return null, not an empty string.
        /// </summary>
        public static string StripHtml(this string s, bool removeLineBreaks = false)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            // The non-greedy match removes each span from '<' to the nearest '>', newlines
            // included. A lone '<' with no later '>' stays.
            var pattern = @"<(.|\n)*?>";
            s = Regex.Replace(s, pattern, string.Empty);

            if (removeLineBreaks)
            {
                // A single pass of "  " to " " halves runs of spaces rather than collapsing them,
                // so four spaces become two.
                s = s.Replace("\r\n", "\n").Replace("\n", " ").Replace("  ", " ").Trim();
            }

            // Decoding runs after tag removal, so "&lt;b&gt;" ends up as a literal "<b>" in the
            // result.
            s = HttpUtility.HtmlDecode(s);

            return s;
        }

        /// <summary>
        /// True when the text, trimmed, starts and ends with a double quote.
        /// </summary>
        public static bool EnclosedInQuotes(string s)
        {
            // Text with surrounding spaces such as  "x"  counts, while a lone " fails the length
            // check.
            var trimmed = s == null ? null : s.Trim();
            return trimmed != null && trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"';
        }

        public static string RemoveDoubleQuotes(this string s)
        {
            // Removes every double quote, not only enclosing ones, so a"b becomes ab.
            return s == null ? null : s.Replace("\"", string.Empty);
        }

        /// <summary>
        /// The first value that is not blank, or null.
        /// </summary>
        public static string FirstNotNullOrWhitespace(this IEnumerable<string> values)
        {
            if (values != null)
            {
                foreach (var value in values)
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // The value is returned as it is, without trimming.
                        return value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Bytes from hexadecimal text ("3C61" gives 0x3C 0x61); null when the text is not an even number of hex digits.
        /// </summary>
        public static byte[] HexToByteArray(this string hex)
        {
            if (hex == null || hex.Length % 2 != 0)
            {
                return null;
            }

            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                // NumberStyles.HexNumber allows leading and trailing white space but no "0x"
                // prefix. The pair " A" parses as 0x0A, while "0x" fails. An empty string gives an
                // empty array.
                if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    return null;
                }
            }
            return bytes;
        }
    }
}
