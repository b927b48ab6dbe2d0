/*
 * Carries a federation state in both directions between the authentication layer's
 * FederationStates enum and the Controls enum of the same name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Controls = Evrania.Services.Outlook.UI.Controls;
using Authentication = Evrania.Services.Outlook.Extension.Authentication;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class FederationConverter : MarkupExtension, IValueConverter
    {
        public FederationConverter()
        {

        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast unboxes the value, so members correspond by numeric value, not by name; a
            // null value throws.
            return (Controls.FederationStates)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Authentication.FederationStates)value;
        }
    }
}
