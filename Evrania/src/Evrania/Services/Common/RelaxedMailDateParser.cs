/*
 * Parses loosely formatted mail dates into a CalendarDate. A regex picks out the day, month word,
 * year, optional time and optional zone. MailDateParser turns the month and zone text into
 * numbers. Any failure returns false instead of throwing.
 */
using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
    public static class RelaxedMailDateParser
    {
        /// <summary>
        /// An optional leading word and comma are allowed. The time needs hour and minute, with
        /// seconds optional. The zone is three word characters or a signed four-digit offset. Only
        /// the start is anchored, so trailing text is ignored.
        /// </summary>
        static readonly Regex NonStandardDatePattern = new Regex(
@"^\s*(\w*\s*,)?\s*(?<day>\d+)\s+(?<mon>\w+)\s+(?<year>\d+)(\s+(?<hour>\d+):(?<min>\d+)(:(?<sec>\d+))?)?(\s+(?<tz>\w{3}|[-+]\d{4}))?");
        /// <summary>
        /// Group indexes are resolved once here, so each parse reads groups by number.
        /// </summary>
        static readonly int Day = NonStandardDatePattern.GroupNumberFromName("day");
        static readonly int Mon = NonStandardDatePattern.GroupNumberFromName("mon");
        static readonly int Year = NonStandardDatePattern.GroupNumberFromName("year");
        static readonly int Hour = NonStandardDatePattern.GroupNumberFromName("hour");
        static readonly int Min = NonStandardDatePattern.GroupNumberFromName("min");
        static readonly int Sec = NonStandardDatePattern.GroupNumberFromName("sec");
        static readonly int Tz = NonStandardDatePattern.GroupNumberFromName("tz");

        public static bool TryParseDate(string value, out CalendarDate date)
        {
            date = default(CalendarDate);
            if (value == null)
                return false;

            try
            {
                var match = NonStandardDatePattern.Match(value);
                if (!match.Success)
                    return false;

                var dayPart = match.Groups[Day];
                var monPart = match.Groups[Mon];
                var yearPart = match.Groups[Year];
                var hourPart = match.Groups[Hour];
                var minPart = match.Groups[Min];
                var secPart = match.Groups[Sec];
                var tzPart = match.Groups[Tz];

                var year = RegexUtils.ParseInt(yearPart);
                var month = new MailDateParser(monPart.Value, 0).parseMonth();
                var day = RegexUtils.ParseInt(dayPart);
                var hour = 0;
                var minute = 0;
                var second = 0;
                var dstOffset = 0;

                // The zone is read only in this branch, so a zone that follows a date without a
                // time is matched but ignored.
                if (hourPart.Success && minPart.Success)
                {
                    hour = RegexUtils.ParseInt(hourPart);
                    minute = RegexUtils.ParseInt(minPart);
                    if (secPart.Success)
                        second = RegexUtils.ParseInt(secPart);

                    if (tzPart.Success)
                    {
                        try
                        {
                            dstOffset = new MailDateParser(tzPart.Value, 0).parseTimeZone();
                        }
                        catch
                        {
                            // An unreadable zone falls back to offset zero instead of failing the
                            // whole parse.
                            dstOffset = 0;
                        }
                    }
                }

                date = new CalendarDate(year, month, day, hour, minute,
                    second, -dstOffset, CalendarEra.Ad);
                return true;
            }
// ReSharper disable EmptyGeneralCatchClause
            catch
            {
                return false;
            }
// ReSharper restore EmptyGeneralCatchClause
        }
    }
}
