using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    /// <summary>
    /// Writes a date in the style the parameter names (a DateConversionStyle): short date, short date and time,
    /// long date, or (contextual) the time for today and the date otherwise. No date gives an empty text.
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class DateTimeToStringConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var date = value as DateTime?;
            if (date == null)
            {
                return string.Empty;
            }

            culture = culture ?? CultureInfo.CurrentCulture;
            var style = parameter is DateConversionStyle ? (DateConversionStyle)parameter : DateConversionStyle.Default;
            switch (style)
            {
                case DateConversionStyle.ShortDate:
                case DateConversionStyle.DatePicker:
                    return date.Value.ToString("d", culture);
                case DateConversionStyle.ShortDateTime:
                case DateConversionStyle.ShortDateShortTime:
                    return date.Value.ToString("g", culture);
                case DateConversionStyle.FullDateLong:
                    return date.Value.ToString("D", culture);
                case DateConversionStyle.Contextual:
                case DateConversionStyle.ContextualTerse:
                    return date.Value.Date == DateTime.Today ? date.Value.ToString("t", culture) : date.Value.ToString("d", culture);
                default:
                    return date.Value.ToString(culture);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime result;
            return DateTime.TryParse(value as string, culture ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out result) ? (object)result : null;
        }
    }
}
