using System;
using System.Globalization;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Extension.Common
{
    public class CookieUtils
    {
        private static readonly ILog Log = Logging.Log.Default.GetLogger<CookieUtils>();

        /// <summary>
        /// Formats the expiry as an RFC-850 style string in en-US so day and month names do not
        /// change with the user's culture. If that string, parsed back, is earlier than the current
        /// UTC time, it is replaced with a value one day ahead.
        /// </summary>
        public static string AdjustExpiryDateTime(DateTime cookieExpiryDateTime)
        {
            // RFC-850 format,  -comes from set cookie header
            var cookieExpiry = cookieExpiryDateTime.ToString("ddd, dd-MMM-yyyy HH:mm:ss", new CultureInfo("en-US"));

            // set utc expiry date
            var compareDate = DateTime.Compare(DateTime.Parse(cookieExpiry, new CultureInfo("en-US")), DateTime.UtcNow);

            // A past or default expiry would make the embedded browser drop the cookie at once.
            // Moving it a day ahead keeps it for the session.
            if (compareDate < 0)
            {
                // Returned without a time zone suffix, in the same format as the normal path.
                var utcExpiryDate = DateTime.UtcNow;
                utcExpiryDate = utcExpiryDate.AddDays(1);
                cookieExpiry = utcExpiryDate.ToString("ddd, dd-MMM-yyyy HH:mm:ss", new CultureInfo("en-US"));

                if (Log.IsDebugEnabled)
                {
                    Log.Debug("WEBBR: Redirect cookie does not have an expiry date. Setting expiry date to " + cookieExpiry + ".");
                }
            }

            return cookieExpiry;
        }

        /// <summary>
        /// Removes only the first HttpOnly flag found, matched without regard to case. A null input
        /// returns null. If the flag is not found or any error occurs, the input comes back
        /// unchanged.
        /// </summary>
        public static string RemoveHttpOnlyFlag(string cookieRaw)
        {
            // [Cookie] NAME = VALUE; Max - Age=7200000; Expires=Sat, 07-Nov-2015 18:09:34 GMT; Path=/, NEXT_COOKIE=VALUE; Max-Age=7200000; Expires=Sat, 07-Nov-2015 18:09:34 GMT; Path=/ 
            // [Cookie] MC_PW2="";Path=/;Max-Age=3600;Expires=Sat, 21-Nov-2015 21:26:00 GMT;Secure;HttpOnly, MC_UI3=""; Path=/;Max-Age=3600;Expires=Sat, 21-Nov-2015 21:26:00 GMT;Secure;HttpOnly, UP_SESSION_0=""; Path=/;Max-Age=3600;Expires=Sat, 21-Nov-2015 21:26:00 GMT;Secure;HttpOnly

            if (cookieRaw == null)
            {
                return null;
            }

            var httpOnlyString = "HttpOnly; ";

            try
            {
                // The form with the trailing space is tried first, so that removing it leaves the
                // next attribute with no extra space before it.
                var index = cookieRaw.IndexOf(httpOnlyString, StringComparison.OrdinalIgnoreCase);
                // A match at index 0 counts as not found, so a string that starts with the flag is
                // returned as is.
                if (index <= 0)
                {
                    // if not found then try again but this time with anywhere in the string DIFFERENT as we don't 
                    // know were else a script may try to inject cookie values in the request query string
                    httpOnlyString = httpOnlyString.TrimEnd(' '); //remove the space and look again
                    index = cookieRaw.IndexOf(httpOnlyString, StringComparison.OrdinalIgnoreCase);
                }

                // it is already a cookie without HttpOnly flag or a script trying to steal any cookie values!!
                if (index <= 0) return cookieRaw;
    
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("WEBBR: Removing HttpOnly from raw cookie string.");
                }

                // Uses the length of the form that actually matched, with or without the space, so
                // no neighbouring character is removed.
                var indexLength = httpOnlyString.Length;
                    
                // remove the flag string
                return cookieRaw.Remove(index, indexLength);

            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("WEBBR: Failed to remove HttpOnly flag. ", ex);
                }
            }

            return cookieRaw;
        }
    }
}
