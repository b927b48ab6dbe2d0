/*
 * Scans a date string with one cursor, index, that every method reads from orig and moves forward,
 * so callers build a date by calling these steps in the order the text gives its parts. Name
 * parsers match fixed letter sequences without regard to case and return ordinal numbers, and
 * number parsers add up decimal digits. Time zones come back as minutes with the sign reversed
 * from the written offset, and named zones are resolved through the string form of the numeric
 * parser. Failures raise ParseException carrying the cursor position, and the cursor is not
 * rewound, so after a failure it may sit past partly consumed characters.
 */
using System;

namespace Evrania.Services.Common
{
	public class MailDateParser
	{
		/// <summary>
		/// Chooses how parseTimeZone reads a named zone: MailDateFormat takes the short
		/// single-letter form, and any other value uses the full name table.
		/// </summary>
		private readonly Rfc2822Impl algorithm;
		/// <summary>
		/// Read cursor into orig, shared by every method. A successful match leaves it just past
		/// the consumed text, and a failure leaves it wherever reading stopped.
		/// </summary>
		private int index;
		private readonly string orig;
		/// <summary>
		/// Defaults to Rfc2822Impl.Legacy, so parseTimeZone uses the full named-zone table; the
		/// starting index is not range-checked here.
		/// </summary>
		public MailDateParser(string orig, int index) : this(orig, index, Rfc2822Impl.Legacy)
		{
		}

		public MailDateParser(string orig, int index, Rfc2822Impl algorithm)
		{
			this.orig = orig;
			this.index = index;
			this.algorithm = algorithm;
		}

		/// <summary>
		/// Moves the cursor to the next ASCII digit without consuming it. Reading past the end
		/// makes the string indexer throw IndexOutOfRangeException, which becomes ParseException
		/// with the cursor left at orig.Length.
		/// </summary>
		public void skipUntilNumber()
		{
			try
			{
				while (true)
				{
					switch (orig[index])
					{
						case '0':
						case '1':
						case '2':
						case '3':
						case '4':
						case '5':
						case '6':
						case '7':
						case '8':
						case '9':
							return;
					}

					index++;
				}
			}
			catch (IndexOutOfRangeException)
			{
				throw new ParseException("No Number Found", index);
			}
		}

		/// <summary>
		/// Skips tab, newline, carriage return and space. Any other character, vertical tab and
		/// form feed included, ends the scan with the cursor on it. It never throws, even at the
		/// end of input.
		/// </summary>
		public void skipWhiteSpace()
		{
			var length = orig.Length;
			while (index < length)
			{
				switch (orig[index])
				{
					case '\t':
					case '\n':
					case '\r':
					case ' ':
						index++;
						continue;
					case '\x000b':
					case '\f':
						break;
					default:
						return;
				}

				return;
			}
		}

		/// <summary>
		/// Returns the current character as an int without moving the cursor, and throws at end of
		/// input.
		/// </summary>
		public int peekChar()
		{
			if (index < orig.Length)
			{
				return orig[index];
			}

			throw new ParseException("No more characters", index);
		}

		/// <summary>
		/// Consumes exactly the expected character or throws, with different messages for a
		/// mismatch and for end of input.
		/// </summary>
		public void skipChar(char c)
		{
			if (index < orig.Length)
			{
				if (orig[index] == c)
				{
					index++;
					return;
				}

				throw new ParseException("Wrong char", index);
			}

			throw new ParseException("No more characters", index);
		}

		/// <summary>
		/// Like skipChar, but a mismatch returns false and leaves the cursor in place, so optional
		/// separators can be tested. End of input still throws.
		/// </summary>
		public bool skipIfChar(char c)
		{
			if (index < orig.Length)
			{
				if (orig[index] == c)
				{
					index++;
					return true;
				}

				return false;
			}

			throw new ParseException("No more characters", index);
		}

