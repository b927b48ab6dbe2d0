/*
 * Reads the parts of a mail date string one token at a time through a shared cursor.
 * MailDateParser keeps the string and a position. Each skip or parse method starts at that
 * position, moves it past what it consumed, and throws ParseException with the position when the
 * text does not fit. Rfc2822Utils.ParseCalendarDate builds one parser per string and calls the
 * methods in the order the date is written: optional weekday, day, month name, year, hour, minute,
 * optional seconds, then zone. Zones come back as minutes with the written sign inverted, and the
 * algorithm value only picks which alphabetic zone reader runs.
 */
namespace System
{
    /// <summary>
    /// Signals that the text at the cursor did not match what a MailDateParser method expected.
    /// Rfc2822Utils turns a failed zone read into a missing offset and wraps any other failure in a
    /// FormatException.
    /// </summary>
    [Serializable]
    public class ParseException : Exception
    {
        /// <summary>
        /// Leaves Index at -1, meaning no position was recorded. The string-based zone conversion
        /// and the seconds check in Rfc2822Utils use this form.
        /// </summary>
        public ParseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Records the cursor position where the mismatch was found. Depending on the method, this
        /// is the offending character or one past it, because several readers advance before they
        /// check.
        /// </summary>
        public ParseException(string message, int index)
            : base(message)
        {
            this.c_index = index;
        }

        /// <summary>
        /// Same as the position-only form, but it also chains the exception that caused the
        /// failure.
        /// </summary>
        public ParseException(string message, int index, Exception inner)
            : base(message, inner)
        {
            this.c_index = index;
        }

        /// <summary>
        /// Stays -1 unless a constructor supplied a position.
        /// </summary>
        private int c_index = -1;

        public int Index
        {
            get { return this.c_index; }
        }
    }

    /// <summary>
    /// Holds the string being parsed and a cursor into it. Each call continues where the previous
    /// one stopped, so the methods must be called in the order the parts appear in the text.
    /// </summary>
    public class MailDateParser
    {
        /// <summary>
        /// Read only by parseTimeZone, where MailDateFormat selects the short alphabetic zone
        /// reader and every other value selects the table-driven one.
        /// </summary>
        private readonly Rfc2822Impl algorithm;

        /// <summary>
        /// Cursor into orig, pointing at the next character to read. Methods advance it as they
        /// consume input, and after a failed read it may sit past the last character.
        /// </summary>
        private int index;

        /// <summary>
        /// Never null-checked. A null string fails on first access with an exception, which
        /// Rfc2822Utils.ParseCalendarDate wraps in a FormatException.
        /// </summary>
        private readonly string orig;

        /// <summary>
        /// Defaults the algorithm to Legacy, which makes parseTimeZone use the table of zone names.
        /// Rfc2822Utils.ParseCalendarDate builds its parsers with this constructor, so they always
        /// have algorithm Legacy.
        /// </summary>
        public MailDateParser(string orig, int index)
            : this(orig, index, Rfc2822Impl.Legacy)
        {
        }

        /// <summary>
        /// Neither the string nor the start index is validated here; a bad start index only shows
        /// up when the first read fails.
        /// </summary>
        public MailDateParser(string orig, int index, Rfc2822Impl algorithm)
        {
            this.orig = orig;
            this.index = index;
            this.algorithm = algorithm;
        }

        /// <summary>
        /// Moves the cursor to the next ASCII digit without consuming it, so parseNumber reads it
        /// next. Rfc2822Utils uses this outside SimpleDateFormat to skip a weekday or any other
        /// text before the day. If a digit is already under the cursor, nothing moves.
        /// </summary>
        public void skipUntilNumber()
        {
            try
            {
                // The loop has no bound check. Running past the end makes the string indexer
                // throw, and the catch below turns that into a ParseException at the position
                // where reading stopped.
                while (true)
                {
                    switch (this.orig[this.index])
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
                            // Only '0' to '9' stop the scan; every other character, including
                            // other Unicode digits, is stepped over.
                            return;
                    }

                    this.index++;
                }
            }
            catch (IndexOutOfRangeException)
            {
                throw new ParseException("No Number Found", this.index);
            }
        }

