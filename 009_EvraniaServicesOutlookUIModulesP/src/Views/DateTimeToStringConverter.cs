using System;
using System.Globalization;
using System.Windows.Data;
using Evrania.Services.Outlook.UI.Infrastructure.Converters;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    /// <summary>
    /// A date as text in the style the parameter names (a <see cref="DateConversionStyle"/>, default: the general
    /// format): short date, short date and time, long date; the contextual styles give the time for today and the
    /// date otherwise. Anything not a date passes through; text is not turned back into a date.
    /// </summary>
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date))
            {
                return value;
            }

            var formatProvider = culture ?? CultureInfo.CurrentCulture;
            switch (parameter is DateConversionStyle style ? style : DateConversionStyle.Default)
            {
                case DateConversionStyle.ShortDate:
                case DateConversionStyle.DatePicker:
                    return date.ToString("d", formatProvider);
                case DateConversionStyle.ShortDateTime:
                case DateConversionStyle.ShortDateShortTime:
                    return date.ToString("g", formatProvider);
                case DateConversionStyle.FullDateLong:
                    return date.ToString("D", formatProvider);
                case DateConversionStyle.Contextual:
                case DateConversionStyle.ContextualTerse:
                    return date.Date == DateTime.Today ? date.ToString("t", formatProvider) : date.ToString("d", formatProvider);
                default:
                    return date.ToString(formatProvider);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
