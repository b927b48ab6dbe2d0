namespace System
{
    using Evrania.Services.Windows.Common.Extensions;

    /// <summary>
    /// Entry points for the mail-date parsers. The Parse methods throw FormatException on any
    /// failure. The TryParseDate overloads catch every exception and return false with a default
    /// value.
    /// </summary>
    public static class Rfc2822Utils
    {
        internal static readonly DecimalDate Rfc2822EpochDateDecimal = new DecimalDate(-1, 12, 31);

        /// <summary>
        /// Index 0 is "Dec" as well, so 1-based months index directly and 0 wraps to December.
        /// </summary>
        internal static readonly string[] MonthNames =
        {
            "Dec", "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
        };

        /// <summary>
        /// Sunday sits at both 0 and 7. This matches 0-based week days and also parseDayOfWeek,
        /// which returns 7 for Sunday.
        /// </summary>
        internal static readonly string[] WeekDayNames = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

        /// <summary>
        /// Try to parse the <see cref="orig"/> as a <see cref="DateTime"/> using the legacy algorithm.
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="date">The <see cref="DateTime"/> that has been parsed.</param>
        /// <returns>True when the <paramref name="orig">orginal</paramref> string is parsed; otherwise, false.</returns>
        public static bool TryParseDate(string orig, out DateTime date)
        {
            return TryParseDate(orig, out date, Rfc2822Impl.Legacy);
        }

        /// <summary>
        /// Try to parse the <paramref name="orig"/> as a <see cref="DateTime"/> using <paramref name="algorithm"/>
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="date">The <see cref="DateTime"/> that has been parsed.</param>
        /// <param name="algorithm">Parse algorithm to use.</param>
        /// <returns>True when the <paramref name="orig">orginal</paramref> string is parsed; otherwise, false.</returns>
        public static bool TryParseDate(string orig, out DateTime date, Rfc2822Impl algorithm)
        {
            try
            {
                date = ParseDate(orig, algorithm);
                return true;
            }
            catch
            {
                // Every exception ends here, not only format errors.
                date = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Try to parse the <paramref name="orig"/> as a <see cref="FixedDate"/> using <paramref name="algorithm"/>
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="date">The <see cref="DateTime"/> that has been parsed.</param>
        /// <param name="algorithm">Parse algorithm to use.</param>
        /// <returns>True when the <paramref name="orig">orginal</paramref> string is parsed; otherwise, false.</returns>
        public static bool TryParseDate(string orig, out FixedDate date, Rfc2822Impl algorithm)
        {
            try
            {
                var calendarDate = ParseCalendarDate(orig, algorithm);
                // ToFixedDate runs inside the try, so a failing conversion also returns false.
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
        /// Try to parse the <paramref name="orig"/> as a <see cref="FixedDate"/> using <paramref name="algorithm"/>
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="date">The <see cref="DateTime"/> that has been parsed.</param>
        /// <param name="algorithm">Parse algorithm to use.</param>
        /// <returns>True when the <paramref name="orig">orginal</paramref> string is parsed; otherwise, false.</returns>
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

        /// <summary>
        /// Convert a date represented by a string to a <see cref="DateTime"/> using the legacy algorithm.
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <returns>A <see cref="DateTime"/> that represents the <paramref name="orig">orginal</paramref> string.</returns>
        public static DateTime ParseDate(string orig)
        {
            return ParseDate(orig, 0, Rfc2822Impl.Legacy);
        }

        /// <summary>
        /// Convert a date represented by a string to a <see cref="DateTime"/> using the <paramref name="algorithm"/>
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="algorithm">Parse algorithm to use.</param>
        /// <returns>A <see cref="DateTime"/> that represents the <paramref name="orig">orginal</paramref> string.</returns>
        public static DateTime ParseDate(string orig, Rfc2822Impl algorithm)
        {
            return ParseDate(orig, 0, algorithm);
        }

        /// <summary>
        /// Convert a date represented by a string to a <see cref="DateTime"/> using the legacy algorithm.
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="pos">Initial position.</param>
        /// <returns>A <see cref="DateTime"/> that represents the <paramref name="orig">orginal</paramref> string.</returns>
        public static DateTime ParseDate(string orig, int pos)
        {
            return ParseDate(orig, pos, Rfc2822Impl.Legacy);
        }

        /// <summary>
        /// Convert a date represented by a string to a <see cref="DateTime"/> using the <paramref name="algorithm"/>
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="pos">Initial position.</param>
        /// <param name="algorithm">Parse algorithm to use.</param>
        /// <returns>A <see cref="DateTime"/> that represents the <paramref name="orig">orginal</paramref> string.</returns>
        public static DateTime ParseDate(string orig, int pos, Rfc2822Impl algorithm)
        {
            var calendarDate = ParseCalendarDate(orig, pos, algorithm);
            return calendarDate.ToFixedDate().ToDateTime();
        }

        /// <summary>
        /// Convert a date represented by a string to a <see cref="DateTime"/> using the <paramref name="algorithm"/>
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="algorithm">Parse algorithm to use.</param>
        /// <returns>A <see cref="CalendarDate"/> that represents the <paramref name="orig">orginal</paramref> string.</returns>
        public static CalendarDate ParseCalendarDate(string orig, Rfc2822Impl algorithm)
        {
            return ParseCalendarDate(orig, 0, algorithm);
        }

        /// <summary>
        /// Convert a date represented by a string to a <see cref="CalendarDate"/> using the <paramref name="algorithm"/>
        /// </summary>
        /// <param name="orig">The date string to parse.</param>
        /// <param name="pos">Initial position.</param>
        /// <param name="algorithm">Parse algorithm to use.</param>
        /// <returns>A <see cref="CalendarDate"/> that represents the <paramref name="orig">orginal</paramref> string.</returns>
        public static CalendarDate ParseCalendarDate(string orig, int pos, Rfc2822Impl algorithm)
        {
            // Relaxed and CrossPlatform hand the whole string to their own parsers and ignore pos.
            if (algorithm == Rfc2822Impl.Relaxed)
            {
                CalendarDate calendarDate;
                if (RelaxedMailDateParser.TryParseDate(orig, out calendarDate))
                {
                    return calendarDate;
                }

                throw new FormatException("Could not parse to DateTime");
            }

            if (algorithm == Rfc2822Impl.CrossPlatform)
            {
                CalendarDate calendarDate;
                if (CrossPlatformMailDateParser.TryParseDate(orig, out calendarDate))
                {
                    return calendarDate;
                }

                throw new FormatException("Could not parse to DateTime");
            }

            try
            {
                Int32 day = -1;
                Int32 mon = -1;
                Int32 year = -1;
                Int32 hour = 0;
                Int32 min = 0;
                Int32 sec = 0;

                Int32? tzoffset = null;
                // The two-argument constructor sets the parser's own algorithm to Legacy, so zone
                // names here always go through the full name table.
                MailDateParser mp = new MailDateParser(orig, pos);

                if (algorithm == Rfc2822Impl.SimpleDateFormat)
                {
                    // SimpleDateFormat allows a leading three-letter weekday, which must then be
                    // followed by a comma.
                    mp.skipWhiteSpace();

                    Int32 temp = mp.peekChar();
                    if (temp < '0' || temp > '9')
                    {
                        mp.parseDayOfWeek();
                        mp.skipWhiteSpace();
                        mp.skipChar(',');
                        mp.skipWhiteSpace();
                    }
                }
                else
                {
                    // Other algorithms drop everything up to the first digit, including any
                    // weekday.
                    mp.skipUntilNumber();
                }

                day = mp.parseNumber();

                // The separator is one hyphen or any run of whitespace, including none, so
                // 12-Feb-99 and 12 Feb 99 both read. skipIfChar throws at end of input, so a date
                // cut off here fails.
                if (!mp.skipIfChar('-'))
                {
                    mp.skipWhiteSpace();
                }

                mon = mp.parseMonth();

                if (!mp.skipIfChar('-'))
                {
                    mp.skipWhiteSpace();
                }

                year = mp.parseNumber();
                // Two-digit years: 0–49 become 2000–2049 and 50–99 become 1950–1999, e.g. 49 gives
                // 2049 and 50 gives 1950. SimpleDateFormat keeps 99 as year 99.
                if (algorithm == Rfc2822Impl.Legacy || algorithm == Rfc2822Impl.MailDateFormat)
                {
                    if (year < 50)
                    {
                        year += 2000;
                    }
                    else if (year < 100)
                    {
                        year += 1900; // RFC 2822 section 4.3 specifies like this
                    }
                }

                mp.skipWhiteSpace();

                hour = mp.parseNumber();
                mp.skipChar(':');
                min = mp.parseNumber();

                // Seconds are optional except for SimpleDateFormat. Input that ends right after
                // the minutes still fails, because skipIfChar throws at end of input.
                if (mp.skipIfChar(':'))
                {
                    sec = mp.parseNumber();
                }
                else if (algorithm == Rfc2822Impl.SimpleDateFormat)
                {
                    throw new ParseException("Missing date part: seconds");
                }

                // A missing or unreadable zone leaves the offset null instead of failing the
                // parse. Only ParseException is caught here.
                try
                {
                    mp.skipWhiteSpace();
                    tzoffset = mp.parseTimeZone();
                }
                catch (ParseException)
                {
                    tzoffset = null;
                }

                // The parser returns the minutes to add to get UTC, e.g. +0530 gives -330.
                // Negating stores 330 east of UTC. A null offset stays null.
                return new CalendarDate(year, mon, day, hour, min, sec, -tzoffset, CalendarEra.Ad);
            }
            catch (Exception err)
            {
                // Every inner failure is wrapped, and kept as InnerException.
                throw new FormatException("Could not parse to DateTime", err);
            }
        }
    }
}
