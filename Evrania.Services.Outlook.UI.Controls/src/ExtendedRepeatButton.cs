/*
 * Defines a WPF repeat button whose appearance is exposed as dependency properties: a corner
 * radius, plus border, background, glyph fill and glyph stroke brushes for normal, hover, pressed
 * and disabled states. It also exposes a vector glyph's path text, size, stretch and stroke
 * thickness. Each property is registered once in a static field, with its default taken from the
 * private static values above or from string.Empty for the path. Each CLR wrapper only forwards to
 * GetValue or SetValue. The static constructor points the default style key at this type, and the
 * repeat-click behaviour is inherited unchanged from RepeatButton.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// The attribute is a hint for designers and tooling that a Style set on this control targets
    /// ExtendedRepeatButton; it has no effect at run time.
    /// </summary>
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(ExtendedRepeatButton))]

    public class ExtendedRepeatButton : RepeatButton
    {
        /// <summary>
        /// A default passed to PropertyMetadata is shared by every instance, so it must be
        /// immutable; CornerRadius is a struct, and 3 gives each of the four corners a radius of 3
        /// device-independent units.
        /// </summary>
        private static readonly CornerRadius DefaultCornerRadius = new CornerRadius(3);

        /// <summary>
        /// The predefined Brushes members are frozen, which lets one brush object serve as the
        /// default for every button, even across threads; a brush created here would need Freeze
        /// before it could be shared this way.
        /// </summary>
        private static readonly Brush DefaultPressedBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultDisabledBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultHoverBorderBrush = Brushes.Transparent;

        /// <summary>
        /// The border and background brushes for every state default to transparent, so their
        /// defaults paint nothing until a style or caller sets them.
        /// </summary>
        private static readonly Brush DefaultPressedBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.Transparent;

        /// <summary>
        /// With the height below, the glyph defaults to an 8 by 8 box in device-independent units.
        /// </summary>
        private const double DefaultGlyphWidth = 8;

        private const double DefaultGlyphHeight = 8;

        /// <summary>
        /// Uniform scales the glyph to fit its box while keeping its aspect ratio: a 16 by 8
        /// geometry in the default 8 by 8 box is drawn 8 by 4.
        /// </summary>
        private const Stretch DefaultGlyphStretch = Stretch.Uniform;

        /// <summary>
        /// With a thickness of zero no outline is drawn, so the transparent stroke defaults further
        /// down have no visible effect until a thickness above zero is set.
        /// </summary>
        private const double DefaultGlyphStrokeThickness = 0;

        /// <summary>
        /// From disabled through normal and hover to pressed, the fills get darker: LightGray, then
        /// DarkGray (#A9A9A9), then Gray (#808080), then Black; in WPF, DarkGray is lighter than
        /// Gray.
        /// </summary>
        private static readonly Brush DefaultGlyphFillBrush = Brushes.DarkGray;

        private static readonly Brush DefaultGlyphPressedFillBrush = Brushes.Black;

        private static readonly Brush DefaultGlyphDisabledFillBrush = Brushes.LightGray;

        private static readonly Brush DefaultGlyphHoverFillBrush = Brushes.Gray;

        /// <summary>
        /// All four glyph stroke defaults are transparent, which matches the zero default
        /// thickness.
        /// </summary>
        private static readonly Brush DefaultGlyphStrokeBrush = Brushes.Transparent;

        private static readonly Brush DefaultGlyphPressedStrokeBrush = Brushes.Transparent;

        private static readonly Brush DefaultGlyphDisabledStrokeBrush = Brushes.Transparent;

        private static readonly Brush DefaultGlyphHoverStrokeBrush = Brushes.Transparent;

        // Dependency property for the background corner radius
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultCornerRadius));

        // Dependency property for the border brush when the button is pressed
        public static readonly DependencyProperty PressedBorderBrushProperty =
            DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultPressedBorderBrush));

        // Dependency property for the border brush when the button is disabled
        public static readonly DependencyProperty DisabledBorderBrushProperty =
            DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultDisabledBorderBrush));

        // Dependency property for the border brush when the button has mouse hover
        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultHoverBorderBrush));

        // Dependency property for the background brush when the button is pressed
        public static readonly DependencyProperty PressedBackgroundBrushProperty =
            DependencyProperty.Register("PressedBackgroundBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultPressedBackgroundBrush));

        // Dependency property for the background brush when the button is disabled
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultDisabledBackgroundBrush));

        // Dependency property for the background brush when the button has mouse hover
        public static readonly DependencyProperty HoverBackgroundBrushProperty =
            DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultHoverBackgroundBrush));

        // Dependency property for the width of the Path.Data glyph
        public static readonly DependencyProperty GlyphWidthProperty =
            DependencyProperty.Register("GlyphWidth", typeof(double), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphWidth));

        // Dependency property for the height of the Path.Data glyph
        public static readonly DependencyProperty GlyphHeightProperty =
            DependencyProperty.Register("GlyphHeight", typeof(double), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphHeight));

        // Dependency property for the stretch applied to the Path.Data glyph when it is scaled
        public static readonly DependencyProperty GlyphStretchProperty =
            DependencyProperty.Register("GlyphStretch", typeof(Stretch), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphStretch));

        // Dependency property for the stroke thickness of the Path.Data glyph
        public static readonly DependencyProperty GlyphStrokeThicknessProperty =
            DependencyProperty.Register("GlyphStrokeThickness", typeof(double), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphStrokeThickness));

        // Dependency property for the Path.Data of the glyph
        public static readonly DependencyProperty GlyphPathProperty =
            DependencyProperty.Register("GlyphPath", typeof(string), typeof(ExtendedRepeatButton),
                new PropertyMetadata(string.Empty));

        // Dependency property for the Path.Data glyph's fill when the button is in its normal state
        public static readonly DependencyProperty GlyphFillBrushProperty =
            DependencyProperty.Register("GlyphFillBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphFillBrush));

        // Dependency property for the Path.Data glyph's fill when the button is in its pressed state
        public static readonly DependencyProperty GlyphPressedFillBrushProperty =
            DependencyProperty.Register("GlyphPressedFillBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphPressedFillBrush));

        // Dependency property for the Path.Data glyph's fill when the button is in its disabled state
        public static readonly DependencyProperty GlyphDisabledFillBrushProperty =
            DependencyProperty.Register("GlyphDisabledFillBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphDisabledFillBrush));

        // Dependency property for the Path.Data glyph's fill when the button is in the hover state
        public static readonly DependencyProperty GlyphHoverFillBrushProperty =
            DependencyProperty.Register("GlyphHoverFillBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphHoverFillBrush));

        // Dependency property for the Path.Data glyph's stroke when the button is in its normal state
        public static readonly DependencyProperty GlyphStrokeBrushProperty =
            DependencyProperty.Register("GlyphStrokeBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphStrokeBrush));

        // Dependency property for the Path.Data glyph's stroke when the button is in its pressed state
        public static readonly DependencyProperty GlyphPressedStrokeBrushProperty =
            DependencyProperty.Register("GlyphPressedStrokeBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphPressedStrokeBrush));

        // Dependency property for the Path.Data glyph's stroke when the button is in its disabled state
        public static readonly DependencyProperty GlyphDisabledStrokeBrushProperty =
            DependencyProperty.Register("GlyphDisabledStrokeBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphDisabledStrokeBrush));

        // Dependency property for the Path.Data glyph's stroke when the button is in the hover state
        public static readonly DependencyProperty GlyphHoverStrokeBrushProperty =
            DependencyProperty.Register("GlyphHoverStrokeBrush", typeof(Brush), typeof(ExtendedRepeatButton),
                new PropertyMetadata(DefaultGlyphHoverStrokeBrush));

        /// <summary>
        /// Initialises the <see cref="ExtendedRepeatButton"/> class.
        /// </summary>
        static ExtendedRepeatButton()
        {
            // Overriding DefaultStyleKey makes WPF look up the theme style by this type instead of
            // using RepeatButton's. It must run in the static constructor, before any instance
            // reads its default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedRepeatButton),
                                                       new FrameworkPropertyMetadata(typeof(ExtendedRepeatButton)));
        }
        /// <summary>
        /// Bindable is component-model metadata for designers; WPF data binding works on any
        /// dependency property regardless of it, and the OneWay direction does not restrict
        /// bindings declared in XAML.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public CornerRadius CornerRadius
        {
            // XAML and bindings call GetValue and SetValue on the dependency property directly and
            // bypass these wrappers, so logic added to a getter or setter would not run for them;
            // a property-changed callback in the metadata would.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // A value set here is a local value, which outranks style setters and the metadata
            // default; ClearValue on the property brings those back.
            set { SetValue(CornerRadiusProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }

        /// <summary>
        /// A disabled state comes from IsEnabled inherited from UIElement; this class holds the
        /// brush but does not apply it itself.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBackgroundBrush
        {
            get { return (Brush)GetValue(PressedBackgroundBrushProperty); }
            set { SetValue(PressedBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            get { return (Brush)GetValue(DisabledBackgroundBrushProperty); }
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }
        /// <summary>
        /// LengthConverter lets XAML give the size with a unit: GlyphWidth="0.25in" becomes 24,
        /// since an inch is 96 device-independent units, and "Auto" becomes NaN.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double GlyphWidth
        {
            // GetValue returns object and the cast unboxes it; the registration fixes the type to
            // double and SetValue rejects a value of another type, so the cast cannot fail.
            get { return (double)GetValue(GlyphWidthProperty); }
            set { SetValue(GlyphWidthProperty, value); }
        }

        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double GlyphHeight
        {
            get { return (double)GetValue(GlyphHeightProperty); }
            set { SetValue(GlyphHeightProperty, value); }
        }

        /// <summary>
        /// Stretch is an enum, so XAML names such as Fill or UniformToFill convert without a
        /// declared converter.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Stretch GlyphStretch
        {
            get { return (Stretch)GetValue(GlyphStretchProperty); }
            set { SetValue(GlyphStretchProperty, value); }
        }

        /// <summary>
        /// The same unit conversion as the glyph size applies, so XAML can write 0.5pt, which
        /// becomes about 0.667 because a point is 96/72 device-independent units.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double GlyphStrokeThickness
        {
            get { return (double)GetValue(GlyphStrokeThicknessProperty); }
            set { SetValue(GlyphStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// The glyph is held as text rather than a Geometry, and nothing in this class parses it,
        /// so a path string is stored as given at set time without being checked.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string GlyphPath
        {
            get { return (string)GetValue(GlyphPathProperty); }
            set { SetValue(GlyphPathProperty, value); }
        }

        /// <summary>
        /// Each state has its own fill and stroke property rather than one brush swapped by code;
        /// this class does not choose between them.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphFillBrush
        {
            get { return (Brush)GetValue(GlyphFillBrushProperty); }
            set { SetValue(GlyphFillBrushProperty, value); }
        }
        /// <summary>
        /// Pressed comes from IsPressed inherited from ButtonBase; for a repeat button it stays
        /// true for the whole time the button is held, while clicks keep repeating.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphPressedFillBrush
        {
            get { return (Brush)GetValue(GlyphPressedFillBrushProperty); }
            set { SetValue(GlyphPressedFillBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphDisabledFillBrush
        {
            get { return (Brush)GetValue(GlyphDisabledFillBrushProperty); }
            set { SetValue(GlyphDisabledFillBrushProperty, value); }
        }

        /// <summary>
        /// Hover and pressed can both hold while the mouse button is down over the control; nothing
        /// here sets a priority between their brushes.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphHoverFillBrush
        {
            get { return (Brush)GetValue(GlyphHoverFillBrushProperty); }
            set { SetValue(GlyphHoverFillBrushProperty, value); }
        }

        /// <summary>
        /// This is the normal-state stroke; like the other stroke brushes it shows only once
        /// GlyphStrokeThickness is above zero.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphStrokeBrush
        {
            get { return (Brush)GetValue(GlyphStrokeBrushProperty); }
            set { SetValue(GlyphStrokeBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphPressedStrokeBrush
        {
            get { return (Brush)GetValue(GlyphPressedStrokeBrushProperty); }
            set { SetValue(GlyphPressedStrokeBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphDisabledStrokeBrush
        {
            get { return (Brush)GetValue(GlyphDisabledStrokeBrushProperty); }
            set { SetValue(GlyphDisabledStrokeBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush GlyphHoverStrokeBrush
        {
            // No property here registers a callback, coercion or validation in its metadata, so
            // any brush, including null, is accepted and simply replaces the stored value.
            get { return (Brush)GetValue(GlyphHoverStrokeBrushProperty); }
            set { SetValue(GlyphHoverStrokeBrushProperty, value); }
        }
    }
}
