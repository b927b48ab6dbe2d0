using System;

namespace Evrania.Services.Windows.Common.Extensions
{
    /// <summary>
    /// Specifies the era for a <see cref="CalendarDate"/>, indicating whether the date is in the Common Era (AD/CE) or Before Common Era (BC/BCE).
    /// </summary>
    /// <remarks>
    /// Use this enumeration in date arithmetic, formatting, and parsing operations involving <see cref="CalendarDate"/> to correctly represent historical or modern dates.
    /// </remarks>
    /// <example>
    /// <code>
    /// var date = new CalendarDate(2024, 6, 1, 12, 0, 0, null, CalendarEra.Ad);
    /// if (date.Era == CalendarEra.Bc)
    /// {
    ///     // Handle BC/BCE-specific logic
    /// }
    /// </code>
    /// </example>
    public enum CalendarEra
    {
        /// <summary>
        /// Represents dates in the AD/CE era (Common Era) with positive years.
        /// </summary>
        Ad = 0,

        /// <summary>
        /// Represents dates in the BC/BCE era (Before Common Era) with negative years.
        /// </summary>
        Bc = 1
    }

    /// <summary>
    /// Represents a calendar date as a signed decimal (Year MM DD), with explicit era support. Used for date comparisons and canonical representation,
    /// avoiding time zone and time-of-day assumptions. Intended for date-only logic in parsing, normalization, or archival. All methods are thread-safe.
    /// </summary>
    public struct DecimalDate
    {
        /// <summary>
        /// Specifies the modulus used to extract the day component from the DecimalDate integer representation.
        /// </summary>
        private const int DayRange = 100;

        /// <summary>
        /// Specifies the modulus used to extract the month component from the DecimalDate integer representation.
        /// </summary>
        private const int MonthRange = 100;

        /// <summary>
        /// Represents the divisor used to extract the month component from the encoded date value.
        /// </summary>
        private const int MonthCoefficient = 100;

        /// <summary>
        /// Represents the divisor used to extract the year component from the encoded date value.
        /// </summary>
        private const int YearCoefficient = 10000;

        /// <summary>
        /// Internal storage for the encoded date value.
        /// Positive dates use Y×10000 + M×100 + D; BC dates use (Y×10000) − M×100 − D.
        /// </summary>
        private readonly int _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DecimalDate"/> struct using the given year, month, and day.
        /// Negative year creates a BC date.
        /// </summary>
        /// <param name="year">The year. Negative indicates BC.</param>
        /// <param name="month">The month.</param>
        /// <param name="day">The day.</param>
        public DecimalDate(int year, int month, int day)
        {
            // BC dates subtract month and day so the whole value stays negative; for example year
            // -1917, month 11, day 11 gives -19171111, and year 1947, month 9, day 15 gives
            // 19470915.
            _value = year < 0
                ? (year * YearCoefficient) - (month * MonthCoefficient) - day
                : (year * YearCoefficient) + (month * MonthCoefficient) + day;
        }

        /// <summary>
        /// Gets the era for this <see cref="DecimalDate"/> instance (AD or BC).
        /// Encoded values from 0001-01-01 upwards are AD; all others are BC.
        /// </summary>
        public CalendarEra Era => _value > 10100 ? CalendarEra.Ad : CalendarEra.Bc;

        /// <summary>
        /// Gets the year of this date. Negative values for BC.
        /// Uses integer division by <see cref="YearCoefficient"/>, which is valid for all practical date ranges.
        /// </summary>
        public int Year => _value / YearCoefficient;

        /// <summary>
        /// Gets the month (1-12) of this date.
        /// Extracts the middle two-digit portion of the magnitude after removing the year and day.
        /// </summary>
        public int Month => (Math.Abs(_value / MonthCoefficient) % MonthRange);

        /// <summary>
        /// Gets the day (1-31) of this date.
        /// Extracts the lowest two-digit portion of the magnitude.
        /// </summary>
        public int Day => Math.Abs(_value) % DayRange;

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this DecimalDate instance.
        /// Two dates are equal when their encoded integer representations are identical.
        /// Because the encoding includes a sign for BC dates (year × 10000 − month × 100 − day),
        /// positive and equivalent negative values are distinct and will not compare as equal.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>True if equal; otherwise, false.</returns>
        public override bool Equals(object obj) => obj is DecimalDate other && other._value == _value;

        /// <summary>
        /// Returns the hash code for this DecimalDate. Encoded internal integer value is used directly as hash.
        /// This is appropriate because the encoding preserves field-value ordering and the integer itself
        /// uniquely identifies a date within the supported range.
        /// </summary>
        public override int GetHashCode()
        {
            // The encoded int is unique within the range, so it serves directly as the hash and is
            // consistent with Equals and the == operator.
            return _value;
        }

