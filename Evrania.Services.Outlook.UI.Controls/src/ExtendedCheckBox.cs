/*
 * Extends the WPF CheckBox with many dependency properties (mark and border sizes, margins,
 * alignments, text layout, mark strings, and brushes for normal, hover and disabled variants of
 * the unchecked, checked and indeterminate states), plus Space-key handling. None of these
 * properties is read inside the class, so they act only through whatever style binds to them. The
 * static constructor points the default style key at this type, so WPF looks up the default style
 * by ExtendedCheckBox rather than CheckBox. Defaults come from private constants: colour strings
 * become one shared SolidColorBrush per property when the type initializes, and many control-level
 * constants alias mark constants so they change together. Keyboard handling shares one flag:
 * PreviewKeyDown sets it, and KeyUp either clears it or, when it was never set, flips IsChecked on
 * Space.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Control class derived from standard CheckBox
    /// </summary>
    public class ExtendedCheckBox : CheckBox
    {
        #region Private Fields
        /// <summary>
        /// Colour defaults are kept as hex strings and only become brushes in the registrations
        /// below, through ColorConverter.ConvertFromString. A string the converter cannot parse
        /// would throw during type initialization, and every later use of the class would then
        /// fail. Mark border defaults: #c2c2c2 for normal and indeterminate, #d9d9d9 for checked,
        /// and #d2d2d2 for all hover and disabled variants.
        /// </summary>
        private const string DefaultMarkBorderBrush = "#c2c2c2";
        private const string DefaultMarkIndeterminedBorderBrush = "#c2c2c2";
        private const string DefaultMarkHoverBorderBrush = "#d2d2d2";
        private const string DefaultMarkCheckedBorderBrush = "#d9d9d9";
        private const string DefaultMarkHoverCheckedBorderBrush = "#d2d2d2";
        private const string DefaultMarkHoverIndeterminedBorderBrush = "#d2d2d2";
        private const string DefaultMarkDisabledBorderBrush = "#d2d2d2";
        private const string DefaultMarkDisabledCheckedBorderBrush = "#d2d2d2";
        private const string DefaultMarkDisabledIndeterminedBorderBrush = "#d2d2d2";
        /// <summary>
        /// Mark fill defaults: only the checked fill, #000000, stands apart. Normal and
        /// indeterminate use #c2c2c2, and every hover and disabled variant uses #d2d2d2.
        /// </summary>
        private const string DefaultMarkFill = "#c2c2c2";
        private const string DefaultMarkIndeterminedFill = "#c2c2c2";
        private const string DefaultMarkHoverFill = "#d2d2d2";
        private const string DefaultMarkCheckedFill = "#000000";
        private const string DefaultMarkHoverCheckedFill = "#d2d2d2";
        private const string DefaultMarkHoverIndeterminedFill = "#d2d2d2";
        private const string DefaultMarkDisabledFill = "#d2d2d2";
        private const string DefaultMarkDisabledCheckedFill = "#d2d2d2";
        private const string DefaultMarkDisabledIndeterminedFill = "#d2d2d2";
        /// <summary>
        /// Mark background defaults: normal, indeterminate, hover and checked are #ffffff.
        /// Hover-checked, hover-indeterminate and the three disabled variants are #cccccc, so
        /// hovering changes the mark background only once the box is checked or indeterminate.
        /// </summary>
        private const string DefaultMarkBackground = "#ffffff";
        private const string DefaultMarkIndeterminedBackground = "#ffffff";
        private const string DefaultMarkHoverBackground = "#ffffff";
        private const string DefaultMarkCheckedBackground = "#ffffff";
        private const string DefaultMarkHoverCheckedBackground = "#cccccc";
        private const string DefaultMarkHoverIndeterminedBackground = "#cccccc";
        private const string DefaultMarkDisabledBackground = "#cccccc";
        private const string DefaultMarkDisabledCheckedBackground = "#cccccc";
        private const string DefaultMarkDisabledIndeterminedBackground = "#cccccc";
        /// <summary>
        /// Foreground defaults: checked is #000000, indeterminate #c2c2c2, and the hover and
        /// disabled variants #d2d2d2. No constant or property is declared here for a plain
        /// unchecked foreground; Control.Foreground already exists on the base class.
        /// </summary>
        private const string DefaultIndeterminedForeground = "#c2c2c2";
        private const string DefaultHoverForeground = "#d2d2d2";
        private const string DefaultCheckedForeground = "#000000";
        private const string DefaultDisabledForeground = "#d2d2d2";
        private const string DefaultDisabledCheckedForeground = "#d2d2d2";
        private const string DefaultDisabledIndeterminedForeground = "#d2d2d2";
        private const string DefaultHoverCheckedForeground = "#d2d2d2";
        private const string DefaultHoverIndeterminedForeground = "#d2d2d2";
        /// <summary>
        /// These eight background defaults hold no colours of their own; they alias mark constants
        /// and all resolve to #ffffff. The indeterminate one goes through
        /// DefaultMarkIndeterminedBackground, hover through DefaultMarkHoverBackground, and the
        /// other six through DefaultMarkCheckedBackground. Editing DefaultMarkCheckedBackground
        /// therefore changes six control-level defaults as well as the mark's checked background.
        /// </summary>
        private const string DefaultIndeterminedBackground = DefaultMarkIndeterminedBackground;
        private const string DefaultHoverBackground = DefaultMarkHoverBackground;
        private const string DefaultCheckedBackground = DefaultMarkCheckedBackground;
        /// <summary>
        /// Its word order differs from its neighbours; DisabledBackgroundProperty refers to it
        /// under this exact name. It resolves to #ffffff, not to the #cccccc of
        /// DefaultMarkDisabledBackground.
        /// </summary>
        private const string DisabledBackgroundDefault = DefaultMarkCheckedBackground;
        private const string DefaultDisabledCheckedBackground = DefaultMarkCheckedBackground;
        private const string DefaultDisabledIndeterminedBackground = DefaultMarkCheckedBackground;
        private const string DefaultHoverCheckedBackground = DefaultMarkCheckedBackground;
        private const string DefaultHoverIndeterminedBackground = DefaultMarkCheckedBackground;
        /// <summary>
        /// Control-level border defaults mirror their mark counterparts one for one, so
        /// DefaultHoverBorderBrush becomes #d2d2d2 and DefaultCheckedBorderBrush becomes #d9d9d9.
        /// Because these are const, the compiler resolves the aliases and declaration order does
        /// not matter.
        /// </summary>
        private const string DefaultIndeterminedBorderBrush = DefaultMarkIndeterminedBorderBrush;
        private const string DefaultHoverBorderBrush = DefaultMarkHoverBorderBrush;
        private const string DefaultCheckedBorderBrush = DefaultMarkCheckedBorderBrush;
        private const string DefaultDisabledBorderBrush = DefaultMarkDisabledBorderBrush;
        private const string DefaultDisabledCheckedBorderBrush = DefaultMarkDisabledCheckedBorderBrush;
        private const string DefaultDisabledIndeterminedBorderBrush = DefaultMarkDisabledIndeterminedBorderBrush;
        private const string DefaultHoverCheckedBorderBrush = DefaultMarkHoverCheckedBorderBrush;
        private const string DefaultHoverIndeterminedBorderBrush = DefaultMarkHoverIndeterminedBorderBrush;

        /// <summary>
        /// Layout defaults. MarkHeight and MarkWidth start at 16 and MarkBorderHeight and
        /// MarkBorderWidth at 24. The coercion callbacks fall back to these same constants when a
        /// negative value arrives.
        /// </summary>
        private const Dock DefaultMarkDocking = Dock.Right;
        private const double DefaultMarkHeight = 16;
        private const double DefaultMarkWidth = 16;
        /// <summary>
        /// Passed unchanged as the default of CheckedMarkSourceProperty. The class stores the
        /// string without ever parsing it, so a malformed replacement raises no error at this
        /// level.
        /// </summary>
        private const string DefaultCheckedMarkSource =
            "M14.2890625,3.0009766 5.4985352,11.7910156 1.7060547,7.9990234 0.9990234,8.7060547 5.4985352,13.2050781 14.9960938,3.7080078z";
        /// <summary>
        /// Unchecked and indeterminate sources default to null, so out of the box only the checked
        /// state carries a mark string.
        /// </summary>
        private const string DefaultUncheckedMarkSource = null;
        private const string DefaultIndeterminedMarkSource = null;
        private const double DefaultMarkBorderHeight = 24;
        private const double DefaultMarkBorderWidth = 24;
        /// <summary>
        /// Stretch.None is the starting value of MarkStretch; no coercion limits which Stretch
        /// member may be set later.
        /// </summary>
        private const Stretch DefaultMarkStretch = Stretch.None;
        /// <summary>
        /// Thickness is a struct and cannot be const, so these margins are static readonly. They
        /// must stay above the DependencyProperty fields: static initializers run in textual order,
        /// and a registration reached before them would capture an all-zero Thickness.
        /// </summary>
        private static readonly Thickness DefaultMarkMargin = new Thickness(2, 2, 2, 2);
        private const HorizontalAlignment DefaultMarkHorizontalAlignment = HorizontalAlignment.Center;
        private const VerticalAlignment DefaultMarkVerticalAlignment = VerticalAlignment.Center;
        /// <summary>
        /// One unit on every side for MarkBorderThickness; the zero margins below equal
        /// default(Thickness) and are spelled out only to match the other defaults.
        /// </summary>
        private static readonly Thickness DefaultMarkBorderThickness = new Thickness(1, 1, 1, 1);
        private static readonly Thickness DefaultMarkBorderMargin = new Thickness(0, 0, 0, 0);
        private static readonly Thickness DefaultTextMargin = new Thickness(0, 0, 0, 0);
        /// <summary>
        /// Text layout defaults: no wrapping, no trimming, stretched horizontally and centred
        /// vertically.
        /// </summary>
        private const TextWrapping DefaultTextWrapping = TextWrapping.NoWrap;
        private const TextTrimming DefaultTextTrimming = TextTrimming.None;
        private const HorizontalAlignment DefaultTextHorizontalAlignment = HorizontalAlignment.Stretch;
        private const VerticalAlignment DefaultTextVerticalAlignment = VerticalAlignment.Center;
        #endregion
        /// <summary>
        /// Runs after every static field initializer, so all DependencyProperty fields are already
        /// registered when it executes. Overriding DefaultStyleKeyProperty makes WPF look up the
        /// default style by the ExtendedCheckBox type, so without a style keyed on that type the
        /// control gets no default style of its own.
        /// </summary>
        static ExtendedCheckBox()
        {
            // OverrideMetadata applies to ExtendedCheckBox and to subclasses that do not override
            // the key again.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(typeof(ExtendedCheckBox)));
        }
        #region Constructors
        /// <summary>
        /// Public Constructor
        /// </summary>
        public ExtendedCheckBox()
        {
            // Attached per instance to the control's own routed events, so the sender each handler
            // receives is this control.
            PreviewKeyDown += ExtendedCheckBox_OnPreviewKeyDown;
            PreviewKeyUp += ExtendedCheckBox_OnPreviewKeyUp;
            KeyUp += ExtendedCheckBox_OnKeyUp;
        }

        /// <summary>
        /// Any key, not just Space, sets the flag here. It stays set until a KeyUp reaches this
        /// control, which consumes it.
        /// </summary>
        private void ExtendedCheckBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            _hasPreviewKeyDownEvent = true;
        }

        private void ExtendedCheckBox_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Instance state linking PreviewKeyDown and KeyUp: true from a PreviewKeyDown until the
        /// next KeyUp clears it. It is a plain field, not a dependency property, so styles and
        /// bindings cannot observe it.
        /// </summary>
        bool _hasPreviewKeyDownEvent = false;

        /// <summary>
        /// Flips IsChecked on Space only for a KeyUp that arrives with no PreviewKeyDown on this
        /// control since the previous KeyUp. Trace: Space pressed and released while focused, so
        /// PreviewKeyDown sets the flag, KeyUp clears it and returns, and nothing toggles here.
        /// Space pressed while another element had focus, focus moved here, then released: only
        /// KeyUp arrives, the flag is false, and IsChecked flips.
        /// </summary>
        private void ExtendedCheckBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (_hasPreviewKeyDownEvent) // if there was at least one PreviewKeyDown event
            {
                // Clearing before returning makes the skip one-shot: of two KeyUp events after a
                // single PreviewKeyDown, only the first is skipped.
                _hasPreviewKeyDownEvent = false;
                return;
            }
            // else toggle normally
            var checkBox = sender as ExtendedCheckBox;
            // The as-cast yields null for any sender that is not an ExtendedCheckBox, and the
            // method then does nothing.
            if (checkBox == null)
                return;

            // IsChecked is bool?, and the lifted ! maps true to false and false to true, but null
            // to null, so an indeterminate box stays indeterminate on this path. Setting IsChecked
            // directly does not go through Click or OnToggle, but Checked and Unchecked still fire
            // from the property change.
            if (e.Key == Key.Space)
                checkBox.IsChecked = !checkBox.IsChecked;
        }
        #endregion

        #region Public Properties Fields and Methods

        /// <summary>
        /// <see cref="MarkHeightProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public double MarkHeight
        {
            // Registered as "MarkHeight" with default 16 and AffectsArrange: a new value
            // invalidates the arrange pass but not measure. The registered name must keep matching
            // the CLR property for XAML and bindings to resolve it.
            get { return (double)GetValue(MarkHeightProperty); }
            // XAML and bindings call GetValue and SetValue on the dependency property directly,
            // skipping these accessors, so logic added to a setter would not run for them.
            set { SetValue(MarkHeightProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkHeightProperty"/>
        /// <remarks>This value must be higher than 0</remarks>
        /// </summary>
        public static readonly DependencyProperty MarkHeightProperty =
            DependencyProperty.Register("MarkHeight", typeof(double), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkHeight,
                    FrameworkPropertyMetadataOptions.AffectsArrange, null, CoerceMarkHeight));

        /// <summary>
        /// Coercion for MarkHeight. For a negative value it assigns DefaultMarkHeight through the
        /// CLR setter, which re-enters SetValue and this callback with 16, and then returns the
        /// incoming value as it came. Trace: -5 arrives, 16 is written through MarkHeight, and -5
        /// is returned. Zero, positive values and NaN (NaN &lt; 0 is false) are returned with no
        /// write.
        /// </summary>
        private static object CoerceMarkHeight(DependencyObject element, object value)
        {
            // The unboxing cast cannot fail because the property is registered as double and WPF
            // rejects values of other types before coercion runs.
            var height = (double)value;
            var extendedCheckBox = (ExtendedCheckBox)element;
            // The write lands as a local value on the same instance, so this callback runs twice
            // for one negative input: once with the negative value and once with 16.
            if (height < 0) extendedCheckBox.MarkHeight = DefaultMarkHeight;
            return height;
        }

        /// <summary>
        /// <see cref="MarkWidthProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public double MarkWidth
        {
            // Same arrangement as MarkHeight: default 16, AffectsArrange, and a coercion callback
            // for negative widths.
            get { return (double)GetValue(MarkWidthProperty); }
            set { SetValue(MarkWidthProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkWidthProperty"/>
        /// <remarks>This value must be higher than 0</remarks>
        /// </summary>
        public static readonly DependencyProperty MarkWidthProperty =
            DependencyProperty.Register("MarkWidth", typeof(double), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkWidth, FrameworkPropertyMetadataOptions.AffectsArrange, null,
                    CoerceMarkWidth));

        /// <summary>
        /// Mirrors CoerceMarkHeight for width. Trace: -0.5 arrives, DefaultMarkWidth (16) is
        /// written through MarkWidth, and -0.5 is returned; 0 passes with no write.
        /// </summary>
        private static object CoerceMarkWidth(DependencyObject element, object value)
        {
            var width = (double)value;
            var extendedCheckBox = (ExtendedCheckBox)element;
            if (width < 0) extendedCheckBox.MarkWidth = DefaultMarkWidth;
            return width;
        }

        /// <summary>
        /// <see cref="MarkStretchProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Stretch MarkStretch
        {
            // Default Stretch.None. There is no coercion, so any Stretch member is stored as
            // given, and a change invalidates arrange.
            get { return (Stretch)GetValue(MarkStretchProperty); }
            set { SetValue(MarkStretchProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkStretchProperty"/>
        /// </summary>
        public static readonly DependencyProperty MarkStretchProperty =
            DependencyProperty.Register("MarkStretch", typeof(Stretch), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkStretch, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="MarkMarginProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Thickness MarkMargin
        {
            // Default is the DefaultMarkMargin Thickness of 2 on each side, captured at
            // registration. Negative margins are not checked.
            get { return (Thickness)GetValue(MarkMarginProperty); }
            set { SetValue(MarkMarginProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkMarginProperty"/>
        /// </summary>
        public static readonly DependencyProperty MarkMarginProperty =
            DependencyProperty.Register("MarkMargin", typeof(Thickness), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="MarkDockingProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Dock MarkDocking
        {
            // Default Dock.Right. Any Dock value is stored as given; nothing in the class branches
            // on it.
            get { return (Dock)GetValue(MarkDockingProperty); }
            set { SetValue(MarkDockingProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkDockingProperty"/>
        /// </summary>
        public static readonly DependencyProperty MarkDockingProperty =
            DependencyProperty.Register("MarkDocking", typeof(Dock), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkDocking, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="MarkHorizontalAlignmentProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public HorizontalAlignment MarkHorizontalAlignment
        {
            // Default Center, and a change invalidates arrange. It is separate from the inherited
            // HorizontalAlignment and HorizontalContentAlignment.
            get { return (HorizontalAlignment)GetValue(MarkHorizontalAlignmentProperty); }
            set { SetValue(MarkHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkHorizontalAlignmentProperty"/>
        /// </summary>
        public static readonly DependencyProperty MarkHorizontalAlignmentProperty =
            DependencyProperty.Register("MarkHorizontalAlignment", typeof(HorizontalAlignment), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkHorizontalAlignment,
                    FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="MarkVerticalAlignmentProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public VerticalAlignment MarkVerticalAlignment
        {
            // Default Center; like the horizontal counterpart, it is independent of the base class
            // alignment properties.
            get { return (VerticalAlignment)GetValue(MarkVerticalAlignmentProperty); }
            set { SetValue(MarkVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkVerticalAlignmentProperty"/>.
        /// </summary>
        public static readonly DependencyProperty MarkVerticalAlignmentProperty =
            DependencyProperty.Register("MarkVerticalAlignment", typeof(VerticalAlignment), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkVerticalAlignment,
                    FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="CheckedMarkSourceProperty"/>.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public string CheckedMarkSource
        {
            // Plain string property flagged AffectsRender. The registration passes null as its
            // change callback, so setting it runs no code in this class beyond invalidating
            // rendering.
            get { return (string)GetValue(CheckedMarkSourceProperty); }
            set { SetValue(CheckedMarkSourceProperty, value); }
        }

        /// <summary>
        /// <see cref="CheckedMarkSourceProperty"/>
        /// </summary>
        public static readonly DependencyProperty CheckedMarkSourceProperty =
            DependencyProperty.Register("CheckedMarkSource", typeof(string), typeof(ExtendedCheckBox),
            new FrameworkPropertyMetadata(DefaultCheckedMarkSource, FrameworkPropertyMetadataOptions.AffectsRender,
                    null));

        /// <summary>
        /// <see cref="UncheckedMarkSourceProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        public string UncheckedMarkSource
        {
            // Its Bindable attribute omits the BindingDirection its siblings give. The attribute
            // is component-model metadata, and WPF data binding to the dependency property does
            // not consult it. Default null.
            get { return (string)GetValue(UncheckedMarkSourceProperty); }
            set { SetValue(UncheckedMarkSourceProperty, value); }
        }

        /// <summary>
        /// <see cref="UncheckedMarkSourceProperty"/>
        /// </summary>
        public static readonly DependencyProperty UncheckedMarkSourceProperty =
            DependencyProperty.Register("UncheckedMarkSource", typeof(string), typeof(ExtendedCheckBox),
            new FrameworkPropertyMetadata(DefaultUncheckedMarkSource, FrameworkPropertyMetadataOptions.AffectsRender,
                    null));

        /// <summary>
        /// <see cref="IndeterminedMarkSourceProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public string IndeterminedMarkSource
        {
            // Default null, like the unchecked source. Only the checked source has a non-null
            // default.
            get { return (string)GetValue(IndeterminedMarkSourceProperty); }
            set { SetValue(IndeterminedMarkSourceProperty, value); }
        }


        /// <summary>
        /// <see cref="IndeterminedMarkSourceProperty"/>
        /// </summary>
        public static readonly DependencyProperty IndeterminedMarkSourceProperty =
            DependencyProperty.Register("IndeterminedMarkSource", typeof(string), typeof(ExtendedCheckBox),
            new FrameworkPropertyMetadata(DefaultIndeterminedMarkSource, FrameworkPropertyMetadataOptions.AffectsRender,
                    null));

        /// <summary>
        /// <see cref="MarkBorderThicknessProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Thickness MarkBorderThickness
        {
            // Default one unit on every side, with no check for negative or uneven thicknesses.
            get { return (Thickness)GetValue(MarkBorderThicknessProperty); }
            set { SetValue(MarkBorderThicknessProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkBorderThicknessProperty"/>
        /// </summary>
        public static readonly DependencyProperty MarkBorderThicknessProperty =
            DependencyProperty.Register("MarkBorderThickness", typeof(Thickness), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkBorderThickness, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="MarkBorderHeightProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public double MarkBorderHeight
        {
            // Default 24; the coercion callback below handles negative values the same way as for
            // MarkHeight.
            get { return (double)GetValue(MarkBorderHeightProperty); }
            set { SetValue(MarkBorderHeightProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkBorderHeightProperty"/>
        /// <remarks>This value must be higher than 0</remarks>
        /// </summary>
        public static readonly DependencyProperty MarkBorderHeightProperty =
            DependencyProperty.Register("MarkBorderHeight", typeof(double), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkBorderHeight,
                    FrameworkPropertyMetadataOptions.AffectsArrange, null, CoerceMarkBorderHeight));

        /// <summary>
        /// Coercion for MarkBorderHeight. Trace: -1 arrives, DefaultMarkBorderHeight (24) is
        /// written through the setter, which re-enters this callback with 24, and -1 is returned.
        /// Zero and NaN are not below zero and pass with no write.
        /// </summary>
        private static object CoerceMarkBorderHeight(DependencyObject element, object value)
        {
            var height = (double)value;
            var extendedCheckBox = (ExtendedCheckBox)element;
            if (height < 0) extendedCheckBox.MarkBorderHeight = DefaultMarkBorderHeight;
            return height;
        }

        /// <summary>
        /// <see cref="MarkBorderWidthProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public double MarkBorderWidth
        {
            // Default 24; coerced by CoerceMarkBorderWidth below.
            get { return (double)GetValue(MarkBorderWidthProperty); }
            set { SetValue(MarkBorderWidthProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkBorderWidthProperty"/>
        /// <remarks>This value must be higher than 0</remarks>
        /// </summary>
        public static readonly DependencyProperty MarkBorderWidthProperty =
            DependencyProperty.Register("MarkBorderWidth", typeof(double), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkBorderWidth, FrameworkPropertyMetadataOptions.AffectsArrange,
                    null, CoerceMarkBorderWidth));

        /// <summary>
        /// Mirrors CoerceMarkBorderHeight for width. A negative input writes 24 through
        /// MarkBorderWidth and is itself returned unchanged.
        /// </summary>
        private static object CoerceMarkBorderWidth(DependencyObject element, object value)
        {
            var width = (double)value;
            var extendedCheckBox = (ExtendedCheckBox)element;
            if (width < 0) extendedCheckBox.MarkBorderWidth = DefaultMarkBorderWidth;
            return width;
        }

        /// <summary>
        /// <see cref="MarkBorderMarginProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Thickness MarkBorderMargin
        {
            // Default zero on every side, from the static readonly DefaultMarkBorderMargin.
            get { return (Thickness)GetValue(MarkBorderMarginProperty); }
            set { SetValue(MarkBorderMarginProperty, value); }
        }

        /// <summary>
        /// <see cref="MarkBorderMarginProperty"/>.
        /// </summary>
        public static readonly DependencyProperty MarkBorderMarginProperty =
            DependencyProperty.Register("MarkBorderMargin", typeof(Thickness), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultMarkBorderMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="TextMarginProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Thickness TextMargin
        {
            // Default zero on every side. It is a property of its own, separate from the inherited
            // Padding and Margin.
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        /// <summary>
        /// <see cref="TextMarginProperty"/>
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultTextMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="TextWrappingProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public TextWrapping TextWrapping
        {
            // Declared on this class with default NoWrap; a change invalidates arrange only.
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        /// <summary>
        /// <see cref="TextWrappingProperty"/>
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultTextWrapping, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="TextTrimmingProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public TextTrimming TextTrimming
        {
            // Default TextTrimming.None, so without an explicit value text is not trimmed.
            get { return (TextTrimming)GetValue(TextTrimmingProperty); }
            set { SetValue(TextTrimmingProperty, value); }
        }

        /// <summary>
        /// <see cref="TextTrimmingProperty"/>
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register("TextTrimming", typeof(TextTrimming), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultTextTrimming, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// <see cref="TextHorizontalAlignmentProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public HorizontalAlignment TextHorizontalAlignment
        {
            // Default Stretch. It is stored independently of HorizontalContentAlignment, which the
            // base class also exposes.
            get { return (HorizontalAlignment)GetValue(TextHorizontalAlignmentProperty); }
            set { SetValue(TextHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// <see cref="TextHorizontalAlignmentProperty"/>
        /// </summary>
        public static readonly DependencyProperty TextHorizontalAlignmentProperty =
            DependencyProperty.Register("TextHorizontalAlignment", typeof(HorizontalAlignment),
                typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultTextHorizontalAlignment,
                    FrameworkPropertyMetadataOptions.AffectsArrange));

        ///<summary>
        /// <see cref="TextVerticalAlignmentProperty"/>
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public VerticalAlignment TextVerticalAlignment
        {
            // Default Center, independent of VerticalContentAlignment on the base class.
            get { return (VerticalAlignment)GetValue(TextVerticalAlignmentProperty); }
            set { SetValue(TextVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// <see cref="TextVerticalAlignmentProperty"/>
        /// </summary>
        public static readonly DependencyProperty TextVerticalAlignmentProperty =
            DependencyProperty.Register("TextVerticalAlignment", typeof(VerticalAlignment), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(DefaultTextVerticalAlignment,
                    FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Every Brush property from here on follows one pattern: a CLR wrapper over GetValue and
        /// SetValue, and a registration flagged AffectsRender whose default is a SolidColorBrush
        /// built once, when the type initializes, from a hex constant. That single brush object is
        /// the default for every instance that does not set its own value.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }

        /// <summary>
        /// ConvertFromString returns object, hence the cast to Color before the brush is built. The
        /// default traces DefaultHoverBorderBrush to DefaultMarkHoverBorderBrush, #d2d2d2.
        /// </summary>
        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultDisabledBorderBrush to DefaultMarkDisabledBorderBrush, #d2d2d2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }

        /// <summary>
        /// AffectsRender means a change repaints without a new measure or arrange pass.
        /// </summary>
        public static readonly DependencyProperty DisabledBorderBrushProperty =
            DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultHoverBackground to DefaultMarkHoverBackground, #ffffff.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverBackground
        {
            get { return (Brush)GetValue(HoverBackgroundProperty); }
            set { SetValue(HoverBackgroundProperty, value); }
        }

        public static readonly DependencyProperty HoverBackgroundProperty =
            DependencyProperty.Register("HoverBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default comes from DisabledBackgroundDefault, which aliases
        /// DefaultMarkCheckedBackground, #ffffff. It therefore differs from MarkDisabledBackground,
        /// which defaults to #cccccc.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledBackground
        {
            get { return (Brush)GetValue(DisabledBackgroundProperty); }
            set { SetValue(DisabledBackgroundProperty, value); }
        }

        public static readonly DependencyProperty DisabledBackgroundProperty =
            DependencyProperty.Register("DisabledBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DisabledBackgroundDefault)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default from DefaultHoverForeground, #d2d2d2; this constant has its own value rather
        /// than aliasing a mark constant.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverForeground
        {
            get { return (Brush)GetValue(HoverForegroundProperty); }
            set { SetValue(HoverForegroundProperty, value); }
        }

        public static readonly DependencyProperty HoverForegroundProperty =
            DependencyProperty.Register("HoverForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default from DefaultDisabledForeground, #d2d2d2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledForeground
        {
            get { return (Brush)GetValue(DisabledForegroundProperty); }
            set { SetValue(DisabledForegroundProperty, value); }
        }

        public static readonly DependencyProperty DisabledForegroundProperty =
            DependencyProperty.Register("DisabledForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default from DefaultMarkBackground, #ffffff; no control-level constant aliases it.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkBackground
        {
            get { return (Brush)GetValue(MarkBackgroundProperty); }
            set { SetValue(MarkBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MarkBackgroundProperty =
            DependencyProperty.Register("MarkBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #ffffff, the same as MarkBackground, so the two brushes only differ once one of
        /// them is set.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverBackground
        {
            get { return (Brush)GetValue(MarkHoverBackgroundProperty); }
            set { SetValue(MarkHoverBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MarkHoverBackgroundProperty =
            DependencyProperty.Register("MarkHoverBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #cccccc from DefaultMarkDisabledBackground; this constant feeds only this
        /// property.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledBackground
        {
            get { return (Brush)GetValue(MarkDisabledBackgroundProperty); }
            set { SetValue(MarkDisabledBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MarkDisabledBackgroundProperty =
            DependencyProperty.Register("MarkDisabledBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #c2c2c2 from DefaultMarkBorderBrush; no control-level border constant aliases
        /// it.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkBorderBrush
        {
            get { return (Brush)GetValue(MarkBorderBrushProperty); }
            set { SetValue(MarkBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty MarkBorderBrushProperty =
            DependencyProperty.Register("MarkBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2. Its constant also feeds HoverBorderBrush, so changing it moves both
        /// defaults.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverBorderBrush
        {
            get { return (Brush)GetValue(MarkHoverBorderBrushProperty); }
            set { SetValue(MarkHoverBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty MarkHoverBorderBrushProperty =
            DependencyProperty.Register("MarkHoverBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2, shared through aliasing with DisabledBorderBrush.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledBorderBrush
        {
            get { return (Brush)GetValue(MarkDisabledBorderBrushProperty); }
            set { SetValue(MarkDisabledBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty MarkDisabledBorderBrushProperty =
            DependencyProperty.Register("MarkDisabledBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #c2c2c2 from DefaultMarkFill.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkFill
        {
            get { return (Brush)GetValue(MarkFillProperty); }
            set { SetValue(MarkFillProperty, value); }
        }

        public static readonly DependencyProperty MarkFillProperty =
            DependencyProperty.Register("MarkFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2 from DefaultMarkHoverFill.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverFill
        {
            get { return (Brush)GetValue(MarkHoverFillProperty); }
            set { SetValue(MarkHoverFillProperty, value); }
        }

        public static readonly DependencyProperty MarkHoverFillProperty =
            DependencyProperty.Register("MarkHoverFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2 from DefaultMarkDisabledFill.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledFill
        {
            get { return (Brush)GetValue(MarkDisabledFillProperty); }
            set { SetValue(MarkDisabledFillProperty, value); }
        }

        public static readonly DependencyProperty MarkDisabledFillProperty =
            DependencyProperty.Register("MarkDisabledFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultCheckedBorderBrush to DefaultMarkCheckedBorderBrush, #d9d9d9, the
        /// only border default with that value.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush CheckedBorderBrush
        {
            get { return (Brush)GetValue(CheckedBorderBrushProperty); }
            set { SetValue(CheckedBorderBrushProperty, value); }
        }
        public static readonly DependencyProperty CheckedBorderBrushProperty =
            DependencyProperty.Register("CheckedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultCheckedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces through DefaultHoverCheckedBorderBrush to
        /// DefaultMarkHoverCheckedBorderBrush, #d2d2d2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverCheckedBorderBrush
        {
            get { return (Brush)GetValue(HoverCheckedBorderBrushProperty); }
            set { SetValue(HoverCheckedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty HoverCheckedBorderBrushProperty =
            DependencyProperty.Register("HoverCheckedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverCheckedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces through DefaultDisabledCheckedBorderBrush to
        /// DefaultMarkDisabledCheckedBorderBrush, #d2d2d2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledCheckedBorderBrush
        {
            get { return (Brush)GetValue(DisabledCheckedBorderBrushProperty); }
            set { SetValue(DisabledCheckedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty DisabledCheckedBorderBrushProperty =
            DependencyProperty.Register("DisabledCheckedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledCheckedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultCheckedBackground to DefaultMarkCheckedBackground, #ffffff.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush CheckedBackground
        {
            get { return (Brush)GetValue(CheckedBackgroundProperty); }
            set { SetValue(CheckedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty CheckedBackgroundProperty =
            DependencyProperty.Register("CheckedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultCheckedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultHoverCheckedBackground to DefaultMarkCheckedBackground, #ffffff,
        /// not to the #cccccc of DefaultMarkHoverCheckedBackground.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverCheckedBackground
        {
            get { return (Brush)GetValue(HoverCheckedBackgroundProperty); }
            set { SetValue(HoverCheckedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty HoverCheckedBackgroundProperty =
            DependencyProperty.Register("HoverCheckedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverCheckedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultDisabledCheckedBackground to DefaultMarkCheckedBackground,
        /// #ffffff.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledCheckedBackground
        {
            get { return (Brush)GetValue(DisabledCheckedBackgroundProperty); }
            set { SetValue(DisabledCheckedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty DisabledCheckedBackgroundProperty =
            DependencyProperty.Register("DisabledCheckedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledCheckedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #000000 from DefaultCheckedForeground, the only foreground default outside the
        /// #c2c2c2 to #d2d2d2 range.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush CheckedForeground
        {
            get { return (Brush)GetValue(CheckedForegroundProperty); }
            set { SetValue(CheckedForegroundProperty, value); }
        }

        public static readonly DependencyProperty CheckedForegroundProperty =
            DependencyProperty.Register("CheckedForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultCheckedForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2 from DefaultHoverCheckedForeground.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverCheckedForeground
        {
            get { return (Brush)GetValue(HoverCheckedForegroundProperty); }
            set { SetValue(HoverCheckedForegroundProperty, value); }
        }

        public static readonly DependencyProperty HoverCheckedForegroundProperty =
            DependencyProperty.Register("HoverCheckedForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverCheckedForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2 from DefaultDisabledCheckedForeground.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledCheckedForeground
        {
            get { return (Brush)GetValue(DisabledCheckedForegroundProperty); }
            set { SetValue(DisabledCheckedForegroundProperty, value); }
        }

        public static readonly DependencyProperty DisabledCheckedForegroundProperty =
            DependencyProperty.Register("DisabledCheckedForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledCheckedForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #ffffff. Its constant also feeds six control-level background defaults through
        /// the aliases above.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkCheckedBackground
        {
            get { return (Brush)GetValue(MarkCheckedBackgroundProperty); }
            set { SetValue(MarkCheckedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MarkCheckedBackgroundProperty =
            DependencyProperty.Register("MarkCheckedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkCheckedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #cccccc from DefaultMarkHoverCheckedBackground.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverCheckedBackground
        {
            get { return (Brush)GetValue(MarkHoverCheckedBackgroundProperty); }
            set { SetValue(MarkHoverCheckedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MarkHoverCheckedBackgroundProperty =
            DependencyProperty.Register("MarkHoverCheckedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverCheckedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #cccccc from DefaultMarkDisabledCheckedBackground.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledCheckedBackground
        {
            get { return (Brush)GetValue(MarkDisabledCheckedBackgroundProperty); }
            set { SetValue(MarkDisabledCheckedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty MarkDisabledCheckedBackgroundProperty =
            DependencyProperty.Register("MarkDisabledCheckedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledCheckedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d9d9d9, shared through aliasing with CheckedBorderBrush.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkCheckedBorderBrush
        {
            get { return (Brush)GetValue(MarkCheckedBorderBrushProperty); }
            set { SetValue(MarkCheckedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty MarkCheckedBorderBrushProperty =
            DependencyProperty.Register("MarkCheckedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkCheckedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2, shared through aliasing with HoverCheckedBorderBrush.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverCheckedBorderBrush
        {
            get { return (Brush)GetValue(MarkHoverCheckedBorderBrushProperty); }
            set { SetValue(MarkHoverCheckedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty MarkHoverCheckedBorderBrushProperty =
            DependencyProperty.Register("MarkHoverCheckedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverCheckedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2, shared through aliasing with DisabledCheckedBorderBrush.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledCheckedBorderBrush
        {
            get { return (Brush)GetValue(MarkDisabledCheckedBorderBrushProperty); }
            set { SetValue(MarkDisabledCheckedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty MarkDisabledCheckedBorderBrushProperty =
            DependencyProperty.Register("MarkDisabledCheckedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledCheckedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #000000 from DefaultMarkCheckedFill, the only fill default that is not #c2c2c2
        /// or #d2d2d2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkCheckedFill
        {
            get { return (Brush)GetValue(MarkCheckedFillProperty); }
            set { SetValue(MarkCheckedFillProperty, value); }
        }

        public static readonly DependencyProperty MarkCheckedFillProperty =
            DependencyProperty.Register("MarkCheckedFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkCheckedFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2 from DefaultMarkHoverCheckedFill.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverCheckedFill
        {
            get { return (Brush)GetValue(MarkHoverCheckedFillProperty); }
            set { SetValue(MarkHoverCheckedFillProperty, value); }
        }

        public static readonly DependencyProperty MarkHoverCheckedFillProperty =
            DependencyProperty.Register("MarkHoverCheckedFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverCheckedFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default #d2d2d2 from DefaultMarkDisabledCheckedFill.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledCheckedFill
        {
            get { return (Brush)GetValue(MarkDisabledCheckedFillProperty); }
            set { SetValue(MarkDisabledCheckedFillProperty, value); }
        }

        public static readonly DependencyProperty MarkDisabledCheckedFillProperty =
            DependencyProperty.Register("MarkDisabledCheckedFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledCheckedFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultIndeterminedBorderBrush to DefaultMarkIndeterminedBorderBrush,
        /// #c2c2c2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush IndeterminedBorderBrush
        {
            get { return (Brush)GetValue(IndeterminedBorderBrushProperty); }
            set { SetValue(IndeterminedBorderBrushProperty, value); }
        }
        public static readonly DependencyProperty IndeterminedBorderBrushProperty =
            DependencyProperty.Register("IndeterminedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultIndeterminedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultHoverIndeterminedBorderBrush to
        /// DefaultMarkHoverIndeterminedBorderBrush, #d2d2d2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(HoverIndeterminedBorderBrushProperty); }
            set { SetValue(HoverIndeterminedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty HoverIndeterminedBorderBrushProperty =
            DependencyProperty.Register("HoverIndeterminedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverIndeterminedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Default traces DefaultDisabledIndeterminedBorderBrush to
        /// DefaultMarkDisabledIndeterminedBorderBrush, #d2d2d2.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(DisabledIndeterminedBorderBrushProperty); }
            set { SetValue(DisabledIndeterminedBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty DisabledIndeterminedBorderBrushProperty =
            DependencyProperty.Register("DisabledIndeterminedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledIndeterminedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// From here each registration precedes its wrapper. That order is harmless because a
        /// wrapper is an instance member resolved at call time, unlike the static Thickness
        /// defaults. Default #ffffff via DefaultMarkIndeterminedBackground.
        /// </summary>
        public static readonly DependencyProperty IndeterminedBackgroundProperty =
            DependencyProperty.Register("IndeterminedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultIndeterminedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Wrapper for the registration above. The cast on read matches the Brush type given at
        /// registration, and null is allowed.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush IndeterminedBackground
        {
            get { return (Brush)GetValue(IndeterminedBackgroundProperty); }
            set { SetValue(IndeterminedBackgroundProperty, value); }
        }

        /// <summary>
        /// Default traces DefaultHoverIndeterminedBackground to DefaultMarkCheckedBackground,
        /// #ffffff, not to the #cccccc of the mark's hover-indeterminate background.
        /// </summary>
        public static readonly DependencyProperty HoverIndeterminedBackgroundProperty =
            DependencyProperty.Register("HoverIndeterminedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverIndeterminedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverIndeterminedBackground
        {
            get { return (Brush)GetValue(HoverIndeterminedBackgroundProperty); }
            set { SetValue(HoverIndeterminedBackgroundProperty, value); }
        }

        /// <summary>
        /// Default traces DefaultDisabledIndeterminedBackground to DefaultMarkCheckedBackground,
        /// #ffffff.
        /// </summary>
        public static readonly DependencyProperty DisabledIndeterminedBackgroundProperty =
            DependencyProperty.Register("DisabledIndeterminedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledIndeterminedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledIndeterminedBackground
        {
            get { return (Brush)GetValue(DisabledIndeterminedBackgroundProperty); }
            set { SetValue(DisabledIndeterminedBackgroundProperty, value); }
        }

        /// <summary>
        /// Default #c2c2c2 from DefaultIndeterminedForeground.
        /// </summary>
        public static readonly DependencyProperty IndeterminedForegroundProperty =
            DependencyProperty.Register("IndeterminedForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultIndeterminedForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush IndeterminedForeground
        {
            get { return (Brush)GetValue(IndeterminedForegroundProperty); }
            set { SetValue(IndeterminedForegroundProperty, value); }
        }

        /// <summary>
        /// Default #d2d2d2 from DefaultHoverIndeterminedForeground.
        /// </summary>
        public static readonly DependencyProperty HoverIndeterminedForegroundProperty =
            DependencyProperty.Register("HoverIndeterminedForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultHoverIndeterminedForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverIndeterminedForeground
        {
            get { return (Brush)GetValue(HoverIndeterminedForegroundProperty); }
            set { SetValue(HoverIndeterminedForegroundProperty, value); }
        }

        /// <summary>
        /// Default #d2d2d2 from DefaultDisabledIndeterminedForeground.
        /// </summary>
        public static readonly DependencyProperty DisabledIndeterminedForegroundProperty =
            DependencyProperty.Register("DisabledIndeterminedForeground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultDisabledIndeterminedForeground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledIndeterminedForeground
        {
            get { return (Brush)GetValue(DisabledIndeterminedForegroundProperty); }
            set { SetValue(DisabledIndeterminedForegroundProperty, value); }
        }

        /// <summary>
        /// Default #ffffff. Its constant also feeds IndeterminedBackground, so the two defaults
        /// move together.
        /// </summary>
        public static readonly DependencyProperty MarkIndeterminedBackgroundProperty =
            DependencyProperty.Register("MarkIndeterminedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkIndeterminedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkIndeterminedBackground
        {
            get { return (Brush)GetValue(MarkIndeterminedBackgroundProperty); }
            set { SetValue(MarkIndeterminedBackgroundProperty, value); }
        }

        /// <summary>
        /// Default #cccccc from DefaultMarkHoverIndeterminedBackground.
        /// </summary>
        public static readonly DependencyProperty MarkHoverIndeterminedBackgroundProperty =
            DependencyProperty.Register("MarkHoverIndeterminedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverIndeterminedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverIndeterminedBackground
        {
            get { return (Brush)GetValue(MarkHoverIndeterminedBackgroundProperty); }
            set { SetValue(MarkHoverIndeterminedBackgroundProperty, value); }
        }

        /// <summary>
        /// Default #cccccc from DefaultMarkDisabledIndeterminedBackground.
        /// </summary>
        public static readonly DependencyProperty MarkDisabledIndeterminedBackgroundProperty =
            DependencyProperty.Register("MarkDisabledIndeterminedBackground", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledIndeterminedBackground)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledIndeterminedBackground
        {
            get { return (Brush)GetValue(MarkDisabledIndeterminedBackgroundProperty); }
            set { SetValue(MarkDisabledIndeterminedBackgroundProperty, value); }
        }

        /// <summary>
        /// Default #c2c2c2, shared through aliasing with IndeterminedBorderBrush.
        /// </summary>
        public static readonly DependencyProperty MarkIndeterminedBorderBrushProperty =
            DependencyProperty.Register("MarkIndeterminedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkIndeterminedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(MarkIndeterminedBorderBrushProperty); }
            set { SetValue(MarkIndeterminedBorderBrushProperty, value); }
        }

        /// <summary>
        /// Default #d2d2d2, shared through aliasing with HoverIndeterminedBorderBrush.
        /// </summary>
        public static readonly DependencyProperty MarkHoverIndeterminedBorderBrushProperty =
            DependencyProperty.Register("MarkHoverIndeterminedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverIndeterminedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(MarkHoverIndeterminedBorderBrushProperty); }
            set { SetValue(MarkHoverIndeterminedBorderBrushProperty, value); }
        }

        /// <summary>
        /// Default #d2d2d2, shared through aliasing with DisabledIndeterminedBorderBrush.
        /// </summary>
        public static readonly DependencyProperty MarkDisabledIndeterminedBorderBrushProperty =
            DependencyProperty.Register("MarkDisabledIndeterminedBorderBrush", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledIndeterminedBorderBrush)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(MarkDisabledIndeterminedBorderBrushProperty); }
            set { SetValue(MarkDisabledIndeterminedBorderBrushProperty, value); }
        }

        /// <summary>
        /// Default #c2c2c2 from DefaultMarkIndeterminedFill, the same value as MarkFill.
        /// </summary>
        public static readonly DependencyProperty MarkIndeterminedFillProperty =
            DependencyProperty.Register("MarkIndeterminedFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkIndeterminedFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkIndeterminedFill
        {
            get { return (Brush)GetValue(MarkIndeterminedFillProperty); }
            set { SetValue(MarkIndeterminedFillProperty, value); }
        }

        /// <summary>
        /// Default #d2d2d2 from DefaultMarkHoverIndeterminedFill.
        /// </summary>
        public static readonly DependencyProperty MarkHoverIndeterminedFillProperty =
            DependencyProperty.Register("MarkHoverIndeterminedFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkHoverIndeterminedFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkHoverIndeterminedFill
        {
            get { return (Brush)GetValue(MarkHoverIndeterminedFillProperty); }
            set { SetValue(MarkHoverIndeterminedFillProperty, value); }
        }

        /// <summary>
        /// Default #d2d2d2 from DefaultMarkDisabledIndeterminedFill.
        /// </summary>
        public static readonly DependencyProperty MarkDisabledIndeterminedFillProperty =
            DependencyProperty.Register("MarkDisabledIndeterminedFill", typeof(Brush), typeof(ExtendedCheckBox),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultMarkDisabledIndeterminedFill)), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// As with every Brush property here, null is accepted: Brush is a reference type, and no
        /// coercion or validation callback is registered.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush MarkDisabledIndeterminedFill
        {
            get { return (Brush)GetValue(MarkDisabledIndeterminedFillProperty); }
            set { SetValue(MarkDisabledIndeterminedFillProperty, value); }
        }
        #endregion
    }
}
