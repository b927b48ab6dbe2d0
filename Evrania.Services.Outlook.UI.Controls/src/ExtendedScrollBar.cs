/*
 * Extends the WPF ScrollBar with dependency properties for the look of the bar, its track, its
 * thumb and its scroll buttons, including one raw path string per button glyph and separate
 * brushes for the normal, pressed, disabled and hover states. Each property is registered once,
 * during type initialization, with a static default declared at the top of the class, and is
 * exposed through a thin CLR wrapper that only calls GetValue or SetValue. The class reads none of
 * these values itself and reacts to no state change. They affect drawing only where a style or
 * control template binds to them, and the static constructor points default-style lookup at this
 * type so such a style can be found.
 */
namespace Evrania.Services.Outlook.UI.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    /// <summary>
    /// Designer metadata stating that a Style assigned to this control should target
    /// ExtendedScrollBar. It does not change runtime behavior, and because the class derives from
    /// ScrollBar, a style whose TargetType is plain ScrollBar can still be applied to it.
    /// </summary>
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(ExtendedScrollBar))]
    public class ExtendedScrollBar : ScrollBar
    {
        /// <summary>
        /// Thickness arguments run left, top, right, bottom, in device-independent units of 1/96
        /// inch. So (1, 0, 1, 0) gives one unit on the left and right and none on the top and
        /// bottom.
        /// </summary>
        private static readonly Thickness DefaultVerticalMargin = new Thickness(1, 0, 1, 0);

        /// <summary>
        /// Mirror of the vertical default, with one unit on the top and bottom only. Worked
        /// example: if this is applied as a margin to an element 17 units tall, it leaves 17 - 1 -
        /// 1 = 15 units for the element's content.
        /// </summary>
        private static readonly Thickness DefaultHorizontalMargin = new Thickness(0, 1, 0, 1);

        /// <summary>
        /// The single-argument CornerRadius constructor gives all four corners the same radius of
        /// 3. Rounding corners differently needs the four-argument form.
        /// </summary>
        private static readonly CornerRadius DefaultCornerRadius = new CornerRadius(3);

        /// <summary>
        /// All three state border brushes for the bar default to Transparent, so a bar drawn with
        /// them shows no border change until a style supplies real brushes. Brushes.Transparent
        /// returns a frozen brush, which is why one instance can safely serve as the shared default
        /// held in the metadata for all instances.
        /// </summary>
        private static readonly Brush DefaultPressedBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultDisabledBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultHoverBorderBrush = Brushes.Transparent;

        /// <summary>
        /// These hold the same numbers as the bar-level margins but live in separate fields and
        /// properties. Changing the bar margins therefore leaves the track margins as they are, and
        /// the reverse also holds.
        /// </summary>
        private static readonly Thickness DefaultTrackVerticalMargin = new Thickness(1, 0, 1, 0);

        private static readonly Thickness DefaultTrackHorizontalMargin = new Thickness(0, 1, 0, 1);

        /// <summary>
        /// This is a const, unlike the Thickness and Brush defaults, because double allows
        /// compile-time constants. The literal is typed double here, which matters: Register
        /// rejects a default whose runtime type differs from the property type. For example,
        /// passing an int 5 straight into PropertyMetadata for a double property would fail type
        /// initialization with a TypeInitializationException wrapping an ArgumentException.
        /// </summary>
        private const double DefaultTrackSize = 5;

        private static readonly CornerRadius DefaultTrackCornerRadius = new CornerRadius(3);

        /// <summary>
        /// There are four track backgrounds, one per state, and all are Transparent. The track is
        /// therefore invisible by default unless a style overrides at least the brush the template
        /// shows.
        /// </summary>
        private static readonly Brush DefaultTrackBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultTrackPressedBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultTrackDisabledBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultTrackHoverBackgroundBrush = Brushes.Transparent;

        /// <summary>
        /// The thumb gets its own margin pair, separate from the track's. If each margin surrounds
        /// an element 5 units across, the pair spans 1 + 5 + 1 = 7 units across the bar.
        /// </summary>
        private static readonly Thickness DefaultThumbVerticalMargin = new Thickness(1, 0, 1, 0);

        private static readonly Thickness DefaultThumbHorizontalMargin = new Thickness(0, 1, 0, 1);

        /// <summary>
        /// The default matches DefaultTrackSize, so thumb and track start at the same 5-unit width.
        /// Changing one default does not change the other.
        /// </summary>
        private const double DefaultThumbSize = 5;

        private static readonly CornerRadius DefaultThumbCornerRadius = new CornerRadius(3);

        /// <summary>
        /// Zero on all four sides means the thumb border brushes below paint nothing, whatever
        /// their color. A visible thumb border needs both a nonzero thickness and a non-transparent
        /// brush.
        /// </summary>
        private static readonly Thickness DefaultThumbBorderThickness = new Thickness(0, 0, 0, 0);

        private static readonly Brush DefaultThumbBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultThumbPressedBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultThumbDisabledBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultThumbHoverBorderBrush = Brushes.Transparent;

        /// <summary>
        /// The thumb background defaults are Transparent in every state. As with the track, the
        /// thumb stays invisible until a style supplies at least one real brush.
        /// </summary>
        private static readonly Brush DefaultThumbBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultThumbPressedBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultThumbDisabledBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultThumbHoverBackgroundBrush = Brushes.Transparent;

        /// <summary>
        /// The scroll button margins default to zero on every side. Horizontal is declared before
        /// Vertical here, the reverse of the other groups, but each dependency property reads only
        /// its own default, so the order within this pair has no effect.
        /// </summary>
        private static readonly Thickness DefaultScrollButtonHorizontalMargin = new Thickness(0, 0, 0, 0);

        private static readonly Thickness DefaultScrollButtonVerticalMargin = new Thickness(0, 0, 0, 0);

        private static readonly CornerRadius DefaultScrollButtonCornerRadius = new CornerRadius(3);

        /// <summary>
        /// Zero thickness hides the button border regardless of the border brushes that follow.
        /// </summary>
        private static readonly Thickness DefaultScrollButtonBorderThickness = new Thickness(0, 0, 0, 0);

        private static readonly Brush DefaultScrollButtonBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonPressedBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonDisabledBorderBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonHoverBorderBrush = Brushes.Transparent;

        /// <summary>
        /// Button background brushes for each state are Transparent, so by default only the glyph
        /// is visible on a button.
        /// </summary>
        private static readonly Brush DefaultScrollButtonBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonPressedBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonDisabledBackgroundBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonHoverBackgroundBrush = Brushes.Transparent;

        /// <summary>
        /// Width and height together give the box a glyph is drawn into, 8 by 8 units by default.
        /// </summary>
        private const double DefaultScrollButtonGlyphWidth = 8;

        private const double DefaultScrollButtonGlyphHeight = 8;

        /// <summary>
        /// Stretch is an enum, so it can be a const. Uniform scales the geometry to fit the width
        /// and height while keeping its aspect ratio, so the coordinate scale used inside a path
        /// string does not change the glyph's drawn size within the 8 by 8 box.
        /// </summary>
        private const Stretch DefaultScrollButtonGlyphStretch = Stretch.Uniform;

        /// <summary>
        /// A stroke thickness of zero combined with Transparent stroke brushes makes the glyph
        /// outline invisible on two counts. Showing an outline requires changing both settings.
        /// </summary>
        private const double DefaultScrollButtonGlyphStrokeThickness = 0;

        /// <summary>
        /// The glyph shapes are kept as plain strings rather than parsed Geometry objects. Nothing
        /// in this class parses or checks them, so an ill-formed replacement is stored as given and
        /// can only fail where it is converted for drawing.
        /// </summary>
        private const string DefaultScrollButtonGlyphHomePathData = @"M614.286 749.714q0 7.429-5.714 13.143l-28.571 28.571q-5.714 5.714-13.143 5.714t-13.143-5.714l-224.571-224.571-224.571 224.571q-5.714 5.714-13.143 5.714t-13.143-5.714l-28.571-28.571q-5.714-5.714-5.714-13.143t5.714-13.143l266.286-266.286q5.714-5.714 13.143-5.714t13.143 5.714l266.286 266.286q5.714 5.714 5.714 13.143zM614.286 530.286q0 7.429-5.714 13.143l-28.571 28.571q-5.714 5.714-13.143 5.714t-13.143-5.714l-224.571-224.571-224.571 224.571q-5.714 5.714-13.143 5.714t-13.143-5.714l-28.571-28.571q-5.714-5.714-5.714-13.143t5.714-13.143l266.286-266.286q5.714-5.714 13.143-5.714t13.143 5.714l266.286 266.286q5.714 5.714 5.714 13.143z";

        private const string DefaultScrollButtonGlyphUpPathData = @"M4.184417,9.802501C4.132827,9.750242 4.106563,9.690611 4.106563,9.622673 4.106563,9.555271 4.132827,9.494971 4.184417,9.443381L7.820373,5.807445C7.872767,5.755031 7.932263,5.729571 7.999665,5.729571 8.067736,5.729571 8.127233,5.755031 8.179627,5.807445L11.815583,9.443381C11.867173,9.494971 11.893437,9.555271 11.893437,9.622673 11.893437,9.690611 11.867173,9.750241 11.815583,9.802501L11.425643,10.192441C11.373249,10.244185 11.313753,10.270429 11.245681,10.270429 11.178279,10.270429 11.118783,10.244185 11.066389,10.192441L7.999665,7.125851 4.933611,10.192441C4.881351,10.244185 4.821721,10.270429 4.753783,10.270429 4.686381,10.270429 4.626751,10.244185 4.574491,10.192441L4.184417,9.802501 4.184417,9.802501z";

        private const string DefaultScrollButtonGlyphDownPathData = @"M11.815582,6.197499C11.867172,6.249758 11.893436,6.309389 11.893436,6.377327 11.893436,6.444729 11.867172,6.505029 11.815582,6.556619L8.179627,10.192555C8.127233,10.244969 8.067737,10.270429 8.000334,10.27043 7.932263,10.27043 7.872766,10.24497 7.820372,10.192556L4.184417,6.556619C4.132827,6.505029 4.106563,6.444729 4.106563,6.377327 4.106563,6.309389 4.132827,6.249759 4.184417,6.197499L4.574357,5.807559C4.626751,5.755815 4.686247,5.729571 4.754319,5.729571 4.821721,5.729571 4.881217,5.755815 4.933611,5.807559L8.000335,8.874149 11.066389,5.807559C11.118648,5.755815 11.178279,5.729571 11.246217,5.729571 11.313619,5.729571 11.373249,5.755815 11.425509,5.807559L11.815582,6.197499 11.815582,6.197499z";

        private const string DefaultScrollButtonGlyphBottomPathData = @"M614.286 493.714q0 7.429-5.714 13.143l-266.286 266.286q-5.714 5.714-13.143 5.714t-13.143-5.714l-266.286-266.286q-5.714-5.714-5.714-13.143t5.714-13.143l28.571-28.571q5.714-5.714 13.143-5.714t13.143 5.714l224.571 224.571 224.571-224.571q5.714-5.714 13.143-5.714t13.143 5.714l28.571 28.571q5.714 5.714 5.714 13.143zM614.286 274.286q0 7.429-5.714 13.143l-266.286 266.286q-5.714 5.714-13.143 5.714t-13.143-5.714l-266.286-266.286q-5.714-5.714-5.714-13.143t5.714-13.143l28.571-28.571q5.714-5.714 13.143-5.714t13.143 5.714l224.571 224.571 224.571-224.571q5.714-5.714 13.143-5.714t13.143 5.714l28.571 28.571q5.714 5.714 5.714 13.143z";

        private const string DefaultScrollButtonGlyphLeftEndPathData = @"M358.286 786.286q0 7.429-5.714 13.143l-28.571 28.571q-5.714 5.714-13.143 5.714t-13.143-5.714l-266.286-266.286q-5.714-5.714-5.714-13.143t5.714-13.143l266.286-266.286q5.714-5.714 13.143-5.714t13.143 5.714l28.571 28.571q5.714 5.714 5.714 13.143t-5.714 13.143l-224.571 224.571 224.571 224.571q5.714 5.714 5.714 13.143zM577.714 786.286q0 7.429-5.714 13.143l-28.571 28.571q-5.714 5.714-13.143 5.714t-13.143-5.714l-266.286-266.286q-5.714-5.714-5.714-13.143t5.714-13.143l266.286-266.286q5.714-5.714 13.143-5.714t13.143 5.714l28.571 28.571q5.714 5.714 5.714 13.143t-5.714 13.143l-224.571 224.571 224.571 224.571q5.714 5.714 5.714 13.143z";

        private const string DefaultScrollButtonGlyphLeftPathData = @"M9.802501,11.815582C9.750242,11.867172 9.690611,11.893436 9.622673,11.893436 9.555271,11.893436 9.494971,11.867172 9.443381,11.815582L5.807445,8.179627C5.755031,8.127233 5.729571,8.067737 5.729571,8.000334 5.729571,7.932263 5.755031,7.872766 5.807445,7.820372L9.443381,4.184416C9.494971,4.132826 9.555271,4.106562 9.622673,4.106562 9.690611,4.106562 9.750241,4.132826 9.802501,4.184416L10.192441,4.574356C10.244185,4.62675 10.270429,4.686246 10.270429,4.754318 10.270429,4.82172 10.244185,4.881216 10.192441,4.93361L7.125851,8.000334 10.192441,11.066388C10.244185,11.118647 10.270429,11.178278 10.270429,11.246216 10.270429,11.313618 10.244185,11.373248 10.192441,11.425508L9.802501,11.815582 9.802501,11.815582z";

        private const string DefaultScrollButtonGlyphRightPathData = @"M6.197499,4.184417C6.249759,4.132827 6.309389,4.106563 6.377327,4.106563 6.444729,4.106563 6.505029,4.132827 6.556619,4.184417L10.192555,7.820373C10.244969,7.872767 10.270428,7.932263 10.270428,7.999665 10.270428,8.067736 10.244969,8.127233 10.192555,8.179627L6.556619,11.815583C6.505029,11.867173 6.444729,11.893437 6.377327,11.893437 6.309389,11.893437 6.249759,11.867173 6.197499,11.815583L5.807559,11.425643C5.755815,11.373249 5.729571,11.313753 5.729571,11.245681 5.729571,11.178279 5.755815,11.118783 5.807559,11.066389L8.874149,7.999665 5.807559,4.933611C5.755815,4.881351 5.729571,4.821721 5.729571,4.753783 5.729571,4.686381 5.755815,4.626751 5.807559,4.574491L6.197499,4.184417 6.197499,4.184417z";

        private const string DefaultScrollButtonGlyphRightEndPathData = @"M340 548.571q0 7.429-5.714 13.143l-266.286 266.286q-5.714 5.714-13.143 5.714t-13.143-5.714l-28.571-28.571q-5.714-5.714-5.714-13.143t5.714-13.143l224.571-224.571-224.571-224.571q-5.714-5.714-5.714-13.143t5.714-13.143l28.571-28.571q5.714-5.714 13.143-5.714t13.143 5.714l266.286 266.286q5.714 5.714 5.714 13.143zM559.429 548.571q0 7.429-5.714 13.143l-266.286 266.286q-5.714 5.714-13.143 5.714t-13.143-5.714l-28.571-28.571q-5.714-5.714-5.714-13.143t5.714-13.143l224.571-224.571-224.571-224.571q-5.714-5.714-5.714-13.143t5.714-13.143l28.571-28.571q5.714-5.714 13.143-5.714t13.143 5.714l266.286 266.286q5.714 5.714 5.714 13.143z";

        /// <summary>
        /// Among the WPF named colors, DarkGray is #FFA9A9A9 and Gray is #FF808080. Despite the
        /// names, the hover default is therefore darker than the resting one. From light to dark,
        /// the state fills run LightGray for disabled (#FFD3D3D3), DarkGray for resting, Gray for
        /// hover and Black for pressed.
        /// </summary>
        private static readonly Brush DefaultScrollButtonGlyphFillBrush = Brushes.DarkGray;

        private static readonly Brush DefaultScrollButtonGlyphPressedFillBrush = Brushes.Black;

        private static readonly Brush DefaultScrollButtonGlyphDisabledFillBrush = Brushes.LightGray;

        private static readonly Brush DefaultScrollButtonGlyphHoverFillBrush = Brushes.Gray;

        /// <summary>
        /// The glyph stroke brushes are Transparent in every state and pair with the zero stroke
        /// thickness above.
        /// </summary>
        private static readonly Brush DefaultScrollButtonGlyphStrokeBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonGlyphPressedStrokeBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonGlyphDisabledStrokeBrush = Brushes.Transparent;

        private static readonly Brush DefaultScrollButtonGlyphHoverStrokeBrush = Brushes.Transparent;

        /// <summary>
        /// Static field initializers run in text order, and Register reads each default at the
        /// moment it runs, which is why all the Default fields sit above this block. If one of
        /// these lines moved above its static readonly default, it would silently register null for
        /// a brush or a zero Thickness or CornerRadius, because the default field still holds its
        /// zero value at that point. Const defaults are compile-time values and are not affected by
        /// this ordering.
        /// </summary>
        public static readonly DependencyProperty VerticalMarginProperty = DependencyProperty.Register("VerticalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultVerticalMargin));

        /// <summary>
        /// HorizontalMargin and VerticalMargin are new properties owned by this type and are
        /// unrelated to FrameworkElement.Margin. Setting Margin on the control changes neither of
        /// them.
        /// </summary>
        public static readonly DependencyProperty HorizontalMarginProperty = DependencyProperty.Register("HorizontalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultHorizontalMargin));

        /// <summary>
        /// The registered name must match the CLR wrapper's name, and registering the same name
        /// twice for this owner type throws ArgumentException during type initialization. A line
        /// copied without renaming therefore fails as soon as the type loads.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultCornerRadius));

        /// <summary>
        /// Plain PropertyMetadata carries no AffectsMeasure, AffectsRender or Inherits flags.
        /// Changing this value does not invalidate the control's own layout or rendering, and child
        /// elements do not inherit it. Any visible update comes only through elements bound to the
        /// property.
        /// </summary>
        public static readonly DependencyProperty PressedBorderBrushProperty = DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultPressedBorderBrush));

        public static readonly DependencyProperty DisabledBorderBrushProperty = DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultDisabledBorderBrush));

        public static readonly DependencyProperty HoverBorderBrushProperty = DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultHoverBorderBrush));

        public static readonly DependencyProperty TrackVerticalMarginProperty = DependencyProperty.Register("TrackVerticalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackVerticalMargin));

        public static readonly DependencyProperty TrackHorizontalMarginProperty = DependencyProperty.Register("TrackHorizontalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackHorizontalMargin));

        /// <summary>
        /// The boxed default is the const double 5, which matches the registered type, so
        /// registration succeeds.
        /// </summary>
        public static readonly DependencyProperty TrackSizeProperty = DependencyProperty.Register("TrackSize", typeof(double), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackSize));

        public static readonly DependencyProperty TrackCornerRadiusProperty = DependencyProperty.Register("TrackCornerRadius", typeof(CornerRadius), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackCornerRadius));

        /// <summary>
        /// Each state brush is a separate property with its own default. Nothing here links them,
        /// so setting TrackBackgroundBrush leaves the pressed, disabled and hover brushes
        /// Transparent.
        /// </summary>
        public static readonly DependencyProperty TrackBackgroundBrushProperty = DependencyProperty.Register("TrackBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackBackgroundBrush));

        public static readonly DependencyProperty TrackPressedBackgroundBrushProperty = DependencyProperty.Register("TrackPressedBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackPressedBackgroundBrush));

        public static readonly DependencyProperty TrackDisabledBackgroundBrushProperty = DependencyProperty.Register("TrackDisabledBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackDisabledBackgroundBrush));

        public static readonly DependencyProperty TrackHoverBackgroundBrushProperty = DependencyProperty.Register("TrackHoverBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultTrackHoverBackgroundBrush));

        public static readonly DependencyProperty ThumbVerticalMarginProperty = DependencyProperty.Register("ThumbVerticalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbVerticalMargin));

        public static readonly DependencyProperty ThumbHorizontalMarginProperty = DependencyProperty.Register("ThumbHorizontalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbHorizontalMargin));

        /// <summary>
        /// Registered the same way as TrackSize, with no validation or coercion callback.
        /// </summary>
        public static readonly DependencyProperty ThumbSizeProperty = DependencyProperty.Register("ThumbSize", typeof(double), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbSize));

        public static readonly DependencyProperty ThumbCornerRadiusProperty = DependencyProperty.Register("ThumbCornerRadius", typeof(CornerRadius), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbCornerRadius));

        public static readonly DependencyProperty ThumbBorderThicknessProperty = DependencyProperty.Register("ThumbBorderThickness", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbBorderThickness));

        public static readonly DependencyProperty ThumbBorderBrushProperty = DependencyProperty.Register("ThumbBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbBorderBrush));

        public static readonly DependencyProperty ThumbPressedBorderBrushProperty = DependencyProperty.Register("ThumbPressedBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbPressedBorderBrush));

        public static readonly DependencyProperty ThumbDisabledBorderBrushProperty = DependencyProperty.Register("ThumbDisabledBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbDisabledBorderBrush));

        public static readonly DependencyProperty ThumbHoverBorderBrushProperty = DependencyProperty.Register("ThumbHoverBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbHoverBorderBrush));

        public static readonly DependencyProperty ThumbBackgroundBrushProperty = DependencyProperty.Register("ThumbBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbBackgroundBrush));

        public static readonly DependencyProperty ThumbPressedBackgroundBrushProperty = DependencyProperty.Register("ThumbPressedBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbPressedBackgroundBrush));

        public static readonly DependencyProperty ThumbDisabledBackgroundBrushProperty = DependencyProperty.Register("ThumbDisabledBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbDisabledBackgroundBrush));

        public static readonly DependencyProperty ThumbHoverBackgroundBrushProperty = DependencyProperty.Register("ThumbHoverBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultThumbHoverBackgroundBrush));

        /// <summary>
        /// Scroll button properties follow the same pattern as the thumb group, with a margin pair,
        /// a radius, a border thickness and four state brushes each for border and background.
        /// </summary>
        public static readonly DependencyProperty ScrollButtonHorizontalMarginProperty = DependencyProperty.Register("ScrollButtonHorizontalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonHorizontalMargin));

        public static readonly DependencyProperty ScrollButtonVerticalMarginProperty = DependencyProperty.Register("ScrollButtonVerticalMargin", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonVerticalMargin));

        public static readonly DependencyProperty ScrollButtonCornerRadiusProperty = DependencyProperty.Register("ScrollButtonCornerRadius", typeof(CornerRadius), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonCornerRadius));

        public static readonly DependencyProperty ScrollButtonBorderThicknessProperty = DependencyProperty.Register("ScrollButtonBorderThickness", typeof(Thickness), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonBorderThickness));

        public static readonly DependencyProperty ScrollButtonBorderBrushProperty = DependencyProperty.Register("ScrollButtonBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonBorderBrush));

        public static readonly DependencyProperty ScrollButtonPressedBorderBrushProperty = DependencyProperty.Register("ScrollButtonPressedBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonPressedBorderBrush));

        public static readonly DependencyProperty ScrollButtonDisabledBorderBrushProperty = DependencyProperty.Register("ScrollButtonDisabledBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonDisabledBorderBrush));

        public static readonly DependencyProperty ScrollButtonHoverBorderBrushProperty = DependencyProperty.Register("ScrollButtonHoverBorderBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonHoverBorderBrush));

        public static readonly DependencyProperty ScrollButtonBackgroundBrushProperty = DependencyProperty.Register("ScrollButtonBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonBackgroundBrush));

        public static readonly DependencyProperty ScrollButtonPressedBackgroundBrushProperty = DependencyProperty.Register("ScrollButtonPressedBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonPressedBackgroundBrush));

        public static readonly DependencyProperty ScrollButtonDisabledBackgroundBrushProperty = DependencyProperty.Register("ScrollButtonDisabledBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonDisabledBackgroundBrush));

        public static readonly DependencyProperty ScrollButtonHoverBackgroundBrushProperty = DependencyProperty.Register("ScrollButtonHoverBackgroundBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonHoverBackgroundBrush));

        public static readonly DependencyProperty ScrollButtonGlyphWidthProperty = DependencyProperty.Register("ScrollButtonGlyphWidth", typeof(double), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphWidth));

        public static readonly DependencyProperty ScrollButtonGlyphHeightProperty = DependencyProperty.Register("ScrollButtonGlyphHeight", typeof(double), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphHeight));

        /// <summary>
        /// The default is the enum value Stretch.Uniform, boxed into the metadata, which matches
        /// the registered Stretch type.
        /// </summary>
        public static readonly DependencyProperty ScrollButtonGlyphStretchProperty = DependencyProperty.Register("ScrollButtonGlyphStretch", typeof(Stretch), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphStretch));

        public static readonly DependencyProperty ScrollButtonGlyphStrokeThicknessProperty = DependencyProperty.Register("ScrollButtonGlyphStrokeThickness", typeof(double), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphStrokeThickness));

        /// <summary>
        /// The glyph path properties are typed string, so the metadata defaults are the const
        /// strings above, shared across all instances. Replacing one path never touches the other
        /// seven.
        /// </summary>
        public static readonly DependencyProperty ScrollButtonGlyphHomePathProperty = DependencyProperty.Register("ScrollButtonGlyphHomePath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphHomePathData));

        public static readonly DependencyProperty ScrollButtonGlyphUpPathProperty = DependencyProperty.Register("ScrollButtonGlyphUpPath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphUpPathData));

        public static readonly DependencyProperty ScrollButtonGlyphDownPathProperty = DependencyProperty.Register("ScrollButtonGlyphDownPath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphDownPathData));

        public static readonly DependencyProperty ScrollButtonGlyphBottomPathProperty = DependencyProperty.Register("ScrollButtonGlyphBottomPath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphBottomPathData));

        public static readonly DependencyProperty ScrollButtonGlyphLeftEndPathProperty = DependencyProperty.Register("ScrollButtonGlyphLeftEndPath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphLeftEndPathData));

        public static readonly DependencyProperty ScrollButtonGlyphLeftPathProperty = DependencyProperty.Register("ScrollButtonGlyphLeftPath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphLeftPathData));

        public static readonly DependencyProperty ScrollButtonGlyphRightPathProperty = DependencyProperty.Register("ScrollButtonGlyphRightPath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphRightPathData));

        public static readonly DependencyProperty ScrollButtonGlyphRightEndPathProperty = DependencyProperty.Register("ScrollButtonGlyphRightEndPath", typeof(string), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphRightEndPathData));

        /// <summary>
        /// The glyph fill and stroke properties each take their default from the matching field
        /// above. The pressed, disabled and hover variants exist only as stored values and are not
        /// selected by anything in this class.
        /// </summary>
        public static readonly DependencyProperty ScrollButtonGlyphFillBrushProperty = DependencyProperty.Register("ScrollButtonGlyphFillBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphFillBrush));

        public static readonly DependencyProperty ScrollButtonGlyphPressedFillBrushProperty = DependencyProperty.Register("ScrollButtonGlyphPressedFillBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphPressedFillBrush));

        public static readonly DependencyProperty ScrollButtonGlyphDisabledFillBrushProperty = DependencyProperty.Register("ScrollButtonGlyphDisabledFillBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphDisabledFillBrush));

        public static readonly DependencyProperty ScrollButtonGlyphHoverFillBrushProperty = DependencyProperty.Register("ScrollButtonGlyphHoverFillBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphHoverFillBrush));

        public static readonly DependencyProperty ScrollButtonGlyphStrokeBrushProperty = DependencyProperty.Register("ScrollButtonGlyphStrokeBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphStrokeBrush));

        public static readonly DependencyProperty ScrollButtonGlyphPressedStrokeBrushProperty = DependencyProperty.Register("ScrollButtonGlyphPressedStrokeBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphPressedStrokeBrush));

        public static readonly DependencyProperty ScrollButtonGlyphDisabledStrokeBrushProperty = DependencyProperty.Register("ScrollButtonGlyphDisabledStrokeBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphDisabledStrokeBrush));

        /// <summary>
        /// This is the last registration. It runs before the static constructor because C# runs all
        /// static field initializers before a static constructor's body.
        /// </summary>
        public static readonly DependencyProperty ScrollButtonGlyphHoverStrokeBrushProperty = DependencyProperty.Register("ScrollButtonGlyphHoverStrokeBrush", typeof(Brush), typeof(ExtendedScrollBar), new PropertyMetadata(DefaultScrollButtonGlyphHoverStrokeBrush));

        /// <summary>
        /// Overriding the DefaultStyleKey metadata makes WPF look up the default theme style keyed
        /// by typeof(ExtendedScrollBar) instead of the key inherited from ScrollBar. Without this
        /// override, the control would use the stock ScrollBar style, which binds none of the added
        /// properties.
        /// </summary>
        static ExtendedScrollBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedScrollBar), new FrameworkPropertyMetadata(typeof(ExtendedScrollBar)));
        }

        /// <summary>
        /// Every property below uses the same wrapper pattern: the getter casts or unboxes the
        /// result of GetValue, and the setter calls SetValue, and nothing more. XAML attribute
        /// assignment, styles and bindings reach the dependency property directly and bypass these
        /// accessors. Any check or side effect added here would therefore run only for C# callers,
        /// so such logic belongs in property metadata callbacks.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness VerticalMargin
        {
            // GetValue returns the effective value after precedence is resolved, so a local value
            // outranks a style setter, which outranks the registered default. The unbox to
            // Thickness cannot fail, because SetValue stores only values of the registered type.
            get { return (Thickness)GetValue(VerticalMarginProperty); }
            // Passing a value of the wrong type to SetValue throws ArgumentException. Because
            // Thickness is a struct, null is rejected as well. A value set from code is a local
            // value that stays in force over any style until ClearValue removes it.
            set { SetValue(VerticalMarginProperty, value); }
        }

        /// <summary>
        /// BindableAttribute is component-model metadata for designers and tools, and WPF binding
        /// does not consult it. Bindings to these properties default to OneWay because the
        /// registration uses plain PropertyMetadata without BindsTwoWayByDefault.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness HorizontalMargin
        {
            get { return (Thickness)GetValue(HorizontalMarginProperty); }
            set { SetValue(HorizontalMarginProperty, value); }
        }

        /// <summary>
        /// This radius is independent of the track, thumb and scroll button radii. Changing it
        /// leaves those three at their own values.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Brush is a reference type, so SetValue(null) is accepted and the getter then returns
        /// null. No coercion restores the Transparent default; the default returns only after
        /// ClearValue.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }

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

        /// <summary>
        /// The track margin pair is kept apart from the bar and thumb margins, so each layer can be
        /// inset by a different amount.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness TrackVerticalMargin
        {
            get { return (Thickness)GetValue(TrackVerticalMarginProperty); }
            set { SetValue(TrackVerticalMarginProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Thickness TrackHorizontalMargin
        {
            get { return (Thickness)GetValue(TrackHorizontalMarginProperty); }
            set { SetValue(TrackHorizontalMarginProperty, value); }
        }

        /// <summary>
        /// LengthConverter lets XAML supply this double as text with a unit. For example, "5" and
        /// "5px" give 5, "0.1in" gives 9.6, "12pt" gives 16 and "Auto" gives NaN. The converter
        /// applies only to text conversion, so code that assigns a double bypasses it.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double TrackSize
        {
            // With no ValidateValueCallback or CoerceValueCallback registered, NaN (as produced by
            // "Auto"), zero and negative values are stored unchanged. Any range check happens only
            // where the value is consumed.
            get { return (double)GetValue(TrackSizeProperty); }
            set { SetValue(TrackSizeProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public CornerRadius TrackCornerRadius
        {
            get { return (CornerRadius)GetValue(TrackCornerRadiusProperty); }
            set { SetValue(TrackCornerRadiusProperty, value); }
        }

        /// <summary>
        /// The four track brushes are independent stored values. Nothing in this class switches
        /// between them on IsEnabled, IsMouseOver or press, so a template or trigger has to pick
        /// which one is shown.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush TrackBackgroundBrush
        {
            get { return (Brush)GetValue(TrackBackgroundBrushProperty); }
            set { SetValue(TrackBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush TrackPressedBackgroundBrush
        {
            get { return (Brush)GetValue(TrackPressedBackgroundBrushProperty); }
            set { SetValue(TrackPressedBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush TrackDisabledBackgroundBrush
        {
            get { return (Brush)GetValue(TrackDisabledBackgroundBrushProperty); }
            set { SetValue(TrackDisabledBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush TrackHoverBackgroundBrush
        {
            get { return (Brush)GetValue(TrackHoverBackgroundBrushProperty); }
            set { SetValue(TrackHoverBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// The thumb margins follow the same left, top, right, bottom order as every Thickness in
        /// this class.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ThumbVerticalMargin
        {
            get { return (Thickness)GetValue(ThumbVerticalMarginProperty); }
            set { SetValue(ThumbVerticalMarginProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ThumbHorizontalMargin
        {
            get { return (Thickness)GetValue(ThumbHorizontalMarginProperty); }
            set { SetValue(ThumbHorizontalMarginProperty, value); }
        }

        /// <summary>
        /// The same LengthConverter rules as TrackSize apply. For example, "1cm" in XAML becomes 96
        /// / 2.54, about 37.8 units.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double ThumbSize
        {
            get { return (double)GetValue(ThumbSizeProperty); }
            set { SetValue(ThumbSizeProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public CornerRadius ThumbCornerRadius
        {
            get { return (CornerRadius)GetValue(ThumbCornerRadiusProperty); }
            set { SetValue(ThumbCornerRadiusProperty, value); }
        }

        /// <summary>
        /// At the default of zero, the thumb border brushes below have nothing to paint. A
        /// side-specific value such as (0, 1, 0, 1) would give borders on only the top and bottom.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ThumbBorderThickness
        {
            get { return (Thickness)GetValue(ThumbBorderThicknessProperty); }
            set { SetValue(ThumbBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Like every Brush property here, this one accepts null and returns whatever was stored,
        /// with no fallback to another state's brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbBorderBrush
        {
            get { return (Brush)GetValue(ThumbBorderBrushProperty); }
            set { SetValue(ThumbBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbPressedBorderBrush
        {
            get { return (Brush)GetValue(ThumbPressedBorderBrushProperty); }
            set { SetValue(ThumbPressedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbDisabledBorderBrush
        {
            get { return (Brush)GetValue(ThumbDisabledBorderBrushProperty); }
            set { SetValue(ThumbDisabledBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbHoverBorderBrush
        {
            get { return (Brush)GetValue(ThumbHoverBorderBrushProperty); }
            set { SetValue(ThumbHoverBorderBrushProperty, value); }
        }

        /// <summary>
        /// The thumb background state brushes are independent values, so setting the resting brush
        /// alone leaves the pressed, disabled and hover brushes Transparent.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbBackgroundBrush
        {
            get { return (Brush)GetValue(ThumbBackgroundBrushProperty); }
            set { SetValue(ThumbBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbPressedBackgroundBrush
        {
            get { return (Brush)GetValue(ThumbPressedBackgroundBrushProperty); }
            set { SetValue(ThumbPressedBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbDisabledBackgroundBrush
        {
            get { return (Brush)GetValue(ThumbDisabledBackgroundBrushProperty); }
            set { SetValue(ThumbDisabledBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ThumbHoverBackgroundBrush
        {
            get { return (Brush)GetValue(ThumbHoverBackgroundBrushProperty); }
            set { SetValue(ThumbHoverBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// The scroll button margins default to zero on every side, so any spacing between buttons
        /// and track must come from these properties or the template.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ScrollButtonHorizontalMargin
        {
            get { return (Thickness)GetValue(ScrollButtonHorizontalMarginProperty); }
            set { SetValue(ScrollButtonHorizontalMarginProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ScrollButtonVerticalMargin
        {
            get { return (Thickness)GetValue(ScrollButtonVerticalMarginProperty); }
            set { SetValue(ScrollButtonVerticalMarginProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public CornerRadius ScrollButtonCornerRadius
        {
            get { return (CornerRadius)GetValue(ScrollButtonCornerRadiusProperty); }
            set { SetValue(ScrollButtonCornerRadiusProperty, value); }
        }

        /// <summary>
        /// A nonzero value is required before any of the four button border brushes can show. At
        /// zero, the border brushes have no effect.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ScrollButtonBorderThickness
        {
            get { return (Thickness)GetValue(ScrollButtonBorderThicknessProperty); }
            set { SetValue(ScrollButtonBorderThicknessProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonBorderBrush
        {
            get { return (Brush)GetValue(ScrollButtonBorderBrushProperty); }
            set { SetValue(ScrollButtonBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonPressedBorderBrush
        {
            get { return (Brush)GetValue(ScrollButtonPressedBorderBrushProperty); }
            set { SetValue(ScrollButtonPressedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonDisabledBorderBrush
        {
            get { return (Brush)GetValue(ScrollButtonDisabledBorderBrushProperty); }
            set { SetValue(ScrollButtonDisabledBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonHoverBorderBrush
        {
            get { return (Brush)GetValue(ScrollButtonHoverBorderBrushProperty); }
            set { SetValue(ScrollButtonHoverBorderBrushProperty, value); }
        }

        /// <summary>
        /// The button backgrounds per state follow the same rule as the thumb's: each one is set
        /// separately, and none falls back to another.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonBackgroundBrush
        {
            get { return (Brush)GetValue(ScrollButtonBackgroundBrushProperty); }
            set { SetValue(ScrollButtonBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonPressedBackgroundBrush
        {
            get { return (Brush)GetValue(ScrollButtonPressedBackgroundBrushProperty); }
            set { SetValue(ScrollButtonPressedBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonDisabledBackgroundBrush
        {
            get { return (Brush)GetValue(ScrollButtonDisabledBackgroundBrushProperty); }
            set { SetValue(ScrollButtonDisabledBackgroundBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonHoverBackgroundBrush
        {
            get { return (Brush)GetValue(ScrollButtonHoverBackgroundBrushProperty); }
            set { SetValue(ScrollButtonHoverBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// LengthConverter applies here too, so "Auto" yields NaN. That is stored without complaint
        /// because no validation callback is registered.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double ScrollButtonGlyphWidth
        {
            get { return (double)GetValue(ScrollButtonGlyphWidthProperty); }
            set { SetValue(ScrollButtonGlyphWidthProperty, value); }
        }

        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double ScrollButtonGlyphHeight
        {
            get { return (double)GetValue(ScrollButtonGlyphHeightProperty); }
            set { SetValue(ScrollButtonGlyphHeightProperty, value); }
        }

        /// <summary>
        /// Stretch.None draws the geometry at its own coordinates, Fill stretches each axis
        /// independently, and Uniform fits the box while keeping the aspect ratio. Worked example:
        /// a geometry twice as wide as tall, drawn in the default 8 by 8 box, comes out 8 by 4
        /// under Uniform but is distorted to 8 by 8 under Fill.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Stretch ScrollButtonGlyphStretch
        {
            get { return (Stretch)GetValue(ScrollButtonGlyphStretchProperty); }
            set { SetValue(ScrollButtonGlyphStretchProperty, value); }
        }

        /// <summary>
        /// At the default of 0, no glyph outline is drawn even if a non-transparent stroke brush is
        /// set.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double ScrollButtonGlyphStrokeThickness
        {
            get { return (double)GetValue(ScrollButtonGlyphStrokeThicknessProperty); }
            set { SetValue(ScrollButtonGlyphStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// The getter returns the string exactly as stored, with no trimming, parsing or fallback.
        /// Null is accepted because string is a reference type.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphHomePath
        {
            get { return (string)GetValue(ScrollButtonGlyphHomePathProperty); }
            set { SetValue(ScrollButtonGlyphHomePathProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphUpPath
        {
            get { return (string)GetValue(ScrollButtonGlyphUpPathProperty); }
            set { SetValue(ScrollButtonGlyphUpPathProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphDownPath
        {
            get { return (string)GetValue(ScrollButtonGlyphDownPathProperty); }
            set { SetValue(ScrollButtonGlyphDownPathProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphBottomPath
        {
            get { return (string)GetValue(ScrollButtonGlyphBottomPathProperty); }
            set { SetValue(ScrollButtonGlyphBottomPathProperty, value); }
        }

        /// <summary>
        /// This glyph and the other horizontal ones are stored the same way as the vertical set,
        /// and each can be replaced without affecting the rest.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphLeftEndPath
        {
            get { return (string)GetValue(ScrollButtonGlyphLeftEndPathProperty); }
            set { SetValue(ScrollButtonGlyphLeftEndPathProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphLeftPath
        {
            get { return (string)GetValue(ScrollButtonGlyphLeftPathProperty); }
            set { SetValue(ScrollButtonGlyphLeftPathProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphRightPath
        {
            get { return (string)GetValue(ScrollButtonGlyphRightPathProperty); }
            set { SetValue(ScrollButtonGlyphRightPathProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string ScrollButtonGlyphRightEndPath
        {
            get { return (string)GetValue(ScrollButtonGlyphRightEndPathProperty); }
            set { SetValue(ScrollButtonGlyphRightEndPathProperty, value); }
        }

        /// <summary>
        /// The resting fill is DarkGray by default. It is the only glyph state brush, along with
        /// the other fill defaults, that is not Transparent.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphFillBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphFillBrushProperty); }
            set { SetValue(ScrollButtonGlyphFillBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphPressedFillBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphPressedFillBrushProperty); }
            set { SetValue(ScrollButtonGlyphPressedFillBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphDisabledFillBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphDisabledFillBrushProperty); }
            set { SetValue(ScrollButtonGlyphDisabledFillBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphHoverFillBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphHoverFillBrushProperty); }
            set { SetValue(ScrollButtonGlyphHoverFillBrushProperty, value); }
        }

        /// <summary>
        /// The stroke brushes pair with ScrollButtonGlyphStrokeThickness. At that property's
        /// default of 0, even a non-transparent stroke brush draws no outline.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphStrokeBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphStrokeBrushProperty); }
            set { SetValue(ScrollButtonGlyphStrokeBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphPressedStrokeBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphPressedStrokeBrushProperty); }
            set { SetValue(ScrollButtonGlyphPressedStrokeBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphDisabledStrokeBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphDisabledStrokeBrushProperty); }
            set { SetValue(ScrollButtonGlyphDisabledStrokeBrushProperty, value); }
        }

        /// <summary>
        /// Like every state-specific brush in this class, the hover stroke is only a stored value,
        /// and choosing it on mouse-over is left to whatever binds to it.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ScrollButtonGlyphHoverStrokeBrush
        {
            get { return (Brush)GetValue(ScrollButtonGlyphHoverStrokeBrushProperty); }
            set { SetValue(ScrollButtonGlyphHoverStrokeBrushProperty, value); }
        }
    }
}