        /// <summary>
        /// Converts this <see cref="DecimalDate"/> to a <see cref="CalendarDate"/> with the specified time zone offset or unspecified offset.
        /// </summary>
        /// <param name="tz">The time zone offset in minutes, or null if unspecified.</param>
        /// <returns>A new <see cref="CalendarDate"/> instance.</returns>
        public CalendarDate ToCalendarDate(int? tz)
        {
            // Integer division by YearCoefficient extracts the year, including correctly negative
            // BC years: e.g. 19470915 / 10000 = 1947; -19171111 / 10000 = -1917.
            int year = _value / YearCoefficient;
            // Work on the absolute magnitude: the lowest two digits give the day,
            // the next two digits give the month.
            int rem = Math.Abs(_value);
            // The absolute value is used because C# remainder keeps the sign of the dividend;
            // -19171111 % 100 would give -11 instead of day 11.
            int day = rem % MonthCoefficient;
            rem = rem / MonthCoefficient;
            // Only the month digits are taken here; the year was already read from the signed
            // value above, so the BC sign is carried by year alone.
            int month = rem % MonthCoefficient;
            return new CalendarDate(year, month, day, 0, 0, 0, tz);
        }

        /// <summary>
        /// Operator for equality comparison.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if equal.</returns>
        public static bool operator ==(DecimalDate date1, DecimalDate date2) => date1._value == date2._value;

        /// <summary>
        /// Operator for inequality comparison.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if not equal.</returns>
        public static bool operator !=(DecimalDate date1, DecimalDate date2) => date1._value != date2._value;

        /// <summary>
        /// Less-than operator. BC dates sort before AD dates; AD dates compare by raw value;
        /// BC dates compare by year first, then within a year a higher raw value is earlier.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if date1 is less than date2.</returns>
        public static bool operator <(DecimalDate date1, DecimalDate date2)
        {
            // When date2 is BC, an AD or zero date1 is never earlier, so the result is false
            // straight away.
            if (date2._value < 0)
            {
                if (date1._value >= 0)
                {
                    return false;
                }
                // For two BC dates the years are compared first; within the same year a larger raw
                // value (smaller magnitude) is taken as earlier. For example -19171111 and
                // -19170101 share year -1917, so -19170101 counts as the smaller one.
                long diff = (date1._value / YearCoefficient) - (date2._value / YearCoefficient);
                return diff < 0 || (diff == 0 && date1._value > date2._value);
            }

            // When date2 is AD or zero, the raw values are compared directly; any BC date1 is
            // negative and therefore smaller.
            return date1._value < date2._value;
        }

        /// <summary>
        /// Greater-than operator.
        /// </summary>
        /// <param name="date2">Second date.</param>
        /// <param name="date1">First date.</param>
        /// <returns>True if date2 is greater than date1.</returns>
        public static bool operator >(DecimalDate date2, DecimalDate date1)
        {
            // Parameters are declared in the order (date2, date1), so the body works out date1 <
            // date2 with the right-hand operand as date1; keep this order in mind when reading or
            // changing it.
            if (date2._value < 0)
            {
                if (date1._value >= 0)
                {
                    return false;
                }
                long diff = (date1._value / YearCoefficient) - (date2._value / YearCoefficient);
                return diff < 0 || (diff == 0 && date1._value > date2._value);
            }

            // With date2 not negative this is a direct raw comparison of the right-hand operand
            // against the left-hand one.
            return date1._value < date2._value;
        }

        /// <summary>
        /// Less-than-or-equal operator.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if date1 is less than or equal to date2.</returns>
        public static bool operator <=(DecimalDate date1, DecimalDate date2) => !(date1 > date2);

        /// <summary>
        /// Greater-than-or-equal operator.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if date1 is greater than or equal to date2.</returns>
        public static bool operator >=(DecimalDate date1, DecimalDate date2) => !(date1 < date2);
    }

    /// <summary>
    /// Represents a date-time as a signed decimal (YYYYMMDDHHMMSSMMM), encoding year, month, day, hour, minute, second, and millisecond.
    /// Used for date-time comparison, canonical normalization, and storage in archival and date arithmetic.
    /// Supports both AD and BC values, with full millisecond precision.
    /// All methods are thread-safe and preserve internal ordering logic.
    /// </summary>
    public struct DecimalDateTime
    {
        /// <summary>
        /// Represents the modulus used to extract the millisecond component from the encoded date value.
        /// </summary>
        private const long MillisecondRange = 1000;

        /// <summary>
        /// Represents the modulus used to extract the second component from the encoded date value.
        /// </summary>
        private const long SecondRange = 100;

        /// <summary>
        /// Represents the modulus used to extract the minute component from the encoded date value.
        /// </summary>
        private const long MinuteRange = 100;

        /// <summary>
        /// Represents the modulus used to extract the hour component from the encoded date value.
        /// </summary>
        private const long HourRange = 100;

        /// <summary>
        /// Represents the modulus used to extract the day component from the encoded date value.
        /// </summary>
        private const long DayRange = 100;

