using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
	/// <summary>
	///     Converts an Enum to a visibility value. The enum value has to be passed via binding, while the to-be-compared value
	///     is defined with the converter.
	///     So, in XAML:
	///     Visibility="{Binding Path=SomeVM.SomeEnumValue, Converter={EnumToVisibilityConverter {enum value
	///     to compare to}}}"
	///     You can add .Reverse=True to reverse the visiblity (True => Collapsed, False => Visible)
	///     You can also add .UseHidden=True to use Hidden instead of Collapsed.
	/// </summary>
	[ValueConversion(typeof (Enum), typeof (Visibility))]
	public class EnumToVisibilityConverter : MarkupExtension, IValueConverter
	{
		/// <summary>
		/// With no enum set, Equals never matches, so any enum value is Collapsed unless Reverse is
		/// set.
		/// </summary>
		public EnumToVisibilityConverter() : this(null)
		{
		}

		public EnumToVisibilityConverter(Enum enumValue, bool reverse = false, bool useHidden = false)
		{
			Reverse = reverse;
			UseHidden = useHidden;
			EnumValue = enumValue;
		}

		[ConstructorArgument("useHidden")]
		public bool UseHidden { get; set; }

		[ConstructorArgument("reverse")]
		public bool Reverse { get; set; }

		[ConstructorArgument("enumValue")]
		public Enum EnumValue { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}

		/// <summary>
		/// Only Visibility targets are allowed; binding to any other property type throws.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType != typeof (Visibility))
			{
				throw new ArgumentException("EnumToVisibilityConverter.Convert - The target property must be a Visibility type.");
			}

			// A null value or one that is not an enum stays Visible, whatever Reverse is set to.
			Visibility visibility = Visibility.Visible;

			if ((value != null) && (value is Enum))
			{
				// Equals needs the same enum type as well as the same value, so an equal number
				// from a different enum does not match.
				bool isValueEqual = value.Equals(EnumValue);

				if (Reverse)
					isValueEqual = !isValueEqual;

				visibility = isValueEqual ? Visibility.Visible : UseHidden ? Visibility.Hidden : Visibility.Collapsed;
			}

			return visibility;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue; // Not used
		}
	}
}
