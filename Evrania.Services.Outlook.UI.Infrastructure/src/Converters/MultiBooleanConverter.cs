/*
 * Folds the bool values of a multi-binding into a single bool, either all-true (And) or any-true
 * (Or), and can negate the result. Each entry must be a bool, and null or unset entries count as
 * false. The fold starts from the first entry and carries a nullable result, so an empty array
 * yields no value and leaves the target unchanged. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class MultiBooleanConverter : MarkupExtension, IMultiValueConverter
    {
        public MultiBooleanConverter()
            : this(MultiValueMode.And, false)
        {
        }

        public MultiBooleanConverter(MultiValueMode mode)
            : this(mode, false)
        {
        }

        public MultiBooleanConverter(MultiValueMode mode, bool inverse)
        {
            this.Mode = mode;
            this.Inverse = inverse;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        [ConstructorArgument("Mode")]
        public MultiValueMode Mode { get; set; }

        [ConstructorArgument("Inverse")]
        public bool Inverse { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or unset values array gives false before the target type is checked.
            if (values == DependencyProperty.UnsetValue)
            {
                return false;
            }

            if (values == null)
            {
                return false;
            }

            if (targetType != typeof(object) && targetType != typeof(bool?) && targetType != typeof(bool))
            {
                throw new InvalidOperationException(String.Format("InverseBooleanConverter.Convert - The target ({0}) must be a boolean", targetType));
            }

            var result = default(bool?);
            if (this.Mode == MultiValueMode.And)
            {
                values.ToList().ForEach(v => 
                { 
                    if (!result.HasValue) 
                    { 
                        // A null entry counts as false; a non-bool entry throws on the cast.
                        result = v != null && v != DependencyProperty.UnsetValue && (bool)v; 
                    } 
                    else
                    { 
                        // Once result is false, the && stops before the cast, so later non-bool
                        // entries are not checked; for [true, false] the result is false.
                        result = result.Value && v != null && v != DependencyProperty.UnsetValue && (bool)v ? result.Value : false; 
                    } 
                });
            }
            else
            {
                values.ToList().ForEach(v => 
                { 
                    if (!result.HasValue) 
                    { 
                        result = v != null && v != DependencyProperty.UnsetValue && (bool)v; 
                    } 
                    else
                    { 
                        // Once result is true, the || stops before the cast; [false, true] gives
                        // true.
                        result = result.Value || v != null && v != DependencyProperty.UnsetValue && (bool)v ? true : result.Value; 
                    } 
                });
            }

            // With Inverse, an And over [true, false] returns true. An empty array leaves result
            // null, which stays null under Inverse and becomes Binding.DoNothing.
            return (this.Inverse ? result == null ? default(bool?) : !result.Value : result) ?? Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing };
        }

        public enum MultiValueMode
        {
            And = 0,
            Or = 1,
        }
    }
}
