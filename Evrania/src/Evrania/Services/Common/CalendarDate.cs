using System;
using System.Globalization;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Represents an era-based calendar date.
	/// </summary>
	public struct CalendarDate
	{
		/// <summary>
		/// First lossless transition from J-C to G-C.
		/// </summary>
		internal const int JulianGregorianCutoverYear = 1582;

		private readonly CalendarEra _era;
		private readonly int _year;
		private readonly int _month;
		private readonly int _day;
		private readonly int _hour;
		private readonly int _minute;
		private readonly int _second;
		private readonly int _millisecond;

		/// <summary>
		/// Not readonly, because the TimeZoneOffset setter writes it.
		/// </summary>
		private int? _tz;

		internal static readonly DecimalDate JulianEpochDateDecimal = new DecimalDate(1, 1, 3);
		internal static readonly DecimalDate GregorianEpochDateDecimal = new DecimalDate(1, 1, 1);
		internal static readonly DecimalDate YearZeroMarch1Decimal = new DecimalDate(0, 3, 1);
		internal static readonly DecimalDate JulianCutoverDateDecimal = new DecimalDate(1582, 10, 4);
		internal static readonly DecimalDate GregorianCutoverDateDecimal = new DecimalDate(1582, 10, 15);

		internal static readonly JulianCalendar JulianCalendar = new JulianCalendar();
		internal static readonly GregorianCalendar GregorianCalendar = new GregorianCalendar();

		internal static readonly DateTime GregorianEpochDate = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
		internal static readonly DateTime JulianEpochDateInGregorian = new DateTime(1, 1, 3, 0, 0, 0, 0, DateTimeKind.Utc);

		internal static readonly DateTime JulianGregorianCutoverDate = new DateTime(1582, 10, 15, 0, 0, 0, 0, DateTimeKind.Utc);
		internal static readonly DateTime JulianCutoverDateInGregorian = new DateTime(1582, 10, 4, 0, 0, 0, 0, DateTimeKind.Utc);
		/// <summary>
		/// The Julian date 15 Oct 1582 expressed as ticks on the Gregorian timeline.
		/// </summary>
		internal static readonly DateTime GregorianCutoverDateInJulian = new DateTime(JulianCalendar.ToDateTime(1582, 10, 15, 0, 0, 0, 0).Ticks, DateTimeKind.Utc);

		/// <summary>
		/// Ten days are skipped at the changeover, because Julian 4 Oct 1582 is followed by
		/// Gregorian 15 Oct 1582.
		/// </summary>
		internal static readonly TimeSpan JulianGregorianCutoverAdjustment = new TimeSpan(10, 0, 0, 0, 0);

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarDate"/> struct.
		/// </summary>
		/// <param name="signedYear">
		/// Signed year.
		/// </param>
		/// <param name="month">
		/// The month.
		/// </param>
		/// <param name="day">
		/// The day.
		/// </param>
		/// <param name="hour">
		/// The hour.
		/// </param>
		/// <param name="minute">
		/// The minute.
		/// </param>
		/// <param name="second">
		/// The second.
		/// </param>
		/// <param name="tz">
		/// The time zone in minutes or <c>null</c>.
		/// </param>
		public CalendarDate(int signedYear, int month, int day, int hour, int minute, int second, int? tz) : this(signedYear, month, day, hour, minute, second, 0, tz)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarDate"/> struct.
		/// </summary>
		/// <param name="signedYear">
		/// Signed year.
		/// </param>
		/// <param name="month">
		/// The month.
		/// </param>
		/// <param name="day">
		/// The day.
		/// </param>
		/// <param name="hour">
		/// The hour.
		/// </param>
		/// <param name="minute">
		/// The minute.
		/// </param>
		/// <param name="second">
		/// The second.
		/// </param>
		/// <param name="millisecond">
		/// The millisecond.
		/// </param>
		/// <param name="tz">
		/// The time zone in minutes or <c>null</c>.
		/// </param>
		public CalendarDate(int signedYear, int month, int day, int hour, int minute, int second, int millisecond, int? tz)
		{
			if (month < 1 || month > 12)
			{
				throw new ArgumentOutOfRangeException("month");
			}

			// Astronomical year numbering: signedYear 0 is stored as 1 BC and -1 as 2 BC.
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

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarDate"/> struct.
		/// </summary>
		/// <param name="year">
		/// The year.
		/// </param>
		/// <param name="month">
		/// The month.
		/// </param>
		/// <param name="day">
		/// The day.
		/// </param>
		/// <param name="hour">
		/// The hour.
		/// </param>
		/// <param name="minute">
		/// The minute.
		/// </param>
		/// <param name="second">
		/// The second.
		/// </param>
		/// <param name="tz">
		/// The time zone in minutes or <c>null</c>.
		/// </param>
		/// <param name="era">
		/// Calendar era.
		/// </param>
		public CalendarDate(int year, int month, int day, int hour, int minute, int second, int? tz, CalendarEra era) : this(year, month, day, hour, minute, second, 0, tz, era)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalendarDate"/> struct.
		/// </summary>
		/// <param name="year">
		/// The year.
		/// </param>
		/// <param name="month">
		/// The month.
		/// </param>
		/// <param name="day">
		/// The day.
		/// </param>
		/// <param name="hour">
		/// The hour.
		/// </param>
		/// <param name="minute">
		/// The minute.
		/// </param>
		/// <param name="second">
		/// The second.
		/// </param>
		/// <param name="millisecond">
		/// The millisecond.
		/// </param>
		/// <param name="tz">
		/// The time zone in minutes or <c>null</c>.
		/// </param>
		/// <param name="era">
		/// Calendar era.
		/// </param>
		public CalendarDate(int year, int month, int day, int hour, int minute, int second, int millisecond, int? tz, CalendarEra era)
		{
			if (month < 1 || month > 12)
			{
				throw new ArgumentOutOfRangeException("month");
			}

			// This constructor stores era and year as given, with no conversion.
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

		/// <summary>
		/// Calendar era.
		/// </summary>
		public CalendarEra Era => _era;

		/// <summary>
		/// All positive year number. See <see cref="Era"/> and <see cref="SignedYear"/>.
		/// </summary>
		public int Year => _year;

		/// <summary>
		/// Year number starting from <c>1 AD</c>, but not containing <c>0</c>.
		/// </summary>
		public int SignedYear => _era == CalendarEra.Ad ? _year : 1 - _year;

		/// <summary>
		/// 1..12
		/// </summary>
		public int Month => _month;

		/// <summary>
		/// 1..{28 .. 29} (or 31)
		/// </summary>
		public int Day => _day;

		/// <summary>
		/// 0..23
		/// </summary>
		public int Hour => _hour;

		/// <summary>
		/// 0..59
		/// </summary>
		public int Minute => _minute;

		/// <summary>
		/// 0..59 (any number in case of unaligned <see cref="CalendarDate"/>)
		/// </summary>
		public int Second => _second;

		/// <summary>
		/// 0..999 (any number in case of unaligned <see cref="CalendarDate"/>)
		/// </summary>
		public int Millisecond => _millisecond;

		/// <summary>
		/// <c>True</c> if <see cref="TimeZoneOffset"/> is defined, otherwise <c>false</c>.
		/// </summary>
		public bool HasTimeZone => _tz.HasValue;

		/// <summary>
		/// Timezone offset from UTC in minutes or <c>0</c> if not defined.
		/// </summary>
		public int TimeZoneOffset
		{
			get
			{
				return _tz ?? 0;
			}
			// Any assignment sets HasTimeZone to true, even when the value is 0.
			set
			{
				_tz = value;
			}
		}

		/// <summary>
		/// True, if <c><see cref="HasTimeZone"/> == false || (HasTimeZone &amp;&amp; <see cref="TimeZoneOffset"/> == 0)</c>.
		/// </summary>
		public bool IsUtc
		{
			// A date with no time zone counts as UTC.
			get
			{
				if (_tz != null)
				{
					int offset = (int)_tz;
					return offset == 0;
				}
				return true;
			}
		}

		/// <summary>
		/// True if the date is normalized
		/// </summary>
		public bool IsNormalized
		{
			get
			{
				// The day limit comes from CalendarMath, which applies Julian leap rules before
				// 1582.
				return 0 <= _hour && _hour < 24 &&
						0 <= _minute && _minute < 60 &&
						0 <= _second && _second < 60 &&
						0 <= _millisecond && _millisecond < 1000 &&
						0 < _year &&
						0 < _month && _month <= 12 &&
						0 < _day && _day <= CalendarMath.GetDaysInMonth(SignedYear, _month);
			}
		}

		/// <summary>
		/// Converts any calendar date to UTC assuming Gregorian calendar as current. Correctly handles Gregorian-Julian chonological cutover.
		/// </summary>
		/// <returns>
		/// <see cref="FixedDate"/>.
		/// </returns>
		public FixedDate ToFixedDate()
		{
			// The calendar classes accept only valid dates, so the year is clamped to at least 1
			// and the day to 1..28 to form an anchor. The removed difference is added back later
			// as a time span. For example, day 31 is anchored at 28 and dd adds back 3.
			int year = SignedYear;
			int convertYear = Math.Max(1, year);
			int day = Math.Min(Math.Max(1, _day), 28);

			DecimalDate decimalDate = new DecimalDate(convertYear, _month, day);

			// Dates before the Julian epoch are anchored at year 1, day 3 of the same month.
			if (decimalDate < JulianEpochDateDecimal)
			{
				convertYear = JulianEpochDateDecimal.Year;
				day = JulianEpochDateDecimal.Day;
				decimalDate = new DecimalDate(convertYear, _month, day);
			}

			// Dates before 15 Oct 1582 are converted with Julian rules, and later dates with
			// Gregorian rules.
			DateTime cal = (decimalDate < GregorianCutoverDateDecimal) ?
					JulianCalendar.ToDateTime(convertYear, _month, day, 0, 0, 0, 0) :
					GregorianCalendar.ToDateTime(convertYear, _month, day, 0, 0, 0, 0);

			TimeSpan delta = new TimeSpan(cal.Ticks);

			// Years below 1 are added back as 365 days each. For example, signedYear -1 gives
			// convertYear 1, and dd gains -730.
			int dd = _day - day + (365 * (year - convertYear));

			// Dates before 1 March of year 0 get one day less, so that year 0's leap day is taken
			// into account.
			if (new DecimalDate(year, _month, 1) < YearZeroMarch1Decimal)
			{
				--dd;
			}

			int offset = _tz ?? 0;

			if (dd != 0 || _hour != 0 || _minute != 0 || offset != 0 || _second != 0 || _millisecond != 0)
			{
				// The offset is subtracted from the minutes so the result is UTC. For example,
				// 12:00 at +120 becomes 10:00.
				delta += new TimeSpan(dd, _hour, _minute - offset, _second, _millisecond);

				// When overflow days carry a Julian October 1582 date past the cutover, the ten
				// skipped days are taken off.
				if (convertYear == JulianGregorianCutoverYear && decimalDate < GregorianCutoverDateDecimal)
				{
					if (delta.Ticks >= GregorianCutoverDateInJulian.Ticks)
					{
						delta -= JulianGregorianCutoverAdjustment;
					}
				}
			}

			return new FixedDate(delta, _tz);
		}

		/// <summary>
		/// Converts to <see cref="DecimalDate"/> signed date without time.
		/// </summary>
		/// <returns>
		/// <see cref="DecimalDate"/>.
		/// </returns>
		public DecimalDate ToDecimalDate()
		{
			return new DecimalDate(SignedYear, _month, _day);
		}

		/// <summary>
		/// Converts to <see cref="DecimalDateTime"/> signed date with time.
		/// </summary>
		/// <returns>
		/// <see cref="DecimalDateTime"/>.
		/// </returns>
		public DecimalDateTime ToDecimalDateTime()
		{
			return new DecimalDateTime(SignedYear, _month, _day, _hour, _minute, _second, _millisecond);
		}

		/// <summary>
		/// Converts to ISO 8601 string YYYYMMDDhhmmss
		/// </summary>
		/// <param name="includeMs">
		/// Include fraction of second
		/// </param>
		/// <returns>
		/// <see cref="string" />.
		/// </returns>
		public string ToIso8601(bool includeMs = false)
		{
			// Fast path for dates that are already UTC and normal. Any other date is normalised
			// through FixedDate to UTC, and it throws if the result is still not normal.
			if (IsUtc && IsNormalized)
			{
				return GetIso8601(includeMs);
			}
			var n = ToFixedDate().ToCalendarDate(0);

			if (!n.IsUtc || !n.IsNormalized)
			{
				throw new InvalidOperationException();
			}

			return n.GetIso8601(includeMs);
		}

		/// <summary>
		/// Converts to RFC 2822 date string
		/// </summary>
		/// <returns>
		/// <see cref="String" />
		/// </returns>
		public string ToRfc2822()
		{
			// The day of week is always taken from the fixed date, even when the text uses the
			// unnormalised fields.
			var fd = ToFixedDate();
			if (IsNormalized)
			{
				return GetRfc2822(fd.DayOfWeek);
			}
			var n = fd.ToCalendarDate();

			if (!n.IsNormalized)
			{
				throw new InvalidOperationException();
			}

			return n.GetRfc2822(fd.DayOfWeek);
		}

		internal string GetRfc2822(int dayOfWeek)
		{
			char offsetSign;
			int offsetHours, offsetMinutes;

			// For example, an offset of -330 is written as "-0530".
			int tzOffset = _tz ?? 0;

			if (tzOffset < 0)
			{
				offsetSign = '-';
				offsetHours = +(-tzOffset / 60);
				offsetMinutes = -tzOffset % 60;
			}
			else
			{
				offsetSign = '+';
				offsetHours = tzOffset / 60;
				offsetMinutes = tzOffset % 60;
			}

			int year = SignedYear;
			int month = _month;
			int day = _day;

			DecimalDate cal = new DecimalDate(year, month, day);
			if (cal < Rfc2822Utils.Rfc2822EpochDateDecimal)
			{
				throw new ArgumentOutOfRangeException();
			}
			else if (cal == Rfc2822Utils.Rfc2822EpochDateDecimal)
			{
				year = 0;
				month = 1;
				day = 0;
			}

			return String.Format(
						"{0}, {1:00} {2} {3:0000} {4:00}:{5:00}:{6:00} {7}{8:00}{9:00}",
						Rfc2822Utils.WeekDayNames[dayOfWeek],
						day,
						Rfc2822Utils.MonthNames[month],
						year,
						_hour,
						_minute,
						_second,
						offsetSign,
						offsetHours,
						offsetMinutes);
		}

		private string GetIso8601(bool includeMs)
		{
			if (!includeMs)
			{
				// Four-digit year with no separators, so 2024-03-05 12:07:09 gives
				// "20240305120709". The era is not written, because _year is unsigned.
				return String.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", _year, _month, _day, _hour, _minute, _second);
			}
			else
			{
				return String.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}{6:000}", _year, _month, _day, _hour, _minute, _second, _millisecond);
			}
		}
	}
}
