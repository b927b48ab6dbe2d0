/*
 * Adds a checked state to a navigation item, along with a large set of styleable dependency
 * properties for a mark, the mark's border box, text layout and per-state brushes. Each property
 * is registered in a static field initializer. Most take their default from a private constant or
 * static readonly field declared above them. Each property has a CLR wrapper that only calls
 * GetValue or SetValue. Four size properties coerce negative values back to their defaults. The
 * static constructor runs after all registrations and points the default style key at this type;
 * the class holds no instance state besides these property values.
 */
namespace Evrania.Services.Outlook.UI.Controls
{
    #region Using Directives

    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    #endregion

    /// <summary>
    /// This is a design-time hint that a Style assigned to the Style property targets this type;
    /// WPF does not consult it when applying styles at run time.
    /// </summary>
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(NavigationControlCheckItem))]
    public class NavigationControlCheckItem : NavigationControlItem
    {
        /// <summary>
        /// The default is false, with no change callback and no layout or render options, so a
        /// change invalidates nothing through this metadata; visuals can react only through
        /// triggers or bindings on the property. It holds just true or false, and nothing in this
        /// class picks among the checked, unchecked and Indetermined properties below.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(false, null));

        /// <summary>
        /// Each brush registration below that names one of these hex strings parses it with
        /// BrushConverter while the type initializes. A string the converter cannot parse would
        /// make the type initializer throw, and every later use of the class would then fail with
        /// TypeInitializationException. Values repeat across states, so editing one constant
        /// changes only the property registered from it, not the look-alike siblings.
        /// </summary>
        const string DefaultMarkBorderBrush = "#c2c2c2";
        const string DefaultMarkIndeterminedBorderBrush = "#c2c2c2";
        const string DefaultMarkHoverBorderBrush = "#d2d2d2";
        const string DefaultMarkCheckedBorderBrush = "#d9d9d9";
        const string DefaultMarkHoverCheckedBorderBrush = "#d2d2d2";
        const string DefaultMarkHoverIndeterminedBorderBrush = "#d2d2d2";
        const string DefaultMarkDisabledBorderBrush = "#d2d2d2";
        const string DefaultMarkDisabledCheckedBorderBrush = "#d2d2d2";
        const string DefaultMarkDisabledIndeterminedBorderBrush = "#d2d2d2";

        /// <summary>
        /// These mark fill defaults are compile-time constants substituted into the registrations
        /// that name them, so their position in the file carries no ordering rule. The plain and
        /// indetermined entries share one value, the checked entry has its own, and every hover and
        /// disabled entry shares a third.
        /// </summary>
        const string DefaultMarkFill = "#c2c2c2";
        const string DefaultMarkIndeterminedFill = "#c2c2c2";
        const string DefaultMarkHoverFill = "#d2d2d2";
        const string DefaultMarkCheckedFill = "#000000";
        const string DefaultMarkHoverCheckedFill = "#d2d2d2";
        const string DefaultMarkHoverIndeterminedFill = "#d2d2d2";
        const string DefaultMarkDisabledFill = "#d2d2d2";
        const string DefaultMarkDisabledCheckedFill = "#d2d2d2";
        const string DefaultMarkDisabledIndeterminedFill = "#d2d2d2";

        /// <summary>
        /// The plain, indetermined, hover and checked mark background defaults share one value; the
        /// hover-checked and hover-indetermined entries and all three disabled entries share
        /// another.
        /// </summary>
        const string DefaultMarkBackground = "#ffffff";
        const string DefaultMarkIndeterminedBackground = "#ffffff";
        const string DefaultMarkHoverBackground = "#ffffff";
        const string DefaultMarkCheckedBackground = "#ffffff";
        const string DefaultMarkHoverCheckedBackground = "#cccccc";
        const string DefaultMarkHoverIndeterminedBackground = "#cccccc";
        const string DefaultMarkDisabledBackground = "#cccccc";
        const string DefaultMarkDisabledCheckedBackground = "#cccccc";
        const string DefaultMarkDisabledIndeterminedBackground = "#cccccc";

        /// <summary>
        /// Among the text foreground defaults, the indetermined and checked entries each have their
        /// own value, and the remaining hover and disabled entries all share one value.
        /// </summary>
        const string DefaultIndeterminedForeground = "#c2c2c2";
        const string DefaultHoverForeground = "#d2d2d2";
        const string DefaultCheckedForeground = "#000000";
        const string DefaultDisabledForeground = "#d2d2d2";
        const string DefaultDisabledCheckedForeground = "#d2d2d2";
        const string DefaultDisabledIndeterminedForeground = "#d2d2d2";
        const string DefaultHoverCheckedForeground = "#d2d2d2";
        const string DefaultHoverIndeterminedForeground = "#d2d2d2";

        /// <summary>
        /// Every background default in this group has the same value, so by default the checked,
        /// indetermined, hover and disabled backgrounds are identical; distinct backgrounds have to
        /// come from a style or a caller.
        /// </summary>
        const string DefaultIndeterminedBackground = "#ffffff";
        const string DefaultHoverBackground = "#ffffff";
        const string DefaultCheckedBackground = "#ffffff";
        const string DisabledBackgroundDefault = "#ffffff";
        const string DefaultDisabledCheckedBackground = "#ffffff";
        const string DefaultDisabledIndeterminedBackground = "#ffffff";
        const string DefaultHoverCheckedBackground = "#ffffff";
        const string DefaultHoverIndeterminedBackground = "#ffffff";

        /// <summary>
        /// Among the border defaults, indetermined and checked each have their own value, and every
        /// hover and disabled variant shares a third.
        /// </summary>
        const string DefaultIndeterminedBorderBrush = "#c2c2c2";
        const string DefaultHoverBorderBrush = "#d2d2d2";
        const string DefaultCheckedBorderBrush = "#d9d9d9";
        const string DefaultDisabledBorderBrush = "#d2d2d2";
        const string DefaultDisabledCheckedBorderBrush = "#d2d2d2";
        const string DefaultDisabledIndeterminedBorderBrush = "#d2d2d2";
        const string DefaultHoverCheckedBorderBrush = "#d2d2d2";
        const string DefaultHoverIndeterminedBorderBrush = "#d2d2d2";

        /// <summary>
        /// Static readonly fields initialize in textual order, so this field must stay above
        /// MarkDockingProperty. If it were moved below, the registration would read default(Dock),
        /// which is Dock.Left, instead of Dock.Right.
        /// </summary>
        static readonly Dock DefaultMarkDocking = Dock.Right;
        /// <summary>
        /// The coerce callbacks also reuse these mark size defaults as the replacement for negative
        /// input, so changing one moves both the initial size and the fallback.
        /// </summary>
        const double DefaultMarkHeight = 16;
        const double DefaultMarkWidth = 16;

        /// <summary>
        /// This is raw path markup used as the checked mark's default. The class stores it only as
        /// text and never parses it, so malformed markup is not rejected when it is assigned.
        /// </summary>
        const string DefaultCheckedMarkSource = "M14.2890625,3.0009766 5.4985352,11.7910156 1.7060547,7.9990234 0.9990234,8.7060547 5.4985352,13.2050781 14.9960938,3.7080078z";
        /// <summary>
        /// The unchecked and indetermined marks default to null, so readers of those properties get
        /// null until a style or a caller sets markup.
        /// </summary>
        const string DefaultUncheckedMarkSource = null;
        const string DefaultIndeterminedMarkSource = null;

        /// <summary>
        /// These are the default border box sizes and also the negative-value fallback in the
        /// border coerce callbacks. With the defaults, a 16-unit mark plus a 2-unit margin on each
        /// side spans 20 units, and 22 with the 1-unit border thickness on each side, which is
        /// within these 24-unit values.
        /// </summary>
        const double DefaultMarkBorderHeight = 24;
        const double DefaultMarkBorderWidth = 24;
        /// <summary>
        /// Stretch.None means no scaling wherever this value is applied to a shape or image.
        /// </summary>
        const Stretch DefaultMarkStretch = Stretch.None;
        /// <summary>
        /// For the same textual-order reason as DefaultMarkDocking, this field must stay above
        /// MarkMarginProperty; below it, the registration would capture default(Thickness) instead
        /// of 2 on every side.
        /// </summary>
        static readonly Thickness DefaultMarkMargin = new Thickness(2, 2, 2, 2);

        /// <summary>
        /// These alignments are consts, so unlike the static readonly Thickness and Dock fields,
        /// their place in the file does not affect the registrations that read them.
        /// </summary>
        const HorizontalAlignment DefaultMarkHorizontalAlignment = HorizontalAlignment.Center;
        const VerticalAlignment DefaultMarkVerticalAlignment = VerticalAlignment.Center;

        /// <summary>
        /// These are order-sensitive static readonly Thickness values, each declared before the
        /// registration that reads it: the mark border gets a uniform 1-unit edge and no outer
        /// margin by default.
        /// </summary>
        static readonly Thickness DefaultMarkBorderThickness = new Thickness(1, 1, 1, 1);
        static readonly Thickness DefaultMarkBorderMargin = new Thickness(0, 0, 0, 0);
        
        /// <summary>
        /// DefaultTextMargin is static readonly, so it would have to stay above any registration
        /// that read it; the const text settings below are substituted at compile time and carry no
        /// such ordering rule.
        /// </summary>
        static readonly Thickness DefaultTextMargin = new Thickness(0, 0, 0, 0);
        const TextWrapping DefaultTextWrapping = TextWrapping.NoWrap;
        const TextTrimming DefaultTextTrimming = TextTrimming.None;
        const HorizontalAlignment DefaultTextHorizontalAlignment = HorizontalAlignment.Stretch;
        const VerticalAlignment DefaultTextVerticalAlignment = VerticalAlignment.Center;

        /// <summary>
        /// MarkHeight is registered with AffectsArrange, so a change invalidates the element's
        /// arrange pass. CoerceMarkHeight runs on every effective-value change, including values
        /// coming from styles and bindings. The null argument leaves out a property-changed
        /// callback.
        /// </summary>
        public static readonly DependencyProperty MarkHeightProperty =
            DependencyProperty.Register("MarkHeight", typeof(double),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultMarkHeight,
            FrameworkPropertyMetadataOptions.AffectsArrange, null,
            new CoerceValueCallback(CoerceMarkHeight)));

        /// <summary>
        /// This follows the same pattern as MarkHeightProperty, but width coercion uses its own
        /// callback, so the fallback is DefaultMarkWidth rather than the height default.
        /// </summary>
        public static readonly DependencyProperty MarkWidthProperty =
            DependencyProperty.Register("MarkWidth", typeof(double),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultMarkWidth,
            FrameworkPropertyMetadataOptions.AffectsArrange, null,
            new CoerceValueCallback(CoerceMarkWidth)));

        /// <summary>
        /// There is no coerce or validate callback here, so any Stretch value is stored as given;
        /// AffectsArrange still re-runs arrange when the value changes.
        /// </summary>
        public static readonly DependencyProperty MarkStretchProperty =
            DependencyProperty.Register("MarkStretch", typeof(Stretch),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(DefaultMarkStretch,
                FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// This reads DefaultMarkMargin during type initialization, so that field must be declared
        /// above it; negative sides are accepted because no validation callback is supplied.
        /// </summary>
        public static readonly DependencyProperty MarkMarginProperty =
            DependencyProperty.Register("MarkMargin", typeof(Thickness),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(DefaultMarkMargin,
                FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// This reads the static readonly DefaultMarkDocking during type initialization, and a
        /// docking change re-arranges the item through AffectsArrange.
        /// </summary>
        public static readonly DependencyProperty MarkDockingProperty =
            DependencyProperty.Register("MarkDocking", typeof(Dock),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(DefaultMarkDocking,
                FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Alignment values are stored without validation and invalidate arrange when they change;
        /// the horizontal and vertical registrations are independent, so changing one leaves the
        /// other at its default.
        /// </summary>
        public static readonly DependencyProperty MarkHorizontalAlignmentProperty =
            DependencyProperty.Register("MarkHorizontalAlignment", typeof(HorizontalAlignment),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultMarkHorizontalAlignment,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty MarkVerticalAlignmentProperty =
            DependencyProperty.Register("MarkVerticalAlignment", typeof(VerticalAlignment),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultMarkVerticalAlignment,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The string mark sources are registered with AffectsRender only: a change requests a
        /// redraw but does not by itself invalidate measure or arrange on this element. The
        /// trailing null leaves out a property-changed callback.
        /// </summary>
        public static readonly DependencyProperty CheckedMarkSourceProperty =
            DependencyProperty.Register("CheckedMarkSource", typeof(string),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultCheckedMarkSource,
            FrameworkPropertyMetadataOptions.AffectsRender, null));


        /// <summary>
        /// This defaults to null through DefaultUncheckedMarkSource; a null default is accepted
        /// because string is a reference type.
        /// </summary>
        public static readonly DependencyProperty UncheckedMarkSourceProperty =
            DependencyProperty.Register("UncheckedMarkSource", typeof(string),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultUncheckedMarkSource,
            FrameworkPropertyMetadataOptions.AffectsRender, null));

        /// <summary>
        /// This has the same null default and redraw-only invalidation as the unchecked source.
        /// </summary>
        public static readonly DependencyProperty IndeterminedMarkSourceProperty =
            DependencyProperty.Register("IndeterminedMarkSource", typeof(string),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultIndeterminedMarkSource,
            FrameworkPropertyMetadataOptions.AffectsRender, null));


        /// <summary>
        /// None of the Thickness registrations has a validate or coerce callback, so negative or
        /// NaN sides are stored unchanged by this metadata, and a change re-runs arrange.
        /// </summary>
        public static readonly DependencyProperty MarkBorderThicknessProperty =
            DependencyProperty.Register("MarkBorderThickness", typeof(Thickness),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(DefaultMarkBorderThickness,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The border size registrations mirror the mark size ones but coerce against the 24-unit
        /// defaults, with one callback per axis.
        /// </summary>
        public static readonly DependencyProperty MarkBorderHeightProperty =
            DependencyProperty.Register("MarkBorderHeight", typeof(double),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultMarkBorderHeight,
            FrameworkPropertyMetadataOptions.AffectsArrange, null,
            new CoerceValueCallback(CoerceMarkBorderHeight)));

        public static readonly DependencyProperty MarkBorderWidthProperty =
            DependencyProperty.Register("MarkBorderWidth", typeof(double),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultMarkBorderWidth,
            FrameworkPropertyMetadataOptions.AffectsArrange, null,
            new CoerceValueCallback(CoerceMarkBorderWidth)));

        /// <summary>
        /// This defaults to DefaultMarkBorderMargin, another order-sensitive static readonly value
        /// declared above.
        /// </summary>
        public static readonly DependencyProperty MarkBorderMarginProperty =
            DependencyProperty.Register("MarkBorderMargin", typeof(Thickness),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(DefaultMarkBorderMargin,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        //Text Props....
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultTextWrapping,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// These text properties share names with TextBlock's, but they are independent
        /// registrations owned by this type rather than AddOwner aliases, so they neither share
        /// TextBlock metadata nor inherit its values.
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register("TextTrimming", typeof(TextTrimming),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultTextTrimming,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Text alignment defaults to Stretch horizontally, unlike the mark, which defaults to
        /// Center on both axes.
        /// </summary>
        public static readonly DependencyProperty TextHorizontalAlignmentProperty =
            DependencyProperty.Register("TextHorizontalAlignment", typeof(HorizontalAlignment),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultTextHorizontalAlignment,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Vertical text alignment defaults to Center, matching the mark's vertical default.
        /// </summary>
        public static readonly DependencyProperty TextVerticalAlignmentProperty =
            DependencyProperty.Register("TextVerticalAlignment", typeof(VerticalAlignment),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(DefaultTextVerticalAlignment,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        //Style stuff......
        
        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register("HoverBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(
                new BrushConverter().ConvertFromString(DefaultHoverBorderBrush))),
                FrameworkPropertyMetadataOptions.AffectsRender));


        //Unchecked
        public static readonly DependencyProperty MarkBackgroundProperty =
            DependencyProperty.Register("MarkBackground", typeof(Brush),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Each brush default is created once, while the type initializes, and that single Brush
        /// instance serves as the default for every item with no other value for the property.
        /// AffectsRender makes a new brush request a redraw.
        /// </summary>
        public static readonly DependencyProperty MarkHoverBackgroundProperty =
            DependencyProperty.Register("MarkHoverBackground", typeof(Brush),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkHoverBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The disabled mark background's default matches the hover-checked and disabled-checked
        /// mark background defaults, not the plain MarkBackground one.
        /// </summary>
        public static readonly DependencyProperty MarkDisabledBackgroundProperty =
            DependencyProperty.Register("MarkDisabledBackground", typeof(Brush),
            typeof(NavigationControlCheckItem), new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkDisabledBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The unchecked mark brushes come in triples, plain, hover and disabled, for background,
        /// border and fill. The checked and Indetermined mark groups below repeat the same triple
        /// pattern under their own names.
        /// </summary>
        public static readonly DependencyProperty MarkBorderBrushProperty =
            DependencyProperty.Register("MarkBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The hover and disabled mark border defaults share one value, which is distinct from the
        /// plain MarkBorderBrush default.
        /// </summary>
        public static readonly DependencyProperty MarkHoverBorderBrushProperty =
            DependencyProperty.Register("MarkHoverBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkHoverBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkDisabledBorderBrushProperty =
            DependencyProperty.Register("MarkDisabledBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkDisabledBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// In the fill triple, the plain default matches MarkBorderBrush's, while hover and
        /// disabled share the value of their border counterparts.
        /// </summary>
        public static readonly DependencyProperty MarkFillProperty =
            DependencyProperty.Register("MarkFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkFill))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkHoverFillProperty =
            DependencyProperty.Register("MarkHoverFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkHoverFill))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkDisabledFillProperty =
            DependencyProperty.Register("MarkDisabledFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkDisabledFill))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        //Checked
        public static readonly DependencyProperty CheckedBorderBrushProperty =
            DependencyProperty.Register("CheckedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultCheckedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The item-level checked brushes come in plain, hover and disabled triples for border,
        /// background and foreground, and they are separate from the Mark-prefixed checked triples
        /// further down.
        /// </summary>
        public static readonly DependencyProperty HoverCheckedBorderBrushProperty =
            DependencyProperty.Register("HoverCheckedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultHoverCheckedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledCheckedBorderBrushProperty =
            DependencyProperty.Register("DisabledCheckedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultDisabledCheckedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// All three checked background defaults come from constants with the same value.
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundProperty =
            DependencyProperty.Register("CheckedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultCheckedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverCheckedBackgroundProperty =
            DependencyProperty.Register("HoverCheckedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultHoverCheckedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledCheckedBackgroundProperty =
            DependencyProperty.Register("DisabledCheckedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultDisabledCheckedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// CheckedForeground's default differs from both its hover and disabled variants, which
        /// share one value.
        /// </summary>
        public static readonly DependencyProperty CheckedForegroundProperty =
            DependencyProperty.Register("CheckedForeground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultCheckedForeground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverCheckedForegroundProperty =
            DependencyProperty.Register("HoverCheckedForeground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultHoverCheckedForeground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledCheckedForegroundProperty =
            DependencyProperty.Register("DisabledCheckedForeground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultDisabledCheckedForeground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        //NavigationControlCheck specific.......

        //Checked
        public static readonly DependencyProperty MarkCheckedBackgroundProperty =
            DependencyProperty.Register("MarkCheckedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkCheckedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// MarkHoverCheckedBackground and MarkDisabledCheckedBackground default to the same value,
        /// and it differs from MarkCheckedBackground's default.
        /// </summary>
        public static readonly DependencyProperty MarkHoverCheckedBackgroundProperty =
            DependencyProperty.Register("MarkHoverCheckedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkHoverCheckedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkDisabledCheckedBackgroundProperty =
            DependencyProperty.Register("MarkDisabledCheckedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkDisabledCheckedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// For the mark's checked border, the plain state has its own default, while hover and
        /// disabled share one.
        /// </summary>
        public static readonly DependencyProperty MarkCheckedBorderBrushProperty =
            DependencyProperty.Register("MarkCheckedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkCheckedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkHoverCheckedBorderBrushProperty =
            DependencyProperty.Register("MarkHoverCheckedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkHoverCheckedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkDisabledCheckedBorderBrushProperty =
            DependencyProperty.Register("MarkDisabledCheckedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkDisabledCheckedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// MarkCheckedFill's default differs from its hover and disabled variants and from every
        /// unchecked and indetermined fill default.
        /// </summary>
        public static readonly DependencyProperty MarkCheckedFillProperty =
            DependencyProperty.Register("MarkCheckedFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkCheckedFill))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkHoverCheckedFillProperty =
            DependencyProperty.Register("MarkHoverCheckedFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkHoverCheckedFill))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkDisabledCheckedFillProperty =
            DependencyProperty.Register("MarkDisabledCheckedFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkDisabledCheckedFill))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        //Indetermined
        public static readonly DependencyProperty IndeterminedBorderBrushProperty =
            DependencyProperty.Register("IndeterminedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultIndeterminedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The item-level indetermined brushes repeat the checked group's plain, hover and disabled
        /// triples for border, background and foreground.
        /// </summary>
        public static readonly DependencyProperty HoverIndeterminedBorderBrushProperty =
            DependencyProperty.Register("HoverIndeterminedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultHoverIndeterminedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledIndeterminedBorderBrushProperty =
            DependencyProperty.Register("DisabledIndeterminedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultDisabledIndeterminedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// All three indetermined background defaults share the value used by the checked
        /// backgrounds.
        /// </summary>
        public static readonly DependencyProperty IndeterminedBackgroundProperty =
            DependencyProperty.Register("IndeterminedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultIndeterminedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverIndeterminedBackgroundProperty =
            DependencyProperty.Register("HoverIndeterminedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultHoverIndeterminedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledIndeterminedBackgroundProperty =
            DependencyProperty.Register("DisabledIndeterminedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultDisabledIndeterminedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// IndeterminedForeground's default differs from its hover and disabled variants, which
        /// share one value.
        /// </summary>
        public static readonly DependencyProperty IndeterminedForegroundProperty =
            DependencyProperty.Register("IndeterminedForeground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultIndeterminedForeground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverIndeterminedForegroundProperty =
            DependencyProperty.Register("HoverIndeterminedForeground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultHoverIndeterminedForeground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledIndeterminedForegroundProperty =
            DependencyProperty.Register("DisabledIndeterminedForeground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultDisabledIndeterminedForeground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        //MarkIndeterminedBackground
        public static readonly DependencyProperty MarkIndeterminedBackgroundProperty =
            DependencyProperty.Register("MarkIndeterminedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkIndeterminedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The indetermined mark backgrounds follow the checked pattern: the plain state shares the
        /// unchecked value, while hover and disabled share the other value.
        /// </summary>
        public static readonly DependencyProperty MarkHoverIndeterminedBackgroundProperty =
            DependencyProperty.Register("MarkHoverIndeterminedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkHoverIndeterminedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkDisabledIndeterminedBackgroundProperty =
            DependencyProperty.Register("MarkDisabledIndeterminedBackground", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(new BrushConverter().ConvertFromString(DefaultMarkDisabledIndeterminedBackground))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The plain indetermined mark border defaults to the same value as MarkBorderBrush, and
        /// its hover and disabled variants share the values of their unchecked counterparts.
        /// </summary>
        public static readonly DependencyProperty MarkIndeterminedBorderBrushProperty =
            DependencyProperty.Register("MarkIndeterminedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(
                new BrushConverter().ConvertFromString(DefaultMarkIndeterminedBorderBrush))),
            FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkHoverIndeterminedBorderBrushProperty =
            DependencyProperty.Register("MarkHoverIndeterminedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(
                new BrushConverter().ConvertFromString(DefaultMarkHoverIndeterminedBorderBrush))),
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkDisabledIndeterminedBorderBrushProperty =
            DependencyProperty.Register("MarkDisabledIndeterminedBorderBrush", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(
                new BrushConverter().ConvertFromString(DefaultMarkDisabledIndeterminedBorderBrush))),
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The indetermined mark fills mirror the unchecked fill defaults value for value.
        /// </summary>
        public static readonly DependencyProperty MarkIndeterminedFillProperty =
            DependencyProperty.Register("MarkIndeterminedFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata (((Brush)(
                new BrushConverter().ConvertFromString(DefaultMarkIndeterminedFill))),
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MarkHoverIndeterminedFillProperty =
            DependencyProperty.Register("MarkHoverIndeterminedFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(
                new BrushConverter().ConvertFromString(DefaultMarkHoverIndeterminedFill))),
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// New registrations belong among these static initializers: a DependencyProperty must be
        /// registered before any instance reads it, and registering the same name on this owner a
        /// second time throws.
        /// </summary>
        public static readonly DependencyProperty MarkDisabledIndeterminedFillProperty =
            DependencyProperty.Register("MarkDisabledIndeterminedFill", typeof(Brush),
            typeof(NavigationControlCheckItem),
            new FrameworkPropertyMetadata(((Brush)(
                new BrushConverter().ConvertFromString(DefaultMarkDisabledIndeterminedFill))),
                FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// C# runs every static field initializer before the static constructor body, so all the
        /// properties above are already registered here. Overriding DefaultStyleKey with this type
        /// makes WPF look in theme resources for a style keyed by NavigationControlCheckItem;
        /// without it, the item keeps whatever default style key the base type's metadata supplies.
        /// </summary>
        static NavigationControlCheckItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationControlCheckItem),
                new FrameworkPropertyMetadata(typeof(NavigationControlCheckItem)));
        }

        /// <summary>
        /// This only forwards to the base implementation and looks up no named template parts, so
        /// the properties below reach the template only through what the template binds.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }


        #region Public Properties.....

        /// <summary>
        /// Marks the state (checked / unchecked) of the CheckBox.
        /// </summary>
        [Bindable(true), Category("Content"), Localizability(LocalizationCategory.Label)]
        public bool IsChecked
        {
            // GetValue returns the effective value after styles, bindings and coercion, and the
            // cast cannot fail because the registration fixes the type as bool.
            get { return (bool)GetValue(IsCheckedProperty); }
            // XAML and bindings call SetValue on IsCheckedProperty directly and skip this wrapper,
            // and the same holds for every wrapper below, so logic placed in a setter would not
            // run for them.
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Bindable with OneWay is designer metadata only; at run time the property still accepts
        /// TwoWay bindings.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public double MarkHeight
        {
            // This returns the coerced value, so after MarkHeight = -5 it reads 16.
            get { return (double)GetValue(MarkHeightProperty); }
            set { SetValue(MarkHeightProperty, value); }
        }

        /// <summary>
        /// Negative heights are replaced with DefaultMarkHeight and every other value passes
        /// through: -5 becomes 16, 0 stays 0, and NaN stays NaN because NaN &lt; 0 is false.
        /// PositiveInfinity also passes through unchanged.
        /// </summary>
        private static object CoerceMarkHeight(DependencyObject element,
            object value)
        {
            // The cast cannot fail, because the property system checks a value against the
            // registered double type before coercion runs.
            double height = (double)value;

            // The comparison is strictly less than zero, so zero is kept as a legal height.
            if (height < 0)
            {
                // The fallback is the registration default, not the previous value, so a negative
                // set resets the height to 16 rather than leaving it as it was.
                height = DefaultMarkHeight;
            }
            // Returning the value makes it the effective value; the property system keeps the
            // uncoerced input as the base value and applies this callback again whenever the
            // property is re-coerced.
            return (height);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public double MarkWidth
        {
            get { return (double)GetValue(MarkWidthProperty); }
            set { SetValue(MarkWidthProperty, value); }
        }

        /// <summary>
        /// This mirrors CoerceMarkHeight for width: -1 becomes DefaultMarkWidth, 16, while zero,
        /// NaN and PositiveInfinity pass through.
        /// </summary>
        private static object CoerceMarkWidth(DependencyObject element,
            object value)
        {
            double width = (double)value;

            // Only values strictly below zero are replaced.
            if (width < 0)
            {
                // The reset goes to the width default, so a negative width never carries over the
                // height fallback.
                width = DefaultMarkWidth;
            }
            // The boxed double returned here becomes the effective MarkWidth.
            return (width);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Stretch MarkStretch
        {
            // The unboxing cast needs the stored object to be exactly a Stretch, which the
            // registration's type check guarantees.
            get { return (Stretch)GetValue(MarkStretchProperty); }
            set { SetValue(MarkStretchProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Thickness MarkMargin
        {
            // Thickness is a struct, so the unboxed value is a copy; changing its sides does
            // nothing until the changed value is written back through the setter.
            get { return (Thickness)GetValue(MarkMarginProperty); }
            set { SetValue(MarkMarginProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Dock MarkDocking
        {
            get { return (Dock)GetValue(MarkDockingProperty); }
            set { SetValue(MarkDockingProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public HorizontalAlignment MarkHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(MarkHorizontalAlignmentProperty); }
            set { SetValue(MarkHorizontalAlignmentProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public VerticalAlignment MarkVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(MarkVerticalAlignmentProperty); }
            set { SetValue(MarkVerticalAlignmentProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string CheckedMarkSource
        {
            // This returns the stored markup text unparsed, and it is null only if a caller or
            // style has set null.
            get { return (string)GetValue(CheckedMarkSourceProperty); }
            set { SetValue(CheckedMarkSourceProperty, value); }
        }

        [Bindable(true)]
        public string UncheckedMarkSource
        {
            // This is null unless a style or caller supplies markup.
            get { return (string)GetValue(UncheckedMarkSourceProperty); }
            set { SetValue(UncheckedMarkSourceProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public string IndeterminedMarkSource
        {
            // This is also null by default, so readers need a null check before using the text.
            get { return (string)GetValue(IndeterminedMarkSourceProperty); }
            set { SetValue(IndeterminedMarkSourceProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Thickness MarkBorderThickness
        {
            get { return (Thickness)this.GetValue(MarkBorderThicknessProperty); }
            set { SetValue(MarkBorderThicknessProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public double MarkBorderHeight
        {
            // This reads the coerced border height, which is 24 after any negative assignment.
            get { return (double)GetValue(MarkBorderHeightProperty); }
            set { SetValue(MarkBorderHeightProperty, value); }
        }

        /// <summary>
        /// Negative border heights become DefaultMarkBorderHeight: -3 becomes 24, while 0, NaN and
        /// PositiveInfinity pass through unchanged.
        /// </summary>
        private static object CoerceMarkBorderHeight(DependencyObject element,
            object value)
        {
            double height = (double)value;

            if (height < 0)
            {
                // The reset uses the border default, 24, not the 16-unit mark default.
                height = DefaultMarkBorderHeight;
            }
            // The returned value becomes the effective MarkBorderHeight, while the raw input stays
            // as the base value.
            return (height);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public double MarkBorderWidth
        {
            get
            {
                return (double)GetValue(MarkBorderWidthProperty);
            }
            set { SetValue(MarkBorderWidthProperty, value); }
        }

        /// <summary>
        /// This is the width counterpart of CoerceMarkBorderHeight: -0.5 becomes 24, while zero and
        /// non-negative values are returned as given.
        /// </summary>
        private static object CoerceMarkBorderWidth(DependencyObject element,
            object value)
        {
            double width = (double)value;

            // NaN fails this test, so it is stored as is.
            if (width < 0)
            {
                // The fallback comes from DefaultMarkBorderWidth, so changing that constant moves
                // both the initial width and this reset.
                width = DefaultMarkBorderWidth;
            }
            // The returned value becomes the effective MarkBorderWidth.
            return (width);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Thickness MarkBorderMargin
        {
            // Like MarkMargin's wrapper, this hands the caller its own Thickness copy.
            get { return (Thickness)GetValue(MarkBorderMarginProperty); }
            set { SetValue(MarkBorderMarginProperty, value); }
        }

        //Text Props....
        [Bindable(true, BindingDirection.OneWay)]
        public TextWrapping TextWrapping
        {
            // These text wrappers read properties registered on this class, so setting them
            // changes no inner TextBlock by itself; a template has to bind to them for that.
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public TextTrimming TextTrimming
        {
            get { return (TextTrimming)GetValue(TextTrimmingProperty); }
            set { SetValue(TextTrimmingProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public HorizontalAlignment TextHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextHorizontalAlignmentProperty); }
            set { SetValue(TextHorizontalAlignmentProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public VerticalAlignment TextVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(TextVerticalAlignmentProperty); }
            set { SetValue(TextVerticalAlignmentProperty, value); }
        }

        //Style props....

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            // HoverBorderBrush is the only brush in this class with no plain or disabled partner
            // declared alongside it.
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkBackground
        {
            // A null brush passes the registration's type check, so any of these brush getters can
            // return null once a caller sets null.
            get { return (Brush)GetValue(MarkBackgroundProperty); }
            set { SetValue(MarkBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverBackground
        {
            get { return (Brush)GetValue(MarkHoverBackgroundProperty); }
            set { SetValue(MarkHoverBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledBackground
        {
            get { return (Brush)GetValue(MarkDisabledBackgroundProperty); }
            set { SetValue(MarkDisabledBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkBorderBrush
        {
            get { return (Brush)GetValue(MarkBorderBrushProperty); }
            set { SetValue(MarkBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverBorderBrush
        {
            get { return (Brush)GetValue(MarkHoverBorderBrushProperty); }
            set { SetValue(MarkHoverBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledBorderBrush
        {
            get { return (Brush)GetValue(MarkDisabledBorderBrushProperty); }
            set { SetValue(MarkDisabledBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkFill
        {
            get { return (Brush)GetValue(MarkFillProperty); }
            // The fill wrappers return the brush BrushConverter built at type initialization until
            // another value is set, and replacing the brush requests a redraw through
            // AffectsRender.
            set { SetValue(MarkFillProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverFill
        {
            get { return (Brush)GetValue(MarkHoverFillProperty); }
            set { SetValue(MarkHoverFillProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledFill
        {
            get { return (Brush)GetValue(MarkDisabledFillProperty); }
            set { SetValue(MarkDisabledFillProperty, value); }
        }

        //Checked Props
        [Bindable(true, BindingDirection.OneWay)]
        public Brush CheckedBorderBrush
        {
            // Nothing in these item-level checked wrappers chooses between the plain, hover and
            // disabled variants; each only reads or writes its own property.
            get { return (Brush)GetValue(CheckedBorderBrushProperty); }
            set { SetValue(CheckedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverCheckedBorderBrush
        {
            get { return (Brush)GetValue(HoverCheckedBorderBrushProperty); }
            set { SetValue(HoverCheckedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledCheckedBorderBrush
        {
            get { return (Brush)GetValue(DisabledCheckedBorderBrushProperty); }
            set { SetValue(DisabledCheckedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush CheckedBackground
        {
            get { return (Brush)GetValue(CheckedBackgroundProperty); }
            set { SetValue(CheckedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverCheckedBackground
        {
            get { return (Brush)GetValue(HoverCheckedBackgroundProperty); }
            set { SetValue(HoverCheckedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledCheckedBackground
        {
            get { return (Brush)GetValue(DisabledCheckedBackgroundProperty); }
            set { SetValue(DisabledCheckedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush CheckedForeground
        {
            // This returns the checked text brush, whose default is the one checked foreground
            // that differs from its hover and disabled partners.
            get { return (Brush)GetValue(CheckedForegroundProperty); }
            set { SetValue(CheckedForegroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverCheckedForeground
        {
            get { return (Brush)GetValue(HoverCheckedForegroundProperty); }
            set { SetValue(HoverCheckedForegroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledCheckedForeground
        {
            get { return (Brush)GetValue(DisabledCheckedForegroundProperty); }
            set { SetValue(DisabledCheckedForegroundProperty, value); }
        }
        //NavigationControlCheck specific.......

        //Checked
        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkCheckedBackground
        {
            // The mark's checked background wrappers return the shared default brush until a style
            // or caller replaces it.
            get { return (Brush)GetValue(MarkCheckedBackgroundProperty); }
            set { SetValue(MarkCheckedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverCheckedBackground
        {
            get { return (Brush)GetValue(MarkHoverCheckedBackgroundProperty); }
            set { SetValue(MarkHoverCheckedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledCheckedBackground
        {
            get { return (Brush)GetValue(MarkDisabledCheckedBackgroundProperty); }
            set { SetValue(MarkDisabledCheckedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkCheckedBorderBrush
        {
            get { return (Brush)GetValue(MarkCheckedBorderBrushProperty); }
            set { SetValue(MarkCheckedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverCheckedBorderBrush
        {
            get { return (Brush)GetValue(MarkHoverCheckedBorderBrushProperty); }
            set { SetValue(MarkHoverCheckedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledCheckedBorderBrush
        {
            get { return (Brush)GetValue(MarkDisabledCheckedBorderBrushProperty); }
            set { SetValue(MarkDisabledCheckedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkCheckedFill
        {
            // This returns the checked mark's fill, whose default differs from every other mark
            // fill default in the class.
            get { return (Brush)GetValue(MarkCheckedFillProperty); }
            set { SetValue(MarkCheckedFillProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverCheckedFill
        {
            get { return (Brush)GetValue(MarkHoverCheckedFillProperty); }
            set { SetValue(MarkHoverCheckedFillProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledCheckedFill
        {
            get { return (Brush)GetValue(MarkDisabledCheckedFillProperty); }
            set { SetValue(MarkDisabledCheckedFillProperty, value); }
        }

        //Indetermined
        [Bindable(true, BindingDirection.OneWay)]
        public Brush IndeterminedBorderBrush
        {
            // The item-level indetermined wrappers work the same way as the checked ones: one
            // property each, with no state selection.
            get { return (Brush)GetValue(IndeterminedBorderBrushProperty); }
            set { SetValue(IndeterminedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(HoverIndeterminedBorderBrushProperty); }
            set { SetValue(HoverIndeterminedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(DisabledIndeterminedBorderBrushProperty); }
            set { SetValue(DisabledIndeterminedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush IndeterminedBackground
        {
            get { return (Brush)GetValue(IndeterminedBackgroundProperty); }
            set { SetValue(IndeterminedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverIndeterminedBackground
        {
            get { return (Brush)GetValue(HoverIndeterminedBackgroundProperty); }
            set { SetValue(HoverIndeterminedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledIndeterminedBackground
        {
            get { return (Brush)GetValue(DisabledIndeterminedBackgroundProperty); }
            set { SetValue(DisabledIndeterminedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush IndeterminedForeground
        {
            // This returns the indetermined text brush, whose default differs from its hover and
            // disabled partners.
            get { return (Brush)GetValue(IndeterminedForegroundProperty); }
            set { SetValue(IndeterminedForegroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverIndeterminedForeground
        {
            get { return (Brush)GetValue(HoverIndeterminedForegroundProperty); }
            set { SetValue(HoverIndeterminedForegroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledIndeterminedForeground
        {
            get { return (Brush)GetValue(DisabledIndeterminedForegroundProperty); }
            set { SetValue(DisabledIndeterminedForegroundProperty, value); }
        }

        //IndeterminedMark properties
        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkIndeterminedBackground
        {
            // The indetermined mark background wrappers start from the same defaults as the
            // checked mark backgrounds: one value for plain and another for hover and disabled.
            get { return (Brush)GetValue(MarkIndeterminedBackgroundProperty); }
            set { SetValue(MarkIndeterminedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverIndeterminedBackground
        {
            get { return (Brush)GetValue(MarkHoverIndeterminedBackgroundProperty); }
            set { SetValue(MarkHoverIndeterminedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledIndeterminedBackground
        {
            get { return (Brush)GetValue(MarkDisabledIndeterminedBackgroundProperty); }
            set { SetValue(MarkDisabledIndeterminedBackgroundProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(MarkIndeterminedBorderBrushProperty); }
            set { SetValue(MarkIndeterminedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(MarkHoverIndeterminedBorderBrushProperty); }
            set { SetValue(MarkHoverIndeterminedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledIndeterminedBorderBrush
        {
            get { return (Brush)GetValue(MarkDisabledIndeterminedBorderBrushProperty); }
            set { SetValue(MarkDisabledIndeterminedBorderBrushProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkIndeterminedFill
        {
            // The indetermined mark fill starts from the same default as MarkFill.
            get { return (Brush)GetValue(MarkIndeterminedFillProperty); }
            set { SetValue(MarkIndeterminedFillProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkHoverIndeterminedFill
        {
            get { return (Brush)GetValue(MarkHoverIndeterminedFillProperty); }
            set { SetValue(MarkHoverIndeterminedFillProperty, value); }
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush MarkDisabledIndeterminedFill
        {
            // Like every wrapper in this region, this adds nothing beyond the property system, so
            // any validation for this brush would belong in its registration metadata rather than
            // here.
            get { return (Brush)GetValue(MarkDisabledIndeterminedFillProperty); }
            set { SetValue(MarkDisabledIndeterminedFillProperty, value); }
        }

        #endregion

    }
}
