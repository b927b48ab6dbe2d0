using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    /// <summary>
    ///     Converts a number to a rounded corner radius using the value's factor and multiplier.
    ///     The value has to be the value (usually just 1) by which the multiplier is multiplied.
    ///     So, in XAML: ..., Converter={CornerRadiusValueConverter}, ConverterParameter={multiplier}
    /// </summary>
    public class CornerRadiusValueConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// The value and the parameter are both parsed as text using the binding culture. For
        /// example, value 1 with parameter "4" gives a uniform radius of 4. A null value throws,
        /// and text that does not parse throws FormatException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double radius = Double.Parse(System.Convert.ToString(value, culture), culture);
            if (parameter != null)
            {
                radius *= Double.Parse(parameter.ToString(), culture);
            }

            return new CornerRadius(radius);
        }

        /// <summary>
        /// This converter works in one direction only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning this lets the converter be used inline in XAML without a resource entry.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
