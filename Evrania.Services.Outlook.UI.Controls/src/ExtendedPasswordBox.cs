/*
 * Keeps the real content of a WPF text box in the SecureString Password property, while Text only
 * mirrors it: a row of PasswordChar characters when masked, or the clear text when unmasked. Typed
 * text, Space, Back, Delete, Ctrl+V, clipboard paste and Escape are caught in preview handlers and
 * turned into an edit mode for SetText. SetText builds a new SecureString from the current
 * Password, caret and selection, and records in _caretIndex where the caret should end up.
 * Assigning that result to Password fires PasswordChangedCallback, which runs SetText(Sync), so
 * SyncText rebuilds Text and restores the caret. OnTextChanged, the reveal button, MaskedState and
 * PasswordChar all lead back into the same rebuild, and copy, cut and undo are blocked.
 */
#region namespace usings

using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

#endregion namespace usings

namespace Evrania.Services.Outlook.UI.Controls
{
	/// <summary>
	/// PasswordBox Control with Reveal and Reset buttons
	/// </summary>
	/// <inheritdoc />
	[TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Watermarked", GroupName = "WatermarkedStates")]
    [TemplateVisualState(Name = "UnWatermarked", GroupName = "WatermarkedStates")]
    [TemplateVisualState(Name = "CommandResetEnabled", GroupName = "CommandStates")]
    [TemplateVisualState(Name = "CommandResetDisabled", GroupName = "CommandStates")]

    [TemplatePart(Name = "PART_ResetButton", Type = typeof(ImageButton))]
    [TemplatePart(Name = RevealButtonPartName, Type = typeof(ImageButton))]

    [StyleTypedProperty(Property = "ResetButtonStyle", StyleTargetType = typeof(ImageButton))]
    [StyleTypedProperty(Property = RevealButtonStyleName, StyleTargetType = typeof(ImageButton))]
    public sealed class ExtendedPasswordBox : ExtendedTextBox
    {
        #region [Private Consts/ReadOnlys]

        /// <summary>
        /// Name of the template part that OnApplyTemplate wires up as the mask toggle; the
        /// TemplatePart attribute uses the same constant.
        /// </summary>
        private const string RevealButtonPartName = "PART_RevealButton";

        /// <summary>
        /// Name under which RevealButtonStyleProperty is registered, kept in one constant so the
        /// StyleTypedProperty attribute and the registration agree.
        /// </summary>
        private const string RevealButtonStyleName = "RevealButtonStyle";

        /// <summary>
        /// Default value of MaskedImageSourceProperty, assigned in the static constructor before
        /// that property is registered.
        /// </summary>
        private static readonly string DefaultMaskedImageSource;

        /// <summary>
        /// Default value of UnmaskedImageSourceProperty, assigned in the static constructor ahead
        /// of its registration.
        /// </summary>
        private static readonly string DefaultUnmaskedImageSource;

        #endregion [Private Consts/ReadOnlys]
        #region [Private Fields]

        /// <summary>
        /// Reveal button found in the applied template, or null when the template has no such part;
        /// it is kept so its Click handler can be removed when the template changes.
        /// </summary>
        private ImageButton _revealButtonPart;

        /// <summary>
        /// Saving caret position
        /// </summary>
        private int _caretIndex;

        /// <summary>
        /// DependencyObjectType for this class, computed once in the static constructor and
        /// returned by DTypeThemeStyleKey.
        /// </summary>
        private static DependencyObjectType _dType;

        #endregion [Private Fields]
        #region [Static Constructor]

        /// <summary>
        /// The two default strings are assigned first because the image source registrations read
        /// them as defaults; if they were assigned after the registrations, those defaults would be
        /// null.
        /// </summary>
        static ExtendedPasswordBox()
        {
            DefaultMaskedImageSource =
                @"M12.804 9c1.038-1.793 2.977-3 5.196-3 3.311 0 6 2.689 6 6s-2.689 6-6 6c-2.219 0-4.158-1.207-5.196-3h-3.804l-1.506-1.503-1.494 1.503-1.48-1.503-1.52 1.503-3-3.032 2.53-2.968h10.274zm7.696 1.5c.828 0 1.5.672 1.5 1.5s-.672 1.5-1.5 1.5-1.5-.672-1.5-1.5.672-1.5 1.5-1.5z";

            DefaultUnmaskedImageSource =
                @"M4.811 4l13.186 15.714-1.521 1.286-5.046-6h-2.43l-1.506-1.503-1.494 1.503-1.48-1.503-1.52 1.503-3-3.032 2.53-2.968h3.866l-3.117-3.714 1.532-1.286zm6.156 5h1.837c1.038-1.793 2.977-3 5.196-3 3.311 0 6 2.689 6 6 0 3.143-2.421 5.724-5.498 5.979l-7.535-8.979zm9.533 1.5c.828 0 1.5.672 1.5 1.5s-.672 1.5-1.5 1.5-1.5-.672-1.5-1.5.672-1.5 1.5-1.5z";

            // MaskedState starts as Masked, and each change runs SyncText with no caret, which
            // rebuilds Text and puts the caret at the end of the password.
            MaskedStateProperty = DependencyProperty.Register(
                nameof(MaskedState), typeof(ExtendedPasswordBoxMaskStateNames), typeof(ExtendedPasswordBox),
                new FrameworkPropertyMetadata(ExtendedPasswordBoxMaskStateNames.Masked, MaskedStatePropertyChangedCallback));

            RevealButtonStyleProperty = DependencyProperty.Register(
                RevealButtonStyleName, typeof(Style), typeof(ExtendedPasswordBox), new FrameworkPropertyMetadata());

            // Both image sources carry AffectsRender, so changing either one requests a new render
            // pass of the control.
            MaskedImageSourceProperty = DependencyProperty.Register(
                nameof(MaskedImageSource), typeof(string), typeof(ExtendedPasswordBox),
                new FrameworkPropertyMetadata(DefaultMaskedImageSource, FrameworkPropertyMetadataOptions.AffectsRender));

            UnmaskedImageSourceProperty = DependencyProperty.Register(
                nameof(UnmaskedImageSource), typeof(string), typeof(ExtendedPasswordBox),
                new FrameworkPropertyMetadata(DefaultUnmaskedImageSource, FrameworkPropertyMetadataOptions.AffectsRender));

            // The default mask character is '●'; changing it rebuilds Text through SetText(Sync)
            // at the saved caret.
            PasswordCharProperty = DependencyProperty.Register(
                nameof(PasswordChar),
                typeof(char),
                typeof(ExtendedPasswordBox),
                new UIPropertyMetadata('●', OnPasswordCharChanged));

            // Password defaults to null, and the code that reads it uses null-conditional access
            // or ToUnsecureString, so an unset password acts as an empty one.
            PasswordProperty = DependencyProperty.Register(
                nameof(Password),
                typeof(SecureString),
                typeof(ExtendedPasswordBox),
                new PropertyMetadata(null, PasswordChangedCallback));

            // Points the default style key at this type, so the theme style for
            // ExtendedPasswordBox is looked up instead of the base class style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedPasswordBox), new FrameworkPropertyMetadata(typeof(ExtendedPasswordBox)));

            _dType = DependencyObjectType.FromSystemType(typeof(ExtendedPasswordBox));

            // The IsEnabled metadata override adds a visual-state refresh on every change and a
            // coercion that sets the box back to masked when it becomes disabled.
            IsEnabledProperty.OverrideMetadata(typeof(ExtendedPasswordBox), new UIPropertyMetadata(true, OnVisualStatePropertyChanged, CoerceIsEnabledPropertyCallback));
        }

        #endregion [Static Constructor]
        #region [Constructor]

        public ExtendedPasswordBox()
        {
            // Undo is switched off and its limit is set to zero, so the text box keeps no undo
            // history of earlier Text values.
            IsUndoEnabled = false;

            UndoLimit = 0;

            // The box starts masked when it is constructed and again on each Loaded, so a box
            // reloaded after a reveal shows the mask again; SetCurrentValue leaves any binding on
            // MaskedState in place.
            SetCurrentValue(MaskedStateProperty, ExtendedPasswordBoxMaskStateNames.Masked);

            Loaded += (sender, args) =>
            {
                SetCurrentValue(MaskedStateProperty, ExtendedPasswordBoxMaskStateNames.Masked);
            };

            //// Intercepts cut, copy and undo
            CommandManager.AddPreviewCanExecuteHandler(this, OnPreviewCanExecuteCommand);

            //// Intercepts clipboard paste
            DataObject.AddPastingHandler(this, OnPaste);
        }

        #endregion [Constructor]
        #region [Private Properties]

        private DependencyObjectType DTypeThemeStyleKey => _dType;

        #endregion [Private Properties]
        #region [Private Methods]
        #region [Override Methods]

        /// <summary>
        /// Looks up the reveal button once the base template is applied and hooks its Click to
        /// toggle MaskedState; a template without that part has no toggle.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _revealButtonPart = (ImageButton)GetTemplateChild(RevealButtonPartName);

            if (_revealButtonPart != null)
            {
                _revealButtonPart.Click += OnRevealButtonPartClickCallbacks;
            }
        }

        /// <summary>
        /// Unhooks Click from the previous reveal button when the template is replaced, so a
        /// discarded button no longer toggles this box; OnApplyTemplate then hooks the new one.
        /// </summary>
        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);

