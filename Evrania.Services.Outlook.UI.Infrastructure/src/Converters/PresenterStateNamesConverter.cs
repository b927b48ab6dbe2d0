/*
 * Maps a PresenterStateNames value to a bool for a bool-typed target, Collapsed as false and
 * Expanded as true, and maps a bool back the same way. Both directions throw on an unexpected
 * value or target type.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Models = Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class PresenterStateNamesConverter : MarkupExtension, IValueConverter
    {
        public PresenterStateNamesConverter()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value fails the type test and throws.
            if (!(value is Models.PresenterStateNames))
            {
                throw new InvalidOperationException("The value must be a PresenterStateNames");
            }

            // A bool? target throws too; only an exact bool target is accepted.
            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException("The value must be a bool");
            }

            switch ((Models.PresenterStateNames)value)
            {
                case Models.PresenterStateNames.Collapsed:
                    return false;
                case Models.PresenterStateNames.Expanded:
                    return true;
            }

            // Members other than Collapsed and Expanded also give false, so they come back as
            // Collapsed after a round trip.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                throw new InvalidOperationException("The value must be a bool");
            }

            if (targetType != typeof(Models.PresenterStateNames))
            {
                throw new InvalidOperationException("The value must be a PresenterStateNames");
            }

            // This cast cannot fail, since the value was checked as bool above.
            var val = (bool)value;
            if (!val)
            {
                return Models.PresenterStateNames.Collapsed;
            }

            return Models.PresenterStateNames.Expanded;
        }
    }
}