		/// <summary>
		/// Reads a run of ASCII digits as a base-10 value and stops on the first non-digit, leaving
		/// it unconsumed; for "12:30" it returns 12 with the cursor on ':'. A run that ends at end
		/// of input is also accepted. A sign is not accepted, and with no digit at the cursor it
		/// throws without moving the cursor.
		/// </summary>
		public int parseNumber()
		{
			var length = orig.Length;
			var digitFound = false;
			var value = 0;
			while (index < length)
			{
				switch (orig[index])
				{
					case '0':
						value *= 10;
						digitFound = true;
						break;
					case '1':
						value = value * 10 + 1;
						digitFound = true;
						break;
					case '2':
						value = value * 10 + 2;
						digitFound = true;
						break;
					case '3':
						value = value * 10 + 3;
						digitFound = true;
						break;
					case '4':
						value = value * 10 + 4;
						digitFound = true;
						break;
					case '5':
						value = value * 10 + 5;
						digitFound = true;
						break;
					case '6':
						value = value * 10 + 6;
						digitFound = true;
						break;
					case '7':
						value = value * 10 + 7;
						digitFound = true;
						break;
					case '8':
						value = value * 10 + 8;
						digitFound = true;
						break;
					case '9':
						value = value * 10 + 9;
						digitFound = true;
						break;
					default:
						if (digitFound)
						{
							return value;
						}

						throw new ParseException("No Number found", index);
				}

				index++;
			}

			if (digitFound)
			{
				return value;
			}

			throw new ParseException("No Number found", index);
		}

		/// <summary>
		/// Matches a three-letter weekday abbreviation without regard to case and returns Monday as
		/// 1 through Sunday as 7. Characters are consumed as they are compared, so a failed match
		/// leaves the cursor after the mismatching character. Running off the end is caught and
		/// reported as ParseException, like any other mismatch.
		/// </summary>
		public int parseDayOfWeek()
		{
			char c;
			try
			{
				switch (orig[index++])
				{
					case 'F':
					case 'f':
					{
						c = orig[index++];
						if (c == 'R' || c == 'r')
						{
							c = orig[index++];
							if (c == 'I' || c == 'i')
							{
								return 5;
							}
						}

						break;
					}
					case 'M':
					case 'm':
					{
						c = orig[index++];
						if (c == 'O' || c == 'o')
						{
							c = orig[index++];
							if (c == 'N' || c == 'n')
							{
								return 1;
							}
						}

						break;
					}
					case 'S':
					case 's':
					{
						switch (orig[index++])
						{
							case 'A':
							case 'a':
							{
								c = orig[index++];
								if (c == 't' || c == 'T')
								{
									return 6;
								}

								break;
							}
							case 'U':
							case 'u':
							{
								c = orig[index++];
								if (c == 'n' || c == 'N')
								{
									return 7;
								}

								break;
							}
						}

						break;
					}
					case 'T':
					case 't':
					{
						switch (orig[index++])
						{
							case 'H':
							case 'h':
							{
								c = orig[index++];
								if (c == 'u' || c == 'U')
								{
									return 4;
								}

								break;
							}
							case 'U':
							case 'u':
							{
								c = orig[index++];
								if (c == 'e' || c == 'E')
								{
									return 2;
								}

								break;
							}
						}

						break;
					}
					case 'W':
					case 'w':
					{
						c = orig[index++];
						if (c == 'e' || c == 'E')
						{
							c = orig[index++];
							if (c == 'd' || c == 'D')
							{
								return 3;
							}
						}

						break;
					}
				}
			}
			catch (IndexOutOfRangeException)
			{
			}

			throw new ParseException("Bad Month", index);
		}

