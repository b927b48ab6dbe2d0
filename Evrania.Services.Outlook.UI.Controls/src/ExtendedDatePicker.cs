/*
 * Extends the WPF DatePicker so that typed, pasted and calendar-picked dates are checked against a
 * culture-based date pattern, and reports the result through the read-only HasInvalidDate flag.
 * OnApplyTemplate finds the clear button and text box parts and hooks their events. Every input
 * path funnels into CoerceDate, which either pushes SelectedDate into the text box (Calendar mode)
 * or parses the text into SelectedDate (TextInput mode). CheckDatePattern and CheckInputRegEx fill
 * DatePattern and InputRegEx from the culture when they are blank. The _isValidating flag stops
 * the events that CoerceDate itself raises from starting a second, nested validation.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Evrania.Services.Outlook.Extension;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// The clear button is fetched with GetTemplateChild and the text box with
    /// TreeHelper.FindChild. Either part may be missing, and OnApplyTemplate null-checks both
    /// before wiring events.
    /// </summary>
    [TemplatePart(Name = "PART_ClearButton", Type = typeof(ImageButton))]
	[TemplatePart(Name = "PART_DatePickerTextBox", Type = typeof(DatePickerTextBox))]
	[StyleTypedProperty(Property = "ClearButtonStyle", StyleTargetType = typeof(ImageButton))]
	[StyleTypedProperty(Property = "ErrorTextStyle", StyleTargetType = typeof(ImageButton))]
	[StyleTypedProperty(Property = "DropDownButtonStyle", StyleTargetType = typeof(ImageButton))]
	[StyleTypedProperty(Property = "DatePickerTextBoxStyle", StyleTargetType = typeof(DatePickerTextBox))]
	public sealed class ExtendedDatePicker : DatePicker
	{
		/// <summary>
		/// These static brushes are the metadata defaults for the state brush properties registered
		/// below.
		/// </summary>
		private static readonly Brush DefaultDisabledBorderBrush = Brushes.DarkGray;

		private static readonly Brush DefaultHoverBorderBrush = Brushes.DimGray;

		private static readonly Brush DefaultActiveBorderBrush = Brushes.Black;

		private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.LightGray;

		private static readonly Brush DefaultHoverBackgroundBrush = Brushes.White;

		private static readonly Brush DefaultActiveBackgroundBrush = Brushes.White;

		private static readonly Brush DefaultDisabledForegroundBrush = Brushes.DarkGray;

		private static readonly Brush DefaultHoverForegroundBrush = Brushes.DimGray;

		private static readonly Brush DefaultActiveForegroundBrush = Brushes.Black;

		private static readonly Brush DefaultDisabledWatermarkBrush = Brushes.LightGray;

		private static readonly Brush DefaultHoverWatermarkBrush = Brushes.DarkGray;

		private static readonly Brush DefaultActiveWatermarkBrush = Brushes.LightGray;

		private static readonly Brush DefaultWatermarkBrush = Brushes.Gray;

		/// <summary>
		/// These names match the TemplatePart attributes on the class.
		/// </summary>
		private const string ClearButtonPartName = "PART_ClearButton";

		private const string TextBoxPartName = "PART_DatePickerTextBox";

		private ImageButton _clearButtonPart;

		private DatePickerTextBox _textBoxPart;

		/// <summary>
		/// Set once in the constructor and then used for every parse, every reformat, the default
		/// DatePattern, the default InputRegEx and the separator in NormalizeUserDate.
		/// </summary>
		private CultureInfo _culture;

		/// <summary>
		/// Re-entrancy guard. CoerceDate writes Text and SelectedDate, which raise TextChanged and
		/// SelectedDateChanged, and those handlers call CoerceDate again. While this flag is true,
		/// those nested calls return at once.
		/// </summary>
		private bool _isValidating;

		/// <summary>
		/// This class only stores the state brushes; no method here reads them, so any visual
		/// effect comes from the style or template.
		/// </summary>
		public static readonly DependencyProperty ActiveBackgroundBrushProperty = DependencyProperty.Register("ActiveBackgroundBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultActiveBackgroundBrush));

		public static readonly DependencyProperty HoverBackgroundBrushProperty = DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush));

		public static readonly DependencyProperty DisabledBackgroundBrushProperty = DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush));

		public static readonly DependencyProperty ActiveForegroundBrushProperty = DependencyProperty.Register("ActiveForegroundBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultActiveForegroundBrush));

		public static readonly DependencyProperty HoverForegroundBrushProperty = DependencyProperty.Register("HoverForegroundBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultHoverForegroundBrush));

		public static readonly DependencyProperty DisabledForegroundBrushProperty = DependencyProperty.Register("DisabledForegroundBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush));

		public static readonly DependencyProperty ActiveBorderBrushProperty = DependencyProperty.Register("ActiveBorderBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultActiveBorderBrush));

		public static readonly DependencyProperty HoverBorderBrushProperty = DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultHoverBorderBrush));

		public static readonly DependencyProperty DisabledBorderBrushProperty = DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultDisabledBorderBrush));

		public static readonly DependencyProperty KeepWatermarkOnGotFocusProperty = DependencyProperty.Register("KeepWatermarkOnGotFocus", typeof(bool), typeof(ExtendedDatePicker), new UIPropertyMetadata(false));

		public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(ExtendedDatePicker));

		public static readonly DependencyProperty WatermarkBrushProperty = DependencyProperty.Register("WatermarkBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultWatermarkBrush));

		public static readonly DependencyProperty ActiveWatermarkBrushProperty = DependencyProperty.Register("ActiveWatermarkBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultActiveWatermarkBrush));

		public static readonly DependencyProperty HoverWatermarkBrushProperty = DependencyProperty.Register("HoverWatermarkBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultHoverWatermarkBrush));

		public static readonly DependencyProperty DisabledWatermarkBrushProperty = DependencyProperty.Register("DisabledWatermarkBrush", typeof(Brush), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(DefaultDisabledWatermarkBrush));

		public static readonly DependencyProperty ErrorTextProperty = DependencyProperty.Register("ErrorText", typeof(string), typeof(ExtendedDatePicker));

		/// <summary>
		/// The key is internal, so only this assembly can write the flag; everyone else reads it
		/// through HasInvalidDateProperty. CoerceDate sets it, and the clear button,
		/// OnApplyTemplate and OnTemplateChanged reset it to false.
		/// </summary>
		internal static readonly DependencyPropertyKey HasInvalidDatePropertyKey = DependencyProperty.RegisterReadOnly("HasInvalidDate", typeof(bool), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(false));

		[Category("Layout")]
		[Localizability(LocalizationCategory.Label)]
		[Bindable(true)]
		public static readonly DependencyProperty HasInvalidDateProperty = HasInvalidDatePropertyKey.DependencyProperty;

		/// <summary>
		/// Changing the docking side triggers a new measure and arrange on both this control and
		/// its parent.
		/// </summary>
		public static readonly DependencyProperty ErrorTextDockingProperty = DependencyProperty.Register("ErrorTextDocking", typeof(Dock), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(Dock.Bottom, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange));

		public static readonly DependencyProperty ErrorTextMarginProperty = DependencyProperty.Register("ErrorTextMargin", typeof(Thickness), typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(new Thickness(0.0, 0.0, 0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsArrange));

		/// <summary>
		/// A regex matched against each chunk of typed text in PreviewTextInput. A blank value is
		/// replaced by a culture-derived character class.
		/// </summary>
		public static readonly DependencyProperty InputRegExProperty = DependencyProperty.Register("InputRegEx", typeof(string), typeof(ExtendedDatePicker));

		/// <summary>
		/// A custom format string used by every TryParseExact and ToString call here. Its length is
		/// also the threshold CoerceDate uses to tell that the user is still typing. A blank value
		/// falls back to the culture's short date pattern.
		/// </summary>
		public static readonly DependencyProperty DatePatternProperty = DependencyProperty.Register("DatePattern", typeof(string), typeof(ExtendedDatePicker));

		public static readonly DependencyProperty DatePickerTextBoxStyleProperty = DependencyProperty.Register("DatePickerTextBoxStyle", typeof(Style), typeof(ExtendedDatePicker));

		public static readonly DependencyProperty DropDownButtonStyleProperty = DependencyProperty.Register("DropDownButtonStyle", typeof(Style), typeof(ExtendedDatePicker));

		public static readonly DependencyProperty ClearButtonStyleProperty = DependencyProperty.Register("ClearButtonStyle", typeof(Style), typeof(ExtendedDatePicker));

		public static readonly DependencyProperty ErrorTextStyleProperty = DependencyProperty.Register("ErrorTextStyle", typeof(Style), typeof(ExtendedDatePicker));

		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ExtendedDatePicker));

		public static readonly DependencyProperty SelectedDateStringProperty = DependencyProperty.Register("SelectedDateString", typeof(string), typeof(ExtendedDatePicker));

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveBackgroundBrush
		{
			get
			{
				return (Brush)GetValue(ActiveBackgroundBrushProperty);
			}
			set
			{
				SetValue(ActiveBackgroundBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverBackgroundBrush
		{
			get
			{
				return (Brush)GetValue(HoverBackgroundBrushProperty);
			}
			set
			{
				SetValue(HoverBackgroundBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledBackgroundBrush
		{
			get
			{
				return (Brush)GetValue(DisabledBackgroundBrushProperty);
			}
			set
			{
				SetValue(DisabledBackgroundBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveForegroundBrush
		{
			get
			{
				return (Brush)GetValue(ActiveForegroundBrushProperty);
			}
			set
			{
				SetValue(ActiveForegroundBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverForegroundBrush
		{
			get
			{
				return (Brush)GetValue(HoverForegroundBrushProperty);
			}
			set
			{
				SetValue(HoverForegroundBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledForegroundBrush
		{
			get
			{
				return (Brush)GetValue(DisabledForegroundBrushProperty);
			}
			set
			{
				SetValue(DisabledForegroundBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveBorderBrush
		{
			get
			{
				return (Brush)GetValue(ActiveBorderBrushProperty);
			}
			set
			{
				SetValue(ActiveBorderBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverBorderBrush
		{
			get
			{
				return (Brush)GetValue(HoverBorderBrushProperty);
			}
			set
			{
				SetValue(HoverBorderBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledBorderBrush
		{
			get
			{
				return (Brush)GetValue(DisabledBorderBrushProperty);
			}
			set
			{
				SetValue(DisabledBorderBrushProperty, value);
			}
		}

		public bool KeepWatermarkOnGotFocus
		{
			get
			{
				return (bool)GetValue(KeepWatermarkOnGotFocusProperty);
			}
			set
			{
				SetValue(KeepWatermarkOnGotFocusProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public string Watermark
		{
			get
			{
				return (string)GetValue(WatermarkProperty);
			}
			set
			{
				SetValue(WatermarkProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush WatermarkBrush
		{
			get
			{
				return (Brush)GetValue(WatermarkBrushProperty);
			}
			set
			{
				SetValue(WatermarkBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush ActiveWatermarkBrush
		{
			get
			{
				return (Brush)GetValue(ActiveWatermarkBrushProperty);
			}
			set
			{
				SetValue(ActiveWatermarkBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush HoverWatermarkBrush
		{
			get
			{
				return (Brush)GetValue(HoverWatermarkBrushProperty);
			}
			set
			{
				SetValue(HoverWatermarkBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Brush DisabledWatermarkBrush
		{
			get
			{
				return (Brush)GetValue(DisabledWatermarkBrushProperty);
			}
			set
			{
				SetValue(DisabledWatermarkBrushProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public string ErrorText
		{
			get
			{
				return (string)GetValue(ErrorTextProperty);
			}
			set
			{
				SetValue(ErrorTextProperty, value);
			}
		}

		public bool HasInvalidDate => (bool)GetValue(HasInvalidDateProperty);

		[Bindable(true, BindingDirection.OneWay)]
		public Dock ErrorTextDocking
		{
			get
			{
				return (Dock)GetValue(ErrorTextDockingProperty);
			}
			set
			{
				SetValue(ErrorTextDockingProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public Thickness ErrorTextMargin
		{
			get
			{
				return (Thickness)GetValue(ErrorTextMarginProperty);
			}
			set
			{
				SetValue(ErrorTextMarginProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public string InputRegEx
		{
			get
			{
				return (string)GetValue(InputRegExProperty);
			}
			set
			{
				SetValue(InputRegExProperty, value);
			}
		}

		[Bindable(true, BindingDirection.OneWay)]
		public string DatePattern
		{
			get
			{
				return (string)GetValue(DatePatternProperty);
			}
			set
			{
				SetValue(DatePatternProperty, value);
			}
		}

		public Style DatePickerTextBoxStyle
		{
			get
			{
				return (Style)GetValue(DatePickerTextBoxStyleProperty);
			}
			set
			{
				SetValue(DatePickerTextBoxStyleProperty, value);
			}
		}

		public Style DropDownButtonStyle
		{
			get
			{
				return (Style)GetValue(DropDownButtonStyleProperty);
			}
			set
			{
				SetValue(DropDownButtonStyleProperty, value);
			}
		}

		public Style ClearButtonStyle
		{
			get
			{
				return (Style)GetValue(ClearButtonStyleProperty);
			}
			set
			{
				SetValue(ClearButtonStyleProperty, value);
			}
		}

		public Style ErrorTextStyle
		{
			get
			{
				return (Style)GetValue(ErrorTextStyleProperty);
			}
			set
			{
				SetValue(ErrorTextStyleProperty, value);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return (bool)GetValue(IsReadOnlyProperty);
			}
			set
			{
				SetValue(IsReadOnlyProperty, value);
			}
		}

		public string SelectedDateString
		{
			get
			{
				return (string)GetValue(SelectedDateStringProperty);
			}
			set
			{
				SetValue(SelectedDateStringProperty, value);
			}
		}

		/// <summary>
		/// Points the default style key at this type, so the theme style for ExtendedDatePicker is
		/// used instead of the base DatePicker style.
		/// </summary>
		static ExtendedDatePicker()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedDatePicker), new FrameworkPropertyMetadata(typeof(ExtendedDatePicker)));
		}

		/// <summary>
		/// _culture must be assigned before CheckInputRegEx and CheckDatePattern run, because both
		/// read its DateTimeFormat. SetCurrentValue sets the defaults without removing bindings
		/// that may be applied later.
		/// </summary>
		public ExtendedDatePicker()
		{
			SetValue(HasInvalidDatePropertyKey, false);
			_culture = OfficeCultureManager.GetWindowsCultureInfo();
			CheckInputRegEx();
			CheckDatePattern();
		}

		/// <summary>
		/// Only the clipboard string is coerced, not the text box contents after the paste, and the
		/// paste itself is not cancelled. A valid pasted date can update SelectedDate, while an
		/// unparseable one sets HasInvalidDate.
		/// </summary>
		private void DatePickerTextBox_PasteHandler(object sender, DataObjectPastingEventArgs eventArgs)
		{
			if (eventArgs.DataObject.GetDataPresent(typeof(string)))
			{
				string pastedDateInput = eventArgs.DataObject.GetData(typeof(string)) as string;
				CoerceDate(pastedDateInput, DateInputMode.TextInput);
			}
		}

		/// <summary>
		/// Revalidates the whole text on every edit. Short input is tolerated by CoerceDate while
		/// focus is inside, so partial typing is not flagged.
		/// </summary>
		private void DatePickerTextBox_TextChanged(object sender, TextChangedEventArgs eventArgs)
		{
			DatePickerTextBox textBox = sender as DatePickerTextBox;
			CoerceDate(textBox?.Text, DateInputMode.TextInput);
		}

		/// <summary>
		/// Once focus has left, the short-input exemption in CoerceDate no longer applies (unless
		/// the drop-down is open or the mouse is captured), so an incomplete date gets flagged
		/// here.
		/// </summary>
		private void DatePickerTextBox_LostFocus(object sender, RoutedEventArgs eventArgs)
		{
			DatePickerTextBox textBox = sender as DatePickerTextBox;
			CoerceDate(textBox?.Text, DateInputMode.TextInput);
		}

		/// <summary>
		/// The regex is rebuilt on each keystroke from the current InputRegEx. Marking the event
		/// handled drops the character. For example, with separator "/" the default class is
		/// "[0-9/]", so typing "a" is blocked. IsMatch succeeds if any character matches, so a
		/// multi-character composition passes if it contains one allowed character.
		/// </summary>
		private void DatePickerTextBox_PreviewTextInput(object sender, TextCompositionEventArgs eventArgs)
		{
			CheckInputRegEx();
			Regex inputRegEx = new Regex(InputRegEx);
			if (!inputRegEx.IsMatch(eventArgs.Text))
			{
				eventArgs.Handled = true;
			}
		}

		/// <summary>
		/// Escape redisplays SelectedDate through the Calendar path, discarding typed text that was
		/// not committed. Tab closes the drop-down but leaves the event unhandled, so focus still
		/// moves on. Up and Down are swallowed, and every other key passes through untouched.
		/// </summary>
		private void DatePickerTextBox_KeyDown(object sender, KeyEventArgs eventArgs)
		{
			Key key = eventArgs.Key;
			if (key != Key.Escape)
			{
				if (key != Key.Tab)
				{
					if (key != Key.Up && key != Key.Down)
					{
						return;
					}
					eventArgs.Handled = true;
				}
				else
				{
					this.SetCurrentValue(IsDropDownOpenProperty, false);
				}
			}
			else
			{
				DateTime? selectedDate = SelectedDate;
				CoerceDate(selectedDate?.ToString(DatePattern), DateInputMode.Calendar);
			}
		}

		/// <summary>
		/// Setting SelectedDate to null raises SelectedDateChanged, which runs CoerceDate in
		/// Calendar mode. The flag is then cleared explicitly afterwards as well.
		/// </summary>
		private void ClearButtonPart_Click(object sender, RoutedEventArgs eventArgs)
		{
			SelectedDate = null;
			SetValue(HasInvalidDatePropertyKey, false);
		}

		/// <summary>
		/// Pushes the newly selected date into the text box. A null selection produces a null
		/// string, which is written as the text.
		/// </summary>
		private void OnSelectedDateChanged(object sender, SelectionChangedEventArgs eventArgs)
		{
			DateTime? selectedDate = SelectedDate;
			CoerceDate(selectedDate?.ToString(DatePattern), DateInputMode.Calendar);
		}

		/// <summary>
		/// Closing the popup resyncs the text box with SelectedDate, even when no new date was
		/// picked.
		/// </summary>
		private void Calendar_Closed(object sender, RoutedEventArgs routedEventArgs)
		{
			DateTime? selectedDate = SelectedDate;
			CoerceDate(selectedDate?.ToString(DatePattern), DateInputMode.Calendar);
		}

		/// <summary>
		/// Central validation step. In Calendar mode it only reformats text and always ends with
		/// HasInvalidDate false. In TextInput mode it parses and range-checks the text and then
		/// commits or flags it. For example, with DatePattern "dd/MM/yyyy" (10 characters), typing
		/// "3/4" while focused has length 3, which is below 10, so the method clears the flag and
		/// returns with SelectedDate untouched. Calendar mode reads _textBoxPart.Text, so it relies
		/// on the template having supplied the text box.
		/// </summary>
		private void CoerceDate(string newDateString, DateInputMode inputMode)
		{
			if (_isValidating)
			{
				return;
			}
			_isValidating = true;
			CheckDatePattern();
			bool hasInvalidDate = false;
			// When newDateString is null, the lifted comparison yields false, so null input skips
			// this early exit and is fully validated.
			if ((IsDropDownOpen || base.IsKeyboardFocusWithin || base.IsMouseCaptureWithin) && newDateString?.Trim().Length < DatePattern.Length)
			{
				SetValue(HasInvalidDatePropertyKey, hasInvalidDate);
				_isValidating = false;
				return;
			}
			switch (inputMode)
			{
				// Nothing is written when the text already equals the formatted date, which avoids
				// a needless TextChanged.
				case DateInputMode.Calendar:
				{
					if (_textBoxPart.Text.Equals(newDateString))
					{
						break;
					}
					// Calendar values are redisplayed with DatePattern in the control's culture,
					// so later exact parsing of the text box matches.
					if (!string.IsNullOrWhiteSpace(newDateString) && DateTime.TryParseExact(newDateString, DatePattern, _culture, DateTimeStyles.AssumeLocal, out var dateValue))
					{
						newDateString = dateValue.ToString(DatePattern, _culture.DateTimeFormat);
					}
					// The resulting TextChanged calls CoerceDate, which returns immediately
					// because _isValidating is still true.
					_textBoxPart?.SetCurrentValue(TextBox.TextProperty, newDateString);
					break;
				}
				// An exact parse is tried first. Normalization is attempted only for non-blank
				// text whose length differs from the pattern's. For example, with a culture short
				// pattern "dd/MM/yyyy", the input "3/4/24" fails, gets normalized to "03/04/" plus
				// the current century's two digits plus "24", and is then parsed again.
				case DateInputMode.TextInput:
				{
					bool isParsed = DateTime.TryParseExact(newDateString, DatePattern, _culture, DateTimeStyles.AssumeLocal, out var result);
					if (!isParsed && !string.IsNullOrWhiteSpace(newDateString) && newDateString.Length != DatePattern.Length)
					{
						string normalizedDate = NormalizeUserDate(newDateString);
						if (!string.IsNullOrWhiteSpace(normalizedDate))
						{
							isParsed = DateTime.TryParseExact(normalizedDate, DatePattern, _culture, DateTimeStyles.AssumeLocal, out result);
						}
					}
					if (isParsed)
					{
						DateTime dateTime = result.Date;
						// DateTime.CompareTo(object) returns a positive value when SelectedDate is
						// null, so a first date always proceeds. Re-entering the already selected
						// date skips both the bounds checks and the write.
						if (dateTime.CompareTo(SelectedDate) != 0)
						{
							// Both display bounds are round-tripped through DatePattern so they
							// are compared at the pattern's precision. A date before
							// DisplayDateStart or after DisplayDateEnd is flagged invalid and is
							// not committed; for example, a date one day past DisplayDateEnd is
							// rejected.
							if (DisplayDateStart.HasValue && DateTime.TryParseExact(DisplayDateStart?.Date.ToString(DatePattern), DatePattern, _culture, DateTimeStyles.AssumeLocal, out var displayStart))
							{
								dateTime = displayStart.Date;
								if (dateTime.CompareTo(result.Date) > 0)
								{
									hasInvalidDate = true;
								}
							}
							if (DisplayDateEnd.HasValue)
							{
								if (DateTime.TryParseExact(DisplayDateEnd?.Date.ToString(DatePattern), DatePattern, _culture, DateTimeStyles.AssumeLocal, out var displayEnd))
								{
									dateTime = result.Date;
									if (dateTime.CompareTo(displayEnd.Date) > 0)
									{
										hasInvalidDate = true;
									}
								}
							}
							if (!hasInvalidDate)
							{
								// The resulting SelectedDateChanged returns early because of the
								// guard, so the user's typed text is not reformatted while they
								// are still typing.
								this.SetCurrentValue(SelectedDateProperty, result);
							}
						}
					}
					else
					{
						// Unparseable text is flagged, and SelectedDate keeps its previous value.
						hasInvalidDate = true;
					}
					break;
				}
			}
			// This is the only place the flag is written on the full path; the guard is released
			// after it.
			SetValue(HasInvalidDatePropertyKey, hasInvalidDate);
			_isValidating = false;
		}

		/// <summary>
		/// Called from the constructor and from every CoerceDate call, so clearing DatePattern at
		/// runtime restores the culture's short date pattern.
		/// </summary>
		private void CheckDatePattern()
		{
			if (!string.IsNullOrWhiteSpace(DatePattern))
			{
				return;
			}
			this.SetCurrentValue(DatePatternProperty, _culture.DateTimeFormat.ShortDatePattern);
		}

		/// <summary>
		/// Builds a character class of digits plus the culture's date separator. Letters are added
		/// when the short pattern contains "ddd" or "MMM" (day or month names). For example,
		/// separator "." gives "[0-9.]", where the dot is literal inside the class.
		/// </summary>
		private void CheckInputRegEx()
		{
			if (!string.IsNullOrWhiteSpace(InputRegEx))
			{
				return;
			}
			DateTimeFormatInfo dateTimeFormatInfo = _culture.DateTimeFormat;
			string inputRegEx = "[0-9" + dateTimeFormatInfo.DateSeparator + "]";
			if (dateTimeFormatInfo.ShortDatePattern.Contains("ddd") || dateTimeFormatInfo.ShortDatePattern.Contains("MMM"))
			{
				inputRegEx = "[a-zA-Z0-9" + dateTimeFormatInfo.DateSeparator + "]";
			}
			this.SetCurrentValue(InputRegExProperty, inputRegEx);
		}

		/// <summary>
		/// Splits both the input and the culture's short date pattern on each character of the
		/// separator. Both must have exactly three parts, otherwise the method returns null and the
		/// caller keeps the failed parse. Each numeric part is then padded or trimmed to the
		/// pattern part's width before being rejoined with the separator.
		/// </summary>
		private string NormalizeUserDate(string newDateString)
		{
			char[] trimChars = _culture.DateTimeFormat.DateSeparator.ToCharArray();
			string[] dateParts = newDateString.Split(trimChars);
			string[] patternParts = _culture.DateTimeFormat.ShortDatePattern.Split(trimChars);
			if (dateParts.Length != 3 || patternParts.Length != 3)
			{
				return null;
			}
			for (int i = 0; i < patternParts.Length; i++)
			{
				// Name parts such as "MMM" are left exactly as typed.
				if (patternParts[i].Contains("ddd") || patternParts[i].Contains("MMM"))
				{
					continue;
				}
				// The year test is case-insensitive, so "yy", "yyyy" and "Y" all count as year
				// parts.
				bool isYearPart = patternParts[i].IndexOf("y", StringComparison.OrdinalIgnoreCase) >= 0;
				int patternLength = patternParts[i].Length;
				int partLength = dateParts[i].Length;
				if (patternLength > partLength)
				{
					if (isYearPart)
					{
						string currentYear = DateTime.Now.Year.ToString();
						// Only a two-digit year is expanded, by prefixing the first two digits of
						// the current year. Years of any other length stay as typed.
						if (partLength == 2 && currentYear.Length > 2)
						{
							dateParts[i] = currentYear.Substring(0, 2) + dateParts[i];
						}
					}
					else
					{
						// A short day or month part is zero-padded to the pattern width. For
						// example, "3" against "dd" becomes "03".
						int count = patternLength - partLength;
						dateParts[i] = new string('0', count) + dateParts[i];
					}
				}
				else if (!isYearPart && patternLength < partLength)
				{
					// A day or month part that is wider than its pattern loses its leading zeros.
					// For example, "003" against "d" becomes "3". An all-zero part such as "00"
					// becomes empty, and the later parse fails.
					dateParts[i] = dateParts[i].TrimStart(new char[1]
					{
						'0'
					});
				}
			}
			return string.Join(_culture.DateTimeFormat.DateSeparator, dateParts);
		}

		/// <summary>
		/// The clear button is cast explicitly, so a template child of another type with that name
		/// throws, while a missing child yields null. The handlers for SelectedDateChanged and
		/// CalendarClosed are attached to this control itself, so they are attached even when
		/// neither part exists.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_clearButtonPart = (ImageButton)GetTemplateChild("PART_ClearButton");
			if (_clearButtonPart != null)
			{
				_clearButtonPart.Click += ClearButtonPart_Click;
			}
			_textBoxPart = TreeHelper.FindChild<DatePickerTextBox>(this, "PART_DatePickerTextBox");
			if (_textBoxPart != null)
			{
				DataObject.AddPastingHandler(_textBoxPart, DatePickerTextBox_PasteHandler);
				_textBoxPart.KeyDown += DatePickerTextBox_KeyDown;
				_textBoxPart.TextChanged += DatePickerTextBox_TextChanged;
				_textBoxPart.LostFocus += DatePickerTextBox_LostFocus;
				_textBoxPart.PreviewTextInput += DatePickerTextBox_PreviewTextInput;
				SetValue(HasInvalidDatePropertyKey, false);
			}
			SelectedDateChanged += OnSelectedDateChanged;
			CalendarClosed += Calendar_Closed;
		}

		/// <summary>
		/// This runs before the new template is applied, while _textBoxPart and _clearButtonPart
		/// still refer to the old parts, so their handlers can be detached here before
		/// OnApplyTemplate replaces the fields.
		/// </summary>
		protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
		{
			base.OnTemplateChanged(oldTemplate, newTemplate);
			SelectedDateChanged -= OnSelectedDateChanged;
			CalendarClosed -= Calendar_Closed;
			if (_textBoxPart != null)
			{
				DataObject.RemovePastingHandler(_textBoxPart, DatePickerTextBox_PasteHandler);
				_textBoxPart.KeyDown -= DatePickerTextBox_KeyDown;
				_textBoxPart.TextChanged -= DatePickerTextBox_TextChanged;
				_textBoxPart.LostFocus -= DatePickerTextBox_LostFocus;
				SetValue(HasInvalidDatePropertyKey, false);
			}
			if (_clearButtonPart != null)
			{
				_clearButtonPart.Click -= ClearButtonPart_Click;
			}
		}

		/// <summary>
		/// Escape closes the drop-down and is marked handled so it does not bubble further.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				this.SetCurrentValue(IsDropDownOpenProperty, false);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Closes the open drop-down when keyboard focus has moved to an element outside this
		/// control. Nothing happens if no element holds focus.
		/// </summary>
		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnIsKeyboardFocusWithinChanged(e);
			DependencyObject dependencyObject;
			if (IsDropDownOpen && !base.IsKeyboardFocusWithin && (dependencyObject = (Keyboard.FocusedElement as DependencyObject)) != null)
			{
				this.SetCurrentValue(IsDropDownOpenProperty, false);
			}
		}

		/// <summary>
		/// Calendar means SelectedDate is the source and the text box is updated. TextInput means
		/// the text is the source and SelectedDate is updated.
		/// </summary>
		private enum DateInputMode
		{
			Calendar,
			TextInput
		}
	}
}
