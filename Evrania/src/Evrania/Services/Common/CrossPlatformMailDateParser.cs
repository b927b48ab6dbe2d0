/*
 * Parses mail-style date text such as "Tue, 12 Jun 2012 18:05:24 +0200" into a CalendarDate and
 * reports success as a Boolean. A single regular expression splits the text into named parts; the
 * numeric parts are read with RegexUtils, and weekday, month and zone go to MailDateParser. The
 * method returns false when there is no match, the year is below 100, any step throws, or the
 * built date is not normalized.
 */
using System;
using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
    public static class CrossPlatformMailDateParser
    {
        #region Data members / static
        /// <summary>
        /// The pattern takes an optional three-letter weekday plus comma, a 1–2 digit day, a
        /// three-letter month, a four-digit year, hh:mm:ss and a signed four-digit offset.
        /// Surrounding whitespace is allowed.
        /// </summary>
        private static readonly Regex CrossPlatformDatePattern = new Regex(@"^\s*((?<wd>\w{3})\s*,)?\s*(?<day>\d{1,2})\s+(?<mon>\w{3})\s+(?<year>\d{4})\s+(?<hour>\d{2}):(?<min>\d{2}):(?<sec>\d{2})\s+(?<tz>[-+]\d{4})\s*$");
        /// <summary>
        /// Group numbers are looked up once when the type initializes, so each parse indexes Groups
        /// by number.
        /// </summary>
        private static readonly int DayOfWeek = CrossPlatformDatePattern.GroupNumberFromName("wd");
        private static readonly int Day = CrossPlatformDatePattern.GroupNumberFromName("day");
        private static readonly int Mon = CrossPlatformDatePattern.GroupNumberFromName("mon");
        private static readonly int Year = CrossPlatformDatePattern.GroupNumberFromName("year");
        private static readonly int Hour = CrossPlatformDatePattern.GroupNumberFromName("hour");
        private static readonly int Min = CrossPlatformDatePattern.GroupNumberFromName("min");
        private static readonly int Sec = CrossPlatformDatePattern.GroupNumberFromName("sec");
        private static readonly int Tz = CrossPlatformDatePattern.GroupNumberFromName("tz");
        #endregion

        #region Public Member

        public static Boolean TryParseDate(String value, out CalendarDate date)
        {
            // The out parameter gets a default value first so that every early false return leaves
            // it assigned.
            date = new CalendarDate();

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            try
            {
                //While RB implementation can parse various date formats, we are always expecting a format like e.g. "Tue, 12 Jun 2012 18:05:24 +0200"

                Match match = CrossPlatformDatePattern.Match(value);

                if (!match.Success)
                {
                    return false;
                }

                var day_of_week = match.Groups[DayOfWeek];

                var day = match.Groups[Day];
                var mon = match.Groups[Mon];
                var year = match.Groups[Year];

                var hour = match.Groups[Hour];
                var min = match.Groups[Min];
                var sec = match.Groups[Sec];

                var tz = match.Groups[Tz];

                //We skip weekday parsing, we don't consider it something critical

                if (day_of_week.Success)
                {
                    // The weekday result is discarded. If parseDayOfWeek throws, the catch below
                    // turns that into false.
                    var _ = new MailDateParser(day_of_week.Value, 0).parseDayOfWeek();
                }

                int yearInt = RegexUtils.ParseInt(year);

                // Since the pattern demands four digits, only text like "0099" reaches this check
                // (it parses to 99) and fails.
                if (yearInt < 100)
                {
                    //RB implementation wants to convert 2-digit year to correct value, but we don't need something so robust and we intentionally fail in this case
                    return false;
                }

                int monthInt = new MailDateParser(mon.Value, 0).parseMonth();

                int dayInt = RegexUtils.ParseInt(day);

                int hourInt = RegexUtils.ParseInt(hour);
                int minInt = RegexUtils.ParseInt(min);
                int secInt = RegexUtils.ParseInt(sec);

                // The value returned for the tz group is negated before it is stored in
                // CalendarDate.
                int timeZoneInt = -new MailDateParser(tz.Value, 0).parseNumericTimeZone();

                date = new CalendarDate(yearInt, monthInt, dayInt, hourInt, minInt, secInt, timeZoneInt, CalendarEra.Ad);

                // When IsNormalized is false, date still holds the built value even though false
                // is returned.
                return date.IsNormalized;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