        /// <summary>
        /// Skips spaces, tabs, CR and LF only. Reaching the end is not an error, so a caller that
        /// needs more text finds out at its next read.
        /// </summary>
        public void skipWhiteSpace()
        {
            int slen = this.orig.Length;

            while (this.index < slen)
            {
                switch (this.orig[this.index])
                {
                    case ' ':
                    case '\t':
                    case '\n':
                    case '\r':
                        // This break leaves the switch, not the loop, so the cursor steps past the
                        // whitespace character below.
                        break;

                    default:
                        return;
                }

                this.index++;
            }
        }

        /// <summary>
        /// Returns the current character as an int without moving the cursor. Rfc2822Utils compares
        /// it with '0' and '9' to decide whether a weekday name comes first.
        /// </summary>
        public int peekChar()
        {
            if (this.index < this.orig.Length)
            {
                return this.orig[this.index];
            }

            throw new ParseException("No more characters", this.index);
        }

        /// <summary>
        /// Consumes exactly the expected character. On any other character the cursor stays on it,
        /// and the exception index points at it.
        /// </summary>
        public void skipChar(char c)
        {
            if (this.index < this.orig.Length)
            {
                if (this.orig[this.index] != c)
                {
                    throw new ParseException("Wrong char", this.index);
                }
                else
                {
                    this.index++;
                    return;
                }
            }

            throw new ParseException("No more characters", this.index);
        }

