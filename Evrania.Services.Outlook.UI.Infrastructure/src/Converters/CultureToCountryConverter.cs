/*
 * Turns a culture name string into a readable language name, showing "zxx" as a resource message
 * instead. It converts one way only, and any failure leaves the target unchanged through
 * Binding.DoNothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public sealed class CultureToCountryConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            try
            {
                if (String.Equals((string)value, "zxx", StringComparison.InvariantCultureIgnoreCase))
                {
                    return Resources.MultiLanguageMessageNoContent;
                }

                // An unknown or malformed name makes the CultureInfo constructor throw, and a
                // non-string value fails the cast; both end in the catch below.
                var ci = new CultureInfo((string)value);
                return ci.DisplayName;
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