        /// <summary>
        /// Represents the modulus used to extract the month component from the encoded date value.
        /// </summary>
        private const long MonthRange = 100;

        /// <summary>
        /// Represents the divisor used to extract the second component from the encoded date value.
        /// </summary>
        private const long SecondCoefficient = 1000;

        /// <summary>
        /// Represents the divisor used to extract the minute component from the encoded date value.
        /// </summary>
        private const long MinuteCoefficient = 100000;

        /// <summary>
        /// Represents the divisor used to extract the hour component from the encoded date value.
        /// </summary>
        private const long HourCoefficient = 10000000;

        /// <summary>
        /// Represents the divisor used to extract the day component from the encoded date value.
        /// </summary>
        private const long DayCoefficient = 1000000000;

        /// <summary>
        /// Represents the divisor used to extract the month component from the encoded date value.
        /// </summary>
        private const long MonthCoefficient = 100000000000;

        /// <summary>
        /// Represents the divisor used to extract the year component from the encoded date value.
        /// </summary>
        private const long YearCoefficient = 10000000000000;

        /// <summary>
        /// Holds the date packed as year×10^13 + month×10^11 + day×10^9 + hour×10^7 + minute×10^5 +
        /// second×10^3 + millisecond, with BC values negated field by field.
        /// </summary>
        private readonly long _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DecimalDateTime"/> struct using the given year, month, day, hour, minute, second, and millisecond components.
        /// </summary>
        /// <param name="year">The year component.</param>
        /// <param name="month">The month component.</param>
        /// <param name="day">The day component.</param>
        /// <param name="hour">The hour component.</param>
        /// <param name="minute">The minute component.</param>
        /// <param name="second">The second component.</param>
        /// <param name="millisecond">The millisecond component.</param>
        public DecimalDateTime(
            int year,
            int month,
            int day,
            int hour,
            int minute,
            int second,
            int millisecond)
        {
            // Each field is multiplied as a long because the coefficients are long constants, so a
            // four-digit year times 10^13 does not overflow int arithmetic.
            if (year < 0)
            {
                // For BC all lower fields are subtracted so the value stays negative and its
                // magnitude still reads as the YYYYMMDDHHMMSSMMM digits.
                _value = (year * YearCoefficient) -
                        (month * MonthCoefficient) -
                        (day * DayCoefficient) -
                        (hour * HourCoefficient) -
                        (minute * MinuteCoefficient) -
                        (second * SecondCoefficient) -
                        millisecond;
            }
            else
            {
                // For example 2024-06-01 12:30:45.123 encodes as 20240601123045123.
                _value = (year * YearCoefficient) +
                        (month * MonthCoefficient) +
                        (day * DayCoefficient) +
                        (hour * HourCoefficient) +
                        (minute * MinuteCoefficient) +
                        (second * SecondCoefficient) +
                        millisecond;
            }
        }

        /// <summary>
        /// Gets the era for this <see cref="DecimalDateTime"/> instance (AD or BC).
        /// Encoded values from 0001-01-01 00:00:00.000 upwards are AD; all others are BC.
        /// </summary>
        public CalendarEra Era => _value >= 10101000000000 ? CalendarEra.Ad : CalendarEra.Bc;

        /// <summary>
        /// Gets the year (negative for BC).
        /// Uses integer division by <see cref="YearCoefficient"/>, which is valid for all practical date ranges.
        /// </summary>
        public int Year => (int)(_value / YearCoefficient);

        /// <summary>
        /// Gets the month (1-12).
        /// Extracts the two-digit month portion of the magnitude.
        /// </summary>
        public int Month => (int)(Math.Abs(_value / MonthCoefficient) % MonthRange);

        /// <summary>
        /// Gets the day (1-31).
        /// Extracts the two-digit day portion of the magnitude.
        /// </summary>
        public int Day => (int)(Math.Abs(_value / DayCoefficient) % DayRange);

        /// <summary>
        /// Gets the hour (0-23).
        /// Extracts the two-digit hour portion of the magnitude.
        /// </summary>
        public int Hour => (int)(Math.Abs(_value / HourCoefficient) % HourRange);

        /// <summary>
        /// Gets the minute (0-59).
        /// Extracts the two-digit minute portion of the magnitude.
        /// </summary>
        public int Minute => (int)(Math.Abs(_value / MinuteCoefficient) % MinuteRange);

        /// <summary>
        /// Gets the second (0-59).
        /// Extracts the two-digit second portion of the magnitude.
        /// </summary>
        public int Second => (int)(Math.Abs(_value / SecondCoefficient) % SecondRange);

        /// <summary>
        /// Gets the millisecond (0-999).
        /// Extracts the sub-second (10^0–10^2) portion from the absolute value.
        /// </summary>
        public int Millisecond => (int)(Math.Abs(_value) % MillisecondRange);

