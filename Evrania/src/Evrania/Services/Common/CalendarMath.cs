/*
 * Calendar arithmetic on signed years, where 0 is 1 BC and -1 is 2 BC. It covers leap-year rules
 * that switch from Julian to Gregorian at 1582, month lengths, floored modulo and division that
 * keep remainders non-negative, and tick rounding for TimeSpan.
 */
using System;
using System.ComponentModel;

namespace Evrania.Services.Common
{
	internal static class CalendarMath
	{
		public static bool IsLeapYear(int signedYear)
		{
			return signedYear >= CalendarDate.JulianGregorianCutoverYear ? IsGregorianLeapYear(signedYear) : IsJulianLeapYear(signedYear);
		}

		public static bool IsJulianLeapYear(int signedYear)
		{
			return Mod(signedYear, 4) == 0;
		}

		public static bool IsGregorianLeapYear(int signedYear)
		{
			if (Mod(signedYear, 4) != 0)
			{
				return false;
			}

			// After the divisible-by-4 test, centuries not divisible by 400 drop out: 1900 gives
			// 300 and is common, while 2000 gives 0 and is a leap year.
			switch (Mod(signedYear, 400))
			{
				case 100:
				case 200:
				case 300:
					return false;
			}

			return true;
		}

		/// <summary>
		/// The table is indexed directly by month 1 to 12, so the slot at index 0 is not reached
		/// for valid months.
		/// </summary>
		static readonly int[] DaysPerMonth365 = new int[]{ 31, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

		public static int GetDaysInMonth(int signedYear, int month)
		{
			return (month == 2 && IsLeapYear(signedYear)) ? 29 : DaysPerMonth365[month];
		}

		public static int Mod(int dividend, int divisor)
		{
			int modulo = dividend % divisor;
			// Adds the divisor until the remainder is non-negative. For Mod(-1, 4), -1 % 4 is -1,
			// and adding 4 gives 3.
			while (modulo < 0)
			{
				modulo = modulo + divisor;
			}
			return modulo;
		}

		public static int Mod(long dividend, int divisor)
		{
			int modulo = (int)(dividend % divisor);
			while (modulo < 0)
			{
				modulo = modulo + divisor;
			}
			return modulo;
		}

		public static long Mod(long dividend, long divisor)
		{
			long modulo = dividend % divisor;
			while (modulo < 0)
			{
				modulo = modulo + divisor;
			}
			return modulo;
		}

		public static int DivMod(int dividend, int divisor, out int modulo)
		{
			int result = dividend / divisor;
			modulo = dividend % divisor;
			// Floored division: DivMod(-7, 2) starts at -3 remainder -1 and becomes -4 remainder
			// 1, keeping dividend = result * divisor + modulo.
			while (modulo < 0)
			{
				modulo = modulo + divisor;
				--result;
			}
			return result;
		}

		public static int DivMod(long dividend, int divisor, out int modulo)
		{
			int result = (int)(dividend / divisor);
			modulo = (int)(dividend % divisor);
			while (modulo < 0)
			{
				modulo = modulo + divisor;
				--result;
			}
			return result;
		}

		public static long DivMod(long dividend, long divisor, out long modulo)
		{
			long result = dividend / divisor;
			modulo = dividend % divisor;
			while (modulo < 0)
			{
				modulo = modulo + divisor;
				--result;
			}
			return result;
		}

		public static long Round(long ticks, Precision precision)
		{
			switch (precision)
			{
				case Precision.Tick:
					return ticks;
				
				case Precision.Millisecond:
					// The % keeps the dividend's sign, so negative ticks round toward zero: -15000
					// at millisecond precision becomes -10000.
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
					throw new InvalidEnumArgumentException("precision", (int)precision, typeof(Precision));
			}
		}

		public static TimeSpan RoundTo(this TimeSpan ts, Precision precision)
		{
			return new TimeSpan(Round(ts.Ticks, precision));
		}

		#region TimeSpan

		public static int ToTimeZoneOffset(this TimeSpan ts)
		{
			// Counts whole minutes truncated toward zero, so 5 h 30 min gives 330.
			return (int)(ts.Ticks / TimeSpan.TicksPerMinute);
		}

		#endregion
	}
}