		/// <summary>
		/// Matches a three-letter month abbreviation without regard to case, returning January as 1
		/// through December as 12, with no rewind on failure. Shared prefixes branch on the third
		/// letter: after "Ju" an 'n' gives 6 and an 'l' gives 7, and after "Ma" an 'r' gives 3 and
		/// a 'y' gives 5.
		/// </summary>
		public int parseMonth()
		{
			char c;
			try
			{
				switch (orig[index++])
				{
					case 'A':
					case 'a':
					{
						c = orig[index++];
						if (c == 'P' || c == 'p')
						{
							c = orig[index++];
							if (c == 'R' || c == 'r')
							{
								return 4;
							}
						}
						else if (c == 'U' || c == 'u')
						{
							c = orig[index++];
							if (c == 'G' || c == 'g')
							{
								return 8;
							}
						}

						break;
					}
					case 'D':
					case 'd':
					{
						c = orig[index++];
						if (c == 'E' || c == 'e')
						{
							c = orig[index++];
							if (c == 'C' || c == 'c')
							{
								return 12;
							}
						}

						break;
					}
					case 'F':
					case 'f':
					{
						c = orig[index++];
						if (c == 'E' || c == 'e')
						{
							c = orig[index++];
							if (c == 'B' || c == 'b')
							{
								return 2;
							}
						}

						break;
					}
					case 'J':
					case 'j':
					{
						switch (orig[index++])
						{
							case 'A':
							case 'a':
							{
								c = orig[index++];
								if (c == 'N' || c == 'n')
								{
									return 1;
								}

								break;
							}
							case 'U':
							case 'u':
							{
								c = orig[index++];
								if (c == 'N' || c == 'n')
								{
									return 6;
								}

								if (c == 'L' || c == 'l')
								{
									return 7;
								}

								break;
							}
						}

						break;
					}
					case 'M':
					case 'm':
					{
						c = orig[index++];
						if (c == 'A' || c == 'a')
						{
							c = orig[index++];
							if (c == 'R' || c == 'r')
							{
								return 3;
							}

							if (c == 'Y' || c == 'y')
							{
								return 5;
							}
						}

						break;
					}
					case 'N':
					case 'n':
					{
						c = orig[index++];
						if (c == 'O' || c == 'o')
						{
							c = orig[index++];
							if (c == 'V' || c == 'v')
							{
								return 11;
							}
						}

						break;
					}
					case 'O':
					case 'o':
					{
						c = orig[index++];
						if (c == 'C' || c == 'c')
						{
							c = orig[index++];
							if (c == 'T' || c == 't')
							{
								return 10;
							}
						}

						break;
					}
					case 'S':
					case 's':
					{
						c = orig[index++];
						if (c == 'E' || c == 'e')
						{
							c = orig[index++];
							if (c == 'P' || c == 'p')
							{
								return 9;
							}
						}

						break;
					}
				}
			}
			catch (IndexOutOfRangeException)
			{
			}

			throw new ParseException("Bad Month", index);
		}

		/// <summary>
		/// Checks that a character remains, then dispatches on it without consuming it. A sign goes
		/// to the numeric parser, and anything else goes to the alpha parser chosen by algorithm.
		/// </summary>
		public int parseTimeZone()
		{
			char chr;
			if (index >= orig.Length)
			{
				throw new ParseException("No more characters", index);
			}
			chr = orig[index];
			if (chr == '+' || chr == '-')
			{
				return parseNumericTimeZone();
			}
			if (algorithm == Rfc2822Impl.MailDateFormat)
			{
				return parseAlphaTimeZone();
			}
			return parseAlphaTimeZone(true);
		}

		/// <summary>
		/// Parses a sign followed by hhmm digits and returns the offset in minutes with its sign
		/// reversed: "+0130" gives hhmm 130, 1*60+30 = 90, returned as -90, and "-0500" gives 300.
		/// Values of 2400 or more are rejected. It assumes a character exists at the cursor, which
		/// parseTimeZone checks first. The local index shadows the field, so the sign position is
		/// kept while the field moves past the sign before parseNumber runs.
		/// </summary>
		public int parseNumericTimeZone()
		{
			var plusSign = false;
			var index = this.index;
			this.index = index + 1;
			var chr = orig[index];
			if (chr == '+')
			{
				plusSign = true;
			}
			else if (chr != '-')
			{
				throw new ParseException("Bad Numeric TimeZone", this.index);
			}

			// Recorded so an out-of-range error points at the first digit rather than past the
			// digits.
			var numberStart = this.index;
			var hhmm = parseNumber();
			if (hhmm >= 2400)
			{
				throw new ParseException("Numeric TimeZone out of range", numberStart);
			}

			// hhmm/100 gives the hours and hhmm%100 the minutes, for example 1045 gives 10*60+45 =
			// 645.
			var minutes = hhmm / 100 * 60 + hhmm % 100;
			if (plusSign)
			{
				return -minutes;
			}

			return minutes;
		}

