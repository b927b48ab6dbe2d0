using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    /// <summary>
    /// Maps a bool, or several bools combined by Mode, to one of two display texts; defaults come
    /// from the localized yes and no resources.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToTextConverter : MarkupExtension, IValueConverter, IMultiValueConverter
    {
        public BoolToTextConverter()
        {
            this.TrueValueText = Resources.General_Yes;
            this.FalseValueText = Resources.General_No;
            this.Mode = MultiValueMode.And;
        }

        /// <summary>
        /// Blank or whitespace texts are ignored, so the localized defaults set by the
        /// parameterless constructor stay in place.
        /// </summary>
        public BoolToTextConverter(string trueValueText, string falseValueText, MultiValueMode mode = MultiValueMode.And)
            : this()
        {
            if (!String.IsNullOrWhiteSpace(trueValueText))
            {
                this.TrueValueText = trueValueText;
            }

            if (!String.IsNullOrWhiteSpace(falseValueText))
            {
                this.FalseValueText = falseValueText;
            }

            this.Mode = mode;
        }

        /// <summary>
        /// Returning the instance lets XAML use the converter inline as a markup extension without
        /// declaring a resource.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        [ConstructorArgument("Mode")]
        public MultiValueMode Mode { get; set; }

        /// <summary>
        /// Represents the text value associated with a true
        /// </summary>
        [ConstructorArgument("trueValueText")]
        public string TrueValueText { get; set; }

        /// <summary>
        /// Represents the text value associated with a false
        /// </summary>
        [ConstructorArgument("falseValueText")]
        public string FalseValueText { get; set; }

		#region IValueConverter Implementation
		/// <summary>
		/// Convert true/false to its associated text value
		/// </summary>
		/// <param name="value">A value to convert</param>
		/// <param name="targetType">The target data type</param>
		/// <param name="parameter">A parameter to use during the conversion</param>
		/// <param name="culture">A specific culture to use during the conversion</param>
		/// <returns>An appropriate converted value</returns>		
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            // Null or unset input shows the false text rather than failing, so an unbound or not
            // yet resolved source reads as "no".
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return this.FalseValueText;
            }

			if (targetType != typeof(object) && targetType != typeof(string))
			{
				throw new InvalidOperationException(String.Format("InverseBooleanConverter.Convert - The target ({0}) must be a string", targetType));
			}
			
            // Any non-null value that is not a bool throws InvalidCastException here.
            bool bValue = (bool)value;
            if (!bValue)
            {
                return this.FalseValueText;
            }
            else
            {
                return this.TrueValueText;
            }

		}

        /// <summary>
        /// Convert a text value to its associated true/false value
        /// </summary>
        /// <param name="value">A value to convert</param>
        /// <param name="targetType">The target data type</param>
        /// <param name="parameter">A parameter to use during the conversion</param>
        /// <param name="culture">A specific culture to use during the conversion</param>
        /// <returns>An appropriate converted value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset value converts back to false; a null value gives a null bool? further down.
            if (value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException(String.Format("InverseBooleanConverter.ConvertBack - The target ({0}) must be a bool", targetType));
            }

            // Only an exact, case-sensitive match of TrueValueText gives true; any other text,
            // including FalseValueText in another casing, gives false.
            return value == null ? default(bool?) : value.Equals(this.TrueValueText);
        }

		/// <summary>
		/// Convert bool to string
		/// </summary>
		/// <param name="values">A value to convert</param>
		/// <param name="targetType">The target data type</param>
		/// <param name="parameter">A parameter to use during the conversion</param>
		/// <param name="culture">A specific culture to use during the conversion</param>
		/// <returns>An appropriate converted value</returns>		
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
            // This overload returns the bool false, not FalseValueText, when the values array is
            // null or unset.
            if (values == DependencyProperty.UnsetValue || values == null)
            {
                return false;
            }

            // Unlike the single-value Convert, a target of object is rejected here; only string is
            // accepted.
            if (targetType != typeof(string))
            {
                throw new InvalidOperationException(String.Format("InverseBooleanConverter.Convert - The target ({0}) must be a boolean", targetType));
            }

		    bool? result = null;

            // And mode: starts at null, the first true sets true, any false fixes the result at
            // false. For {true, false, true} the result is false.
            if (this.Mode == MultiValueMode.And)
            {
                // Every element is cast to bool; an unset or null entry in the array counts as false.
                values.ToList().ForEach(v => result = (v != null && v != DependencyProperty.UnsetValue && (bool)v) ? (result ?? true) : false);
            }
            else
            {
                // Or mode: a false never changes the result, so it stays null until a true
                // appears. For {false, false} the result stays null and shows the false text.
                values.ToList().ForEach(v => result = (v != null && v != DependencyProperty.UnsetValue && (bool)v) ? true : result);
            }

            // An empty array leaves result null, which shows the false text in both modes.
            return result.HasValue && result.Value ? this.TrueValueText : this.FalseValueText;
		}

		/// <summary>
		/// Convert bool to string
		/// </summary>
		/// <param name="value">A value to convert</param>
		/// <param name="targetTypes">The target data types</param>
		/// <param name="parameter">A parameter to use during the conversion</param>
		/// <param name="culture">A specific culture to use during the conversion</param>
		/// <returns>An appropriate converted value</returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
            return new object[] { Binding.DoNothing };
		}

        #endregion

        public enum MultiValueMode
        {
            And = 0,
            Or = 1,
        }
    }
}
