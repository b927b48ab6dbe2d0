/*
 * Converts in both directions between the model's MenuSectionNames and the navigation control's
 * NavigationControlSectionNames, throwing when the input is of the wrong enum type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Controls = Evrania.Services.Outlook.UI.Controls;
using Models = Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class MenuSectionNamesConverter : MarkupExtension, IValueConverter
    {
        public MenuSectionNamesConverter()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Models.MenuSectionNames))
            {
                throw new InvalidOperationException("The value must be a MenuSectionNames");
            }

            // The cast unboxes to the other enum, so sections match by numeric value; the two
            // enums' values must line up for a section to keep its meaning.
            return (Controls.NavigationControlSectionNames)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Controls.NavigationControlSectionNames))
            {
                throw new InvalidOperationException("The value must be a NavigationControlSectionName");
            }

            // The same value-based cast applies in reverse, and targetType is not checked in
            // either direction.
            return (Models.MenuSectionNames)value;
        }
    }
}
