using System.Globalization;

namespace System
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Seventeen digits: four for the year, two each for month, day, hour, minute and second,
        /// and three for milliseconds. No provider is passed, so the current culture's calendar
        /// applies.
        /// </summary>
        public static string ToEvraniaDateString(this DateTime date)
        {
            return date.ToString("yyyyMMddHHmmssfff");
        }

        public static long ToEvraniaDateLong(this DateTime date)
        {
            // Builds the same seventeen digits by arithmetic, e.g. year 2001 contributes
            // 20010000000000000.
            return (date.Year * 10000000000000L) + (date.Month * 100000000000L) + (date.Day * 1000000000L) +
                   (date.Hour * 10000000L) + (date.Minute * 100000L) + (date.Second * 1000L) + date.Millisecond;
        }

        /// <summary>
        /// Given a UTC date, generates the appropriate string that represents this date in UTC format.
        /// </summary>
        /// <param name="time">A UTC date time to be formatted</param>
        /// <returns>The UTC date in ISO 8601 format</returns>
        public static string ToIso8601String(this DateTime time)
        {
            return time.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// Converts the dateTime object to an ISO8601 timestamp with time
        /// </summary>
        /// <param name="time">The UTC date time</param>
        /// <returns>The UTC date in ISO 8601 number format</returns>
        public static long ToIso8601(this DateTime time)
        {
            return Convert.ToInt64(ToIso8601String(time));
        }

        public static string ToApiDateTime(this DateTime dateTime)
        {
            // The "s" format does not convert, and "Z" is appended whatever the Kind, so callers
            // must pass a UTC value.
            return dateTime.ToString("s") + "Z";
        }
        
        public static string ToApiDateTimeLookup(this DateTime dateTime)
        {
            // Local and Unspecified values are converted to UTC before formatting. The invariant
            // culture keeps Gregorian digits.
            return dateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        public static int ToUnixTimestamp(this DateTime dateTime)
        {
            var epochDateTime = new DateTime(1970, 1, 1);
            // The epoch has Unspecified kind, and Subtract ignores Kind. The cast truncates
            // fractional seconds toward zero.
            var unixTimestamp = (int) dateTime.ToUniversalTime().Subtract(epochDateTime).TotalSeconds;

            return unixTimestamp;
        }

        /// <summary>
        /// Converts the ISO8601 representation to a Date Time object.
        /// </summary>
        public static DateTime ToIso8601Date(this long isoDate)
        {
            var digits = isoDate.ToString();
            // The input needs exactly seventeen digits, so years below 1000 fail to parse and
            // throw.
            return DateTime.ParseExact(digits, "yyyyMMddHHmmssfff", null);
        }

    }
}
