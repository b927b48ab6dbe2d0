/*
 * Shows an element when its bound value is present and hides it with Collapsed when the value is
 * null or a blank string. Reverse swaps the two outcomes, and the converter works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class NullToVisibilityConverter : MarkupExtension, IValueConverter
    {
        [ConstructorArgument("reverse")]
        public bool Reverse { get; set; }

        public NullToVisibilityConverter(bool reverse)
        {
            this.Reverse = reverse;
        }

        public NullToVisibilityConverter()
        {
            this.Reverse = false;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool ret = true;

            // Only null and strings can count as empty; 0, false or an empty collection all show
            // as Visible.
            if (value == null)
            {
                ret = false;
            }
            else if (value is string && string.IsNullOrWhiteSpace(value.ToString()))
            {
                ret = false;
            }

            if (this.Reverse)
            {
                // With Reverse, a value of "  " becomes Visible and a non-empty object becomes
                // Collapsed.
                ret = !ret;
            }

            return ret ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back throws, so bindings must be one-way.
            throw new NotImplementedException();
        }

        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
