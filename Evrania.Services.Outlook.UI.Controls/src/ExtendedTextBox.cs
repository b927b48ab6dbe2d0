using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:Evrania.Services.Outlook.UI.Controls"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:Evrania.Services.Outlook.UI.Controls;assembly=Evrania.Services.Outlook.UI.Controls"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:ExtendedTextBox/>
    ///
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Watermarked", GroupName = "WatermarkedStates")]
    [TemplateVisualState(Name = "UnWatermarked", GroupName = "WatermarkedStates")]
    [TemplateVisualState(Name = "CommandResetEnabled", GroupName = "CommandStates")]
    [TemplateVisualState(Name = "CommandResetDisabled", GroupName = "CommandStates")]
    [TemplatePart(Name = ResetButtonPartName, Type = typeof (ImageButton))]
    [StyleTypedProperty(Property = ResetButtonStyleName, StyleTargetType = typeof (ImageButton))]
    public class ExtendedTextBox : TextBox
    {
        #region Defs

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
        /// Font size in device-independent units, used when no WatermarkFontSize is set.
        /// </summary>
        private static readonly double DefaultWatermarkFontSize = 12;

        /// <summary>
        /// Template authors must use this exact name for the reset ImageButton. It is matched
        /// through GetTemplateChild.
        /// </summary>
        internal const string ResetButtonPartName = "PART_ResetButton";
        internal const string ResetButtonStyleName = "ResetButtonStyle";

        private ImageButton _resetButtonPart;

        #endregion Defs

        #region Constructors

        /// <summary>
        /// Static field initializers run before this body, so the Default brushes already hold
        /// values when used as property defaults below.
        /// </summary>
        static ExtendedTextBox()
        {
            // HasText is read-only to callers: only this class holds the key, and the protected
            // setter uses it.
            HasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText", typeof (bool), typeof (ExtendedTextBox),
                new FrameworkPropertyMetadata(false));
            // HasTextProperty must be read from the key after RegisterReadOnly. Outside code can
            // bind to it but cannot set it.
            HasTextProperty = HasTextPropertyKey.DependencyProperty;

            ActiveBackgroundBrushProperty = DependencyProperty.Register("ActiveBackgroundBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultActiveBackgroundBrush));

            HoverBackgroundBrushProperty = DependencyProperty.Register("HoverBackgroundBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush));

            DisabledBackgroundBrushProperty = DependencyProperty.Register("DisabledBackgroundBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush));

            ActiveForegroundBrushProperty = DependencyProperty.Register("ActiveForegroundBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultActiveForegroundBrush));

            HoverForegroundBrushProperty = DependencyProperty.Register("HoverForegroundBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultHoverForegroundBrush));

            DisabledForegroundBrushProperty = DependencyProperty.Register("DisabledForegroundBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush));

            ActiveBorderBrushProperty = DependencyProperty.Register("ActiveBorderBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultActiveBorderBrush));

            HoverBorderBrushProperty = DependencyProperty.Register("HoverBorderBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultHoverBorderBrush));

            DisabledBorderBrushProperty = DependencyProperty.Register("DisabledBorderBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultDisabledBorderBrush));

            KeepWatermarkOnGotFocusProperty = DependencyProperty.Register("KeepWatermarkOnGotFocus", typeof (bool),
                typeof (ExtendedTextBox), new UIPropertyMetadata(false));

            WatermarkProperty = DependencyProperty.Register("Watermark", typeof (string), typeof (ExtendedTextBox));

            WatermarkFontSizeProperty = DependencyProperty.Register("WatermarkFontSize", typeof (double),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultWatermarkFontSize));

            WatermarkBrushProperty = DependencyProperty.Register("WatermarkBrush", typeof (Brush), typeof (ExtendedTextBox),
                new FrameworkPropertyMetadata(DefaultWatermarkBrush));

            ActiveWatermarkBrushProperty = DependencyProperty.Register("ActiveWatermarkBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultActiveWatermarkBrush));

            HoverWatermarkBrushProperty = DependencyProperty.Register("HoverWatermarkBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultHoverWatermarkBrush));

            DisabledWatermarkBrushProperty = DependencyProperty.Register("DisabledWatermarkBrush", typeof (Brush),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(DefaultDisabledWatermarkBrush));

            IsResetEnabledProperty = DependencyProperty.Register("IsResetEnabled", typeof (bool), typeof (ExtendedTextBox),
                new UIPropertyMetadata(false));

            // Registered under ResetButtonStyleName so the name matches the StyleTypedProperty
            // attribute on the class.
            ResetButtonStyleProperty = DependencyProperty.Register(ResetButtonStyleName, typeof (Style),
                typeof (ExtendedTextBox), new FrameworkPropertyMetadata(null, null));

            ResetCommandProperty = DependencyProperty.Register("ResetCommand", typeof (ICommand), typeof (ExtendedTextBox),
                new FrameworkPropertyMetadata(null, OnCommandChanged));

            // Makes the control look up its default style by the ExtendedTextBox type rather than
            // inheriting the plain TextBox look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ExtendedTextBox),
                new FrameworkPropertyMetadata(typeof (ExtendedTextBox)));

            _dType = DependencyObjectType.FromSystemType(typeof (ExtendedTextBox));

            // Enabling or disabling the box reruns UpdateVisualState, so the Disabled state and
            // its brushes follow IsEnabled immediately.
            IsEnabledProperty.OverrideMetadata(typeof (ExtendedTextBox),
                new UIPropertyMetadata(OnVisualStatePropertyChanged));
        }

        public ExtendedTextBox()
        {
        }

        #endregion Constructors

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The part is optional. A template without an ImageButton named PART_ResetButton gets
            // no reset button, and the reset visual state stays CommandResetDisabled.
            _resetButtonPart = GetTemplateChild(ResetButtonPartName) as ImageButton;

            if (_resetButtonPart != null)
            {
                SetResetCommandInternal();
                // Subscribed on each template application. OnTemplateChanged removes the handler
                // from the previous button so a swapped template leaves no stale subscription.
                _resetButtonPart.Click += OnResetButtonClickCallbacks;
            }

            UpdateVisualState();
        }

        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);

            if (_resetButtonPart != null)
            {
                // Runs before the new template's OnApplyTemplate replaces _resetButtonPart, so the
                // handler is removed from the old button instance.
                _resetButtonPart.Click -= OnResetButtonClickCallbacks;
            }
        }

        private DependencyObjectType DTypeThemeStyleKey
        {
            get { return _dType; }
        } // top level DependencyObjectType

        private static DependencyObjectType _dType;

        /// <summary>
        /// Shared callback for properties that affect visual states. It ignores objects that are
        /// not an ExtendedTextBox.
        /// </summary>
        private static void OnVisualStatePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var d = o as ExtendedTextBox;
            if (d != null)
            {
                d.UpdateVisualState(true);
            }
        }

        /// <summary>
        /// Picks one state per group from current properties, so any caller can run it at any time
        /// to resync the template. The CommonStates order gives Disabled precedence over MouseOver.
        /// In FocusStates, Focused or Unfocused follows IsKeyboardFocusWithin.
        /// </summary>
        protected virtual void UpdateVisualState(bool useTransitions = false,
            [CallerMemberName] string callerMember = null)
        {
            if (!IsEnabled)
            {
                VisualStateManager.GoToState(this, "Disabled", useTransitions);
            }
            else if (IsMouseOver)
            {
                VisualStateManager.GoToState(this, "MouseOver", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", useTransitions);
            }

            if (!IsKeyboardFocusWithin)
            {
                VisualStateManager.GoToState(this, "Unfocused", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "Focused", useTransitions);
            }

            // Equivalent to "KeepWatermarkOnGotFocus or not focused": with the flag off, a focused
            // box always shows UnWatermarked. Text of only spaces counts as empty and shows the
            // watermark.
            if (((!KeepWatermarkOnGotFocus) && (!IsFocused)) ||
                (KeepWatermarkOnGotFocus))
            {
                if (string.IsNullOrWhiteSpace(Text))
                {
                    VisualStateManager.GoToState(this, "Watermarked", useTransitions);
                }
                else
                {
                    VisualStateManager.GoToState(this, "UnWatermarked", useTransitions);
                }
            }
            else
            {
                VisualStateManager.GoToState(this, "UnWatermarked", useTransitions);
            }

            // The reset button is offered only when the template supplied it, IsResetEnabled is
            // set and the text has a non-whitespace character.
            if ((_resetButtonPart != null) && IsResetEnabled && !string.IsNullOrWhiteSpace(Text))
            {
                VisualStateManager.GoToState(this, "CommandResetEnabled", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "CommandResetDisabled", useTransitions);
            }
        }

        /// <summary>
        /// Focus loss changes the FocusStates group and can switch the watermark back on, so the
        /// states are recomputed.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            UpdateVisualState();
        }

        /// <summary>
        /// Focus gain changes the FocusStates group and can switch the watermark off, so the
        /// states are recomputed.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            UpdateVisualState();
        }

        /// <summary>
        /// Unless IsReadOnly is set, Space and Ctrl+V are handled here and marked Handled, so the
        /// base TextBox never processes them. Their text goes through TextInsert and obeys MaxLength.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (IsReadOnly)
                return;

            switch (e.Key)
            {
                case Key.Space:
                    TextInsert(" ", CaretIndex);
                    e.Handled = true;
                    break;
                case Key.V:
                    // Ctrl+V is taken over only when the clipboard holds text. Otherwise the key
                    // falls through to the default paste handling.
                    if (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) && Clipboard.ContainsText())
                    {
                        TextInsert(Clipboard.GetText(), CaretIndex);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    // Escape is consumed only when there is text. On an empty box it passes on to
                    // parents, for example to close a dialog.
                    if (HasText)
                    {
                        e.Handled = true;
                        // With no ResetCommand, Escape clears the text directly. With one, the
                        // command decides the reset, and Escape is still marked handled even when
                        // CanExecute is false.
                        if (ResetCommand == null)
                        {
                            SetValue(TextProperty, null);
                        }
                        else
                        {
                            if (ResetCommand.CanExecute(null))
                            {
                                ResetCommand.Execute(null);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Inserts text at index the way typing would, and respects MaxLength one character at a
        /// time. A null text or an index outside 0..Text.Length is a no-op. Example: MaxLength 5,
        /// Text "abc", inserting "xyz" at 3 gives "abcxy" with the caret at 5; the "z" is dropped.
        /// </summary>
        private void TextInsert(string text, int index)
        {
            if (text == null)
                return;

            if (index < 0 || index > Text.Length)
                return;

            // A non-empty selection is deleted first, so typed or pasted text replaces it rather
            // than being added beside it.
            if (SelectedText.Length > 0)
                TextRemove(index);

            var temp = Text;
            for (var i = 0; i < text.Length; i++)
            {
                // MaxLength 0 means no limit, as in TextBox. Once the limit is reached, later
                // characters are skipped and index stops advancing, so the caret lands after the
                // last character kept.
                if ((MaxLength == 0) || (temp.Length < MaxLength))
                {
                    temp = temp.Insert(index++, text[i].ToString());
                }
            }

            // Assigning Text once at the end raises a single TextChanged rather than one per
            // character.
            Text = temp;
            CaretIndex = index;
        }

        /// <summary>
        /// Removes SelectedText.Length characters starting at index, or one character if nothing is
        /// selected. index must be a valid position in Text, so 0 &lt;= index &lt; Text.Length;
        /// otherwise nothing changes. Example: "hello", index 1, selection length 3 gives "ho".
        /// </summary>
        private void TextRemove(int index)
        {
            if (index < 0 || index >= Text.Length)
                return;

            var temp = Text;
            if (SelectedText.Length > 0)
            {
                for (var i = 0; i < SelectedText.Length; i++)
                {
                    // Each Remove shifts the remaining characters left, so removing at the same
                    // index repeatedly deletes a contiguous run.
                    temp = temp.Remove(index, 1);
                }
            }
            else
            {
                temp = Text.Remove(index, 1);
            }

            Text = temp;
            CaretIndex = index;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // HasText counts any character, including whitespace, whereas the watermark and reset
            // states ignore whitespace-only text. For "   ", HasText is true and the box is
            // Watermarked.
            HasText = Text.Length >= 1;

            // Every text change, including the Text assignments in TextInsert and TextRemove,
            // refreshes the watermark and reset states.
            UpdateVisualState();
        }

        /// <summary>
        /// Clears the text only when no ResetCommand is set. When a command exists,
        /// SetResetCommandInternal has bound it to the button's Command, and the button runs it.
        /// Focus returns to the box so typing can resume.
        /// </summary>
        protected virtual void OnResetButtonClickCallbacks(object sender, RoutedEventArgs routedEventArgs)
        {
            if (ResetCommand == null)
            {
                SetValue(TextProperty, null);
                Focus();
            }
        }

        /// <summary>
        ///     Returns true if the TextBox has text
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public bool HasText
        {
            get
            {
                // The null check keeps the getter returning false if no value can be read.
                var result = GetValue(HasTextProperty);
                return result != null && (bool)result;
            }
            protected set { SetValue(HasTextPropertyKey, value); }
        }

        /// <summary>
        ///     The brush used for the active background
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ActiveBackgroundBrush
        {
            get { return (Brush) GetValue(ActiveBackgroundBrushProperty); }
            set { SetValue(ActiveBackgroundBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the hover background
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            get { return (Brush) GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the disabled background
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            get { return (Brush) GetValue(DisabledBackgroundBrushProperty); }
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the active foreground
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ActiveForegroundBrush
        {
            get { return (Brush) GetValue(ActiveForegroundBrushProperty); }
            set { SetValue(ActiveForegroundBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the hover foreground
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverForegroundBrush
        {
            get { return (Brush) GetValue(HoverForegroundBrushProperty); }
            set { SetValue(HoverForegroundBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the disabled foreground
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledForegroundBrush
        {
            get { return (Brush) GetValue(DisabledForegroundBrushProperty); }
            set { SetValue(DisabledForegroundBrushProperty, value); }
        }


        /// <summary>
        ///     The brush used for the active border
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ActiveBorderBrush
        {
            get { return (Brush) GetValue(ActiveBorderBrushProperty); }
            set { SetValue(ActiveBorderBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the hover border
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            get { return (Brush) GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the disabled border
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            get { return (Brush) GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }


        /// <summary>
        ///     Enable this to have the watermark still show when the TextBox has focus
        /// </summary>
        public bool KeepWatermarkOnGotFocus
        {
            get { return (bool) GetValue(KeepWatermarkOnGotFocusProperty); }
            set { SetValue(KeepWatermarkOnGotFocusProperty, value); }
        }

        /// <summary>
        ///     The string to display as the watermark.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string Watermark
        {
            get { return (string) GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        ///     The font size for the watermark.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public double WatermarkFontSize
        {
            get { return (double) GetValue(WatermarkFontSizeProperty); }
            set { SetValue(WatermarkFontSizeProperty, value); }
        }

        /// <summary>
        ///     The brush used for the watermark.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush WatermarkBrush
        {
            get { return (Brush) GetValue(WatermarkBrushProperty); }
            set { SetValue(WatermarkBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the watermark in the active state.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ActiveWatermarkBrush
        {
            get { return (Brush) GetValue(ActiveWatermarkBrushProperty); }
            set { SetValue(ActiveWatermarkBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the watermark in the hover state.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverWatermarkBrush
        {
            get { return (Brush) GetValue(HoverWatermarkBrushProperty); }
            set { SetValue(HoverWatermarkBrushProperty, value); }
        }

        /// <summary>
        ///     The brush used for the watermark in the disabled state.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledWatermarkBrush
        {
            get { return (Brush) GetValue(DisabledWatermarkBrushProperty); }
            set { SetValue(DisabledWatermarkBrushProperty, value); }
        }

        /// <summary>
        /// Copies ResetCommand onto the template's button. If the template is not applied yet, it
        /// forces ApplyTemplate. When the template has no PART_ResetButton, it does nothing.
        /// </summary>
        private void SetResetCommandInternal()
        {
            if (_resetButtonPart == null)
            {
                // ApplyTemplate runs OnApplyTemplate, which calls back here only after finding the
                // part. That second call sees a non-null part and does not apply the template
                // again.
                ApplyTemplate();
            }
            if (_resetButtonPart == null) return;
            if (ResetCommand != null)
            {
                _resetButtonPart.Command = ResetCommand;
            }
            else
            {
                _resetButtonPart.Command = null;
            }
        }

        /// <summary>
        ///     Indicate whether or not the reset button is enabled
        /// </summary>
        public bool IsResetEnabled
        {
            get { return (bool) GetValue(IsResetEnabledProperty); }
            set { SetValue(IsResetEnabledProperty, value); }
        }

        /// <summary>
        ///     The style of the reset button
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Style ResetButtonStyle
        {
            get { return (Style) GetValue(ResetButtonStyleProperty); }
            set { SetValue(ResetButtonStyleProperty, value); }
        }

        /// <summary>
        ///     The ICommand to invoke when the reset button is pressed
        /// </summary>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand ResetCommand
        {
            get { return (ICommand) GetValue(ResetCommandProperty); }
            set { SetValue(ResetCommandProperty, value); }
        }

        /// <summary>
        /// Runs on every ResetCommand change so the button always carries the current command,
        /// including null when it is cleared.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A direct cast is enough here, because this callback is attached only to a property
            // registered on ExtendedTextBox.
            var extendedTextBox = ((ExtendedTextBox) d);
            extendedTextBox.SetResetCommandInternal();
        }

        /// <summary>
        ///     Key for sending read-only HasText property externally
        /// </summary>
        private static readonly DependencyPropertyKey HasTextPropertyKey;

        /// <summary>
        ///     Returns true if the TextBox has text
        /// </summary>
        public static readonly DependencyProperty HasTextProperty;

        /// <summary>
        ///     Dependency property defining the background brush when active
        /// </summary>
        public static readonly DependencyProperty ActiveBackgroundBrushProperty;

        /// <summary>
        ///      Dependency property defining the background brush when mouseover
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundBrushProperty;

        /// <summary>
        ///      Dependency property defining the background brush when disabled
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty;

        /// <summary>
        ///     Dependency property defining the foreground brush when active
        /// </summary>
        public static readonly DependencyProperty ActiveForegroundBrushProperty;

        /// <summary>
        ///      Dependency property defining the foreground brush when mouseover
        /// </summary>
        public static readonly DependencyProperty HoverForegroundBrushProperty;

        /// <summary>
        ///      Dependency property defining the foreground brush when disabled
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty;

        /// <summary>
        ///     Dependency property defining the borderbrush when active
        /// </summary>
        public static readonly DependencyProperty ActiveBorderBrushProperty;

        /// <summary>
        ///      Dependency property defining the borderbrush when mouseover
        /// </summary>
        public static readonly DependencyProperty HoverBorderBrushProperty;

        /// <summary>
        ///      Dependency property defining the borderbrush when disabled
        /// </summary>
        public static readonly DependencyProperty DisabledBorderBrushProperty;

        /// <summary>
        ///      Dependency property indicating the watermark is still showing when focused
        /// </summary>
        public static readonly DependencyProperty KeepWatermarkOnGotFocusProperty;

        /// <summary>
        ///      Dependency property which specifies the watermark text to display.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty;

        /// <summary>
        ///      Dependency property which specifies the font size to use for the watermark.
        /// </summary>
        public static readonly DependencyProperty WatermarkFontSizeProperty;

        /// <summary>
        ///  Dependency property which specifies the brush to use for normal
        /// </summary>
        public static readonly DependencyProperty WatermarkBrushProperty;

        /// <summary>
        ///  Dependency property which specifies the brush to use for active
        /// </summary>
        public static readonly DependencyProperty ActiveWatermarkBrushProperty;

        /// <summary>
        ///  Dependency property which specifies the brush to use for mouseover
        /// </summary>
        public static readonly DependencyProperty HoverWatermarkBrushProperty;

        /// <summary>
        ///  Dependency property which specifies the brush to use for disabled
        /// </summary>
        public static readonly DependencyProperty DisabledWatermarkBrushProperty;

        #region ResetCommand

        /// <summary>
        ///     Reset button enabled - enables or collapses the reset button control
        /// </summary>
        public static readonly DependencyProperty IsResetEnabledProperty;

        /// <summary>
        ///     Dependency property for control style
        /// </summary>
        public static readonly DependencyProperty ResetButtonStyleProperty;

        /// <summary>
        ///     Dependency property defining the Reset Command for the
        ///     Reset button
        /// </summary>
        public static readonly DependencyProperty ResetCommandProperty;

        #endregion
    }
}
