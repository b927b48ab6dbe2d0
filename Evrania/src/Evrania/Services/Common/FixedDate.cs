/*
 * Represents an instant as a tick count plus an optional offset from UTC in minutes. The
 * constructors taking a DateTime bring it to UTC ticks before storing, and some round to a
 * Precision. Equality, hashing and ordering compare ticks only. ToCalendarDate adds the offset
 * back to get wall-clock fields, reading negative tick counts as years before AD 1, and the ISO
 * 8601 and RFC 2822 formatters build on that result.
 */
using System;

namespace Evrania.Services.Common
{
	public struct FixedDate
	{
        /// <summary>
        /// The DateTime constructors store UTC ticks, except that an Unspecified-kind date passed
        /// with only a Precision is stored as given. Negative values are dates before year 1 and
        /// are handled in ToCalendarDate.
        /// </summary>
        private readonly TimeSpan _date;
		/// <summary>
		/// Offset in minutes, since TimeZoneOffsetTicks multiplies it by TicksPerMinute. Null means
		/// no zone: TimeZoneOffset, TimeZoneOffsetTicks and ToCalendarDate read it as 0, and IsUtc
		/// treats it as UTC.
		/// </summary>
		private int? _tz; 

		public FixedDate(DateTime date)
            : this(date, Precision.Tick)
		{
		}

        public FixedDate(DateTime date, Precision precision)
        {
			// A Local date has the current zone's offset for that date subtracted, so local 12:00
			// at UTC+2 stores the ticks of 10:00 and keeps the offset as the zone. Rounding
			// happens after the subtraction.
			switch (date.Kind) {
				case DateTimeKind.Local:
                    var offset = TimeZone.CurrentTimeZone.GetUtcOffset(date);
                    _date = new TimeSpan(CalendarMath.Round(date.Ticks - offset.Ticks, precision));
					_tz = CalendarMath.ToTimeZoneOffset(offset);
					break;
				case DateTimeKind.Utc:
                    _date = new TimeSpan(CalendarMath.Round(date.Ticks, precision));
					_tz = 0;
					break;
				default:
                    _date = new TimeSpan(CalendarMath.Round(date.Ticks, precision));
					_tz = null;
					break;
			}
        }

		/// <summary>
		/// The offset only sets the stored zone; the instant comes from ToUniversalTime, so a
		/// Utc-kind date keeps its ticks whatever offset is passed.
		/// </summary>
		public FixedDate(DateTime date, TimeSpan offset)
			: this(date.ToUniversalTime().Ticks, CalendarMath.ToTimeZoneOffset(offset))
		{
		}

        public FixedDate(DateTime date, TimeSpan offset, Precision precision)
			: this(date.ToUniversalTime().Ticks, CalendarMath.ToTimeZoneOffset(offset), precision)
		{
		}

		public FixedDate(DateTime date, int? tz)
			: this(date.ToUniversalTime().Ticks, tz)
		{
		}

		public FixedDate(DateTime date, int? tz, Precision precision)
			: this(date.ToUniversalTime().Ticks, tz, precision)
		{
		}

		public FixedDate(long ticks, int? tz)
			: this(new TimeSpan(ticks), tz)
		{
		}

		public FixedDate(long ticks, int? tz, Precision precision)
			: this(new TimeSpan(ticks), tz, precision)
		{
		}

		/// <summary>
		/// Stores ticks and zone unchanged, with no rounding, unlike the overload that takes a
		/// Precision.
		/// </summary>
		public FixedDate(TimeSpan date, int? tz)
		{
			_date = date;
			_tz = tz;
		}

		public FixedDate(TimeSpan date, int? tz, Precision precision)
		{
            _date = CalendarMath.RoundTo(date, precision);
			_tz = tz;
		}

		public static readonly FixedDate Zero = new FixedDate(TimeSpan.Zero, 0);

		public long Ticks { get { return _date.Ticks; } }

		public int DayOfWeek
		{
			get
			{
				// Adds the offset first so the weekday is that of local wall time; Mod keeps the
				// result in 0..6 (0 = Sunday) for negative ticks; day 0 of the tick scale is a
				// Monday, hence the shift by one.
				var day = (_date.Ticks + TimeZoneOffsetTicks)/TimeSpan.TicksPerDay;
				return CalendarMath.Mod(day + 1, 7);
			}
		}

		public bool HasTimeZone { get { return _tz != null; } }

		public int TimeZoneOffset
		{
			get { return _tz ?? 0; }
			// Setting the zone leaves the stored instant alone, so the wall time shown by
			// ToCalendarDate shifts while equality with other values is unchanged.
			set { _tz = value; }
		}

		public long TimeZoneOffsetTicks { get { return (_tz ?? 0) * TimeSpan.TicksPerMinute; } }

		public bool IsUtc { get { return _tz == null || _tz == 0; } }

		public FixedDate ToUtc()
		{
			// The result equals this value, because equality ignores the zone; only the offset
			// used for formatting changes.
			return new FixedDate(_date, 0);
		}

		public CalendarDate ToCalendarDate()
		{
			return ToCalendarDate(_tz);
		}
 
