using System;
using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
	/// <summary>
	///     DateTime utility methods
	/// </summary>
	public static class TimeUtils
	{
		public static string Rfc822Format => "ddd, dd MMM yyyy HH:mm:ss " + TimeZoneIndicator;

		/// <summary>
		/// Get the time zone indicator for the system - string will be +hhmm or -hhmm 
		/// Note, this does not consider the date when determining whether we are in daylight savings
		/// </summary>
		public static string TimeZoneIndicator
		{
			get
			{
				var offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
				// An offset of 5 hours 30 minutes gives "+0530".
				return (offset.Hours < 0 ? "-" : "+") + Math.Abs(offset.Hours).ToString("00") +
				       Math.Abs(offset.Minutes).ToString("00");
			}
		}

		/// <summary>
		/// Get the time zone offset for the system. Note, this does not consider the date when determining
		/// whether we are in daylight savings
		/// </summary>
		public static TimeSpan TimeZoneOffset => TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);

		/// <summary>
		/// Parses a timezone offset e.g. +0130 or -0200 and converts to a TimeSpan
		/// </summary>
		public static TimeSpan ParseTimeZoneOffset(string offset)
		{
			// The length check also keeps out a trailing newline, which the regex's $ anchor would
			// otherwise allow.
			if (string.IsNullOrEmpty(offset) ||
			    offset.Length != 5)
			{
				throw new FormatException();
			}

			if (!Regex.IsMatch(offset,
				"^[\\+\\-]{1}[0-9]{4}$"))
			{
				throw new FormatException();
			}

			var sign = offset.Substring(0, 1);
			var hours = Convert.ToInt32(offset.Substring(1, 2));
			var minutes = Convert.ToInt32(offset.Substring(3, 2));

			// Hours above 14 are rejected, so "+1500" throws FormatException.
			if (hours > 14 ||
			    minutes > 59)
			{
				throw new FormatException();
			}

			if (sign == "+")
			{
				return new TimeSpan(hours, minutes, 0);
			}

			if (sign == "-")
			{
				// Both parts are negated: "-0130" gives minus 1 hour 30 minutes.
				return new TimeSpan(-hours, -minutes, 0);
			}

			throw new FormatException();
		}

		/// <summary>
		/// Parses a timezone offset e.g. +0130 or -0200 and converts to a TimeSpan
		/// </summary>
		public static bool TryParseTimeZoneOffset(string offset,
			ref TimeSpan result)
		{
			try
			{
				// On failure, result keeps the value the caller passed in.
				result = ParseTimeZoneOffset(offset);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the timezone indicator for the specified timezone offset - string will be +hhmm or -hhmm 
		/// Note that no validation is performed on the parameters.
		/// </summary>
		public static string GetTimeZoneIndicator(TimeSpan offset)
		{
			if (offset.Hours < 0)
			{
				return "-" + Math.Abs(offset.Hours).ToString("00") + Math.Abs(offset.Minutes).ToString("00");
			}

			return "+" + offset.Hours.ToString("00") + offset.Minutes.ToString("00");
		}

		/// <summary>
		///     Returns a timestamp as the RFC 822 Date format for email
		/// </summary>
		public static string GetRfc822Format(DateTime date)
		{
			// The input is treated as UTC. The current local offset is added before formatting, so
			// 10:00 with an offset of +01:00 prints 11:00:00 +0100.
			return (date + TimeZoneOffset).ToString(Rfc822Format);
		}

		public static string TerseIso8601Format => "yyyyMMddHHmmss";

		/// <summary>
		///     Returns a timestamp as an ISO8601 string
		/// </summary>
		public static string GetTerseIso8601(DateTime date, bool includeMs = false)
		{
			// Output is 14 characters, or 17 with milliseconds, which are the lengths ParseIso8601
			// reads.
			return includeMs ? date.ToString("yyyyMMddHHmmssfff") : date.ToString("yyyyMMddHHmmss");
		}

		/// <summary>
		/// Returns an international standard date format as a timestamp (This version is intended to be readable and sits bettwee HTTP date format and ISO format)
		/// </summary>
		public static string GetWideIso8601(DateTime date)
		{
			// Seconds are dropped, and the dashes make this form unreadable by ParseIso8601.
			return
				date.ToString(
					"yyyy-MMdd-HHmm");
		}


		/// <summary>
		/// The RFC 822 Date format for the current time
		/// </summary>
		public static string NowAsRfc822 => GetRfc822Format(DateTime.UtcNow);

		public static string NowAsIso8601 => GetTerseIso8601(DateTime.Now);

		public static string NowAsUtcIso8601 => GetTerseIso8601(DateTime.Now.ToUniversalTime());

		/// <summary>
		/// Parses an ISO8601 string and converts to a DateTime
		/// </summary>
		public static DateTime ParseIso8601(string date)
		{
			// This runs before the try, so a null date raises NullReferenceException instead of
			// FormatException.
			var dateLength = date.Length;
			var year = 0;
			var month = 0;
			var day = 0;
			var hours = 0;
			var minutes = 0;
			var seconds = 0;
			var ms = 0;
			try
			{
				// Missing trailing fields stay 0. Month and day 0 are invalid for DateTime, so
				// fewer than 8 characters always fails.
				if (dateLength >= 4)
				{
					year = Convert.ToInt32(date.Substring(0,
						4));
				}
				if (dateLength >= 6)
				{
					month = Convert.ToInt32(date.Substring(4,
						2));
				}
				if (dateLength >= 8)
				{
					day = Convert.ToInt32(date.Substring(6,
						2));
				}
				if (dateLength >= 10)
				{
					hours = Convert.ToInt32(date.Substring(8,
						2));
				}
				if (dateLength >= 12)
				{
					minutes = Convert.ToInt32(date.Substring(10,
						2));
				}
				if (dateLength >= 14)
				{
					seconds = Convert.ToInt32(date.Substring(12,
						2));
				}
				if (dateLength == 17)
				{
					ms = Convert.ToInt32(date.Substring(14,
						3));
				}
				if (dateLength > 17)
				{
					throw new ArgumentOutOfRangeException();
				}
				return new DateTime(year, month, day, hours, minutes, seconds, ms);
			}
			catch
			{
				throw new FormatException("date is not valid iso8601");
			}
		}

		/// <summary>
		/// Parses an ISO8601 string and converts to a DateTime
		/// </summary>
		public static bool TryParseIso8601(string date,
			ref DateTime value)
		{
			try
			{
				value = ParseIso8601(date);

				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// Parses Unix Posix time (ie UTC in seconds) and converts to a DateTime in UTC
		/// </summary>
		public static DateTime ParsePosix(string date)
		{
			try
			{
				// A null string converts to 0 and yields the epoch instead of an error. Fractional
				// seconds are accepted.
				return new DateTime(1970,
					1,
					1,
					0,
					0,
					0).AddSeconds(Convert.ToDouble(date));
			}
			catch
			{
				throw new FormatException("date is not valid posix");
			}
		}

		/// <summary>
		/// Parses Unix Posix time (ie UTC in seconds) and converts to a DateTime in UTC
		/// </summary>
		public static bool TryParsePosix(string date,
			ref DateTime value)
		{
			try
			{
				value = ParsePosix(date);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Parses an LDAP DateTime format
		/// </summary>
		public static DateTime ParseAsn1(string date)
		{
			return LdapDateTimeParser.Parse(date);
		}

		/// <summary>
		/// Parses an LDAP DateTime format
		/// </summary>
		public static bool TryParseAsn1(string date,
			out DateTime result)
		{
			try
			{
				result = LdapDateTimeParser.Parse(date);
				return true;
			}
			catch
			{
				// Unlike the other Try methods, this one resets result to its default on failure.
				result = new DateTime();
				return false;
			}
		}


		/// <summary>
		/// Takes a DateTime object and returns the same DateTime with the seconds set to 0.
		/// </summary>
		public static DateTime SecondFloored(DateTime time)
		{
			// Sub-second parts are kept: 10:15:42.500 becomes 10:15:00.500.
			return time.AddSeconds(-time.Second);
		}


		/// <summary>
		/// Takes a DateTime object and returns the same DateTime with the seconds and minutes set to 0.
		/// </summary>
		public static DateTime MinuteFloored(DateTime time)
		{
			// Both offsets come from the original value: 10:15:42 becomes 10:00:00.
			return time.AddSeconds(-time.Second).AddMinutes(-time.Minute);
		}
	}
}
