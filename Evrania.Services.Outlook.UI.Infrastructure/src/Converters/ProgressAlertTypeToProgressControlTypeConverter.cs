/*
 * Carries a progress alert type in both directions between the model's ProgressAlertType and the
 * control's ProgressAlertControlType, throwing when given the other enum or null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Controls = Evrania.Services.Outlook.UI.Controls;
using Models = Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class ProgressAlertTypeToProgressControlTypeConverter : MarkupExtension, IValueConverter
    {
        public ProgressAlertTypeToProgressControlTypeConverter()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Models.ProgressAlertType))
            {
                throw new InvalidOperationException("The value must be a ProgressAlertType");
            }

            // Unboxing into the control enum matches members by numeric value rather than name, so
            // the two enums must agree on values for each alert type to keep its meaning.
            return (Controls.ProgressAlertControlType)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Controls.ProgressAlertControlType))
            {
                throw new InvalidOperationException("The value must be a ProgressControlType");
            }

            // targetType is not consulted.
            return (Models.ProgressAlertType)value;
        }
    }
}
