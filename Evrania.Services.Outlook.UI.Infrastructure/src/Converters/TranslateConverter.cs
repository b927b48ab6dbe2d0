using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    /// <summary>
    /// Shows an enum value as its text: the resource "Enum_{type}_{value}" in the given culture, else the value's
    /// name. Anything else is shown as it is.
    /// </summary>
    public class TranslateConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValue = value as Enum;
            if (enumValue == null)
            {
                return value?.ToString();
            }

            return Resources.ResourceManager.GetString(enumValue.ToResourceKey("Enum_"), culture) ?? enumValue.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
