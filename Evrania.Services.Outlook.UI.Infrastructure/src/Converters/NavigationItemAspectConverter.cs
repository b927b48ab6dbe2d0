/*
 * Converts between a bool and ArchiveFolderAspectNames for two-way bindings. Both directions share
 * one private method that picks the branch from the requested target type and the value's runtime
 * type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Controls = Evrania.Services.Outlook.UI.Controls;
using Models = Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class NavigationItemAspectConverter : MarkupExtension, IValueConverter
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
            // Only a bool source maps to the aspect; a nullable bool that holds a value boxes to
            // bool and passes too.
            if (targetType == typeof(Models.ArchiveFolderAspectNames) && value is bool)
            {
                // ReSharper disable once PossibleInvalidCastException
                return (bool)value ? Models.ArchiveFolderAspectNames.Full : Models.ArchiveFolderAspectNames.Collapsed;
            }

            if (targetType == typeof(bool) || targetType == typeof(bool?))
            {
                // Full maps to true and every other aspect to false, so Collapsed goes to false
                // and back to Collapsed.
                if (value is Models.ArchiveFolderAspectNames)
                {
                    // ReSharper disable once PossibleInvalidCastException
                    return (Models.ArchiveFolderAspectNames)value == Models.ArchiveFolderAspectNames.Full;
                }
            }

            // Any other pairing, including a null value, leaves the target unchanged.
            return Binding.DoNothing;
        }
    }
}