            if (_revealButtonPart != null)
            {
                _revealButtonPart.Click -= OnRevealButtonPartClickCallbacks;
            }
        }

        #endregion [Override Methods]

        /// <summary>
        /// Masked becomes Unmasked and any other value becomes Masked. The MaskedState change
        /// callback rebuilds Text, and Focus gives keyboard focus back to the box after the button
        /// click.
        /// </summary>
        private void OnRevealButtonPartClickCallbacks(object sender, RoutedEventArgs args)
        {
            ExtendedPasswordBoxMaskStateNames current =
                (MaskedState == ExtendedPasswordBoxMaskStateNames.Masked)
                    ? ExtendedPasswordBoxMaskStateNames.Unmasked
                    : ExtendedPasswordBoxMaskStateNames.Masked;

            SetCurrentValue(MaskedStateProperty, current);

            Focus();
        }

        /// <summary>
        /// Runs the ExtendedTextBox coercion first, when there is one, and keeps its result. If the
        /// box ends up disabled while unmasked, MaskedState is set to Masked, so disabling the box
        /// hides the clear text.
        /// </summary>
        private static object CoerceIsEnabledPropertyCallback(DependencyObject sender, object value)
        {
            ExtendedPasswordBox control = (ExtendedPasswordBox)sender;

            value = IsEnabledProperty.GetMetadata(typeof(ExtendedTextBox)).CoerceValueCallback?.Invoke(sender, value) ?? value;

            if (((bool)value == false) && (control.MaskedState == ExtendedPasswordBoxMaskStateNames.Unmasked))
            {
                control.MaskedState = ExtendedPasswordBoxMaskStateNames.Masked;
            }

            return value;
        }

        /// <summary>
        /// Shared change callback that redraws the visual states with transitions.
        /// </summary>
        private static void OnVisualStatePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            if (o is ExtendedPasswordBox d)
            {
                d.UpdateVisualState(true);
            }
        }

        protected override void UpdateVisualState(bool useTransitions = false, [System.Runtime.CompilerServices.CallerMemberName] string callerMember = null)
        {
            base.UpdateVisualState(useTransitions, callerMember);
        }

        #endregion [Private Methods]
        #region [Public Properties]

        #region MaskedState Get/Set Property

        public static readonly DependencyProperty MaskedStateProperty;

        /// <summary>
        /// Gets the Masked State of the Password Box
        /// </summary>
        [Bindable(BindableSupport.Yes, BindingDirection.OneWay)]
        public ExtendedPasswordBoxMaskStateNames MaskedState
        {
            get => (ExtendedPasswordBoxMaskStateNames)GetValue(MaskedStateProperty);

            set => SetValue(MaskedStateProperty, value);
        }

        /// <summary>
        /// SyncText gets no caret here, so after a reveal or hide the caret goes to the end of the
        /// password.
        /// </summary>
        private static void MaskedStatePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedPasswordBox obj = (ExtendedPasswordBox)d;
            obj?.SyncText();
        }

        #endregion MaskedState Get/Set Property
        #region RevealButtonStyle Get/Set Property

        public static readonly DependencyProperty RevealButtonStyleProperty;

        /// <summary>
        /// Gets the Reveal Button's <see cref="ImageButton"/> Style.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Style RevealButtonStyle
        {
            get => (Style)GetValue(RevealButtonStyleProperty);

            set => SetValue(RevealButtonStyleProperty, value);
        }

        #endregion RevealButtonStyle Get/Set Property

        #region MaskedImageSource Get/Set Property

        public static readonly DependencyProperty MaskedImageSourceProperty;

        /// <summary>
        /// Gets the Masked Image Source for the Masked/Unmasked Button
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string MaskedImageSource
        {
            get => (string)GetValue(MaskedImageSourceProperty);

            set => SetValue(MaskedImageSourceProperty, value);
        }

        #endregion MaskedImageSource Get/Set Property

        #region UnmaskedImageSource Get/Set Property

        public static readonly DependencyProperty UnmaskedImageSourceProperty;

        /// <summary>
        /// Gets the UnMasked Image Source for the Masked/Unmasked Button
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string UnmaskedImageSource
        {
            get => (string)GetValue(UnmaskedImageSourceProperty);

            set => SetValue(UnmaskedImageSourceProperty, value);
        }

        #endregion UnmaskedImageSource Get/Set Property
        #region [PasswordChar Get/Set Property]

        public static readonly DependencyProperty PasswordCharProperty;

        /// <summary>
        /// <para>Character used to mask the text in this box so that the user cannot see the password that they are typing.</para>
        /// <para>NOTE: While masked, the regular Text property returns a string of equal length to the input, made up of only
        /// the <see cref="PasswordChar"/> character.</para>
        /// <para>Use the <see cref="Password"/> property to get the password as a secure string.</para>
        /// </summary>
        public char PasswordChar
        {
            get => (char)GetValue(PasswordCharProperty);

            set => SetValue(PasswordCharProperty, value);
        }

        private static void OnPasswordCharChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is ExtendedPasswordBox d)
            {
                d.OnPasswordCharChanged((char)e.OldValue, (char)e.NewValue);
            }
        }

        /// <summary>
        /// Rebuilds Text with the new mask character; SetText(Sync) puts the caret back where the
        /// last edit left it.
        /// </summary>
        private void OnPasswordCharChanged(char oldValue, char newValue)
        {
            SetText(ExtendedPasswordBoxEditModeNames.Sync);
        }

        #endregion

        #region [Password SecureString Get/Set Property]

        public static readonly DependencyProperty PasswordProperty;

        /// <summary>
        /// Gets or sets the <see cref="SecureString"/> password in the <see cref="PasswordBox"/>
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true, BindingDirection.TwoWay)]
        public SecureString Password
        {
            [SecurityCritical]
            get => (SecureString)GetValue(PasswordProperty);

            set => SetValue(PasswordProperty, value);
        }

        #region [PasswordChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)]

        /// <summary>
        /// Every assignment of a different SecureString to Password lands here and reaches SyncText
        /// through SetText(Sync); this is how edits made by the input handlers show up in Text.
        /// </summary>
        [SecuritySafeCritical]
        private static void PasswordChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is ExtendedPasswordBox d)
            {
                d.PasswordChangedCallback((SecureString)e.OldValue, (SecureString)e.NewValue);
            }
        }

        [SecurityCritical]
        private void PasswordChangedCallback(SecureString oldValue, SecureString newValue)
        {
            SetText(ExtendedPasswordBoxEditModeNames.Sync);
        }

        #endregion

        #endregion

        #endregion [Public Properties]
        #region [Event Handler Methods]

        #region [EVENT HANDLER: ClipboardPasted(object sender, DataObjectPastingEventArgs e)]

        /// <summary>
        /// When Unicode text is available, it is inserted into the SecureString at the caret,
        /// replacing any selection, and CancelCommand stops the TextBox from pasting the clear text
        /// into Text. When no text is offered, the handler returns without cancelling.
        /// </summary>
        [SecuritySafeCritical]
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                return;
            }

            Password = SetText(ExtendedPasswordBoxEditModeNames.Insert, e.SourceDataObject.GetData(DataFormats.UnicodeText) as string);

            e.CancelCommand();
        }

        #endregion

        #region [EVENT HANDLER: OnPreviewCanExecuteCommand(object sender, CanExecuteRoutedEventArgs e)]

        /// <summary>
        /// Marks Copy, Cut and Undo as not executable and as handled during the preview phase, so
        /// they stay unavailable on this box; other commands pass through untouched.
        /// </summary>
        private void OnPreviewCanExecuteCommand(object sender,
            CanExecuteRoutedEventArgs e)
        {
            if ((e.Command == ApplicationCommands.Copy) ||
                (e.Command == ApplicationCommands.Cut) ||
                (e.Command == ApplicationCommands.Undo))
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }

        #endregion

        #region [OVERRIDE: OnPreviewTextInput (TextCompositionEventArgs e)]

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        [SecuritySafeCritical]
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // A read-only box leaves the input to the base TextBox, which ignores it.
            if (IsReadOnly)
            {
                return;
            }

            // Empty input, and input that arrives while Return is held down, is swallowed without
            // an edit, so pressing Enter adds no character to the password.
            e.Handled = string.IsNullOrEmpty(e.Text) || ((Keyboard.GetKeyStates(Key.Return) & KeyStates.Down) > 0);

            if (e.Handled)
            {
                return;
            }

            // Picks the edit mode: a selection is replaced, a caret at or past the end of Text
            // appends, and any other caret position inserts. Example: Text of length 3 with caret
            // 3 and no selection takes Append.
            if (SelectionLength > 0)
            {
                Password = SetText(ExtendedPasswordBoxEditModeNames.Replace, e.Text);
            }
            else if (CaretIndex >= Text.Length)
            {
                Password = SetText(ExtendedPasswordBoxEditModeNames.Append, e.Text);
            }
            else
            {
                Password = SetText(ExtendedPasswordBoxEditModeNames.Insert, e.Text);
            }

            // The input is marked handled before the base call, so the base TextBox treats it as
            // already consumed; Text is rebuilt from Password instead.
            e.Handled = true;

            base.OnPreviewTextInput(e);
        }

        #endregion

        #region [OVERRIDE: OnPreviewKeyDown(KeyEventArgs e) events|keys]

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        [SecuritySafeCritical]
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // A read-only box takes no Space, Back, Delete, Ctrl+V or Escape edits.
            if (IsReadOnly)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Space:
                    {
                        // Space is entered here as a one-character Insert edit and marked handled.
                        Password = SetText(ExtendedPasswordBoxEditModeNames.Insert, " ");

                        e.Handled = true;

                        break;
                    }

                // Back and Delete become SecureString edits and are marked handled, so the TextBox
                // does not remove characters from Text on its own.
                case Key.Back:
                    {
                        Password = SetText(ExtendedPasswordBoxEditModeNames.Back);

                        e.Handled = true;

                        break;
                    }

                case Key.Delete:
                    {
                        Password = SetText(ExtendedPasswordBoxEditModeNames.Delete);

                        e.Handled = true;

                        break;
                    }

                // Ctrl+V inserts the clipboard text directly; if the clipboard holds no text, the
                // key stays unhandled and goes on to the base class.
                case Key.V:
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                        {
                            if (Clipboard.ContainsText())
                            {
                                Password = SetText(ExtendedPasswordBoxEditModeNames.Insert, Clipboard.GetText());

                                e.Handled = true;
                            }
                        }

                        break;
                    }

                // Escape acts only when the box has text, and the key is then marked handled. With
                // no ResetCommand, Password is set to null and the change callback empties Text;
                // otherwise the command runs if it can execute.
                case Key.Escape:
                    {
                        if (HasText)
                        {
                            e.Handled = true;

                            if (ResetCommand == null)
                            {
                                SetValue(PasswordProperty, null);
                            }
                            else if (ResetCommand.CanExecute(null))
                            {
                                ResetCommand.Execute(null);
                            }
                        }

                        break;
                    }

                // Return makes no edit here and goes on to the base handler; OnPreviewTextInput
                // drops the text input that comes with it.
                case Key.Return:
                    {
                        break;
                    }
            }

            base.OnPreviewKeyDown(e);
        }

        #endregion

        #region [OVERRIDE: OnTextChanged(TextChangedEventArgs e)]

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // Resyncs whenever Text and Password differ in length, which covers Text set outside
            // the input handlers; an empty Text clears the password. Example: Text "" with
            // Password null compares 0 with null and takes Clear. An empty SecureString is
            // assigned and the callback rebuilds an empty Text. On that pass both lengths are 0,
            // so the cycle ends.
            if (Text.Length != Password?.Length)
            {
                Password = SetText((Text == "") ? ExtendedPasswordBoxEditModeNames.Clear : ExtendedPasswordBoxEditModeNames.Sync);
            }
        }

        #endregion

        #region [OVERRIDE: OnLostFocus(RoutedEventArgs e)]

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            // Refreshes the visual states without transitions after focus leaves.
            UpdateVisualState(false);
        }

        #endregion

        #endregion [Event Handler Methods]
        #region [Helpers]

        #region [SetText(...)]

        /// <summary>
        /// Computes the SecureString that an edit should produce but does not assign it; the caller
        /// assigns the result to Password, whose callback re-enters here in Sync mode to rebuild
        /// Text. Each edit stores in _caretIndex where the caret must land after that rebuild. When
        /// a mode's guard fails, the current Password comes back unchanged, or a new empty
        /// SecureString when Password is null.
        /// </summary>
        [SecurityCritical]
        private SecureString SetText(ExtendedPasswordBoxEditModeNames editMode, string text = null)
        {
            SecureString password = Password ?? new SecureString();

            switch (editMode)
            {
                case ExtendedPasswordBoxEditModeNames.Append:
                    {
                        // Runs only with non-null text and a caret within 0..Password length. The
                        // text goes in at Password length, or at the caret when Password is null,
                        // and the caret moves by the text length. Example: password "ab", caret 2,
                        // text "c" gives "abc" and _caretIndex 3.
                        if ((text != null) && (CaretIndex >= 0) && !(CaretIndex > Password?.Length))
                        {
                            string unSecure = Password.ToUnsecureString();

                            _caretIndex = CaretIndex + text.Length;

                            password = (unSecure.Insert(Password?.Length ?? CaretIndex, text) + "").ToSecureString() ?? new SecureString();
                        }

                        break;
                    }

                case ExtendedPasswordBoxEditModeNames.Insert:
                    {
                        if ((text != null) && (CaretIndex >= 0) && !(CaretIndex > Password?.Length))
                        {
                            // With a selection, a nested Delete edit removes the selected range
                            // first and the text is inserted into that result; otherwise it goes
                            // into the current password. Example: password "abcd", caret 1, no
                            // selection, text "X" gives "aXbcd" with _caretIndex 2.
                            string unSecure = (SelectionLength > 0)
                                ? SetText(ExtendedPasswordBoxEditModeNames.Delete).ToUnsecureString()
                                : Password.ToUnsecureString();

                            _caretIndex = CaretIndex + text.Length;

                            password = (unSecure.Insert(CaretIndex, text) + "").ToSecureString() ?? new SecureString();
                        }

                        break;
                    }

                case ExtendedPasswordBoxEditModeNames.Replace:
                    {
                        // Runs Delete and then Insert; Insert removes the selection itself before
                        // inserting, and its result is the value returned.
                        if ((text != null) || (password.Length > 0))
                        {
                            password = SetText(ExtendedPasswordBoxEditModeNames.Delete, text);

                            password = SetText(ExtendedPasswordBoxEditModeNames.Insert, text);
                        }

                        break;
                    }

                case ExtendedPasswordBoxEditModeNames.Back:
                    {
                        // Skipped when Password has length 0, or when there is neither a selection
                        // nor a caret past 0. A selection is removed and the caret goes to its
                        // start; otherwise the character before the caret is removed and the caret
                        // steps back one. Example: password "abc", caret 2 gives "ac" with
                        // _caretIndex 1.
                        if (!(Password?.Length <= 0) && ((CaretIndex > 0) || (SelectionLength > 0)))
                        {
                            string unSecure = Password.ToUnsecureString();

                            _caretIndex = CaretIndex;

                            if (SelectionLength > 0)
                            {
                                password =
                                    (unSecure.Remove(SelectionStart,
                                        (SelectionLength == 0) ? 1 : SelectionLength) + "").ToSecureString() ?? new SecureString();

                                _caretIndex = SelectionStart;
                            }
                            else
                            {
                                password = (unSecure.Remove(--_caretIndex, 1) + "").ToSecureString() ?? new SecureString();
                            }
                        }

                        break;
                    }

                case ExtendedPasswordBoxEditModeNames.Delete:
                    {
                        // Skipped when Password has length 0 or the caret is at or past its end.
                        // Removes the selection, or with no selection the one character at
                        // SelectionStart, and the caret stays where it was. Example: password
                        // "abc", caret 1 gives "ac" with _caretIndex 1.
                        if (!(Password?.Length <= 0) && (SelectionLength >= 0) && !(CaretIndex >= Password?.Length))
                        {
                            string unSecure = Password.ToUnsecureString();

                            _caretIndex = CaretIndex;

                            password = (unSecure.Remove(SelectionStart, (SelectionLength == 0) ? 1 : SelectionLength) + "").ToSecureString() ?? new SecureString();
                        }

                        break;
                    }

                case ExtendedPasswordBoxEditModeNames.Clear:
                    {
                        // Moves both the live caret and the saved one to 0 and yields an empty
                        // SecureString.
                        _caretIndex = CaretIndex = 0;

                        password = new SecureString();

                        break;
                    }

                // Sync leaves the password as it is; it only rebuilds Text from it and puts the
                // caret back at _caretIndex.
                case ExtendedPasswordBoxEditModeNames.Sync:
                //fall through

                default:
                    {
                        SyncText(_caretIndex);

                        break;
                    }
            }

            return password;
        }

        #endregion

        #region [SyncText()]

        /// <summary>
        /// Writes the display form of Password into Text, then sets the caret, so the caret lands
        /// at the computed position after Text is replaced. A caret of -1 means none was given: it
        /// then goes to the end of the password, or stays at CaretIndex when Password is null.
        /// </summary>
        [SecurityCritical]
        private void SyncText(int caret = -1)
        {
            if (caret == -1)
            {
                caret = Password?.Length ?? CaretIndex;
            }

            if (MaskedState == ExtendedPasswordBoxMaskStateNames.Masked)
            {
                StringBuilder maskTextBuilder = new StringBuilder();

                // Masked Text is PasswordChar repeated once per password character, so its length
                // matches the password and OnTextChanged does not resync again; with '●', a
                // three-character password shows as "●●●".
                Text = maskTextBuilder.Append(Enumerable.Repeat(PasswordChar, Password?.Length ?? 0).ToArray()).ToString();
            }
            else
            {
                // Unmasked Text is the clear password; a null Password becomes an empty string
                // through ToUnsecureString.
                Text = (Password.ToUnsecureString() + "");
            }

            CaretIndex = caret;
        }

        #endregion

        #endregion [Helpers]
    }
}
