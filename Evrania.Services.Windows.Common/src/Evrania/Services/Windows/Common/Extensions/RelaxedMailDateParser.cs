using System;
using System.Text.RegularExpressions;

namespace Evrania.Services.Windows.Common.Extensions
{
    /// <summary>
    /// Provides relaxed parsing of non-standard date and time formats found in non-standard mail headers.
    /// Supports named months, optional time, trailing time zones, and day-name variations as a fallback for date parsing failures.
    /// </summary>
    /// <remarks>
    /// Use this class when date strings may not strictly conform to RFC 2822.
    /// Returns <c>false</c> if the date cannot be parsed or is incomplete.
    /// This class is thread-safe for all static parsing operations.
    /// </remarks>
    /// <example>
    /// <code>
    /// if (RelaxedMailDateParser.TryParseDate("15 Sep 2019 17:45 EST", out var date))
    /// {
    ///     Console.WriteLine(date.ToString());
    /// }
    /// else
    /// {
    ///     Console.WriteLine("Unable to parse date.");
    /// }
    /// </code>
    /// </example>
    public static class RelaxedMailDateParser
    {
        // Regex pattern to match the specified date format, e.g. "Mon, 25 Sep 2023 15:30:45 +0800"
        private static readonly Regex NonStandardDatePattern = new Regex(
            @"^\s*(\w*\s*,)?\s*(?<day>\d+)\s+(?<mon>\w+)\s+(?<year>\d+)(\s+(?<hour>\d+):(?<min>\d+)(:(?<sec>\d+))?)?(\s+(?<tz>\w{3}|[-+]\d{4}))?");

        /// <summary>
        /// Group numbers are looked up once from the pattern; they must follow any rename of the
        /// named groups.
        /// </summary>
        private static readonly int Day = NonStandardDatePattern.GroupNumberFromName("day");

        private static readonly int Mon = NonStandardDatePattern.GroupNumberFromName("mon");

        private static readonly int Year = NonStandardDatePattern.GroupNumberFromName("year");

        private static readonly int Hour = NonStandardDatePattern.GroupNumberFromName("hour");

        private static readonly int Min = NonStandardDatePattern.GroupNumberFromName("min");

        private static readonly int Sec = NonStandardDatePattern.GroupNumberFromName("sec");

        private static readonly int Tz = NonStandardDatePattern.GroupNumberFromName("tz");

        /// <summary>
        /// Attempts to parse a MIME-style date-time value using a relaxed regex.
        /// Catches common non-standard formats and attempts to produce a valid <see cref="CalendarDate"/> if possible.
        /// </summary>
        /// <param name="value">The input date string to attempt parsing.</param>
        /// <param name="date">When this method returns <c>true</c>, contains the parsed <see cref="CalendarDate"/>.</param>
        /// <returns>
        /// <c>true</c> if parsing succeeds and the input includes a full date; otherwise <c>false</c>.
        /// </returns>
        public static bool TryParseDate(string value, out CalendarDate date)
        {
            // The out value is reset so any false return leaves it at its default.
            date = default(CalendarDate);

            // Only null is checked here; an empty string reaches the regex and fails to match.
            if (value == null)
            {
                return false;
            }

            // Exceptions from number overflow (the pattern allows any number of digits), an
            // unknown month name or CalendarDate validation all turn into a false return.
            try
            {
                // The pattern has no end anchor, so trailing text after the date or time zone is
                // ignored.
                Match match = NonStandardDatePattern.Match(value);
                if (!match.Success)
                {
                    return false;
                }

                Group dayGroup = match.Groups[Day];
                Group monGroup = match.Groups[Mon];
                Group yearGroup = match.Groups[Year];
                Group hourGroup = match.Groups[Hour];
                Group minGroup = match.Groups[Min];
                Group secGroup = match.Groups[Sec];
                Group tzGroup = match.Groups[Tz];

                // Parse required date components
                int year = RegexUtils.ParseInt(yearGroup);
                // Any word is accepted as the month by the pattern; an unrecognised name is
                // expected to throw and fail the parse.
                int month = new MailDateParser(monGroup.Value, 0).parseMonth();
                int day = RegexUtils.ParseInt(dayGroup);

                // Parse optional time components
                int hour = 0, minute = 0, second = 0, tzOffset = 0;
                // Time fields are read only when both hour and minute matched; otherwise the date
                // is taken as midnight with no offset.
                if (hourGroup.Success && minGroup.Success)
                {
                    hour = RegexUtils.ParseInt(hourGroup);
                    minute = RegexUtils.ParseInt(minGroup);
                    if (secGroup.Success)
                    {
                        second = RegexUtils.ParseInt(secGroup);
                    }
                    // A zone is read only when a time is present.
                    if (tzGroup.Success)
                    {
                        try
                        {
                            // A three-letter name or a numeric offset may arrive here, so the
                            // general time-zone parser is used rather than the numeric-only one.
                            tzOffset = new MailDateParser(tzGroup.Value, 0).parseTimeZone();
                        }
                        catch
                        {
                            // An unknown zone name does not fail the parse; the time is kept and
                            // treated as offset 0.
                            tzOffset = 0; // Default to UTC if parsing fails
                        }
                    }
                }

                // The offset is negated as in the strict parser, so both parsers hand CalendarDate
                // the same sign convention.
                date = new CalendarDate(year, month, day, hour, minute, second, -tzOffset, CalendarEra.Ad);
                // Unlike the strict parser, IsNormalized is not checked, so out-of-range fields
                // are returned as they are unless the constructor throws.
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
