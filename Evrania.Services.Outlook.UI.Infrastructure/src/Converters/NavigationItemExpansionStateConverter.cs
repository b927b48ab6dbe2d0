/*
 * Translates an item's expansion state among three forms: a bool, the model's MenuItemStateNames
 * and the control's NavigationControlItemStateNames. Both directions go through one private
 * method, which branches first on the requested target type and then on the value's runtime type.
 * The same converter therefore serves bindings from either enum to the other or to a bool.
 * Unhandled pairings leave the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Controls = Evrania.Services.Outlook.UI.Controls;
using Models = Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class NavigationItemExpansionStateConverter : MarkupExtension, IValueConverter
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
            // Toward the control enum, a bool maps true to Expanded and false to Collapsed, so a
            // bool never produces Compacted.
            if (targetType == typeof(Controls.NavigationControlItemStateNames))
            {
                if (value is bool)
                {
                    // ReSharper disable once PossibleInvalidCastException
                    return (bool)value ? Controls.NavigationControlItemStateNames.Expanded : Controls.NavigationControlItemStateNames.Collapsed;
                }

                if (value is Models.MenuItemStateNames)
                {
                    switch ((Models.MenuItemStateNames)value)
                    {
                        case Models.MenuItemStateNames.Expanded:
                            return Controls.NavigationControlItemStateNames.Expanded;
                        case Models.MenuItemStateNames.Compacted:
                            return Controls.NavigationControlItemStateNames.Compacted;
                    }

                    // Model states other than Expanded and Compacted fall through to Collapsed.
                    return Controls.NavigationControlItemStateNames.Collapsed;
                }
            }

            if (targetType == typeof(Models.MenuItemStateNames))
            {
                if (value is bool)
                {
                    // ReSharper disable once PossibleInvalidCastException
                    return (bool)value ? Models.MenuItemStateNames.Expanded : Models.MenuItemStateNames.Collapsed;
                }

                if (value is Controls.NavigationControlItemStateNames)
                {
                    switch ((Controls.NavigationControlItemStateNames)value)
                    {
                        case Controls.NavigationControlItemStateNames.Expanded:
                            return Models.MenuItemStateNames.Expanded;
                        case Controls.NavigationControlItemStateNames.Compacted:
                            return Models.MenuItemStateNames.Compacted;
                    }

                    // The reverse mapping mirrors this: Expanded and Compacted keep their names,
                    // and every other control state becomes Collapsed.
                    return Models.MenuItemStateNames.Collapsed;
                }
            }

            // Only a bool target reaches this branch; a bool? target gets Binding.DoNothing.
            if (targetType == typeof(bool))
            {
                if (value is Controls.NavigationControlItemStateNames)
                {
                    // Only Expanded gives true, so Compacted maps to false, and converting that
                    // false back gives Collapsed, not Compacted.
                    return (Controls.NavigationControlItemStateNames)value == Controls.NavigationControlItemStateNames.Expanded;
                }

                if (value is Models.MenuItemStateNames)
                {
                    return (Models.MenuItemStateNames)value == Models.MenuItemStateNames.Expanded;
                }
            }

            // Reached for any other target type or value type, including null.
            return Binding.DoNothing;
        }
    }
}
