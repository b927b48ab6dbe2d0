using System;

namespace Evrania.Services.Common
{
	/// <summary>
	/// Utilities for RFC2822 (formerly RFC822) string interoperability (such as parsing an SMTP date string).
	/// </summary>
	public static class Rfc2822Utils
	{
		#region Constants and Fields

		/// <summary>
		/// Year -1, month 12, day 31 in the calendar types' own numbering.
		/// </summary>
		internal static readonly DecimalDate Rfc2822EpochDateDecimal = new DecimalDate(-1, 12, 31);
		/// <summary>
		/// Index 0 repeats "Dec" so that months 1 to 12 index directly; index 12 is the real
		/// December.
		/// </summary>
		internal static readonly string[] MonthNames = new[] { "Dec", "Jan", "Feb", "Mar", "Apr", "May", "Jun",
		                                                     "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
		/// <summary>
		/// Sunday appears at both ends, so day numbers 0 and 7 both map to it.
		/// </summary>
		internal static readonly string[] WeekDayNames = new[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

		#endregion

		#region Methods: Safe Parse Methods

		/// <summary>
		/// Returns whether or not the specified String can be parsed correctly as a date.
		/// </summary>
		/// <param name="orig">The String to parse as a date.</param>
		/// <param name="date">The output parameter that will be set to the parsed DateTime value.</param>
		/// <returns>Whether or not the date was successfully parsed.</returns>
		public static bool TryParseDate(string orig, out DateTime date)
		{
			// The one-argument overloads use Legacy, which expands two-digit years.
			return TryParseDate(orig, out date, Rfc2822Impl.Legacy);
		}

		/// <summary>
		/// Returns whether or not the specified String can be parsed correctly as a date.
		/// </summary>
		/// <param name="orig">The String to parse as a date.</param>
		/// <param name="date">The output parameter that will be set to the parsed DateTime value.</param>
		/// <param name="algorithm">The parsing algorithm that will be used to parse the date. See <see cref="Rfc2822Impl"/> for
		/// more details.</param>
		/// <returns>Whether or not the date was successfully parsed.</returns>
		public static bool TryParseDate(string orig, out DateTime date, Rfc2822Impl algorithm)
		{
			// Any failure, not only format errors, gives false with DateTime.MinValue.
			try
			{
				date = ParseDate(orig, algorithm);
				return true;
			}
			catch
			{
				date = DateTime.MinValue;
				return false;
			}
		}

		/// <summary>
		/// Returns whether or not the specified String can be parsed correctly as a date.
		/// </summary>
		/// <param name="orig">The String to parse as a date.</param>
		/// <param name="date">The output parameter that will be set to the parsed <see cref="FixedDate"/> value.</param>
		/// <param name="algorithm">The parsing algorithm that will be used to parse the date. See <see cref="Rfc2822Impl"/> for
		/// more details.</param>
		/// <returns>Whether or not the date was successfully parsed.</returns>
		public static bool TryParseDate(string orig, out FixedDate date, Rfc2822Impl algorithm)
		{
			try
			{
				CalendarDate calendarDate = ParseCalendarDate(orig, algorithm);
				date = calendarDate.ToFixedDate();
				return true;
			}
			catch
			{
				date = FixedDate.Zero;
				return false;
			}
		}

		/// <summary>
		/// Returns whether or not the specified String can be parsed correctly as a date.
		/// </summary>
		/// <param name="orig">The String to parse as a date.</param>
		/// <param name="date">The output parameter that will be set to the parsed <see cref="CalendarDate"/> value.</param>
		/// <param name="algorithm">The parsing algorithm that will be used to parse the date. See <see cref="Rfc2822Impl"/> for
		/// more details.</param>
		/// <returns>Whether or not the date was successfully parsed.</returns>
		public static bool TryParseDate(string orig, out CalendarDate date, Rfc2822Impl algorithm)
		{
			try
			{
				date = ParseCalendarDate(orig, algorithm);
				return true;
			}
			catch
			{
				date = new CalendarDate();
				return false;
			}
		}

		#endregion

		#region Methods: Parse Methods

		/// <summary>
		/// Parses an RFC2822-format like date into a <see cref="DateTime"/> value. This method does not work
		/// with some simple RFC2822 dates.
		/// </summary>
		/// <param name="orig">The String to parse into a <see cref="DateTime"/>.</param>
		/// <returns>A <see cref="DateTime"/> object that represents the specified String.</returns>
		public static DateTime ParseDate(string orig)
		{
			return ParseDate(orig, 0, Rfc2822Impl.Legacy);
		}

		/// <summary>
		/// Parses an RFC2822 date into a <see cref="DateTime"/> value.
		/// </summary>
		/// <param name="orig">The String to parse into a DateTime.</param>
		/// <param name="algorithm">The parsing algorithm that will be used to parse the date. See <see cref="Rfc2822Impl"/> for
		/// more details.</param>
		/// <returns>A <see cref="DateTime"/> object that represents the specified String.
		/// </returns>
		public static DateTime ParseDate(string orig, Rfc2822Impl algorithm)
		{
			return ParseDate(orig, 0, algorithm);
		}

		/// <summary>
		/// Parses an RFC2822-format like date into a <see cref="DateTime"/> value, starting at a specified
		/// position in the String. This method does not work
		/// with some simple RFC2822 dates.
		/// </summary>
		/// <param name="orig">The String to parse into a <see cref="DateTime"/>.</param>
		/// <param name="pos">The starting point in the string to start parsing the date.</param>
		/// <returns>A <see cref="DateTime"/> object that represents the specified String.
		/// </returns>
		public static DateTime ParseDate(string orig, int pos)
		{
			return ParseDate(orig, pos, Rfc2822Impl.Legacy);
		}

		/// <summary>
		/// Parses an RFC2822 date into a <see cref="DateTime"/> value, starting at a specified
		/// position in the String.
		/// </summary>
		/// <param name="orig">The String to parse into a DateTime.</param>
		/// <param name="pos">The starting point in the string to start parsing the date.</param>
		/// <param name="algorithm">The parsing algorithm that will be used to parse the date. See <see cref="Rfc2822Impl"/> for
		/// more details.</param>
		/// <returns>A <see cref="DateTime"/> object that represents the specified String.</returns>
		public static DateTime ParseDate(string orig, int pos, Rfc2822Impl algorithm)
		{
			// The calendar value goes through a fixed date before becoming a DateTime.
			return ParseCalendarDate(orig, pos, algorithm).ToFixedDate().ToDateTime();
		}

		/// <summary>
		/// Parses an RFC2822 date into a <see cref="CalendarDate"/> value.
		/// </summary>
		/// <param name="orig">The String to parse into a CalendarDate.</param>
		/// <param name="algorithm">The parsing algorithm that will be used to parse the date. See <see cref="Rfc2822Impl"/> for
		/// more details.</param>
		/// <returns>A <see cref="CalendarDate"/> object that represents the specified String.
		/// </returns>
		public static CalendarDate ParseCalendarDate(string orig, Rfc2822Impl algorithm)
		{
			return ParseCalendarDate(orig, 0, algorithm);
		}

		/// <summary>
		/// Parses an RFC2822 date into a <see cref="CalendarDate"/> value, starting at a specified
		/// position in the String.
		/// </summary>
		/// <param name="orig">The String to parse into a CalendarDate.</param>
		/// <param name="pos">The starting point in the string to start parsing the date.</param>
		/// <param name="algorithm">The parsing algorithm that will be used to parse the date. See <see cref="Rfc2822Impl"/> for
		/// more details.</param>
		/// <returns>A <see cref="CalendarDate"/> object that represents the specified String.</returns>
		public static CalendarDate ParseCalendarDate(string orig, int pos, Rfc2822Impl algorithm)
		{
			CalendarDate date;

			// Special-case the relaxed algorithm, which uses a different way of parsing the date
			if (algorithm == Rfc2822Impl.Relaxed)
			{
				// Relaxed and CrossPlatform skip the position argument and parse the whole string.
				if (RelaxedMailDateParser.TryParseDate(orig, out date))
					return date;

				throw new FormatException("Could not parse to DateTime");
			}

			if (algorithm == Rfc2822Impl.CrossPlatform)
			{
				if (CrossPlatformMailDateParser.TryParseDate(orig, out date))
					return date;

				throw new FormatException("Could not parse to DateTime");
			}

			try
			{
				int day = -1;
				int month = -1;
				int year = -1;
				int hour = 0;
				int minute = 0;
				int second = 0;
				int? timeZone = null;

				MailDateParser dateParser = new MailDateParser(orig, pos);

				// SimpleDateFormat starts at the first non-space; a non-digit there has to be a
				// day name followed by an optional comma.
				if (algorithm == Rfc2822Impl.SimpleDateFormat)
				{
					dateParser.skipWhiteSpace();
					int next = dateParser.peekChar();
					if (next < '0' || next > '9')
					{
						// A leading day-of-week is present
						dateParser.parseDayOfWeek();
						dateParser.skipWhiteSpace();
						dateParser.skipChar(',');
						dateParser.skipWhiteSpace();
					}
				}
				else
				{
					// Other variants skip everything up to the first digit, so a leading day name
					// or other text is ignored.
					dateParser.skipUntilNumber();
				}

				day = dateParser.parseNumber();

				// Day, month and year may be split by '-' or by whitespace, as in "5-Mar-24" or "5
				// Mar 24".
				if (!dateParser.skipIfChar('-'))
					dateParser.skipWhiteSpace();

				month = dateParser.parseMonth();

				if (!dateParser.skipIfChar('-'))
					dateParser.skipWhiteSpace();

				year = dateParser.parseNumber();
				// Only Legacy and MailDateFormat expand years: 24 becomes 2024, 75 becomes 1975,
				// and 100 or more is kept.
				if (algorithm == Rfc2822Impl.Legacy || algorithm == Rfc2822Impl.MailDateFormat)
				{
					// Expand two-digit year values
					if (year < 50)
						year = year + 2000;
					else if (year < 100)
						year = year + 1900;
				}

				// Skip whitespace if present before the numbers
				dateParser.skipWhiteSpace();

				hour = dateParser.parseNumber();
				dateParser.skipChar(':');
				minute = dateParser.parseNumber();

				if (dateParser.skipIfChar(':'))
				{
					second = dateParser.parseNumber();
				}
				else
				{
					// Seconds are optional except in SimpleDateFormat.
					if (algorithm == Rfc2822Impl.SimpleDateFormat)
						throw new ParseException("Missing date part: seconds");
				}
				// A missing or bad zone leaves timeZone null, so the date is built with no offset.
				try
				{
					dateParser.skipWhiteSpace();
					timeZone = dateParser.parseTimeZone();
				}
				catch (ParseException) { /* Time zone info is optional, if there's a parse exception, just ignore it */ }

				// The parsed offset goes in with its sign flipped; null stays null.
				return new CalendarDate(year, month, day, hour, minute, second, -(timeZone ?? null), CalendarEra.Ad);
			}
			catch (Exception parseException)
			{
				// Every error inside the legacy parse surfaces as FormatException with the cause
				// kept inside.
				throw new FormatException("Could not parse to DateTime", parseException);
			}
		}
		#endregion
	}
}
