/*
 * Holds a calendar date and time as separate fields: an era plus a year within it, month, day,
 * time parts and an optional offset in minutes. The fields may hold out-of-range values, and
 * IsNormalized reports whether they do. ToFixedDate turns even unnormalized fields into a tick
 * count: it anchors on a valid Julian or Gregorian date and adds the excess as a span. ToIso8601
 * and ToRfc2822 format the fields directly when they are normalized, and otherwise round-trip
 * through FixedDate first. Dates before 15 October 1582 are read as Julian, later ones as
 * Gregorian.
 */
using System;
using System.Globalization;

namespace Evrania.Services.Windows.Common.Extensions
{
    public struct CalendarDate
    {
        internal const int JulianGregorianCutoverYear = 1582;
        /// <summary>
        /// Earliest date JulianCalendar.ToDateTime accepts: DateTime.MinValue is Gregorian 1
        /// January of year 1, which is 3 January in the Julian calendar.
        /// </summary>
        internal static readonly DecimalDate JulianEpochDateDecimal = new DecimalDate(1, 1, 3);
        internal static readonly DecimalDate GregorianEpochDateDecimal = new DecimalDate(1, 1, 1);
        /// <summary>
        /// Dates whose signed year and month fall before this get one extra day subtracted in
        /// ToFixedDate, for the leap day of year 0 (1 BC).
        /// </summary>
        internal static readonly DecimalDate YearZeroMarch1Decimal = new DecimalDate(0, 3, 1);
        internal static readonly DecimalDate JulianCutoverDateDecimal = new DecimalDate(1582, 10, 4);
        /// <summary>
        /// First Gregorian day: ToFixedDate reads earlier anchor dates with the Julian calendar,
        /// and this and later ones with the Gregorian calendar.
        /// </summary>
        internal static readonly DecimalDate GregorianCutoverDateDecimal = new DecimalDate(1582, 10, 15);
        internal static readonly JulianCalendar JulianCalendar = new JulianCalendar();
        internal static readonly GregorianCalendar GregorianCalendar = new GregorianCalendar();
        internal static readonly DateTime GregorianEpochDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
        internal static readonly DateTime JulianEpochDateInGregorian = new DateTime(1, 1, 3, 0, 0, 0, 0, DateTimeKind.Utc);
        internal static readonly DateTime JulianGregorianCutoverDate = new DateTime(1582, 10, 15, 0, 0, 0, 0, DateTimeKind.Utc);
        internal static readonly DateTime JulianCutoverDateInGregorian = new DateTime(1582, 10, 4, 0, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Ticks of Julian 15 October 1582, which is Gregorian 25 October; a Julian-anchored result
        /// at or past this is shifted back by JulianGregorianCutoverAdjustment.
        /// </summary>
        internal static readonly DateTime GregorianCutoverDateInJulian =
            new DateTime(JulianCalendar.ToDateTime(1582, 10, 15, 0, 0, 0, 0).Ticks, DateTimeKind.Utc);
        /// <summary>
        /// The ten days by which the Julian and Gregorian calendars differ in 1582.
        /// </summary>
        internal static readonly TimeSpan JulianGregorianCutoverAdjustment = new TimeSpan(10, 0, 0, 0, 0);

        /// <summary>
        /// Era and year are kept apart: _year is the year within _era, and SignedYear folds them
        /// back into astronomical numbering (1 BC is 0, 2 BC is -1).
        /// </summary>
        private readonly CalendarEra _era;
        private readonly int _year;
        private readonly int _month;
        private readonly int _day;
        private readonly int _hour;
        private readonly int _minute;
        private readonly int _second;
        private readonly int _millisecond;
        /// <summary>
        /// Offset in minutes east of UTC, since ToFixedDate subtracts it from the minutes. Null
        /// means no zone and counts as UTC. It is the only mutable field, changed through
        /// TimeZoneOffset.
        /// </summary>
        private int? _tz;

        public CalendarDate(int signedYear, int month, int day, int hour, int minute, int second, int? tz)
            : this(signedYear, month, day, hour, minute, second, 0, tz)
        {
        }

        /// <summary>
        /// Maps astronomical year numbering to era and year: signedYear 0 becomes 1 BC and -4
        /// becomes 5 BC. Only month is validated; day and time parts may be out of range and are
        /// handled later by ToFixedDate.
        /// </summary>
        public CalendarDate(int signedYear, int month, int day, int hour, int minute, int second, int millisecond, int? tz)
        {
            if (month < 1 || month > 12)
                throw new ArgumentOutOfRangeException("month");

            if (signedYear < 1)
            {
                _era = CalendarEra.Bc;
                _year = 1 - signedYear;
            }
            else
            {
                _era = CalendarEra.Ad;
                _year = signedYear;
            }

            _month = month;
            _day = day;
            _hour = hour;
            _minute = minute;
            _second = second;
            _millisecond = millisecond;
            _tz = tz;
        }

        public CalendarDate(int year, int month, int day, int hour, int minute, int second, int? tz, CalendarEra era)
            : this(year, month, day, hour, minute, second, 0, tz, era)
        {
        }

        /// <summary>
        /// Takes the year within the given era as is, with no conversion; as in the signed
        /// constructor, only month is checked.
        /// </summary>
        public CalendarDate(int year, int month, int day, int hour, int minute, int second, int millisecond, int? tz, CalendarEra era)
        {
            if (month < 1 || month > 12)
                throw new ArgumentOutOfRangeException("month");

            _era = era;
            _year = year;
            _month = month;
            _day = day;
            _hour = hour;
            _minute = minute;
            _second = second;
            _millisecond = millisecond;
            _tz = tz;
        }

        public CalendarEra Era { get { return _era; } }
        public int Year { get { return _year; } }
        public int SignedYear { get { return _era == CalendarEra.Ad ? _year : 1 - _year; } }
        public int Month { get { return _month; } }
        public int Day { get { return _day; } }
        public int Hour { get { return _hour; } }
        public int Minute { get { return _minute; } }
        public int Second { get { return _second; } }
        public int Millisecond { get { return _millisecond; } }
        public bool HasTimeZone { get { return _tz.HasValue; } }
        /// <summary>
        /// Setting the offset on a copy of this struct, such as one returned from a property,
        /// leaves the original unchanged.
        /// </summary>
        public int TimeZoneOffset { get { return _tz.GetValueOrDefault(); } set { _tz = value; } }
        public bool IsUtc { get { return !_tz.HasValue || _tz == 0; } }
        /// <summary>
        /// True only when every field lies in its calendar range. Day is checked against
        /// CalendarMath.GetDaysInMonth, so February 29 passes only in a leap year under the 1582
        /// switch rule used there.
        /// </summary>
        public bool IsNormalized
        {
            get
            {
                return (0 <= _hour && _hour < 24) &&
                       (0 <= _minute && _minute < 60) &&
                       (0 <= _second && _second < 60) &&
                       (0 <= _millisecond && _millisecond < 1000) &&
                       (0 < _year) &&
                       (0 < _month && _month <= 12) &&
                       (0 < _day && _day <= CalendarMath.GetDaysInMonth(SignedYear, _month));
            }
        }

        /// <summary>
        /// Example: signed year 0, January 1 (1 BC). The year clamps to 1, and day 1 falls before
        /// the Julian epoch, so the day becomes 3, whose ticks are 0. The offset is (1 - 3) + 365 *
        /// (0 - 1) = -367 days. The year-zero rule subtracts one more, giving -368 days: two days
        /// back to Julian January 1 of year 1, then 366 for the leap year 0.
        /// </summary>
        public FixedDate ToFixedDate()
        {
            int signedYear = SignedYear;
            // Years before 1 can't be passed to the calendar classes, so the anchor uses year 1
            // and the missing years are added back below as 365 days each.
            int cleanYear = Math.Max(1, signedYear);
            // The day is clamped at 28 to avoid being pushed to a later month because of the Gregorian/Julian change.
            int cleanDay = Math.Min(Math.Max(1, _day), 28);
            DecimalDate cleanDate = new DecimalDate(cleanYear, _month, cleanDay);

            // Julian 1 and 2 January of year 1 lie before DateTime.MinValue, so the anchor moves
            // to day 3 and the difference is re-added through cleanOffsetDays.
            if (cleanDate < JulianEpochDateDecimal)
            {
                cleanYear = JulianEpochDateDecimal.Year;
                cleanDay = JulianEpochDateDecimal.Day;
                cleanDate = new DecimalDate(cleanYear, _month, cleanDay);
            }

            DateTime cleanDateTime = cleanDate < GregorianCutoverDateDecimal ?
                JulianCalendar.ToDateTime(cleanYear, _month, cleanDay, 0, 0, 0, 0) :
                GregorianCalendar.ToDateTime(cleanYear, _month, cleanDay, 0, 0, 0, 0);

            TimeSpan cleanTicks = new TimeSpan(cleanDateTime.Ticks);
            // Days the anchor lost through clamping: day 31 anchored at 28 adds 3, and day 0
            // anchored at 1 adds -1. The year term is non-zero only for signed years below 1.
            int cleanOffsetDays = (_day - cleanDay) + 365 * (signedYear - cleanYear);
            if (new DecimalDate(signedYear, _month, 1) < YearZeroMarch1Decimal) // Year zero March 1 edge case
                --cleanOffsetDays;

            // Subtracting the offset turns local time into UTC: 10:00 with an offset of +60
            // becomes 09:00, and TimeSpan carries any overflow into days.
            int tzValue = _tz.GetValueOrDefault();
            if (cleanOffsetDays != 0 || _hour != 0 || _minute != 0 || tzValue != 0 || _second != 0 || _millisecond != 0)
            {
                cleanTicks += new TimeSpan(cleanOffsetDays, _hour, _minute - tzValue, _second, _millisecond);
                // A Julian anchor whose added span runs past the calendar switch is moved to the
                // Gregorian reading. Example: September 1582 day 45 anchors at Julian September 28
                // and adds 17 days, reaching the ticks of Julian 15 October (Gregorian 25
                // October); the 10-day shift then gives Gregorian 15 October.
                if (cleanYear == JulianGregorianCutoverYear && cleanDate < GregorianCutoverDateDecimal)
                {
                    if (cleanTicks.Ticks >= GregorianCutoverDateInJulian.Ticks)
                    {
                        cleanTicks -= JulianGregorianCutoverAdjustment;
                    }
                }
            }

            // The offset is kept with ticks that are already in UTC.
            return new FixedDate(cleanTicks, _tz);
        }

        public DecimalDate ToDecimalDate()
        {
            return new DecimalDate(SignedYear, _month, _day);
        }

        public DecimalDateTime ToDecimalDateTime()
        {
            return new DecimalDateTime(SignedYear, _month, _day, _hour, _minute, _second, _millisecond);
        }

        /// <summary>
        /// Output is the compact form with no separators and the year padded to four digits: year
        /// 7, month 3, day 4, 05:06:07 gives 00070304050607. Non-UTC or unnormalized values are
        /// recomputed at offset 0, and InvalidOperationException is thrown if the result still
        /// isn't normalized UTC.
        /// </summary>
        public string ToIso8601(bool includeMs = false)
        {
            if (IsUtc && IsNormalized)
                return GetIso8601(includeMs);

            var utc = ToFixedDate().ToCalendarDate(0); // Convert to UTC.
            
            if (!utc.IsUtc || !utc.IsNormalized) 
                throw new InvalidOperationException();

            return utc.GetIso8601(includeMs);
        }

        /// <summary>
        /// The weekday always comes from the fixed date, since the fields alone don't give it.
        /// Unnormalized fields are re-derived through FixedDate.ToCalendarDate before formatting.
        /// </summary>
        public string ToRfc2822()
        {
            FixedDate fd = ToFixedDate();
            if (IsNormalized)
                return GetRfc2822(fd.DayOfWeek);

            CalendarDate cd = fd.ToCalendarDate();
            if (!cd.IsNormalized) 
                throw new InvalidOperationException();

             return cd.GetRfc2822(fd.DayOfWeek);
        }

        /// <summary>
        /// Formats weekday, two-digit day, month name, four-digit signed year, time, and a
        /// sign-hours-minutes offset; an offset of -330 minutes gives -0530. dayOfWeek and month
        /// index the Rfc2822Utils name tables directly.
        /// </summary>
        internal string GetRfc2822(int dayOfWeek)
        {
            char tzSign;
            int tzHours, tzMinutes;
            int tzValue = _tz.GetValueOrDefault();
            if (tzValue < 0)
            {
                tzSign = '-';
                tzHours = -tzValue / 60;
                tzMinutes = -tzValue % 60;
            }
            else
            {
                tzSign = '+';
                tzHours = tzValue / 60;
                tzMinutes = tzValue % 60;
            }

            int signedYear = SignedYear;
            int month = _month;
            int day = _day;
            DecimalDate curDate = new DecimalDate(signedYear, month, day);
            // Dates before the Rfc2822Utils epoch are rejected; the epoch date itself is written
            // with year 0, month 1 and day 0.
            if (curDate < Rfc2822Utils.Rfc2822EpochDateDecimal) 
                throw new ArgumentOutOfRangeException();

            if (curDate == Rfc2822Utils.Rfc2822EpochDateDecimal)
            {
                signedYear = 0;
                month = 1;
                day = 0;
            }

            return string.Format("{0}, {1:00} {2} {3:0000} {4:00}:{5:00}:{6:00} {7}{8:00}{9:00}",
                Rfc2822Utils.WeekDayNames[dayOfWeek], day, Rfc2822Utils.MonthNames[month], signedYear,
                _hour, _minute, _second, tzSign, tzHours, tzMinutes);
        }

        private string GetIso8601(bool includeMs)
        {
            return includeMs
                ? string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}{6:000}", _year, _month, _day, _hour, _minute, _second, _millisecond)
                : string.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", _year, _month, _day, _hour, _minute, _second);
        }
    }
}