        /// <summary>
        /// Determines whether the specified object is equal to this <see cref="DecimalDateTime"/> instance.
        /// Two date-time values are equal when their underlying encoded integer representations are identical.
        /// The encoding preserves field ordering (year, then month, then day, then hour, minute, second, millisecond)
        /// so integer equality implies all components are identical.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>True if the objects are equal; otherwise, false.</returns>
        public override bool Equals(object obj) => obj is DecimalDateTime && ((DecimalDateTime)obj)._value == _value;

        /// <summary>
        /// Gets the hash code for this <see cref="DecimalDateTime"/> instance by delegating to the
        /// hash code of the underlying encoded integer. This is appropriate because the encoding
        /// preserves field ordering, making integer identity equivalent to field-value identity.
        /// </summary>
        public override int GetHashCode()
        {
            // Delegates to long hashing because the encoded value does not fit in an int.
            return _value.GetHashCode();
        }

        /// <summary>
        /// Converts this <see cref="DecimalDateTime"/> instance to a <see cref="CalendarDate"/> instance
        /// reconstructed from the encoded integer representation, using the provided time zone offset.
        /// </summary>
        /// <param name="tz">The time zone offset in minutes, or null if unspecified.</param>
        /// <returns>A new <see cref="CalendarDate"/> instance.</returns>
        public CalendarDate ToCalendarDate(int? tz)
        {
            // Integer division by YearCoefficient extracts the year, including correctly negative BC years.
            int year = (int)(_value / YearCoefficient);
            // Work on the absolute magnitude: strip millisecond (x1000), second (x100), minute (x100),
            // hour (x100), day (x100), and month (x100) fields in ascending order of significance.
            long rem = Math.Abs(_value);
            // The successive divisors (1000, then 100 five times) must match the coefficient
            // ratios above; changing one set without the other would shift every field.
            int millisecond = (int)(rem % MillisecondRange);
            rem = rem / 1000;
            int second = (int)(rem % SecondRange);
            rem = rem / 100;
            int minute = (int)(rem % MinuteRange);
            rem = rem / 100;
            int hour = (int)(rem % HourRange);
            rem = rem / 100;
            int day = (int)(rem % DayRange);
            rem = rem / 100;
            int month = (int)(rem % MonthRange);
            // Unlike DecimalDate, the era is not passed here; the sign of year alone carries it
            // into CalendarDate.
            return new CalendarDate(year, month, day, hour, minute, second, millisecond, tz);
        }

        /// <summary>
        /// Converts this <see cref="DecimalDateTime"/> to a numeric string. Negative values and values in year zero
        /// are offset by <see cref="YearCoefficient"/> first. Milliseconds are dropped unless
        /// <paramref name="includeMs"/> is true.
        /// </summary>
        /// <param name="includeMs">Include milliseconds if true, else truncate to seconds.</param>
        /// <returns>The numeric string representation.</returns>
        public string ToIso8601(bool includeMs = false)
        {
            // The offset applied below depends on the sign and magnitude of the encoded value.
            long result;
            if (_value < 0)
            {
                // A negative value is subtracted from YearCoefficient, so the digit string is its
                // magnitude plus 10^13; for example -19171111000000000 becomes 19171121000000000
                // before truncation.
                result = YearCoefficient - _value; // negative values
            }
            else if (_value < YearCoefficient)
            {
                // A value in year zero lacks the leading year digits, so adding 10^13 gives the
                // string a leading 1 in the year position.
                result = YearCoefficient + _value; // year zero
            }
            else
            {
                result = _value; // modern positive
            }
            // Without milliseconds the last three digits are cut off by integer division, not
            // rounded.
            return Convert.ToString(includeMs ? result : result / 1000);
        }

        /// <summary>
        /// Operator for equality comparison.
        /// </summary>
        /// <param name="date1">First date-time.</param>
        /// <param name="date2">Second date-time.</param>
        /// <returns>True if equal.</returns>
        public static bool operator ==(DecimalDateTime date1, DecimalDateTime date2) => date1._value == date2._value;

        /// <summary>
        /// Operator for inequality comparison.
        /// </summary>
        /// <param name="date1">First date-time.</param>
        /// <param name="date2">Second date-time.</param>
        /// <returns>True if not equal.</returns>
        public static bool operator !=(DecimalDateTime date1, DecimalDateTime date2) => date1._value != date2._value;

        /// <summary>
        /// Determines whether one DecimalDateTime is less than another, treating BC dates correctly:
        /// BC dates sort before AD dates, and BC dates order by year first, then by their raw value within a year.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if date1 is less than date2.</returns>
        public static bool operator <(DecimalDateTime date1, DecimalDateTime date2)
        {
            if (date2._value < 0)
            {
                // BC dates sort before AD dates (AD values are all positive).
                if (date1._value >= 0)
                {
                    return false;
                }

                // Both BC: earlier BC date (larger raw magnitude) sorts lower.
                long diff = (date1._value / YearCoefficient) - (date2._value / YearCoefficient);
                return diff < 0 || (diff == 0 && date1._value > date2._value);
            }

            return date1._value < date2._value;
        }

