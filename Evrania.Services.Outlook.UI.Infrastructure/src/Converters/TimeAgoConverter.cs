/*
 * Formats a DateTime as a localised relative phrase, such as a count of days, hours, minutes or
 * seconds since that time, or a "just now" text for very recent or future times. Conversion back
 * returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class TimeAgoConverter : MarkupExtension, IValueConverter
    {
        public TimeAgoConverter()
        {

        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null DateTime? boxes to null and shows nothing.
            if (value == null)
            {
                return string.Empty;
            }

            // A non-null DateTime? boxes to a plain DateTime, so both checks accept the same
            // values; anything else throws.
            if (!(value is DateTime?) && !(value is DateTime))
            {
                throw new InvalidOperationException("The value must be a DateTime");
            }

            return this.GetTimeAgo((DateTime)value);
        }

        private string GetTimeAgo(DateTime date)
        {
            // Subtraction ignores DateTimeKind, so the value must be local time, like
            // DateTime.Now, for the difference to be right.
            TimeSpan DateDiff = DateTime.Now - date;

            // Each test uses one component of the span, not its total: 1 day 20 hours gives the
            // day count 1 with the singular unit, and 90 minutes gives 1 hour.
            if (DateDiff.Days > 0)
            {
                return String.Format(Resources.AlertTimeAgo, DateDiff.Days, DateDiff.Days == 1 ? Resources.Day : Resources.Days);
            }
            else if (DateDiff.Hours > 0)
            {
                return String.Format(Resources.AlertTimeAgo, DateDiff.Hours, DateDiff.Hours == 1 ? Resources.Hour : Resources.Hours);
            }
            else if (DateDiff.Minutes > 0)
            {
                return String.Format(Resources.AlertTimeAgo, DateDiff.Minutes, DateDiff.Minutes == 1 ? Resources.Minute : Resources.Minutes);
            }
            else if (DateDiff.Seconds > 5)
            {
                return String.Format(Resources.AlertTimeAgo, DateDiff.Seconds, Resources.Seconds);
            }
            else if (DateDiff.Seconds <= 5)
            {
                return Resources.JustNow;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
