using System;
using System.Text.RegularExpressions;

namespace Evrania.Services.Windows.Common.Extensions
{
    /// <summary>
    /// Provides a cross-platform implementation of MIME-style date parsing using regular expressions and supporting day-of-week and timezone offsets.
    /// </summary>
    /// <remarks>
    /// This class offers strict validation against a known MIME date pattern.
    /// The parser supports an optional day-of-week and a numeric timezone offset. If the input does not match the expected format, the method returns false.
    /// Thread safety: This class is thread-safe.
    /// </remarks>
    /// <example>
    /// To parse a date string, call the TryParseDate method and check the returned value:
    /// <code>
    /// if (CrossPlatformMailDateParser.TryParseDate("Tue, 01 Feb 2024 10:30:45 +0530", out var date))
    /// {
    ///     Console.WriteLine(date); // Displays the parsed CalendarDate
    /// }
    /// else
    /// {
    ///     Console.WriteLine("Date parsing failed.");
    /// }
    /// </code>
    /// </example>
    public static class CrossPlatformMailDateParser
    {
        // Regex pattern to match the specified date format, e.g. "Mon, 25 Sep 2023 15:30:45 +0800"
        private static readonly Regex CrossPlatformDatePattern = new Regex(
            @"^\s*((?<wd>\w{3})\s*,)?\s*(?<day>\d{1,2})\s+(?<mon>\w{3})\s+(?<year>\d{4})\s+(?<hour>\d{2}):(?<min>\d{2}):(?<sec>\d{2})\s+(?<tz>[-+]\d{4})\s*$");

        // Names of valid groups in the CrossPlatformDatePattern
        private static readonly int DayOfWeek = CrossPlatformDatePattern.GroupNumberFromName("wd");
        /// <summary>
        /// Group numbers are looked up once from the pattern so each parse indexes groups by number
        /// rather than by name; renaming a group in the pattern must be matched here.
        /// </summary>
        private static readonly int Day = CrossPlatformDatePattern.GroupNumberFromName("day");
        private static readonly int Mon = CrossPlatformDatePattern.GroupNumberFromName("mon");
        private static readonly int Year = CrossPlatformDatePattern.GroupNumberFromName("year");
        private static readonly int Hour = CrossPlatformDatePattern.GroupNumberFromName("hour");
        private static readonly int Min = CrossPlatformDatePattern.GroupNumberFromName("min");
        private static readonly int Sec = CrossPlatformDatePattern.GroupNumberFromName("sec");
        private static readonly int Tz = CrossPlatformDatePattern.GroupNumberFromName("tz");

        /// <summary>
        /// Attempts to parse a date-time value that may be in a MIME time-stamp, using a regular expression.
        /// Handles day-of-week, timezone offset, and normalization.
        /// </summary>
        /// <param name="value">The input date string.</param>
        /// <param name="date">The parsed calendar date, if successful.</param>
        /// <returns>True if the input matched the expected format and was normalized; otherwise, false.</returns>
        public static bool TryParseDate(string value, out CalendarDate date)
        {
            // The out value is reset first so every false return leaves date at its default rather
            // than a partial result.
            date = default(CalendarDate);

            // Null and empty input are rejected before the regex runs; whitespace-only input
            // reaches the pattern and fails to match there.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Any exception from the name parsers, int.Parse or the CalendarDate constructor is
            // turned into a false return, so callers never see a throw from this method.
            try
            {
                Match match = CrossPlatformDatePattern.Match(value);
                if (!match.Success)
                {
                    return false;
                }

                Group dayOfWeekGroup = match.Groups[DayOfWeek];
                Group dayGroup = match.Groups[Day];
                Group monGroup = match.Groups[Mon];
                Group yearGroup = match.Groups[Year];
                Group hourGroup = match.Groups[Hour];
                Group minGroup = match.Groups[Min];
                Group secGroup = match.Groups[Sec];
                Group tzGroup = match.Groups[Tz];

                // The day-of-week is parsed only so that an unrecognised name throws and fails the
                // parse; its value is discarded and never checked against the actual date.
                if (dayOfWeekGroup.Success)
                {
                    new MailDateParser(dayOfWeekGroup.Value, 0).parseDayOfWeek();
                }

                // The pattern allows exactly four year digits, so this cannot overflow; a year
                // such as 0099 is still rejected by the check below.
                int year = RegexUtils.ParseInt(yearGroup);
                // A year < 100 is considered invalid in this pattern
                if (year < 100)
                {
                    return false;
                }
                // An unrecognised month name is expected to throw and so fail the whole parse
                // through the catch below.
                int month = new MailDateParser(monGroup.Value, 0).parseMonth(); // 1-based
                int day = RegexUtils.ParseInt(dayGroup);
                int hour = RegexUtils.ParseInt(hourGroup);
                int minute = RegexUtils.ParseInt(minGroup);
                int second = RegexUtils.ParseInt(secGroup);
                // The parsed timezone offset is negated before it is stored.
                int tzOffset = -(new MailDateParser(tzGroup.Value, 0).parseNumericTimeZone());

                // Day, hour, minute and second are passed through without range checks here;
                // out-of-range values such as day 31 in a 30-day month are left for IsNormalized
                // to reject.
                date = new CalendarDate(year, month, day, hour, minute, second, tzOffset, CalendarEra.Ad);
                return date.IsNormalized;
            }
            catch
            {
                return false;
            }
        }
    }
}
