/*
 * Calendar helpers for CalendarDate and the tick conversions: leap-year rules that switch from
 * Julian to Gregorian at 1582, month lengths, and modulo and floor division that stay non-negative
 * for negative dividends. Round and RoundTo cut tick counts down to a precision unit, and
 * ToTimeZoneOffset turns a span into the whole-minute offset CalendarDate stores.
 */
using System;
using System.ComponentModel;

namespace Evrania.Services.Windows.Common.Extensions
{
    static class CalendarMath
    {
        /// <summary>
        /// Indexed by month number 1 to 12, so element 0 is padding and is not read for a valid
        /// month. February holds 28, and GetDaysInMonth substitutes 29 in leap years.
        /// </summary>
        readonly static int[] DaysPerMonth365 = { 31, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        /// <summary>
        /// The switch is by year, so all of 1582 uses the Gregorian rule; the two rules agree for
        /// 1582 itself, which is not a leap year under either.
        /// </summary>
        public static bool IsLeapYear(int signedYear)
        {
            return signedYear >= 1582 ? IsGregorianLeapYear(signedYear) : IsJulianLeapYear(signedYear);
        }

        public static bool IsJulianLeapYear(int signedYear)
        {
            return Mod(signedYear, 4) == 0;
        }

        /// <summary>
        /// Years divisible by 4 are leap years unless the year mod 400 is 100, 200 or 300: 1900 is
        /// not a leap year and 2000 is. Mod keeps negative years in range, so -100 (mod 400 = 300)
        /// is not a leap year either.
        /// </summary>
        public static bool IsGregorianLeapYear(int signedYear)
        {
            if (Mod(signedYear, 4) != 0)
                return false;

            switch (Mod(signedYear, 400))
            {
                case 100:
                case 200:
                case 300:
                    return false;
                default:
                    return true;
            }
        }

        public static int GetDaysInMonth(int signedYear, int month)
        {
            return month != 2 || !IsLeapYear(signedYear) ? DaysPerMonth365[month] : 29;
        }

        /// <summary>
        /// For a positive divisor the result is in [0, divisor): -1 % 4 is -1 in C#, and one added
        /// 4 gives 3.
        /// </summary>
        public static int Mod(int dividend, int divisor)
        {
            int modulo = dividend % divisor;
            for (; modulo < 0; modulo += divisor)
            {
            }
            return modulo;
        }

        public static int Mod(long dividend, int divisor)
        {
            int modulo = (int)(dividend % divisor);
            for (; modulo < 0; modulo += divisor)
            {
            }
            return modulo;
        }

        public static long Mod(long dividend, long divisor)
        {
            long modulo = dividend % divisor;
            for (; modulo < 0; modulo += divisor)
            {
            }
            return modulo;
        }

        /// <summary>
        /// Floor division with a non-negative remainder: -7 / 2 truncates to -3 with remainder -1,
        /// which the loop turns into quotient -4 and remainder 1.
        /// </summary>
        public static int DivMod(int dividend, int divisor, out int modulo)
        {
            int div = dividend / divisor;
            modulo = dividend % divisor;
            while (modulo < 0)
            {
                modulo += divisor;
                --div;
            }
            return div;
        }

        /// <summary>
        /// The quotient and remainder are cast to int, so callers need a quotient that fits in int.
        /// </summary>
        public static int DivMod(long dividend, int divisor, out int modulo)
        {
            int div = (int)(dividend / divisor);
            modulo = (int)(dividend % divisor);
            while (modulo < 0)
            {
                modulo += divisor;
                --div;
            }
            return div;
        }

        public static long DivMod(long dividend, long divisor, out long modulo)
        {
            long div = dividend / divisor;
            modulo = dividend % divisor;
            while (modulo < 0)
            {
                modulo += divisor;
                --div;
            }
            return div;
        }

        /// <summary>
        /// Removes the remainder below the unit: 15,000 ticks at Millisecond precision (10,000
        /// ticks each) become 10,000. For negative ticks the C# remainder is negative, so values
        /// move up toward zero instead.
        /// </summary>
        public static long Round(long ticks, Precision precision)
        {
            switch (precision)
            {
                case Precision.Tick:
                    return ticks;
                case Precision.Millisecond:
                    return ticks - ticks % TimeSpan.TicksPerMillisecond;
                case Precision.Second:
                    return ticks - ticks % TimeSpan.TicksPerSecond;
                case Precision.Minute:
                    return ticks - ticks % TimeSpan.TicksPerMinute;
                case Precision.Hour:
                    return ticks - ticks % TimeSpan.TicksPerHour;
                case Precision.Day:
                    return ticks - ticks % TimeSpan.TicksPerDay;
                default:
                    throw new InvalidEnumArgumentException("precision", (int)precision, typeof (Precision));
            }
        }

        public static TimeSpan RoundTo(this TimeSpan ts, Precision precision)
        {
            return new TimeSpan(Round(ts.Ticks, precision));
        }

        /// <summary>
        /// Counts whole minutes, truncated toward zero: 5 hours 30 minutes gives 330, and -90
        /// seconds gives -1.
        /// </summary>
        public static int ToTimeZoneOffset(this TimeSpan ts)
        {
            return (int)(ts.Ticks / TimeSpan.TicksPerMinute);
        }
    }
}