		/// <summary>
		/// Applies the same sign-reversed conversion to a whole zone string instead of the cursor.
		/// It leaves index untouched, and its exceptions carry no position. The named-zone table
		/// uses it, for example "+0930" gives -570.
		/// </summary>
		public int parseNumericTimeZone(string zone)
		{
			var plusSign = false;
			if (zone[0] == '+')
			{
				plusSign = true;
			}
			else if (zone[0] != '-')
			{
				throw new ParseException("Bad Numeric TimeZone");
			}
			int hhmm;
			if (!int.TryParse(zone.Substring(1), out hhmm))
			{
				throw new ParseException("Bad Numeric TimeZone");
			}

			if (hhmm >= 2400)
			{
				throw new ParseException("Numeric TimeZone out of range");
			}

			var minutes = hhmm / 100 * 60 + hhmm % 100;
			if (plusSign)
			{
				return -minutes;
			}

			return minutes;
		}

		/// <summary>
		/// With full false this is the short single-letter form. Otherwise it collects letters and
		/// digits into a name, optionally wrapped in parentheses, then looks the name up without
		/// regard to case. Reading stops after the first character that is neither letter nor
		/// digit, which is consumed, or at end of input. A ')' ends the name only after a '('. Any
		/// exception while reading, including an index past the end, becomes ParseException.
		/// </summary>
		public int parseAlphaTimeZone(bool full)
		{
			if (!full)
			{
				return parseAlphaTimeZone();
			}
			char chr;
			var name = string.Empty;
			var inParentheses = false;
			try
			{
				do
				{
					chr = orig[index++];
					// The character after '(' is taken as the first name character, so "(PST)"
					// yields PST and the closing ')' stops the loop.
					if (chr == '(')
					{
						chr = orig[index++];
						inParentheses = true;
					}
					else if (chr == ')')
					{
						if (inParentheses)
						{
							break;
						}

						throw new ParseException("Bad Alpha TimeZone", index);
					}
					if (char.IsLetterOrDigit(chr))
					{
						name = string.Concat(name, chr);
					}
				} while (char.IsLetterOrDigit(chr) && index < orig.Length);
			}
			catch
			{
				throw new ParseException("Bad Alpha TimeZone", index);
			}
			// Every entry goes through parseNumericTimeZone(string), so results follow the same
			// reversed sign: "EST" maps to "-0500" and returns 300, and "IST" maps to "+0530" and
			// returns -330. An empty or unknown name falls to the default and throws.
			switch (name.ToUpper())
			{
				case "ACDT":
				{
					return parseNumericTimeZone("+1030");
				}
				case "ACST":
				{
					return parseNumericTimeZone("+0930");
				}
				case "ADT":
				{
					return parseNumericTimeZone("-0300");
				}
				case "AEDT":
				{
					return parseNumericTimeZone("+1100");
				}
				case "AEST":
				{
					return parseNumericTimeZone("+1000");
				}
				case "AHDT":
				{
					return parseNumericTimeZone("-0900");
				}
				case "AHST":
				{
					return parseNumericTimeZone("-1000");
				}
				case "AST":
				{
					return parseNumericTimeZone("-0400");
				}
				case "AT":
				{
					return parseNumericTimeZone("-0200");
				}
				case "AWDT":
				{
					return parseNumericTimeZone("+0900");
				}
				case "AWST":
				{
					return parseNumericTimeZone("+0800");
				}
				case "BAT":
				{
					return parseNumericTimeZone("+0300");
				}
				case "BDST":
				{
					return parseNumericTimeZone("+0200");
				}
				case "BET":
				{
					return parseNumericTimeZone("-1100");
				}
				case "BST":
				{
					return parseNumericTimeZone("-0300");
				}
				case "BT":
				{
					return parseNumericTimeZone("+0300");
				}
				case "BZT2":
				{
					return parseNumericTimeZone("-0300");
				}
				case "CADT":
				{
					return parseNumericTimeZone("+1030");
				}
				case "CAST":
				{
					return parseNumericTimeZone("+0930");
				}
				case "CAT":
				{
					return parseNumericTimeZone("-1000");
				}
				case "CCT":
				{
					return parseNumericTimeZone("+0800");
				}
				case "CDT":
				{
					return parseNumericTimeZone("-0500");
				}
				case "CED":
				{
					return parseNumericTimeZone("+0200");
				}
				case "CET":
				{
					return parseNumericTimeZone("+0100");
				}
				case "CST":
				{
					return parseNumericTimeZone("-0600");
				}
				case "CENTRAL":
				{
					return parseNumericTimeZone("-0600");
				}
				case "EAST":
				{
					return parseNumericTimeZone("+1000");
				}
				case "EDT":
				{
					return parseNumericTimeZone("-0400");
				}
				case "EED":
				{
					return parseNumericTimeZone("+0300");
				}
				case "EET":
				{
					return parseNumericTimeZone("+0200");
				}
				case "EEST":
				{
					return parseNumericTimeZone("+0300");
				}
				case "EST":
				{
					return parseNumericTimeZone("-0500");
				}
				case "EASTERN":
				{
					return parseNumericTimeZone("-0500");
				}
				case "FST":
				{
					return parseNumericTimeZone("+0200");
				}
				case "FWT":
				{
					return parseNumericTimeZone("+0100");
				}
				case "GMT":
				{
					return parseNumericTimeZone("-0000");
				}
				case "GST":
				{
					return parseNumericTimeZone("+1000");
				}
				case "HDT":
				{
					return parseNumericTimeZone("-0900");
				}
				case "HST":
				{
					return parseNumericTimeZone("-1000");
				}
				case "IDLE":
				{
					return parseNumericTimeZone("+1200");
				}
				case "IDLW":
				{
					return parseNumericTimeZone("-1200");
				}
				case "IST":
				{
					return parseNumericTimeZone("+0530");
				}
				case "IT":
				{
					return parseNumericTimeZone("+0330");
				}
				case "JST":
				{
					return parseNumericTimeZone("+0900");
				}
				case "JT":
				{
					return parseNumericTimeZone("+0700");
				}
				case "MDT":
				{
					return parseNumericTimeZone("-0600");
				}
				case "MED":
				{
					return parseNumericTimeZone("+0200");
				}
				case "MET":
				{
					return parseNumericTimeZone("+0100");
				}
				case "MEST":
				{
					return parseNumericTimeZone("+0200");
				}
				case "MEWT":
				{
					return parseNumericTimeZone("+0100");
				}
				case "MST":
				{
					return parseNumericTimeZone("-0700");
				}
				case "MOUNTAIN":
				{
					return parseNumericTimeZone("-0700");
				}
				case "MT":
				{
					return parseNumericTimeZone("+0800");
				}
				case "NDT":
				{
					return parseNumericTimeZone("-0230");
				}
				case "NFT":
				{
					return parseNumericTimeZone("-0330");
				}
				case "NT":
				{
					return parseNumericTimeZone("-1100");
				}
				case "NST":
				{
					return parseNumericTimeZone("+0630");
				}
				case "NZ":
				{
					return parseNumericTimeZone("+1100");
				}
				case "NZST":
				{
					return parseNumericTimeZone("+1200");
				}
				case "NZDT":
				{
					return parseNumericTimeZone("+1300");
				}
				case "NZT":
				{
					return parseNumericTimeZone("+1200");
				}
				case "PDT":
				{
					return parseNumericTimeZone("-0700");
				}
				case "PST":
				{
					return parseNumericTimeZone("-0800");
				}
				case "PACIFIC":
				{
					return parseNumericTimeZone("-0800");
				}
				case "ROK":
				{
					return parseNumericTimeZone("+0900");
				}
				case "SAD":
				{
					return parseNumericTimeZone("+1000");
				}
				case "SAST":
				{
					return parseNumericTimeZone("+0900");
				}
				case "SAT":
				{
					return parseNumericTimeZone("+0900");
				}
				case "SDT":
				{
					return parseNumericTimeZone("+1000");
				}
				case "SST":
				{
					return parseNumericTimeZone("+0200");
				}
				case "SWT":
				{
					return parseNumericTimeZone("+0100");
				}
				case "USZ3":
				{
					return parseNumericTimeZone("+0400");
				}
				case "USZ4":
				{
					return parseNumericTimeZone("+0500");
				}
				case "USZ5":
				{
					return parseNumericTimeZone("+0600");
				}
				case "USZ6":
				{
					return parseNumericTimeZone("+0700");
				}
				case "UT":
				{
					return parseNumericTimeZone("-0000");
				}
				case "UTC":
				{
					return parseNumericTimeZone("-0000");
				}
				case "UZ10":
				{
					return parseNumericTimeZone("+1100");
				}
				case "WAT":
				{
					return parseNumericTimeZone("-0100");
				}
				case "WET":
				{
					return parseNumericTimeZone("-0000");
				}
				case "WST":
				{
					return parseNumericTimeZone("+0800");
				}
				case "YDT":
				{
					return parseNumericTimeZone("-0800");
				}
				case "YST":
				{
					return parseNumericTimeZone("-0900");
				}
				case "ZP4":
				{
					return parseNumericTimeZone("+0400");
				}
				case "ZP5":
				{
					return parseNumericTimeZone("+0500");
				}
				case "ZP6":
				{
					return parseNumericTimeZone("+0600");
				}
				default:
				{
					throw new ParseException("Bad Alpha TimeZone", this.index);
				}
			}
		}

