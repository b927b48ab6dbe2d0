/*
 * Static helpers that turn strings into UTC DateTime values, format DateTime values as UTC
 * strings, and split query text into distinct tokens. ConvertToDateTime gives null for blank or
 * unparseable input instead of throwing. ConvertFromDateTime can first widen a value to the start
 * or end of its calendar day. The only shared state is the logger.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    public static class MuseTools
    {
        private static readonly Evrania.Logging.ILog Log = Evrania.Logging.Log.Default.GetLogger(typeof(MuseTools));

        public static DateTime? ConvertToDateTime(string dateTimeString)
        {
            if (string.IsNullOrWhiteSpace(dateTimeString))
                return null;
            try
            {
                DateTime localDateTime;
                if (DateTime.TryParse(dateTimeString, out localDateTime))
                    return localDateTime.ToUniversalTime();
                return null;
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                    Log.Error("Error converting '{0}' to date/time.", dateTimeString, ex);
                return null;
            }
        }

        public static string ConvertFromDateTime(this DateTime dateTime, DateNormalizationType normalizationType)
        {
            switch (normalizationType)
            {
                case DateNormalizationType.None:
                    // The "u" format gives a sortable string with a trailing Z.
                    return dateTime.ToUniversalTime().ToString("u");
                case DateNormalizationType.Up:
                    // Builds 23:59:59 on the same calendar date, treated as local time, so a day's
                    // range includes its last second.
                    var up = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 23, 59, 59);
                    up = up.ToUniversalTime();
                    return up.ToString("u");
                case DateNormalizationType.Down:
                    var down = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
                    down = down.ToUniversalTime();
                    return down.ToString("u");
                default:
                    return dateTime.ToUniversalTime().ToString("u");
            }
        }

        public static List<string> ExtractTokensFromQueryText(string textEdit)
        {
            var tokenList = new List<string>();
            if (string.IsNullOrWhiteSpace(textEdit))
                return tokenList;

            // Matches either a single- or double-quoted run, allowing backslash-escaped characters
            // and ending at the same quote character, or a run of word characters.
            const string pattern = "([\"'])(?:(?=(\\\\?))\\2.)*?\\1|(\\w+)";
            var matches = Regex.Matches(textEdit, pattern);
            foreach (Match m in matches)
            {
                // Only double quotes are stripped, so single-quoted tokens keep their quotes; for
                // example, "a b" c yields a b and c.
                var token = m.Value.Replace("\"", "");
                if (!tokenList.Contains(token))
                    tokenList.Add(token);
            }
            return tokenList;
        }
    }
}
