/*
 * Scales a numeric binding value by the factor given as the converter parameter, and divides by
 * that factor again on the way back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class ScalarValueConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is formatted to a culture string and parsed back, so null becomes an empty
            // string and the parse throws.
            double d = double.Parse(System.Convert.ToString(value, culture), culture);
            if (parameter != null)
            {
                d *= double.Parse(parameter.ToString(), culture);
            }
            return d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double d = double.Parse(System.Convert.ToString(value, culture), culture);
            if (parameter != null)
            {
                // With parameter "2", 10 converts to 20 and 20 back to 10; a zero factor yields
                // infinity or NaN.
                d /= double.Parse(parameter.ToString(), culture);
            }
            return d;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