        /// <summary>
        /// Consumes c only when it is next and reports whether it did. This lets Rfc2822Utils
        /// accept either '-' or whitespace between day, month and year, and treat seconds as
        /// optional. A mismatch returns false, but running out of input throws.
        /// </summary>
        public bool skipIfChar(char c)
        {
            if (this.index < this.orig.Length)
            {
                if (this.orig[this.index] == c)
                {
                    this.index++;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            throw new ParseException("No more characters", this.index);
        }

        /// <summary>
        /// Reads a run of ASCII digits as a decimal number and leaves the cursor on the first
        /// non-digit. For "14:05" starting at 0 it builds 1, then 14, and returns with the cursor
        /// on ':'. The first character must be a digit: no whitespace or sign is skipped, and no
        /// overflow check is made.
        /// </summary>
        public int parseNumber()
        {
            int slen = this.orig.Length;
            bool gotNum = false;
            int number = 0;

            while (this.index < slen)
            {
                switch (this.orig[this.index])
                {
                    case '0':
                        // Each digit shifts the running value one decimal place and adds itself,
                        // so "2024" goes 2, 20, 202, 2024.
                        number = number * 10;
                        gotNum = true;
                        break;

                    case '1':
                        number = number * 10 + 1;
                        gotNum = true;
                        break;

                    case '2':
                        number = number * 10 + 2;
                        gotNum = true;
                        break;

                    case '3':
                        number = number * 10 + 3;
                        gotNum = true;
                        break;

                    case '4':
                        number = number * 10 + 4;
                        gotNum = true;
                        break;

                    case '5':
                        number = number * 10 + 5;
                        gotNum = true;
                        break;

                    case '6':
                        number = number * 10 + 6;
                        gotNum = true;
                        break;

                    case '7':
                        number = number * 10 + 7;
                        gotNum = true;
                        break;

                    case '8':
                        number = number * 10 + 8;
                        gotNum = true;
                        break;

                    case '9':
                        number = number * 10 + 9;
                        gotNum = true;
                        break;

                    default:
                        // A non-digit ends a number that has already started. If it comes before
                        // any digit, there is no number here, and the cursor stays on that
                        // character.
                        if (gotNum)
                        {
                            // Return the number
                            return number;
                        }

                        throw new ParseException("No Number found", this.index);
                }

                this.index++;
            }

            // Input ended during the digits, so the number read so far is complete.
            if (gotNum)
            {
                return number;
            }

            // Nothing was left to read, so no digit was available.
            throw new ParseException("No Number found", this.index);
        }

        /// <summary>
        /// Matches a three-letter English weekday abbreviation, ignoring case, and returns 1 for
        /// Monday through 7 for Sunday. Only three letters are checked, so the rest of a full name
        /// such as "Tuesday" is left at the cursor. Each letter is consumed before it is tested, so
        /// after a failure the cursor sits past the last letter read.
        /// </summary>
        public int parseDayOfWeek()
        {
            char c;

            try
            {
                // The post-increment runs before the indexer reads, so a read past the end still
                // leaves the cursor advanced.
                switch (this.orig[this.index++])
                {
                    // T and S each start two weekdays, so the second letter picks which one is
                    // checked.
                    case 'T':
                    case 't': // tUE | tHU
                        switch (this.orig[this.index++])
                        {
                            case 'U':
                            case 'u':
                                c = this.orig[this.index++];
                                if (c == 'E' || c == 'e')
                                {
                                    return 2;
                                }

                                break;

                            case 'H':
                            case 'h':
                                c = this.orig[this.index++];
                                if (c == 'U' || c == 'u')
                                {
                                    return 4;
                                }

                                break;
                        }

                        // Any mismatch breaks out of the switch to the common throw below.
                        break;

                    case 'M':
                    case 'm': // mON
                        c = this.orig[this.index++];
                        if (c == 'O' || c == 'o')
                        {
                            c = this.orig[this.index++];
                            if (c == 'N' || c == 'n')
                            {
                                return 1;
                            }
                        }

                        break;

                    case 'W':
                    case 'w': // wED
                        c = this.orig[this.index++];
                        if (c == 'E' || c == 'e')
                        {
                            c = this.orig[this.index++];
                            if (c == 'D' || c == 'd')
                            {
                                return 3;
                            }
                        }

                        break;

                    case 'F':
                    case 'f': // fRI
                        c = this.orig[this.index++];
                        if (c == 'R' || c == 'r')
                        {
                            c = this.orig[this.index++];
                            if (c == 'I' || c == 'i')
                            {
                                return 5;
                            }
                        }

                        break;

                    case 'S':
                    case 's':
                        switch (this.orig[this.index++])
                        {
                            case 'A':
                            case 'a': // sAT
                                c = this.orig[this.index++];
                                if (c == 'T' || c == 't')
                                {
                                    return 6;
                                }

                                break;

                            case 'U':
                            case 'u': // sUN
                                c = this.orig[this.index++];
                                if (c == 'N' || c == 'n')
                                {
                                    return 7;
                                }

                                break;
                        }

                        break;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }

            // A wrong letter and running out of input both end in this one exception, at the
            // current cursor.
            throw new ParseException("Bad Month", this.index);
        }

        /// <summary>
        /// Matches a three-letter English month abbreviation, ignoring case, and returns 1 to 12.
        /// Like parseDayOfWeek, it checks only three letters and consumes each letter before
        /// testing it.
        /// </summary>
        public int parseMonth()
        {
            char c;

            try
            {
                switch (this.orig[this.index++])
                {
                    // J is shared by January, June and July. The second letter separates Ja from
                    // Ju, and the third separates Jun from Jul.
                    case 'J':
                    case 'j':
                        switch (this.orig[this.index++])
                        {
                            case 'A':
                            case 'a':
                                c = this.orig[this.index++];
                                if (c == 'N' || c == 'n')
                                {
                                    return 1;
                                }

                                break;

                            case 'U':
                            case 'u':
                                // For Ju, N gives 6 and L gives 7; any other letter falls through
                                // to the error.
                                c = this.orig[this.index++];
                                if (c == 'N' || c == 'n')
                                {
                                    return 6;
                                }
                                else if (c == 'L' || c == 'l')
                                {
                                    return 7;
                                }

                                break;
                        }

                        break;

                    case 'F':
                    case 'f': // fEB
                        c = this.orig[this.index++];
                        if (c == 'E' || c == 'e')
                        {
                            c = this.orig[this.index++];
                            if (c == 'B' || c == 'b')
                            {
                                return 2;
                            }
                        }

                        break;

                    case 'M':
                    case 'm':
                        c = this.orig[this.index++];
                        // Ma is shared by March and May, so the third letter decides: R gives 3
                        // and Y gives 5.
                        if (c == 'A' || c == 'a')
                        {
                            c = this.orig[this.index++];
                            if (c == 'R' || c == 'r')
                            {
                                return 3;
                            }
                            else if (c == 'Y' || c == 'y')
                            {
                                return 5;
                            }
                        }

                        break;

                    // A leads to Apr (4) or Aug (8), depending on the second letter.
                    case 'A':
                    case 'a':
                        c = this.orig[this.index++];
                        if (c == 'P' || c == 'p')
                        {
                            c = this.orig[this.index++];
                            if (c == 'R' || c == 'r')
                            {
                                return 4;
                            }
                        }
                        else if (c == 'U' || c == 'u')
                        {
                            c = this.orig[this.index++];
                            if (c == 'G' || c == 'g')
                            {
                                return 8;
                            }
                        }

                        break;

                    case 'S':
                    case 's':
                        c = this.orig[this.index++];
                        if (c == 'E' || c == 'e')
                        {
                            c = this.orig[this.index++];
                            if (c == 'P' || c == 'p')
                            {
                                return 9;
                            }
                        }

                        break;

                    case 'O':
                    case 'o': // oCT
                        c = this.orig[this.index++];
                        if (c == 'C' || c == 'c')
                        {
                            c = this.orig[this.index++];
                            if (c == 'T' || c == 't')
                            {
                                return 10;
                            }
                        }

                        break;

                    case 'N':
                    case 'n': // nOV
                        c = this.orig[this.index++];
                        if (c == 'O' || c == 'o')
                        {
                            c = this.orig[this.index++];
                            if (c == 'V' || c == 'v')
                            {
                                return 11;
                            }
                        }

                        break;

                    case 'D':
                    case 'd': // dEC
                        c = this.orig[this.index++];
                        if (c == 'E' || c == 'e')
                        {
                            c = this.orig[this.index++];
                            if (c == 'C' || c == 'c')
                            {
                                return 12;
                            }
                        }

                        break;
                }
            }
            catch (IndexOutOfRangeException)
            {
            }

            // Every unmatched letter and every read past the end land here.
            throw new ParseException("Bad Month", this.index);
        }

        /// <summary>
        /// Reads a zone at the cursor and returns its offset in minutes with the written sign
        /// inverted, so +0100 gives -60 and -0500 gives 300. A leading + or - selects the numeric
        /// form; anything else is read as a name. The end check comes first because the numeric
        /// reader indexes without one.
        /// </summary>
        public int parseTimeZone()
        {
            if (this.index >= this.orig.Length)
            {
                throw new ParseException("No more characters", this.index);
            }

            char c = this.orig[this.index];
            if (c == '+' || c == '-')
            {
                return this.parseNumericTimeZone();
            }
            else
            {
                // MailDateFormat accepts only the short letter codes. Every other algorithm,
                // Legacy included, uses the table reader, which also takes names in parentheses.
                if (algorithm == Rfc2822Impl.MailDateFormat)
                {
                    return this.parseAlphaTimeZone();
                }
                return this.parseAlphaTimeZone(true);
            }
        }

        /// <summary>
        /// Reads a sign and hhmm digits and converts them to minutes. For "+0530" it reads 530,
        /// computes 5*60+30 = 330 and returns -330; for "-0800" it returns 480. Values of 2400 and
        /// above are rejected.
        /// </summary>
        public int parseNumericTimeZone()
        {
            bool plus = false;

            // No end-of-input check is made here; parseTimeZone makes it before calling.
            char c = this.orig[this.index++];
            if (c == '+')
            {
                plus = true;
            }
            else if (c != '-')
            {
                // Reached only when the method is called directly on a character other than a
                // sign. The reported position is the one after that character.
                throw new ParseException("Bad Numeric TimeZone", this.index);
            }


            int tzoff;
            // Remembers where the digits start, so an out-of-range error points at them rather
            // than at where parseNumber stopped.
            int start = this.index;

            int tzsign = this.parseNumber();
            if (tzsign >= 2400)
            {
                throw new ParseException("Numeric TimeZone out of range", start);
            }

            // Hundreds are hours and the last two digits are minutes, using integer division: 1030
            // becomes 10*60+30 = 630.
            tzoff = (tzsign / 100 * 60) + (tzsign % 100);
            if (plus)
            {
                return -tzoff;
            }
            else
            {
                return tzoff;
            }
        }

        /// <summary>
        /// Same conversion and sign flip as the cursor-based overload, but for a whole string such
        /// as "+0930", and without touching the cursor. The zone-name table feeds it fixed values.
        /// Its exceptions carry no position, so Index stays -1.
        /// </summary>
        public int parseNumericTimeZone(string zone)
        {
            bool plus = false;

            if (zone[0] == '+')
            {
                plus = true;
            }
            else if (zone[0] != '-')
            {
                throw new ParseException("Bad Numeric TimeZone");
            }


            int tzsign;
            // The text after the sign is parsed with Int32.TryParse, and anything that is not an
            // integer is rejected.
            if (Int32.TryParse(zone.Substring(1), out tzsign) == false)
            {
                throw new ParseException("Bad Numeric TimeZone");
            }


            if (tzsign >= 2400)
            {
                throw new ParseException("Numeric TimeZone out of range");
            }

            // "+0930" gives 930, then 9*60+30 = 570, which is returned as -570.
            int tzoff = (tzsign / 100 * 60) + (tzsign % 100);
            if (plus)
            {
                return -tzoff;
            }
            else
            {
                return tzoff;
            }
        }

        /// <summary>
        /// With full set, collects a zone name of letters and digits, uppercases it and maps it
        /// through the table below. With full cleared, it is the short reader.
        /// </summary>
        public int parseAlphaTimeZone(bool full)
        {
            // when full is true, a zone name inside parentheses is accepted as well, e.g. (GMT).
            if (!full)
            {
                return parseAlphaTimeZone();
            }

            char c = (char)0;
            string zoneName = string.Empty;
            bool hasLeftParentheses = false;

            try
            {
                // Collection stops at end of input, at ')' after a '(', or at the first other
                // character, which is not stored, nor is '(' itself. ')' without an earlier '(' is
                // an error.
                do
                {
                    // Every character read is consumed, including the one that stops collection.
                    // For "EST (x)" the name is EST and the cursor ends just after the space.
                    c = this.orig[this.index++];
                    if (c == '(')
                    {
                        // The character after '(' is read at once, so the parenthesis itself never
                        // stops collection; "(GMT)" collects GMT and stops on the ')'. If '(' is
                        // the last character, this read fails and becomes a ParseException.
                        c = this.orig[this.index++];
                        hasLeftParentheses = true;
                    }
                    else if (c == ')')
                    {
                        // A ')' that follows a '(' ends the name and is consumed.
                        if (hasLeftParentheses)
                        {
                            break;
                        }
                        else
                        {
                            throw new ParseException("Bad Alpha TimeZone", this.index);
                        }
                    }

                    if (char.IsLetterOrDigit(c))
                    {
                        zoneName += c;
                    }
                }
                while (char.IsLetterOrDigit(c) && this.index < orig.Length);
            }
            catch
            {
                // Any failure in the loop, including a read past the end and the exception for a
                // stray ')', is replaced by one ParseException at the current cursor.
                throw new ParseException("Bad Alpha TimeZone", this.index);
            }

            // The name is uppercased, so "est" and "EST" reach the same entry. An empty or unknown
            // name reaches the default case and throws.
            switch (zoneName.ToUpper())
            {
                case "ACDT":
                    // Each entry hands a fixed signed hhmm string to the string overload, so the
                    // result follows the same minutes and inverted-sign rule as a numeric zone.
                    // ACDT, for example, yields -(10*60+30) = -630.
                    return this.parseNumericTimeZone("+1030");
                case "ACST":
                    return this.parseNumericTimeZone("+0930");
                case "ADT":
                    return this.parseNumericTimeZone("-0300");
                case "AEDT":
                    return this.parseNumericTimeZone("+1100");
                case "AEST":
                    return this.parseNumericTimeZone("+1000");
                case "AHDT":
                    return this.parseNumericTimeZone("-0900");
                case "AHST":
                    return this.parseNumericTimeZone("-1000");
                case "AST":
                    return this.parseNumericTimeZone("-0400");
                case "AT":
                    return this.parseNumericTimeZone("-0200");
                case "AWDT":
                    return this.parseNumericTimeZone("+0900");
                case "AWST":
                    return this.parseNumericTimeZone("+0800");
                case "BAT":
                    return this.parseNumericTimeZone("+0300");
                case "BDST":
                    return this.parseNumericTimeZone("+0200");
                case "BET":
                    return this.parseNumericTimeZone("-1100");
                case "BST":
                    return this.parseNumericTimeZone("-0300");
                case "BT":
                    return this.parseNumericTimeZone("+0300");
                case "BZT2":
                    return this.parseNumericTimeZone("-0300");
                case "CADT":
                    return this.parseNumericTimeZone("+1030");
                case "CAST":
                    return this.parseNumericTimeZone("+0930");
                case "CAT":
                    return this.parseNumericTimeZone("-1000");
                case "CCT":
                    return this.parseNumericTimeZone("+0800");
                case "CDT":
                    return this.parseNumericTimeZone("-0500");
                case "CED":
                    return this.parseNumericTimeZone("+0200");
                case "CET":
                    return this.parseNumericTimeZone("+0100");
                case "CST":
                    return this.parseNumericTimeZone("-0600");
                case "CENTRAL":
                    return this.parseNumericTimeZone("-0600");
                case "EAST":
                    return this.parseNumericTimeZone("+1000");
                case "EDT":
                    return this.parseNumericTimeZone("-0400");
                case "EED":
                    return this.parseNumericTimeZone("+0300");
                case "EET":
                    return this.parseNumericTimeZone("+0200");
                case "EEST":
                    return this.parseNumericTimeZone("+0300");
                case "EST":
                    return this.parseNumericTimeZone("-0500");
                case "EASTERN":
                    return this.parseNumericTimeZone("-0500");
                case "FST":
                    return this.parseNumericTimeZone("+0200");
                case "FWT":
                    return this.parseNumericTimeZone("+0100");
                case "GMT":
                    // GMT, UT, UTC and WET all map to zero; the minus sign makes no difference for
                    // 0000.
                    return this.parseNumericTimeZone("-0000");
                case "GST":
                    return this.parseNumericTimeZone("+1000");
                case "HDT":
                    return this.parseNumericTimeZone("-0900");
                case "HST":
                    return this.parseNumericTimeZone("-1000");
                case "IDLE":
                    return this.parseNumericTimeZone("+1200");
                case "IDLW":
                    return this.parseNumericTimeZone("-1200");
                case "IST":
                    return this.parseNumericTimeZone("+0530");
                case "IT":
                    return this.parseNumericTimeZone("+0330");
                case "JST":
                    return this.parseNumericTimeZone("+0900");
                case "JT":
                    return this.parseNumericTimeZone("+0700");
                case "MDT":
                    return this.parseNumericTimeZone("-0600");
                case "MED":
                    return this.parseNumericTimeZone("+0200");
                case "MET":
                    return this.parseNumericTimeZone("+0100");
                case "MEST":
                    return this.parseNumericTimeZone("+0200");
                case "MEWT":
                    return this.parseNumericTimeZone("+0100");
                case "MST":
                    return this.parseNumericTimeZone("-0700");
                case "MOUNTAIN":
                    return this.parseNumericTimeZone("-0700");
                case "MT":
                    return this.parseNumericTimeZone("+0800");
                case "NDT":
                    return this.parseNumericTimeZone("-0230");
                case "NFT":
                    return this.parseNumericTimeZone("-0330");
                case "NT":
                    return this.parseNumericTimeZone("-1100");
                case "NST":
                    return this.parseNumericTimeZone("+0630");
                case "NZ":
                    return this.parseNumericTimeZone("+1100");
                case "NZST":
                    return this.parseNumericTimeZone("+1200");
                case "NZDT":
                    return this.parseNumericTimeZone("+1300");
                case "NZT":
                    return this.parseNumericTimeZone("+1200");
                case "PDT":
                    return this.parseNumericTimeZone("-0700");
                case "PST":
                    return this.parseNumericTimeZone("-0800");
                case "PACIFIC":
                    return this.parseNumericTimeZone("-0800");
                case "ROK":
                    return this.parseNumericTimeZone("+0900");
                case "SAD":
                    return this.parseNumericTimeZone("+1000");
                case "SAST":
                    return this.parseNumericTimeZone("+0900");
                case "SAT":
                    return this.parseNumericTimeZone("+0900");
                case "SDT":
                    return this.parseNumericTimeZone("+1000");
                case "SST":
                    return this.parseNumericTimeZone("+0200");
                case "SWT":
                    return this.parseNumericTimeZone("+0100");
                case "USZ3":
                    return this.parseNumericTimeZone("+0400");
                case "USZ4":
                    return this.parseNumericTimeZone("+0500");
                case "USZ5":
                    return this.parseNumericTimeZone("+0600");
                case "USZ6":
                    return this.parseNumericTimeZone("+0700");
                case "UT":
                    return this.parseNumericTimeZone("-0000");
                case "UTC":
                    return this.parseNumericTimeZone("-0000");
                case "UZ10":
                    return this.parseNumericTimeZone("+1100");
                case "WAT":
                    return this.parseNumericTimeZone("-0100");
                case "WET":
                    return this.parseNumericTimeZone("-0000");
                case "WST":
                    return this.parseNumericTimeZone("+0800");
                case "YDT":
                    return this.parseNumericTimeZone("-0800");
                case "YST":
                    return this.parseNumericTimeZone("-0900");
                case "ZP4":
                    return this.parseNumericTimeZone("+0400");
                case "ZP5":
                    return this.parseNumericTimeZone("+0500");
                case "ZP6":
                    return this.parseNumericTimeZone("+0600");
                default:
                    throw new ParseException("Bad Alpha TimeZone", this.index);
            }
        }

        /// <summary>
        /// Short reader for UT, GMT and the letters E, C, M and P. UT and GMT give 0. E, C, M and P
        /// start at 300, 360, 420 and 480 minutes, then expect ST, which keeps that value, or DT,
        /// which subtracts 60; so EDT gives 240 and PST gives 480. These use the same inverted sign
        /// as numeric zones, so 300 corresponds to -0500.
        /// </summary>
        public int parseAlphaTimeZone()
        {
            int tzoffset = 0;
            bool useDSTable = false;
            char c;

            try
            {
                // The first letter decides the family. UT and GMT finish in this switch, while the
                // other four letters only set a base offset.
                switch (this.orig[this.index++])
                {
                    case 'U':
                    case 'u':
                        c = this.orig[this.index++];
                        if (c == 'T' || c == 't')
                        {
                            tzoffset = 0;
                            // Only UT is read here; a following C, as in UTC, is left at the
                            // cursor.
                            break; // UT 
                        }

                        // This ParseException is not caught by the IndexOutOfRangeException
                        // handler and goes straight to the caller.
                        throw new ParseException("Bad Alpha TimeZone", this.index);
                    case 'G':
                    case 'g':
                        c = this.orig[this.index++];
                        if (c == 'M' || c == 'm')
                        {
                            c = this.orig[this.index++];
                            if (c == 'T' || c == 't')
                            {
                                tzoffset = 0;
                                break; // GMT 
                            }
                        }

                        throw new ParseException("Bad Alpha TimeZone", this.index);
                    case 'E':
                    case 'e': // treated as --5, with possible Daylight Time
                        tzoffset = 300;
                        // Marks that a second letter pair is read below.
                        useDSTable = true;
                        break;
                    case 'C':
                    case 'c': // treated as --6, with possible Daylight Time
                        tzoffset = 360;
                        useDSTable = true;
                        break;
                    case 'M':
                    case 'm': // treated as --7, with possible Daylight Time
                        tzoffset = 420;
                        useDSTable = true;
                        break;
                    case 'P':
                    case 'p': // treated as --8, with possible Daylight Time
                        tzoffset = 480;
                        useDSTable = true;
                        break;
                    default:
                        throw new ParseException("Bad Alpha TimeZone", this.index);
                }
            }
            catch (IndexOutOfRangeException)
            {
                throw new ParseException("Bad Alpha TimeZone", this.index);
            }

            // Running out of input in this second read also throws ParseException.
            try
            {
            // UT and GMT skip this block, so nothing after them is read.
            if (useDSTable)
            {
                // Only S and D are checked. Any other letter here is consumed and the base offset
                // is returned unchanged, so "EX" gives 300.
                switch (this.orig[this.index++])
                {
                    case 'S':
                    case 's':
                        {
                            switch (this.orig[this.index++])
                            {
                                case 'T':
                                case 't': // EST | CST
                                    break;
                                default:
                                    throw new ParseException("Bad Alpha TimeZone", this.index);
                            }
                        }

                        break;
                    case 'D':
                    case 'd':
                        {
                            switch (this.orig[this.index++])
                            {
                                case 'T':
                                case 't':
                                    // Daylight time is one hour less in this sign convention: EDT
                                    // becomes 300 - 60 = 240, matching -0400.
                                    tzoffset -= 60;
                                    break;
                                default:
                                    throw new ParseException("Bad Alpha TimeZone", this.index);
                            }
                        }

                        break;
                }
            }
            }
            catch (IndexOutOfRangeException)
            {
                throw new ParseException("Bad Alpha TimeZone", this.index);
            }

            return tzoffset;
        }

        /// <summary>
        /// Returns the cursor position without changing it.
        /// </summary>
        private int getIndex()
        {
            return this.index;
        }
    }
}
