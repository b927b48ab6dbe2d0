/*
 * Formats DateTime values as friendly relative strings, using localized resource words (today,
 * yesterday, tomorrow, "at") and patterns from the supplied DateTimeFormatInfo. The public methods
 * bring the value and the reference "now" onto the same basis, local or UTC. They then pass both
 * to one of two private formatters, which pick a wording by comparing calendar dates.
 * ToLocalShortDateTime skips relative wording and prints the short date followed by the short
 * time.
 */
using Evrania.Services.Outlook.Assets;
using System;
using System.Globalization;

namespace Evrania.Services.Outlook.Extension.Common
{
    public static class DateTimeExtensions
    {
        public static string ToCoolDate(this DateTime time, DateTimeFormatInfo dtFormatInfo, bool terse)
        {
            // Both sides are converted to local time so the date comparisons use one zone; despite
            // its name, utcTime holds a local value here.
            var utcTime = time.ToLocalTime();
            var now = DateTime.Now.ToLocalTime();
            return ToCoolDateImpl(now, utcTime, dtFormatInfo, terse);
        }

        public static string ToCoolDateUtc(this DateTime time, DateTimeFormatInfo dtFormatInfo, bool terse = true)
        {
            var utcTime = time.ToUniversalTime();
            var utcNow = DateTime.UtcNow;
            return ToCoolDateImpl(utcNow, utcTime, dtFormatInfo, terse);
        }

        public static string ToCoolDateUtcWithoutTime(this DateTime time, DateTimeFormatInfo dtFormatInfo)
        {
            var utcTime = time.ToUniversalTime();
            var utcNow = DateTime.UtcNow;
            return ToCoolDateUtcWithoutTimeImpl(utcNow, utcTime, dtFormatInfo);
        }

        public static string ToLocalShortDateTime(this DateTime time, DateTimeFormatInfo dtFormatInfo)
        {
            var utcTime = time.ToLocalTime();
            return utcTime.ToString(dtFormatInfo.ShortDatePattern) + " " + utcTime.ToString(dtFormatInfo.ShortTimePattern);
        }

        /// <summary>
        /// Calls the terse overload and returns null instead of letting any exception escape.
        /// </summary>
        public static string ToCoolDate(this DateTime time, DateTimeFormatInfo dtFormatInfo)
        {
            try
            {
                return ToCoolDate(time, dtFormatInfo, true);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Cascade: the same date gives Today, one day earlier gives Yesterday, one day later gives
        /// Tomorrow, a past date within four days gives abbreviated weekday plus short date, and
        /// anything else gives the short date. If now is a Friday, the previous Tuesday gives "Tue,
        /// &lt;short date&gt;", while the previous Sunday, five days back, falls through to the
        /// plain date.
        /// </summary>
        private static string ToCoolDateUtcWithoutTimeImpl(DateTime now, DateTime time, DateTimeFormatInfo dtFormatInfo)
        {
            if (time.Date == now.Date)
            {
                return Resources.Today ?? "";
            }
            if (time.Date == now.AddDays(-1).Date)
            {
                return Resources.Yesterday ?? "";
            }
            if (time.Date == now.AddDays(1).Date)
            {
                return Resources.Tomorrow ?? "";
            }
            if (time < now)
            {
                if (time.Date >= now.AddDays(-4).Date)
                {
                    return string.Format("{0:ddd}, {1}", time, time.ToString(dtFormatInfo.ShortDatePattern));
                }
            }
            return time.ToString(dtFormatInfo.ShortDatePattern) ?? "";
        }

        /// <summary>
        /// Follows the same cascade, but adds the time to the first three cases. When terse is
        /// false, the four-day window uses the full weekday with "at" and the time. Dates in the
        /// current year show day, month name and time. Other years show day, month name and year
        /// without time. When terse is true, every case past the window gives the short date.
        /// </summary>
        private static string ToCoolDateImpl(DateTime now, DateTime time, DateTimeFormatInfo dtFormatInfo, bool terse = true)
        {
            if (time.Date == now.Date)
            {
                return Resources.Today + " " + Resources.At + " " + time.ToString(dtFormatInfo.ShortTimePattern);
            }
            if (time.Date == now.AddDays(-1).Date)
            {
                return Resources.Yesterday + " " + Resources.At + " " + time.ToString(dtFormatInfo.ShortTimePattern);
            }
            if (time.Date == now.AddDays(1).Date)
            {
                return Resources.Tomorrow + " " + Resources.At + " " + time.ToString(dtFormatInfo.ShortTimePattern);
            }
            if (time < now)
            {
                if (time.Date >= now.AddDays(-4).Date)
                {
                    if (terse)
                    {
                        return string.Format("{0:ddd}, {1}", time, time.ToString(dtFormatInfo.ShortDatePattern));
                    }
                    else
                    {
                        return string.Format("{0:dddd} {1} {2}", time, Resources.At, time.ToString(dtFormatInfo.ShortTimePattern));
                    }
                }
            }
            // The comparison uses DateTime.Today, the local date, even when ToCoolDateUtc supplies
            // UTC values.
            if (time.Year == DateTime.Today.Year)
            {
                if (terse)
                {
                    return time.ToString(dtFormatInfo.ShortDatePattern) ?? "";
                }
                else
                {
                    return string.Format("{0:dd MMMM} {1} {2}", time, Resources.At, time.ToString(dtFormatInfo.ShortTimePattern));
                }
            }
            if (terse)
            {
                return time.ToString(dtFormatInfo.ShortDatePattern) ?? "";
            }
            else
            {
                return string.Format("{0:dd MMMM yyyy}", time);
            }
        }
    }
}
