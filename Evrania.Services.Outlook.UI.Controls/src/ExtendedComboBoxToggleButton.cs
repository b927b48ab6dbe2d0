/*
 * Defines a WPF ToggleButton subclass that exposes styling knobs as dependency properties: arrow
 * path strings, arrow size, stretch, margin, docking and alignment, plus border, background and
 * foreground brushes for the normal, hover, pressed and disabled states of both the button body
 * and its arrow, and a Mode value. The static constructor points the control at its own default
 * style and replaces the base Foreground, Background and BorderBrush defaults. Each registration
 * takes its default from a private static field or constant. The CLR properties only forward to
 * GetValue and SetValue.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.ComponentModel;

#endregion

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Toggling of IsChecked comes from ToggleButton unchanged. The class adds state only through
    /// dependency properties, so styles, triggers and bindings can set every value without any
    /// instance code running.
    /// </summary>
    public class ExtendedComboBoxToggleButton: ToggleButton
    {
        #region Constructors

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used. C# runs
        /// all static field initializers first, so the Default* brushes passed below already hold
        /// their Brushes values and are not null.
        /// </summary>
        static ExtendedComboBoxToggleButton()
        {
            // Makes WPF look up an implicit style keyed by this exact type instead of reusing the
            // ToggleButton style. Without this override the control would render with the
            // inherited ToggleButton look.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(typeof(ExtendedComboBoxToggleButton)));

            // Only the default value changes, and only for this type and its subclasses. A local
            // value, a style setter or a value inherited from an ancestor still takes precedence
            // over this default under WPF's value precedence rules.
            Control.ForegroundProperty.OverrideMetadata(
             typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultForegroundBrush));

            // Background, Foreground and BorderBrush from Control act as the normal-state body
            // brushes. That is why the class registers no separate normal-state body brush
            // properties.
            Control.BackgroundProperty.OverrideMetadata(
             typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultBackgroundBrush));

            // The static constructor overrides three properties in all. The Hover, Pressed and
            // Disabled body brushes are separate properties registered further down.
            Control.BorderBrushProperty.OverrideMetadata(
             typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultBorderBrush));
        }
        #endregion

        #region Colors
        /// <summary>
        /// Arrow border brushes, one per state. The four arrow groups use the same colours as the
        /// matching body groups, for example DarkGray for both the normal arrow border and the
        /// normal body border. Brushes.* values are frozen shared instances, so one object can
        /// serve as the default for every control instance.
        /// </summary>
        private static readonly Brush DefaultArrowDisabledBorderBrush = Brushes.LightGray;
        private static readonly Brush DefaultArrowPressedBorderBrush = Brushes.Black;
        private static readonly Brush DefaultArrowHoverBorderBrush = Brushes.DimGray;
        private static readonly Brush DefaultArrowBorderBrush = Brushes.DarkGray;

        /// <summary>
        /// Arrow background brushes in disabled, pressed, hover and normal order. Nothing in this
        /// class picks among them by state; it only stores them.
        /// </summary>
        private static readonly Brush DefaultArrowDisabledBackgroundBrush = Brushes.GhostWhite;
        private static readonly Brush DefaultArrowPressedBackgroundBrush = Brushes.WhiteSmoke;
        private static readonly Brush DefaultArrowHoverBackgroundBrush = Brushes.FloralWhite;
        private static readonly Brush DefaultArrowBackgroundBrush = Brushes.White;

        /// <summary>
        /// Arrow foreground brushes. Their values repeat the arrow border set exactly.
        /// </summary>
        private static readonly Brush DefaultArrowDisabledForegroundBrush = Brushes.LightGray;
        private static readonly Brush DefaultArrowPressedForegroundBrush = Brushes.Black;
        private static readonly Brush DefaultArrowHoverForegroundBrush = Brushes.DimGray;
        private static readonly Brush DefaultArrowForegroundBrush = Brushes.DarkGray;

        /// <summary>
        /// Body border brushes. DefaultBorderBrush is also passed to BorderBrushProperty in the
        /// static constructor, so it serves both as a field default and as an override default.
        /// </summary>
        private static readonly Brush DefaultDisabledBorderBrush = Brushes.LightGray;
        private static readonly Brush DefaultPressedBorderBrush = Brushes.Black;
        private static readonly Brush DefaultHoverBorderBrush = Brushes.DimGray;
        private static readonly Brush DefaultBorderBrush = Brushes.DarkGray;

        /// <summary>
        /// Body background brushes. DefaultBackgroundBrush (White) becomes the Background default
        /// through the static constructor rather than through a new registration.
        /// </summary>
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.GhostWhite;
        private static readonly Brush DefaultPressedBackgroundBrush = Brushes.WhiteSmoke;
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.FloralWhite;
        private static readonly Brush DefaultBackgroundBrush = Brushes.White;

        /// <summary>
        /// Body foreground brushes. DefaultForegroundBrush (DarkGray) feeds the Foreground
        /// override.
        /// </summary>
        private static readonly Brush DefaultDisabledForegroundBrush = Brushes.LightGray;
        private static readonly Brush DefaultPressedForegroundBrush = Brushes.Black;
        private static readonly Brush DefaultHoverForegroundBrush = Brushes.DimGray;
        private static readonly Brush DefaultForegroundBrush = Brushes.DarkGray;

        #endregion

        #region Defaults

        /// <summary>
        /// The const defaults are compile-time values, so their position in the file does not
        /// matter. The static readonly defaults must stay textually above the registrations that
        /// read them, because static initializers run in file order and a field moved below would
        /// still be null or default when its registration runs.
        /// </summary>
        private const VerticalAlignment DefaultArrowVerticalAlignment = VerticalAlignment.Center;
        private const HorizontalAlignment DefaultArrowHorizontalAlignment = HorizontalAlignment.Center;
        private const Dock DefaultArrowDocking = Dock.Right;
        /// <summary>
        /// ComboBox is the Mode value a new instance reports until something sets Mode.
        /// </summary>
        private const ExtendedComboBoxToggleButtonModeNames DefaultMode = ExtendedComboBoxToggleButtonModeNames.ComboBox;
        /// <summary>
        /// A zero margin on all four sides, so by default the arrow sits with no extra spacing.
        /// </summary>
        private static readonly Thickness DefaultArrowMargin = new Thickness(0.0, 0.0, 0.0, 0.0);
        /// <summary>
        /// Default path markup for the two arrow states. It is kept as text rather than as a
        /// Geometry, and no validation callback is registered, so any string, including null, is
        /// accepted as a replacement.
        /// </summary>
        private static readonly string DefaultClosedArrowSource = "M11.815582,6.197499C11.867172,6.249758 11.893436,6.309389 11.893436,6.377327 11.893436,6.444729 11.867172,6.505029 11.815582,6.556619L8.179627,10.192555C8.127233,10.244969 8.067737,10.270429 8.000334,10.27043 7.932263,10.27043 7.872766,10.24497 7.820372,10.192556L4.184417,6.556619C4.132827,6.505029 4.106563,6.444729 4.106563,6.377327 4.106563,6.309389 4.132827,6.249759 4.184417,6.197499L4.574357,5.807559C4.626751,5.755815 4.686247,5.729571 4.754319,5.729571 4.821721,5.729571 4.881217,5.755815 4.933611,5.807559L8.000335,8.874149 11.066389,5.807559C11.118648,5.755815 11.178279,5.729571 11.246217,5.729571 11.313619,5.729571 11.373249,5.755815 11.425509,5.807559L11.815582,6.197499 11.815582,6.197499z";
        private static readonly string DefaultOpenedArrowSource = "M4.184417,9.802501C4.132827,9.750242 4.106563,9.690611 4.106563,9.622673 4.106563,9.555271 4.132827,9.494971 4.184417,9.443381L7.820373,5.807445C7.872767,5.755031 7.932263,5.729571 7.999665,5.729571 8.067736,5.729571 8.127233,5.755031 8.179627,5.807445L11.815583,9.443381C11.867173,9.494971 11.893437,9.555271 11.893437,9.622673 11.893437,9.690611 11.867173,9.750241 11.815583,9.802501L11.425643,10.192441C11.373249,10.244185 11.313753,10.270429 11.245681,10.270429 11.178279,10.270429 11.118783,10.244185 11.066389,10.192441L7.999665,7.125851 4.933611,10.192441C4.881351,10.244185 4.821721,10.270429 4.753783,10.270429 4.686381,10.270429 4.626751,10.244185 4.574491,10.192441L4.184417,9.802501 4.184417,9.802501z";
        /// <summary>
        /// Declared as double, not as an integer literal. Register requires the boxed default to
        /// match the property type exactly, so an int 0 here would make the registration throw when
        /// the type initializes.
        /// </summary>
        private const double DefaultArrowStrokeThickness = 0;
        /// <summary>
        /// The same double typing applies to both sizes. The default arrow box is 8 by 8
        /// device-independent units.
        /// </summary>
        private const double DefaultArrowHeight = 8;
        private const double DefaultArrowWidth = 8;
        /// <summary>
        /// A zero border thickness on all sides, so by default no arrow border is drawn regardless
        /// of which arrow border brush is active.
        /// </summary>
        private static readonly Thickness DefaultArrowBorderThickness = new Thickness(0.0, 0.0, 0.0, 0.0);
        /// <summary>
        /// Uniform keeps the arrow's aspect ratio when it is scaled into the ArrowWidth by
        /// ArrowHeight box.
        /// </summary>
        private static readonly Stretch DefaultArrowStretch = Stretch.Uniform;

        #endregion

        #region DependecyPropeties Declaration

        /// <summary>
        /// AffectsRender means a change only invalidates rendering, not layout. The registered name
        /// must stay equal to the CLR property name, because XAML and bindings resolve the property
        /// by that name. Registering the same name twice for this owner throws.
        /// </summary>
        public static readonly DependencyProperty ClosedArrowSourceProperty =
          DependencyProperty.Register(
              "ClosedArrowSource",
           typeof(string),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultClosedArrowSource, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Mirrors ClosedArrowSourceProperty and takes its default from DefaultOpenedArrowSource.
        /// </summary>
        public static readonly DependencyProperty OpenedArrowSourceProperty =
          DependencyProperty.Register(
              "OpenedArrowSource",
           typeof(string),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultOpenedArrowSource, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// AffectsArrange triggers a new arrange pass when the height changes. There is no validate
        /// or coerce callback, so negative, zero or NaN values are stored as given.
        /// </summary>
        public static readonly DependencyProperty ArrowHeightProperty =
          DependencyProperty.Register(
              "ArrowHeight",
           typeof(double),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowHeight, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Same registration shape as ArrowHeightProperty, and likewise without any range check.
        /// </summary>
        public static readonly DependencyProperty ArrowWidthProperty =
          DependencyProperty.Register(
              "ArrowWidth",
           typeof(double),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowWidth, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The two trailing nulls mean no property-changed or coerce callback is attached.
        /// AffectsParentArrange also re-arranges the parent element, which the other arrow layout
        /// properties do not request.
        /// </summary>
        public static readonly DependencyProperty ArrowStretchProperty =
            DependencyProperty.Register(
                "ArrowStretch",
                typeof(Stretch),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(
                    DefaultArrowStretch,
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsParentArrange,
                    null, null));

        /// <summary>
        /// Changing the margin invalidates measure. WPF follows a measure pass with an arrange
        /// pass, so the arrow is also repositioned.
        /// </summary>
        public static readonly DependencyProperty ArrowMarginProperty =
          DependencyProperty.Register(
              "ArrowMargin",
           typeof(Thickness),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowMargin, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Dock comes from System.Windows.Controls, the same enum DockPanel uses. The default of
        /// Right is paired with both measure and arrange invalidation.
        /// </summary>
        public static readonly DependencyProperty ArrowDockingProperty =
          DependencyProperty.Register(
              "ArrowDocking",
           typeof(Dock),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowDocking, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The default of 0 means the arrow path is drawn with no stroke by default.
        /// </summary>
        public static readonly DependencyProperty ArrowStrokeThicknessProperty =
          DependencyProperty.Register(
              "ArrowStrokeThickness",
           typeof(double),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowStrokeThickness, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// A Thickness allows different widths per side. The zero default makes the arrow brushes
        /// for borders invisible until this property is set.
        /// </summary>
        public static readonly DependencyProperty ArrowBorderThicknessProperty =
          DependencyProperty.Register(
              "ArrowBorderThickness",
           typeof(Thickness),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowBorderThickness, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Only arrange is invalidated, which matches an alignment change moving the arrow without
        /// changing its desired size.
        /// </summary>
        public static readonly DependencyProperty ArrowHorizontalAlignmentProperty =
          DependencyProperty.Register(
              "ArrowHorizontalAlignment",
           typeof(HorizontalAlignment),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowHorizontalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The vertical counterpart of ArrowHorizontalAlignmentProperty, with Center as its
        /// default.
        /// </summary>
        public static readonly DependencyProperty ArrowVerticalAlignmentProperty =
          DependencyProperty.Register(
              "ArrowVerticalAlignment",
           typeof(VerticalAlignment),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowVerticalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The arrow brush registrations below all use AffectsRender. Swapping a brush only causes
        /// a redraw, never a layout pass.
        /// </summary>
        public static readonly DependencyProperty ArrowDisabledBorderBrushProperty =
          DependencyProperty.Register(
              "ArrowDisabledBorderBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowPressedBorderBrushProperty =
          DependencyProperty.Register(
              "ArrowPressedBorderBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowPressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowHoverBorderBrushProperty =
          DependencyProperty.Register(
              "ArrowHoverBorderBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// This is the normal-state arrow border. Unlike the body, the arrow has its own
        /// normal-state brush properties instead of reusing Control's.
        /// </summary>
        public static readonly DependencyProperty ArrowBorderBrushProperty =
          DependencyProperty.Register(
              "ArrowBorderBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Each arrow background state has its own property. A style can therefore change one
        /// state, for example hover, without touching the others.
        /// </summary>
        public static readonly DependencyProperty ArrowDisabledBackgroundBrushProperty =
          DependencyProperty.Register(
              "ArrowDisabledBackgroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ArrowPressedBackgroundBrushProperty =
          DependencyProperty.Register(
              "ArrowPressedBackgroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowPressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowHoverBackgroundBrushProperty =
          DependencyProperty.Register(
              "ArrowHoverBackgroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowBackgroundBrushProperty =
          DependencyProperty.Register(
              "ArrowBackgroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// The arrow foreground group follows the same four-state pattern and the same
        /// AffectsRender flag.
        /// </summary>
        public static readonly DependencyProperty ArrowDisabledForegroundBrushProperty =
          DependencyProperty.Register(
              "ArrowDisabledForegroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ArrowPressedForegroundBrushProperty =
          DependencyProperty.Register(
              "ArrowPressedForegroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowPressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowHoverForegroundBrushProperty =
          DependencyProperty.Register(
              "ArrowHoverForegroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowForegroundBrushProperty =
          DependencyProperty.Register(
              "ArrowForegroundBrush",
           typeof(Brush),
              typeof(ExtendedComboBoxToggleButton),
              new FrameworkPropertyMetadata(DefaultArrowForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The body state brushes start here. Only the disabled, pressed and hover variants exist;
        /// the normal-state value is Control.Background.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.Register(
                "DisabledBackgroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressedBackgroundBrushProperty =
            DependencyProperty.Register(
                "PressedBackgroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultPressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverBackgroundBrushProperty =
            DependencyProperty.Register(
                "HoverBackgroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The foreground state variants. Control.Foreground supplies the normal state.
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty =
            DependencyProperty.Register(
                "DisabledForegroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressedForegroundBrushProperty =
            DependencyProperty.Register(
                "PressedForegroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultPressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverForegroundBrushProperty =
            DependencyProperty.Register(
                "HoverForegroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The border state variants. Control.BorderBrush supplies the normal state.
        /// </summary>
        public static readonly DependencyProperty DisabledBorderBrushProperty =
           DependencyProperty.Register(
               "DisabledBorderBrush",
               typeof(Brush),
               typeof(ExtendedComboBoxToggleButton),
               new FrameworkPropertyMetadata(DefaultDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressedBorderBrushProperty =
            DependencyProperty.Register(
                "PressedBorderBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultPressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register(
                "HoverBorderBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(DefaultHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The enum type is declared elsewhere in the assembly. A change invalidates both measure
        /// and arrange, so switching modes can change the control's size.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register(
                "Mode",
                typeof(ExtendedComboBoxToggleButtonModeNames),
                typeof(ExtendedComboBoxToggleButton),
                new FrameworkPropertyMetadata(
                    DefaultMode,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        #endregion

        #region Methods
        #region Property definitions
        /// <summary>
        /// BindableAttribute is designer metadata only. The default binding mode comes from the
        /// property metadata, and none of these registrations sets BindsTwoWayByDefault, so
        /// bindings default to one-way anyway.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string ClosedArrowSource
        {
            // XAML and the binding engine call GetValue and SetValue directly and skip these
            // accessors. Any logic added here would not run for those updates.
            get
            {
                // GetValue returns object. The string registration guarantees a string or null, so
                // this cast cannot fail.
                return (string)GetValue(ClosedArrowSourceProperty);
            }
            set
            {
                SetValue(ClosedArrowSourceProperty, value);
            }
        }

        /// <summary>
        /// A thin wrapper over OpenedArrowSourceProperty with the same GetValue and SetValue
        /// contract as ClosedArrowSource.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public string OpenedArrowSource
        {
            get
            {
                return (string)GetValue(OpenedArrowSourceProperty);
            }
            set
            {
                SetValue(OpenedArrowSourceProperty, value);
            }
        }

        /// <summary>
        /// The unboxing cast relies on the registration type being double. If the registration
        /// changed to another numeric type, this cast would throw at runtime.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public double ArrowHeight
        {
            get
            {
                return (double)GetValue(ArrowHeightProperty);
            }
            set
            {
                SetValue(ArrowHeightProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public double ArrowWidth
        {
            get
            {
                return (double)GetValue(ArrowWidthProperty);
            }
            set
            {
                SetValue(ArrowWidthProperty, value);
            }
        }

        /// <summary>
        /// Stretch comes from System.Windows.Media. Stretch.None, Fill, Uniform and UniformToFill
        /// are the accepted values.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Stretch ArrowStretch
        {
            get
            {
                return (Stretch)GetValue(ArrowStretchProperty);
            }
            set
            {
                SetValue(ArrowStretchProperty, value);
            }
        }

        /// <summary>
        /// Thickness is a struct, so the getter returns a copy. To change one side, assign a new
        /// Thickness instead of mutating the returned value.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ArrowMargin
        {
            get
            {
                return (Thickness)GetValue(ArrowMarginProperty);
            }
            set
            {
                SetValue(ArrowMarginProperty, value);
            }
        }

        /// <summary>
        /// Setting this from code stores a local value, which outranks any style setter for the
        /// same property.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Dock ArrowDocking
        {
            get
            {
                return (Dock)GetValue(ArrowDockingProperty);
            }
            set
            {
                SetValue(ArrowDockingProperty, value);
            }
        }

        /// <summary>
        /// Because the wrapper has no range check, a negative thickness is stored as given.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public double ArrowStrokeThickness
        {
            get
            {
                return (double)GetValue(ArrowStrokeThicknessProperty);
            }
            set
            {
                SetValue(ArrowStrokeThicknessProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Thickness ArrowBorderThickness
        {
            get
            {
                return (Thickness)GetValue(ArrowBorderThicknessProperty);
            }
            set
            {
                SetValue(ArrowBorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// Like the other wrappers, this one adds no behaviour beyond forwarding to the dependency
        /// property.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public HorizontalAlignment ArrowHorizontalAlignment
        {
            get
            {
                return (HorizontalAlignment)GetValue(ArrowHorizontalAlignmentProperty);
            }
            set
            {
                SetValue(ArrowHorizontalAlignmentProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public VerticalAlignment ArrowVerticalAlignment
        {
            get
            {
                return (VerticalAlignment)GetValue(ArrowVerticalAlignmentProperty);
            }
            set
            {
                SetValue(ArrowVerticalAlignmentProperty, value);
            }
        }

        /// <summary>
        /// The brush wrappers below all return whatever was last set, including null. Setting null
        /// overrides the Default* brush rather than restoring it; ClearValue restores it.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowDisabledBorderBrush
        {
            get
            {
                return (Brush)GetValue(ArrowDisabledBorderBrushProperty);
            }
            set
            {
                SetValue(ArrowDisabledBorderBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowPressedBorderBrush
        {
            get
            {
                return (Brush)GetValue(ArrowPressedBorderBrushProperty);
            }
            set
            {
                SetValue(ArrowPressedBorderBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowHoverBorderBrush
        {
            get
            {
                return (Brush)GetValue(ArrowHoverBorderBrushProperty);
            }
            set
            {
                SetValue(ArrowHoverBorderBrushProperty, value);
            }
        }

        /// <summary>
        /// The normal-state arrow border. Its default is the same DarkGray used for the body
        /// border.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowBorderBrush
        {
            get
            {
                return (Brush)GetValue(ArrowBorderBrushProperty);
            }
            set
            {
                SetValue(ArrowBorderBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowDisabledBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowDisabledBackgroundBrushProperty);
            }
            set
            {
                SetValue(ArrowDisabledBackgroundBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowPressedBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowPressedBackgroundBrushProperty);
            }
            set
            {
                SetValue(ArrowPressedBackgroundBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowHoverBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowHoverBackgroundBrushProperty);
            }
            set
            {
                SetValue(ArrowHoverBackgroundBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowBackgroundBrushProperty);
            }
            set
            {
                SetValue(ArrowBackgroundBrushProperty, value);
            }
        }

        /// <summary>
        /// The arrow foreground wrappers mirror the arrow border set in both order and defaults.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowDisabledForegroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowDisabledForegroundBrushProperty);
            }
            set
            {
                SetValue(ArrowDisabledForegroundBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowPressedForegroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowPressedForegroundBrushProperty);
            }
            set
            {
                SetValue(ArrowPressedForegroundBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowHoverForegroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowHoverForegroundBrushProperty);
            }
            set
            {
                SetValue(ArrowHoverForegroundBrushProperty, value);
            }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush ArrowForegroundBrush
        {
            get
            {
                return (Brush)GetValue(ArrowForegroundBrushProperty);
            }
            set
            {
                SetValue(ArrowForegroundBrushProperty, value);
            }
        }

        /// <summary>
        /// The body state wrappers only hold values. Nothing in this class reads them to repaint
        /// the button.
        /// </summary>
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
        public Brush PressedBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(PressedBackgroundBrushProperty);
            }
            set
            {
                SetValue(PressedBackgroundBrushProperty, value);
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
        public Brush PressedForegroundBrush
        {
            get
            {
                return (Brush)GetValue(PressedForegroundBrushProperty);
            }
            set
            {
                SetValue(PressedForegroundBrushProperty, value);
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

        /// <summary>
        /// The disabled body border defaults to LightGray. It is the last of the body state
        /// wrappers before Mode.
        /// </summary>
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

        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBorderBrush
        {
            get
            {
                return (Brush)GetValue(PressedBorderBrushProperty);
            }
            set
            {
                SetValue(PressedBorderBrushProperty, value);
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

        /// <summary>
        /// Mode is exposed through the same forwarding pattern. Because its metadata affects
        /// measure and arrange, setting it causes a layout pass.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public ExtendedComboBoxToggleButtonModeNames Mode
        {
            get
            {
                // The stored value is always a boxed member of the registered enum type, so this
                // cast matches it.
                return (ExtendedComboBoxToggleButtonModeNames)GetValue(ModeProperty);
            }
            set
            {
                SetValue(ModeProperty, value);
            }
        }
        #endregion
        #endregion
    }
}
