/*
 * Packs the values of a multi-binding into one object array so several bound values can travel as
 * a single value; conversion back yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class MultiCommandParametersConverter : MarkupExtension, IMultiValueConverter
    {
        public MultiCommandParametersConverter()
        {

        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Clone makes a shallow copy: a new array that holds the same element references.
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
