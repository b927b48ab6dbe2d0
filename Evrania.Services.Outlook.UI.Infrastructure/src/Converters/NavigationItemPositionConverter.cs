/*
 * Maps item positions by member name, in both directions, between the model's
 * MenuItemPositionNames and the control's NavigationControlItemPositionNames. One private method
 * handles both directions, choosing the branch by target type and value type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Controls = Evrania.Services.Outlook.UI.Controls;
using Models = Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class NavigationItemPositionConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType);
        }

        private object Convert(object value, Type targetType)
        {
            // Both the target type and the value type must match; a bool or null value falls
            // through to Binding.DoNothing.
            if (targetType == typeof(Controls.NavigationControlItemPositionNames) && value is Models.MenuItemPositionNames)
            {
                switch ((Models.MenuItemPositionNames)value)
                {
                    case Models.MenuItemPositionNames.First:
                        return Controls.NavigationControlItemPositionNames.First;
                    case Models.MenuItemPositionNames.Last:
                        return Controls.NavigationControlItemPositionNames.Last;
                    case Models.MenuItemPositionNames.Single:
                        return Controls.NavigationControlItemPositionNames.Single;
                }

                // Members other than First, Last and Single, including Other itself, become Other,
                // so any unmatched member shows as Other rather than throwing.
                return Controls.NavigationControlItemPositionNames.Other;
            }

            if (targetType == typeof(Models.MenuItemPositionNames) && value is Controls.NavigationControlItemPositionNames)
            {
                switch ((Controls.NavigationControlItemPositionNames)value)
                {
                    case Controls.NavigationControlItemPositionNames.First:
                        return Models.MenuItemPositionNames.First;
                    case Controls.NavigationControlItemPositionNames.Last:
                        return Models.MenuItemPositionNames.Last;
                    case Controls.NavigationControlItemPositionNames.Single:
                        return Models.MenuItemPositionNames.Single;
                }

                // The same fallback applies in reverse, so First, Last, Single and Other keep
                // their names through a round trip.
                return Models.MenuItemPositionNames.Other;
            }

            // Names are matched explicitly here, so differing numeric values in the two enums do
            // not affect the result.
            return Binding.DoNothing;
        }
    }
}