		/// <summary>
		/// The tz argument, not the stored zone, is used both to shift the ticks and as the zone of
		/// the result, so ToCalendarDate(0) gives UTC fields.
		/// </summary>
		public CalendarDate ToCalendarDate(int? tz)
		{
            DateTime result;
            CalendarEra era;

            var date = _date.Ticks;
            var newTz = tz ?? 0;
            if (newTz != 0)
            {
                // For example, tz = 60 adds 60 × 600,000,000 = 36,000,000,000 ticks, one hour.
                date += newTz * TimeSpan.TicksPerMinute;
            }

            if (date >= 0)
            {
                // after AD 1
                result = new DateTime(date, DateTimeKind.Utc);
                era = CalendarEra.Ad;

                // Before the cutover the same ticks are read through the Julian calendar, so year,
                // month and day follow Julian reckoning.
                if (result < CalendarDate.JulianGregorianCutoverDate)
                {
                    return new CalendarDate(
                        CalendarDate.JulianCalendar.GetYear(result),
                        CalendarDate.JulianCalendar.GetMonth(result),
                        CalendarDate.JulianCalendar.GetDayOfMonth(result),
                        CalendarDate.JulianCalendar.GetHour(result),
                        CalendarDate.JulianCalendar.GetMinute(result),
                        CalendarDate.JulianCalendar.GetSecond(result),
                        tz,
                        era);
                }
            }
            else
            {
                // before AD 1
                date += CalendarDate.JulianEpochDateInGregorian.Ticks;
                // After the shift by JulianEpochDateInGregorian, a non-negative value is read as
                // an ordinary DateTime with era Ad.
                if (date >= 0)
                {
                    result = new DateTime(date, DateTimeKind.Utc);
                    era = CalendarEra.Ad;
                }
                else
                {
                    // Below the first bound one day is added before splitting out the year;
                    // between the two bounds the result is fixed at 29 February of 1 BC, with the
                    // time of day taken from the ticks modulo one day.
                    if (date < -265248000000000)
                    {
                        date += TimeSpan.TicksPerDay;
                    }
                    else if (date < -264384000000000)
                    {
                        var ts = new TimeSpan(CalendarMath.Mod(date, TimeSpan.TicksPerDay));
                        return new CalendarDate(1, 2, 29, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds, tz, CalendarEra.Bc);
                    }
                    long remainderTicks;
                    // DivMod gives quotient and remainder; the negated quotient becomes the BC
                    // year, and the remainder is added to 1 January of that year.
                    var bcYear = -CalendarMath.DivMod(date, 315360000000000, out remainderTicks);
                    result = new DateTime((int)bcYear, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(remainderTicks);
                    era = CalendarEra.Bc;
                }
            }

            return new CalendarDate(result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second, result.Millisecond, tz, era);
		}

		public DateTime ToDateTime()
		{
			return new DateTime(_date.Ticks, DateTimeKind.Utc);
		}

		public TimeSpan ToTimeSpan()
		{
			return _date;
		}

		/// <summary>
		///   formats this instance according to ISO8601 as Utc time:
		///   YYYY-MM-DD"T"HH:MM:SS"Z"
		/// </summary>
		/// <param name="includeMs">Include the millisecond part, default is false.</param> 
		/// <returns></returns>
		public string ToIso8601(bool includeMs = false)
		{
			// Passing 0 rather than null makes the CalendarDate carry an explicit zero offset
			// whatever zone is stored.
			return ToCalendarDate(0).ToIso8601(includeMs);
		}

		/// <summary>
		///   formats this instance according to RFC2822
		/// </summary>
		/// <returns></returns>
		public string ToRfc2822()
		{
			// Both the date fields and DayOfWeek use the stored offset, so the weekday matches the
			// rendered local date.
			return ToCalendarDate().GetRfc2822(DayOfWeek);
		}

        public override int GetHashCode()
		{
			return _date.GetHashCode();
		}

		/// <summary>
		/// Only ticks are compared, matching GetHashCode and ==, so the same instant stored with
		/// different zones is equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is FixedDate) {
                return _date.Ticks == ((FixedDate)obj)._date.Ticks;
			}

			return false;
		}

		public override string ToString()
		{
			return ToRfc2822();
		}

        /// <summary>
        /// All six operators compare ticks only; the zone never affects ordering.
        /// </summary>
        public static bool operator <(FixedDate date1, FixedDate date2)
        {
            return (date1._date.Ticks < date2._date.Ticks);
        }

        public static bool operator >(FixedDate date1, FixedDate date2)
        {
            return (date1._date.Ticks > date2._date.Ticks);
        }

        public static bool operator <=(FixedDate date1, FixedDate date2)
        {
            return (date1._date.Ticks <= date2._date.Ticks);
        }

        public static bool operator >=(FixedDate date1, FixedDate date2)
        {
            return (date1._date.Ticks >= date2._date.Ticks);
        }

        public static bool operator ==(FixedDate date1, FixedDate date2)
        {
            return (date1._date.Ticks == date2._date.Ticks);
        }

        public static bool operator !=(FixedDate date1, FixedDate date2)
        {
            return (date1._date.Ticks != date2._date.Ticks);
        }
	}
}