        /// <summary>
        /// Determines whether one DecimalDateTime instance is greater than another, treating BC dates correctly:
        /// BC dates sort before AD dates, and BC dates order by year first, then by their raw value within a year.
        /// </summary>
        /// <param name="date2">Second date.</param>
        /// <param name="date1">First date.</param>
        /// <returns>True if date2 is greater than date1.</returns>
        public static bool operator >(DecimalDateTime date2, DecimalDateTime date1)
        {
            if (date2._value < 0)
            {
                // BC dates sort before AD dates (AD values are all positive).
                if (date1._value >= 0)
                {
                    return false;
                }

                // Both BC: earlier BC date (larger raw magnitude) sorts lower.
                long diff = (date1._value / YearCoefficient) - (date2._value / YearCoefficient);
                return diff < 0 || (diff == 0 && date1._value > date2._value);
            }

            return date1._value < date2._value;
        }

        /// <summary>
        /// Determines whether one DecimalDateTime instance is less than or equal to another.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if date1 is less than or equal to date2.</returns>
        public static bool operator <=(DecimalDateTime date1, DecimalDateTime date2) => !(date1 > date2);

        /// <summary>
        /// Determines whether one DecimalDateTime instance is greater than or equal to another.
        /// </summary>
        /// <param name="date1">First date.</param>
        /// <param name="date2">Second date.</param>
        /// <returns>True if date1 is greater than or equal to date2.</returns>
        public static bool operator >=(DecimalDateTime date1, DecimalDateTime date2) => !(date1 < date2);
    }