		/// <summary>
		/// Short form: G-M-T and U-T give 0. The single letters E, C, M and P give 300, 360, 420
		/// and 480 minutes, matching the numeric parser's reversed sign, and then expect a suffix.
		/// Anything else throws, and running past the end is reported as ParseException.
		/// </summary>
		public int parseAlphaTimeZone()
		{
			char chr;
			var minutes = 0;
			var expectsSuffix = false;
			try
			{
				switch (orig[index++])
				{
					case 'E':
					case 'e':
					{
						minutes = 300;
						expectsSuffix = true;
						break;
					}
					case 'G':
					case 'g':
					{
						chr = orig[index++];
						if (chr == 'M' || chr == 'm')
						{
							chr = orig[index++];
							if (chr == 'T' || chr == 't')
							{
								minutes = 0;
								break;
							}
						}

						throw new ParseException("Bad Alpha TimeZone", index);
					}
					case 'C':
					case 'c':
					{
						minutes = 360;
						expectsSuffix = true;
						break;
					}
					case 'M':
					case 'm':
					{
						minutes = 420;
						expectsSuffix = true;
						break;
					}
					case 'U':
					case 'u':
					{
						chr = orig[index++];
						if (chr == 'T' || chr == 't')
						{
							minutes = 0;
							break;
						}

						throw new ParseException("Bad Alpha TimeZone", index);
					}
					case 'P':
					case 'p':
					{
						minutes = 480;
						expectsSuffix = true;
						break;
					}
					default:
					{
						throw new ParseException("Bad Alpha TimeZone", index);
					}
				}
			}
			catch (IndexOutOfRangeException)
			{
				throw new ParseException("Bad Alpha TimeZone", index);
			}
			// For the four single-letter zones the next character is read. S must be followed by T
			// and keeps the standard value, while D must be followed by T and subtracts 60, so
			// "EDT" gives 300-60 = 240. Any other character is consumed and ignored, and ending
			// right after the letter throws.
			if (expectsSuffix)
			{
				try
				{
					chr = orig[index++];
					if (chr == 'S' || chr == 's')
					{
						chr = orig[index++];
						if (chr != 'T' && chr != 't')
						{
							throw new ParseException("Bad Alpha TimeZone", index);
						}
					}
					else if (chr == 'D' || chr == 'd')
					{
						chr = orig[index++];
						if (chr == 'T' || chr == 't')
						{
							minutes -= 60;
						}
						else
						{
							throw new ParseException("Bad Alpha TimeZone", index);
						}
					}
				}
				catch (IndexOutOfRangeException)
				{
					throw new ParseException("Bad Alpha TimeZone", index);
				}
			}
			return minutes;
		}

		private int getIndex()
		{
			return index;
		}
	}
}
