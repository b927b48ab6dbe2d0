/*
 * Converts in both directions between the service layer's NavigationContainerStateNames and the
 * control's NavigationControlStateNames, rejecting input of the other type with an exception.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Controls = Evrania.Services.Outlook.UI.Controls;
using Services = Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class NavigationContainerStateNamesConverter : MarkupExtension, IValueConverter
    {
        public NavigationContainerStateNamesConverter()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Services.NavigationContainerStateNames))
            {
                throw new InvalidOperationException("The value must be a NavigationContainerStateNames");
            }

            // Unboxing into the control enum maps states by numeric value, not by name, so a state
            // carries over only as far as the two enums share values.
            return (Controls.NavigationControlStateNames)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Controls.NavigationControlStateNames))
            {
                throw new InvalidOperationException("The value must be a NavigationControlStateNames");
            }

            // The reverse cast behaves the same way, and targetType is ignored.
            return (Services.NavigationContainerStateNames)value;
        }
    }
}
