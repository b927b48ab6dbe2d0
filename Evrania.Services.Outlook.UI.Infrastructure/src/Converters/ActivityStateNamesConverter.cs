/*
 * Maps an ActivityStateNames value to a bool for a bool-typed binding target and back, so a
 * two-state activity flag can drive a bool property. Deriving from MarkupExtension, with
 * ProvideValue returning the same instance, lets XAML use the converter inline without declaring a
 * resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Models = Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public class ActivityStateNamesConverter : MarkupExtension, IValueConverter
    {
        public ActivityStateNamesConverter()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value fails this type test and throws rather than returning a default.
            if (!(value is Models.ActivityStateNames))
            {
                throw new InvalidOperationException("The value must be a ActivityStateNames");
            }

            // Only an exact bool target passes, so a bool? target also throws here.
            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException("The value must be a bool");
            }

            switch ((Models.ActivityStateNames)value)
            {
                case Models.ActivityStateNames.Idle:
                    return false;
                case Models.ActivityStateNames.Active:
                    return true;
            }

            // Any member other than Idle or Active also yields false, so after ConvertBack it
            // comes back as Idle.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                throw new InvalidOperationException("The value must be a bool");
            }

            if (targetType != typeof(Models.ActivityStateNames))
            {
                throw new InvalidOperationException("The value must be a ActivityStateNames");
            }

            var val = (bool)value;
            if (!val)
            {
                return Models.ActivityStateNames.Idle;
            }

            return Models.ActivityStateNames.Active;
        }
    }
}
