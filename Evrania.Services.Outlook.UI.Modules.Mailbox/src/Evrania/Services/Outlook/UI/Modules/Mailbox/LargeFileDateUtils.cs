/*
 * Turns an expiry date into the whole number of calendar days left from the local current date,
 * and returns 0 instead of a negative count for past dates.
 */
using System;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox
{
    public class LargeFileDateUtils
    {
        public static int CalculateExpiryDaysFromNow(DateTime futureExpiryDate)
        {
            var today = DateTime.Now;
            if (futureExpiryDate.Date < today.Date)
            {
                return 0;
            }

            // Dropping the time of day counts calendar days: expiry tomorrow at 01:00, checked
            // today at 23:00, gives 1 here instead of the 0 a raw two-hour span would give.
            var todayDatePart = new DateTime(today.Year, today.Month, today.Day);
            var futureDatePart = new DateTime(futureExpiryDate.Year, futureExpiryDate.Month, futureExpiryDate.Day);
            var difference = futureDatePart - todayDatePart;
            return difference.Days;
        }
    }
}