    /// <summary>
    /// Represents a fixed, UTC-normalized date and time, optionally including time zone offset and precision.
    /// Provides conversion, comparison, and formatting utilities for archival, scheduling, and protocol usage.
    /// All methods are thread-safe and expose clear conversions between date and time representations.
    /// FixedDate is intended as the canonical, timezone-safe date value for all archival and policy operations.
    /// </summary>
    public struct FixedDate
    {
        /// <summary>
        /// Represents a zero-value date with no offset.
        /// </summary>
        public static readonly FixedDate Zero = new FixedDate(TimeSpan.Zero, 0);
        /// <summary>
        /// Ticks since 0001-01-01 in UTC; equality, ordering and hashing use only this field, so
        /// the time zone never affects comparisons.
        /// </summary>
        private readonly TimeSpan _date;
        /// <summary>
        /// Offset in minutes; null means the source had no zone, which IsUtc treats the same as
        /// zero.
        /// </summary>
        private int? _tz;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="DateTime"/> using full (tick) precision.
        /// </summary>
        /// <param name="date">The <see cref="DateTime"/> to convert.</param>
        public FixedDate(DateTime date)
            : this(date, Precision.Tick)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="DateTime"/> using specified precision.
        /// </summary>
        /// <param name="date">The <see cref="DateTime"/> to convert.</param>
        /// <param name="precision">Desired time precision.</param>
        public FixedDate(DateTime date, Precision precision)
        {
            // Utc and Unspecified keep their ticks unchanged; Local ticks are shifted to UTC by
            // the machine's current zone rules before storing.
            switch (date.Kind)
            {
                case DateTimeKind.Utc:
                    _date = new TimeSpan(CalendarMath.Round(date.Ticks, precision));
                    _tz = 0;
                    return;
                case DateTimeKind.Local:
                    // The offset comes from the local zone for that specific date, so
                    // daylight-saving time is applied for the instant being converted.
                    TimeSpan localTz = TimeZone.CurrentTimeZone.GetUtcOffset(date);
                    // Ticks are shifted to UTC before rounding, so rounding happens on the UTC
                    // value; for example 10:00 local at +02:00 is stored as 08:00.
                    _date = new TimeSpan(CalendarMath.Round(date.Ticks - localTz.Ticks, precision));
                    _tz = CalendarMath.ToTimeZoneOffset(localTz);
                    return;
                default:
                    _date = new TimeSpan(CalendarMath.Round(date.Ticks, precision));
                    // Unspecified kind stores the ticks as given and records no zone.
                    _tz = null;
                    return;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="DateTime"/> and time zone offset.
        /// </summary>
        /// <param name="date">The <see cref="DateTime"/> to convert.</param>
        /// <param name="offset">The <see cref="TimeSpan"/> representing time zone offset to UTC.</param>
        public FixedDate(DateTime date, TimeSpan offset)
            : this(date.ToUniversalTime().Ticks, CalendarMath.ToTimeZoneOffset(offset))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="DateTime"/> and time zone offset with specified precision.
        /// </summary>
        /// <param name="date">The <see cref="DateTime"/> to convert.</param>
        /// <param name="offset">The <see cref="TimeSpan"/> representing time zone offset to UTC.</param>
        /// <param name="precision">Desired time precision.</param>
        public FixedDate(DateTime date, TimeSpan offset, Precision precision)
            : this(date.ToUniversalTime().Ticks, CalendarMath.ToTimeZoneOffset(offset), precision)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="DateTime"/> and explicit time zone offset.
        /// </summary>
        /// <param name="date">The <see cref="DateTime"/> to convert.</param>
        /// <param name="tz">Offset in minutes from UTC, or null if unspecified.</param>
        public FixedDate(DateTime date, int? tz)
            : this(date.ToUniversalTime().Ticks, tz)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="DateTime"/> and explicit time zone offset with specified precision.
        /// </summary>
        /// <param name="date">The <see cref="DateTime"/> to convert.</param>
        /// <param name="tz">Offset in minutes from UTC, or null if unspecified.</param>
        /// <param name="precision">Desired time precision.</param>
        public FixedDate(DateTime date, int? tz, Precision precision)
            : this(date.ToUniversalTime().Ticks, tz, precision)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from tick count and explicit time zone.
        /// </summary>
        /// <param name="ticks">Tick count since 0001-01-01.</param>
        /// <param name="tz">Offset in minutes from UTC, or null if unspecified.</param>
        public FixedDate(long ticks, int? tz)
            : this(new TimeSpan(ticks), tz)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from tick count, explicit time zone, and specified precision.
        /// </summary>
        /// <param name="ticks">Tick count since 0001-01-01.</param>
        /// <param name="tz">Offset in minutes from UTC, or null if unspecified.</param>
        /// <param name="precision">Desired time precision.</param>
        public FixedDate(long ticks, int? tz, Precision precision) : this(new TimeSpan(ticks), tz, precision)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="TimeSpan"/> and explicit time zone.
        /// Useful for absolute UTC timestamps.
        /// </summary>
        /// <param name="date">The time after midnight on 0001-01-01 in UTC.</param>
        /// <param name="tz">Offset in minutes from UTC, or null if unspecified.</param>
        public FixedDate(TimeSpan date, int? tz)
        {
            _date = date;
            _tz = tz;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedDate"/> struct from a <see cref="TimeSpan"/> and explicit time zone with specified precision.
        /// </summary>
        /// <param name="date">The time after midnight on 0001-01-01 in UTC.</param>
        /// <param name="tz">Offset in minutes from UTC, or null if unspecified.</param>
        /// <param name="precision">Desired time precision.</param>
        public FixedDate(TimeSpan date, int? tz, Precision precision)
        {
            // Rounding is applied here only; the two-argument TimeSpan constructor stores the
            // value unrounded.
            _date = CalendarMath.RoundTo(date, precision);
            _tz = tz;
        }

        /// <summary>
        /// Gets the tick count representing the date/time.
        /// </summary>
        public long Ticks => _date.Ticks;

        /// <summary>
        /// Gets the day of week (0 = Sunday ... 6 = Saturday) based on tick value and time zone.
        /// </summary>
        public int DayOfWeek
        {
            get
            {
                // Adding the offset moves the UTC instant onto the local wall-clock day, so the
                // weekday matches the day shown for the stored zone.
                long dayTimeTicks = _date.Ticks + TimeZoneOffsetTicks;
                long days = dayTimeTicks / TimeSpan.TicksPerDay;
                // Mod is used rather than % so that tick values before the epoch still give a
                // weekday between 0 and 6; day 0 is 0001-01-01, a Monday, hence the shift by one.
                return CalendarMath.Mod(days + 1, 7);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="FixedDate"/> has a time zone offset.
        /// </summary>
        public bool HasTimeZone => _tz.HasValue;

        /// <summary>
        /// Gets or sets the time zone offset in minutes from UTC.
        /// </summary>
        public int TimeZoneOffset
        {
            // An absent zone reads as 0 here, so callers cannot tell "no zone" from UTC without
            // HasTimeZone.
            get { return _tz ?? 0; }
            // This setter mutates the struct in place; it has no effect on a copy, such as a value
            // returned from a property.
            set { _tz = value; }
        }

        /// <summary>
        /// Gets the time zone offset in ticks from UTC.
        /// </summary>
        public long TimeZoneOffsetTicks => _tz.GetValueOrDefault() * TimeSpan.TicksPerMinute;

        /// <summary>
        /// Gets a value indicating whether the value represents UTC.
        /// </summary>
        public bool IsUtc => !_tz.HasValue || _tz == 0;

        /// <summary>
        /// Returns UTC-normalized form.
        /// </summary>
        /// <returns><see cref="FixedDate"/> in UTC.</returns>
        public FixedDate ToUtc()
        {
            // Only the zone changes; the stored ticks are already UTC.
            return new FixedDate(_date, 0);
        }

        /// <summary>
        /// Converts this <see cref="FixedDate"/> to <see cref="CalendarDate"/>.
        /// </summary>
        /// <returns><see cref="CalendarDate"/> representation.</returns>
        public CalendarDate ToCalendarDate()
        {
            return ToCalendarDate(_tz);
        }

        /// <summary>
        /// Converts this <see cref="FixedDate"/> to <see cref="CalendarDate"/> with optional time zone.
        /// </summary>
        /// <param name="tz">Offset in minutes from UTC, or null if unspecified.</param>
        /// <returns><see cref="CalendarDate"/> representation.</returns>
        /// <remarks>
        /// Non-negative tick values are converted as AD dates; dates before the Julian-Gregorian cutover
        /// are expressed in the Julian calendar. Negative tick values are shifted by the Julian epoch;
        /// if they remain negative, they are expressed as BC dates, with a special case for 29 February.
        /// </remarks>
        public CalendarDate ToCalendarDate(int? tz)
        {
            DateTime date;
            CalendarEra era;

            long ticks = _date.Ticks;

            // A null or zero zone leaves the ticks unchanged, so the UTC fields are shown.
            if (tz.GetValueOrDefault() != 0)
            {
                // The offset is added to move from UTC to wall-clock time; for example +120
                // minutes adds two hours of ticks.
                ticks += (long)tz * TimeSpan.TicksPerMinute;
            }

            if (ticks >= 0)
            {
                date = new DateTime(ticks, DateTimeKind.Utc);
                era = CalendarEra.Ad;

                // Dates before the cutover are shown in the Julian calendar, so the same ticks
                // yield different field values on either side of it.
                if (date < CalendarDate.JulianGregorianCutoverDate)
                {
                    // This branch passes no milliseconds, so sub-second precision is dropped for
                    // Julian-era dates.
                    return new CalendarDate(CalendarDate.JulianCalendar.GetYear(date),
                        CalendarDate.JulianCalendar.GetMonth(date),
                        CalendarDate.JulianCalendar.GetDayOfMonth(date),
                        CalendarDate.JulianCalendar.GetHour(date),
                        CalendarDate.JulianCalendar.GetMinute(date),
                        CalendarDate.JulianCalendar.GetSecond(date),
                        tz,
                        era);
                }
            }
            else
            {
                // Negative ticks are shifted by the Julian epoch offset; a result still below zero
                // is treated as a BC date.
                ticks += CalendarDate.JulianEpochDateInGregorian.Ticks;

                if (ticks >= 0)
                {
                    date = new DateTime(ticks, DateTimeKind.Utc);
                    era = CalendarEra.Ad;
                }
                else
                {
                    // These tick values are fixed boundaries that decide whether an extra day is
                    // added or whether the result is 29 February of year 1 BC; keep them in step
                    // with the epoch above.
                    if (ticks < -265248000000000L)
                    {
                        ticks += TimeSpan.TicksPerDay;
                    }
                    else if (ticks < -264384000000000L)
                    {
                        TimeSpan span = new TimeSpan(CalendarMath.Mod(ticks, TimeSpan.TicksPerDay));
                        // The time of day comes from Mod, so it is never negative even though the
                        // ticks are.
                        return new CalendarDate(1, 2, 29, span.Hours, span.Minutes, span.Seconds, span.Milliseconds, tz, CalendarEra.Bc);
                    }

                    // DivMod splits the remaining negative ticks into a cycle count and a
                    // leftover; the negated count becomes the year passed to DateTime, which must
                    // be between 1 and 9999 or it throws.
                    long yearCycle = -CalendarMath.DivMod(ticks, 315360000000000L, out long remainingTicks);
                    date = new DateTime((int)yearCycle, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc).AddTicks(remainingTicks);

                    era = CalendarEra.Bc;
                }
            }

            return new CalendarDate(date.Year,
                date.Month,
                date.Day,
                date.Hour,
                date.Minute,
                date.Second,
                date.Millisecond,
                tz,
                era);
        }

        /// <summary>
        /// Converts this <see cref="FixedDate"/> to <see cref="DateTime"/>.
        /// </summary>
        /// <returns><see cref="DateTime"/> in UTC.</returns>
        public DateTime ToDateTime()
        {
            // The result is always marked UTC; the stored zone is not applied.
            return new DateTime(_date.Ticks, DateTimeKind.Utc);
        }

        /// <summary>
        /// Converts this <see cref="FixedDate"/> to <see cref="TimeSpan"/> (ticks only).
        /// </summary>
        /// <returns><see cref="TimeSpan"/> representing time since 0001-01-01 UTC.</returns>
        public TimeSpan ToTimeSpan()
        {
            return _date;
        }

        /// <summary>
        /// Converts this <see cref="FixedDate"/> to ISO 8601 string ("YYYYMMDDHHMMSS" or "YYYYMMDDHHMMSSMMM").
        /// <para>Ignores the time zone and formats the UTC value.</para>
        /// </summary>
        /// <param name="includeMs">Include milliseconds if true, else truncate to seconds.</param>
        /// <returns>ISO 8601 string.</returns>
        public string ToIso8601(bool includeMs = false)
        {
            // Passing 0 ignores the stored zone, so the digits always show the UTC fields.
            return ToCalendarDate(0).ToIso8601(includeMs);
        }

        /// <summary>
        /// Converts this <see cref="FixedDate"/> to RFC 2822-format string.
        /// </summary>
        /// <returns>RFC 2822 formatted date string.</returns>
        public string ToRfc2822()
        {
            // DayOfWeek uses the stored zone, the same one ToCalendarDate() uses, so the weekday
            // agrees with the date shown.
            return ToCalendarDate().GetRfc2822(DayOfWeek);
        }

        /// <summary>
        /// Returns the hash code for this <see cref="FixedDate"/>.
        /// Uses the inner tick value for hash calculation.
        /// </summary>
        /// <returns>Hash code (for comparison/storage).</returns>
        public override int GetHashCode()
        {
            // Hashes only the ticks, in line with Equals, so two values with different zones but
            // the same instant hash the same.
            return _date.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified object is equal to this <see cref="FixedDate"/>.
        /// Only compares raw tick value; time zone not considered.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if equal, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Values with the same instant but different zones compare as equal.
            return obj is FixedDate && ((FixedDate)obj)._date.Ticks == _date.Ticks;
        }

        /// <summary>
        /// Converts this value to a string using RFC 2822 formatting (<see cref="ToRfc2822()"/>).
        /// </summary>
        /// <returns>
        /// A string in RFC 2822 format representing the date and time.
        /// </returns>
        public override string ToString()
        {
            // Shows the value in its stored zone, unlike ToIso8601, which always shows UTC.
            return ToRfc2822();
        }

        /// <summary>
        /// Less-than operator.
        /// </summary>
        /// <param name="date1">First <see cref="FixedDate"/>.</param>
        /// <param name="date2">Second <see cref="FixedDate"/>.</param>
        /// <returns>True if date1 is earlier than date2.</returns>
        public static bool operator <(FixedDate date1, FixedDate date2)
        {
            return date1._date.Ticks < date2._date.Ticks;
        }

        /// <summary>
        /// Greater-than operator.
        /// </summary>
        /// <param name="date1">First <see cref="FixedDate"/>.</param>
        /// <param name="date2">Second <see cref="FixedDate"/>.</param>
        /// <returns>True if date1 is later than date2.</returns>
        public static bool operator >(FixedDate date1, FixedDate date2)
        {
            return date1._date.Ticks > date2._date.Ticks;
        }

        /// <summary>
        /// Less-than-or-equal operator.
        /// </summary>
        /// <param name="date1">First <see cref="FixedDate"/>.</param>
        /// <param name="date2">Second <see cref="FixedDate"/>.</param>
        /// <returns>True if date1 is earlier than or equal to date2.</returns>
        public static bool operator <=(FixedDate date1, FixedDate date2)
        {
            return date1._date.Ticks <= date2._date.Ticks;
        }

        /// <summary>
        /// Greater-than-or-equal operator.
        /// </summary>
        /// <param name="date1">First <see cref="FixedDate"/>.</param>
        /// <param name="date2">Second <see cref="FixedDate"/>.</param>
        /// <returns>True if date1 is later than or equal to date2.</returns>
        public static bool operator >=(FixedDate date1, FixedDate date2)
        {
            return date1._date.Ticks >= date2._date.Ticks;
        }

        /// <summary>
        /// Equality operator.
        /// </summary>
        /// <param name="date1">First <see cref="FixedDate"/>.</param>
        /// <param name="date2">Second <see cref="FixedDate"/>.</param>
        /// <returns>True if tick values are equal.</returns>
        public static bool operator ==(FixedDate date1, FixedDate date2)
        {
            return date1._date.Ticks == date2._date.Ticks;
        }

        /// <summary>
        /// Inequality operator.
        /// </summary>
        /// <param name="date1">First <see cref="FixedDate"/>.</param>
        /// <param name="date2">Second <see cref="FixedDate"/>.</param>
        /// <returns>True if tick values are NOT equal.</returns>
        public static bool operator !=(FixedDate date1, FixedDate date2)
        {
            return date1._date.Ticks != date2._date.Ticks;
        }
    }

    /// <summary>
    /// Time precision options for rounding <see cref="FixedDate"/> values.
    /// </summary>
    public enum Precision
    {
        /// <summary>
        /// No rounding (full precision).
        /// </summary>
        Tick,
        /// <summary>
        /// Round to nearest millisecond.
        /// </summary>
        Millisecond,
        /// <summary>
        /// Round to nearest second.
        /// </summary>
        Second,
        /// <summary>
        /// Round to nearest minute.
        /// </summary>
        Minute,
        /// <summary>
        /// Round to nearest hour.
        /// </summary>
        Hour,
        /// <summary>
        /// Round to nearest day.
        /// </summary>
        Day
    }
}
