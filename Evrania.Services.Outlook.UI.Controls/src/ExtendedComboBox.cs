/*
 * Extends the WPF ComboBox with dependency properties that hold brushes, thicknesses, sizes,
 * docking, alignment and two arrow text values for the drop-down border, the toggle button and the
 * toggle arrow. The property names group them into normal, hover, pressed and disabled sets. The
 * static constructor overrides DefaultStyleKey, so WPF looks up a style keyed to ExtendedComboBox
 * instead of the stock ComboBox style. Items are wrapped in ExtendedComboBoxItem containers, and
 * the Enter-key handling relies on that: Enter reaches the base ComboBox only while one of those
 * containers has keyboard focus, and otherwise may open the drop-down depending on
 * DropDownToggleButtonMode. Every value lives in a dependency property, so styles, bindings and
 * local values can all set it, and each change triggers the layout or render pass named in its
 * metadata.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// These attributes tell designers and tools which type a Style and an ItemContainerStyle for
    /// this control should target. The ExtendedComboBoxItem target matches the container type that
    /// GetContainerForItemOverride creates.
    /// </summary>
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof (ExtendedComboBox))]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof (ExtendedComboBoxItem))]
    public class ExtendedComboBox : ComboBox
    {
        #region Construcors
        // Static Constructor
        static ExtendedComboBox()
        {
            // Apply the default style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedComboBox), new FrameworkPropertyMetadata(typeof(ExtendedComboBox)));
        }

        // Constructor
        public ExtendedComboBox()
        {
        }
        #endregion // Constructors

        #region Overrides
        /// <summary>
        /// Creates the container used to display each item.
        /// </summary>
        /// <returns>Instance of the item container class <see cref="ExtendedComboBoxItem"/></returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // The ItemsControl generator calls this for each item that
            // IsItemItsOwnContainerOverride rejected, and every such item gets a fresh
            // ExtendedComboBoxItem. OnKeyDown depends on this, because its Enter branch forwards
            // to the base class only when the focused element is one of these containers.
            return new ExtendedComboBoxItem();
        }

        /// <summary>
        /// Determines whether the item is already its own container.
        /// </summary>
        /// <param name="item"> The item to check </param>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Returns true only for an ExtendedComboBoxItem, or a subclass of it, placed directly
            // in Items; that object is used as its own container. Anything else, including a plain
            // ComboBoxItem or a string, returns false and is wrapped by
            // GetContainerForItemOverride. The two overrides agree, so every realized container is
            // an ExtendedComboBoxItem.
            return (item is ExtendedComboBoxItem);
        }

        /// <summary>
        /// Runs before the base ComboBox key logic. Only Enter is treated differently here; every
        /// other key takes the default path unchanged.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Key.Return and Key.Enter are the same enum value, so this single case covers the
            // Enter key. Arrows, Escape, F4 and all other keys fall to the default branch.
            switch (e.Key)
            {
                // Enter leads to one of three outcomes: forward to the base class, open the
                // drop-down, or swallow the key with no further effect.
                case Key.Return:
                    {
                        // Marks the event handled before any test, so by default Enter stops here:
                        // the event stops routing to ordinary handlers and the base ComboBox logic
                        // never sees it. Only the item-focus branch below undoes this.
                        e.Handled = true;
                        // Keyboard.FocusedElement is the element that has keyboard focus in the
                        // application, so this test passes whenever focus sits on an item
                        // container, for example after the user moves through the open list with
                        // the arrow keys. If focus is on the combo box itself, the test fails and
                        // the mode check decides what happens.
                        if (Keyboard.FocusedElement is ExtendedComboBoxItem)
                        {
                            // Restores the event to unhandled before forwarding it. The base
                            // handler and any outer listeners then see the same event they would
                            // have seen without this override.
                            e.Handled = false;
                            // The base ComboBox handles Enter on an item in its usual way. It
                            // decides which item ends up selected and whether the drop-down
                            // closes; this override changes neither.
                            base.OnKeyDown(e);
                        }
                        else if (DropDownToggleButtonMode == DropDownToggleButtonModeEnum.Full)
                        {
                            // This line is reached only when the mode equals Full; with any other
                            // mode, Enter outside the item list is swallowed and nothing visible
                            // happens. The IsDropDownOpen test means that a second Enter, pressed
                            // while the list is already open and focus is not on an item, is also
                            // just swallowed.
                            if (!IsDropDownOpen)
                            {
                                // Opens the drop-down through the base ComboBox property while the
                                // event stays handled, so the base key logic is skipped. Trace
                                // with the default mode Full: the list is closed and focus is on
                                // the combo box; Handled is set to true, the focus test fails, the
                                // mode is Full, the list is closed, and it opens.
                                IsDropDownOpen = true;
                            }
                        }
                    }
                    // In both non-item cases the break leaves Handled true, which keeps Enter from
                    // bubbling to parent handlers that do not listen for handled events.
                    break;

                default:
                    {
                        // Keys other than Enter keep the stock ComboBox behaviour, so selection by
                        // arrow keys, typing and closing with Escape work as in the base class.
                        base.OnKeyDown(e);
                    }
                    break;
            }
        }
        #endregion // Overrides

        #region Public Properties

        /// <summary>
        /// Dock value, Right by default. In every property in this region, the CLR wrapper only
        /// forwards to GetValue and SetValue. Bindings, styles and animations call those methods
        /// directly and skip the wrapper, so any logic added to a getter or setter would run only
        /// for code-behind access.
        /// </summary>
        [Bindable(true)]
        public Dock DropDownToggleButtonDocking
        {
            // SetValue rejects a value that is not a Dock, so this cast cannot fail at run time;
            // an unset property returns the metadata default.
            get { return (Dock)GetValue(DropDownToggleButtonDockingProperty); }
            set { SetValue(DropDownToggleButtonDockingProperty, value); }
        }
        /// <summary>
        /// The field name is the registered name plus "Property", and the registered name matches
        /// the wrapper. XAML and bindings find the property through this pairing, so renaming one
        /// without the other breaks them. AffectsArrange makes a change re-run the arrange pass.
        /// </summary>
        public static readonly DependencyProperty DropDownToggleButtonDockingProperty =
            DependencyProperty.Register("DropDownToggleButtonDocking", typeof(Dock), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(Dock.Right, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The one property in this region that the class's own logic reads: OnKeyDown opens the
        /// drop-down on Enter only while this equals Full. Full is also the registered default, so
        /// with no value set, Enter on the closed box opens it. Any other value turns Enter outside
        /// the item list into a no-op.
        /// </summary>
        [Bindable(true)]
        public DropDownToggleButtonModeEnum DropDownToggleButtonMode
        {
            get { return (DropDownToggleButtonModeEnum)GetValue(DropDownToggleButtonModeProperty); }
            set { SetValue(DropDownToggleButtonModeProperty, value); }
        }
        /// <summary>
        /// AffectsArrange marks arrangement invalid when the mode changes, even though the key
        /// handling reads the value fresh on each key press.
        /// </summary>
        public static readonly DependencyProperty DropDownToggleButtonModeProperty =
            DependencyProperty.Register("DropDownToggleButtonMode", typeof(DropDownToggleButtonModeEnum), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DropDownToggleButtonModeEnum.Full, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Zero on all four sides by default, so the drop-down border has no width unless a style
        /// or local value sets one.
        /// </summary>
        [Bindable(true)]
        public Thickness DropDownBorderThickness
        {
            get { return (Thickness)GetValue(DropDownBorderThicknessProperty); }
            set { SetValue(DropDownBorderThicknessProperty, value); }
        }
        /// <summary>
        /// Thickness is a struct, so the default is boxed once at registration, and each instance
        /// that sets its own value holds a separate copy; changing one control's thickness cannot
        /// alter the shared default.
        /// </summary>
        public static readonly DependencyProperty DropDownBorderThicknessProperty =
            DependencyProperty.Register("DropDownBorderThickness", typeof(Thickness), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(new Thickness(0.0), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Brush for the drop-down border area. The default comes from the static field below, and
        /// ClearValue on an instance brings that default back.
        /// </summary>
        [Bindable(true)]
        public Brush DropDownBorderBackground
        {
            get { return (Brush)GetValue(DropDownBorderBackgroundProperty); }
            set { SetValue(DropDownBorderBackgroundProperty, value); }
        }
        /// <summary>
        /// Declared before the registration field that uses it, because static field initializers
        /// run in textual order; if the DependencyProperty field came first, it would register with
        /// a null default. Members of Brushes are frozen, so one instance can serve as the default
        /// for every ExtendedComboBox and can be shared across threads.
        /// </summary>
        private static readonly Brush DefaultDropDownBorderBackground =
            Brushes.GhostWhite;
        /// <summary>
        /// Unlike the state brushes further down, this one is registered with AffectsArrange, so a
        /// change invalidates arrangement and not just rendering.
        /// </summary>
        public static readonly DependencyProperty DropDownBorderBackgroundProperty =
            DependencyProperty.Register("DropDownBorderBackground", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultDropDownBorderBackground, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// One unit on every side by default. The four-argument Thickness order is left, top,
        /// right, bottom, so setting Thickness(2, 0, 2, 0) gives 2 on the sides and 0 above and
        /// below.
        /// </summary>
        [Bindable(true)]
        public Thickness DropDownBorderMargin
        {
            get { return (Thickness)GetValue(DropDownBorderMarginProperty); }
            set { SetValue(DropDownBorderMarginProperty, value); }
        }
        /// <summary>
        /// AffectsArrange means a margin change re-arranges the control; the default Thickness is
        /// again boxed once and shared.
        /// </summary>
        public static readonly DependencyProperty DropDownBorderMarginProperty =
            DependencyProperty.Register("DropDownBorderMargin", typeof(Thickness), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(new Thickness(1.0, 1.0, 1.0, 1.0), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The first of three Disabled brushes: background GhostWhite, foreground and border Gray.
        /// All three use AffectsRender only, so changing them schedules a repaint without a new
        /// measure or arrange pass.
        /// </summary>
        [Bindable(true)]
        public Brush DisabledBackgroundBrush
        {
            get { return (Brush)GetValue(DisabledBackgroundBrushProperty); }
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }
        /// <summary>
        /// A static readonly default declared ahead of its registration, for the same ordering
        /// reason as DefaultDropDownBorderBackground; the pattern repeats for every brush default
        /// below.
        /// </summary>
        private static readonly Brush DefaultDisabledBackgroundBrush =
            Brushes.GhostWhite;
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Disabled foreground, Gray by default; it has the same default as DisabledBorderBrush but
        /// is a separate property, so each can be restyled on its own.
        /// </summary>
        [Bindable(true)]
        public Brush DisabledForegroundBrush
        {
            get { return (Brush)GetValue(DisabledForegroundBrushProperty); }
            set { SetValue(DisabledForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultDisabledForegroundBrush =
            Brushes.Gray;
        public static readonly DependencyProperty DisabledForegroundBrushProperty =
            DependencyProperty.Register("DisabledForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Disabled border brush, Gray by default, render-only metadata like the other state
        /// brushes.
        /// </summary>
        [Bindable(true)]
        public Brush DisabledBorderBrush
        {
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultDisabledBorderBrush =
            Brushes.Gray;
        public static readonly DependencyProperty DisabledBorderBrushProperty =
            DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Start of the Pressed set: background WhiteSmoke, foreground Black, border Black, each
        /// with AffectsRender.
        /// </summary>
        [Bindable(true)]
        public Brush PressedBackgroundBrush
        {
            get { return (Brush)GetValue(PressedBackgroundBrushProperty); }
            set { SetValue(PressedBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultPressedBackgroundBrush =
            Brushes.WhiteSmoke;
        public static readonly DependencyProperty PressedBackgroundBrushProperty =
            DependencyProperty.Register("PressedBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultPressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed foreground, Black by default; like every brush property here it accepts null,
        /// because Brush is a reference type and the registration has no validation callback.
        /// </summary>
        [Bindable(true)]
        public Brush PressedForegroundBrush
        {
            get { return (Brush)GetValue(PressedForegroundBrushProperty); }
            set { SetValue(PressedForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultPressedForegroundBrush =
            Brushes.Black;
        public static readonly DependencyProperty PressedForegroundBrushProperty =
            DependencyProperty.Register("PressedForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultPressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed border brush, Black by default.
        /// </summary>
        [Bindable(true)]
        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultPressedBorderBrush =
            Brushes.Black;
        public static readonly DependencyProperty PressedBorderBrushProperty =
            DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultPressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Start of the Hover set: background FloralWhite, foreground White, border LightGray, each
        /// with AffectsRender.
        /// </summary>
        [Bindable(true)]
        public Brush HoverBackgroundBrush
        {
            get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultHoverBackgroundBrush =
            Brushes.FloralWhite;
        public static readonly DependencyProperty HoverBackgroundBrushProperty =
            DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover foreground, White by default.
        /// </summary>
        [Bindable(true)]
        public Brush HoverForegroundBrush
        {
            get { return (Brush)GetValue(HoverForegroundBrushProperty); }
            set { SetValue(HoverForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultHoverForegroundBrush =
            Brushes.White;
        public static readonly DependencyProperty HoverForegroundBrushProperty =
            DependencyProperty.Register("HoverForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover border brush, LightGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultHoverBorderBrush =
            Brushes.LightGray;
        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Kept as a string, not a Geometry, so the control does no parsing: whatever text is set
        /// is stored and returned unchanged, and any conversion happens wherever the value is
        /// consumed. A malformed string is therefore not rejected at SetValue time, and null is
        /// accepted.
        /// </summary>
        [Bindable(true)]
        public string ToggleClosedArrowSource
        {
            get { return (string)GetValue(ToggleClosedArrowSourceProperty); }
            set { SetValue(ToggleClosedArrowSourceProperty, value); }
        }
        /// <summary>
        /// This default text is stored once, in the static field, and handed to the metadata below;
        /// ClearValue on any instance brings this exact text back.
        /// </summary>
        private static readonly string DefaultToggleClosedArrowSource =
            @"M11.815582,6.197499C11.867172,6.249758 11.893436,6.309389 11.893436,6.377327 11.893436,6.444729 11.867172,6.505029 11.815582,6.556619L8.179627,10.192555C8.127233,10.244969 8.067737,10.270429 8.000334,10.27043 7.932263,10.27043 7.872766,10.24497 7.820372,10.192556L4.184417,6.556619C4.132827,6.505029 4.106563,6.444729 4.106563,6.377327 4.106563,6.309389 4.132827,6.249759 4.184417,6.197499L4.574357,5.807559C4.626751,5.755815 4.686247,5.729571 4.754319,5.729571 4.821721,5.729571 4.881217,5.755815 4.933611,5.807559L8.000335,8.874149 11.066389,5.807559C11.118648,5.755815 11.178279,5.729571 11.246217,5.729571 11.313619,5.729571 11.373249,5.755815 11.425509,5.807559L11.815582,6.197499 11.815582,6.197499z";
        /// <summary>
        /// AffectsRender only, so replacing the text triggers a repaint without re-measuring, even
        /// though a different shape could have a different extent.
        /// </summary>
        public static readonly DependencyProperty ToggleClosedArrowSourceProperty =
            DependencyProperty.Register("ToggleClosedArrowSource", typeof (string), typeof (ExtendedComboBox),
            new FrameworkPropertyMetadata(DefaultToggleClosedArrowSource,
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The counterpart of ToggleClosedArrowSource, with the same string handling: stored as
        /// given, unvalidated, and null allowed.
        /// </summary>
        [Bindable(true)]
        public string ToggleOpenedArrowSource
        {
            get { return (string)GetValue(ToggleOpenedArrowSourceProperty); }
            set { SetValue(ToggleOpenedArrowSourceProperty, value); }
        }
        /// <summary>
        /// Like the closed-arrow default, declared before its registration so that the metadata
        /// receives the text rather than null.
        /// </summary>
        private static readonly string DefaultToggleOpenedArrowSource = 
            @"M4.184417,9.802501C4.132827,9.750242 4.106563,9.690611 4.106563,9.622673 4.106563,9.555271 4.132827,9.494971 4.184417,9.443381L7.820373,5.807445C7.872767,5.755031 7.932263,5.729571 7.999665,5.729571 8.067736,5.729571 8.127233,5.755031 8.179627,5.807445L11.815583,9.443381C11.867173,9.494971 11.893437,9.555271 11.893437,9.622673 11.893437,9.690611 11.867173,9.750241 11.815583,9.802501L11.425643,10.192441C11.373249,10.244185 11.313753,10.270429 11.245681,10.270429 11.178279,10.270429 11.118783,10.244185 11.066389,10.192441L7.999665,7.125851 4.933611,10.192441C4.881351,10.244185 4.821721,10.270429 4.753783,10.270429 4.686381,10.270429 4.626751,10.244185 4.574491,10.192441L4.184417,9.802501 4.184417,9.802501z";
        public static readonly DependencyProperty ToggleOpenedArrowSourceProperty =
            DependencyProperty.Register("ToggleOpenedArrowSource", typeof (string), typeof (ExtendedComboBox),
            new FrameworkPropertyMetadata(DefaultToggleOpenedArrowSource,
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Arrow height, 8 by default, registered with AffectsArrange.
        /// </summary>
        [Bindable(true)]
        public double ToggleArrowHeight
        {
            get { return (double)GetValue(ToggleArrowHeightProperty); }
            set { SetValue(ToggleArrowHeightProperty, value); }
        }
        /// <summary>
        /// A const double keeps the literal 8 as the double 8.0. Register checks that a default
        /// matches typeof(double), so a boxed int would make the type's static initialization
        /// throw.
        /// </summary>
        private const double DefaultToggleArrowHeight =
            8;
        public static readonly DependencyProperty ToggleArrowHeightProperty =
            DependencyProperty.Register("ToggleArrowHeight", typeof(double), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowHeight, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Arrow width, also 8 by default, so with no values set the height and width are equal.
        /// </summary>
        [Bindable(true)]
        public double ToggleArrowWidth
        {
            get { return (double)GetValue(ToggleArrowWidthProperty); }
            set { SetValue(ToggleArrowWidthProperty, value); }
        }
        private const double DefaultToggleArrowWidth =
            8;
        /// <summary>
        /// AffectsArrange, matching ToggleArrowHeight, so changing either dimension invalidates the
        /// arrange pass of this control.
        /// </summary>
        public static readonly DependencyProperty ToggleArrowWidthProperty =
            DependencyProperty.Register("ToggleArrowWidth", typeof(double), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowWidth, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// A Stretch value, Uniform by default. Enums can be const, so no static field ordering
        /// issue arises for this default.
        /// </summary>
        [Bindable(true)]
        public Stretch ToggleArrowStretch
        {
            get { return (Stretch)GetValue(ToggleArrowStretchProperty); }
            set { SetValue(ToggleArrowStretchProperty, value); }
        }
        private const Stretch DefaultToggleArrowStretch = Stretch.Uniform;
        /// <summary>
        /// The only registration here that combines AffectsArrange with AffectsParentArrange, so a
        /// change also invalidates the arrange of the visual parent, not just this control.
        /// </summary>
        public static readonly DependencyProperty ToggleArrowStretchProperty =
            DependencyProperty.Register("ToggleArrowStretch", typeof(Stretch), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(
                DefaultToggleArrowStretch,
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentArrange));

        /// <summary>
        /// Zero on every side by default.
        /// </summary>
        [Bindable(true)]
        public Thickness ToggleArrowMargin
        {
            get { return (Thickness)GetValue(ToggleArrowMarginProperty); }
            set { SetValue(ToggleArrowMarginProperty, value); }
        }
        private static readonly Thickness DefaultToggleArrowMargin =
            new Thickness(0, 0, 0, 0);
        /// <summary>
        /// AffectsMeasure, because a margin changes the space an element asks for; a measure pass
        /// is followed by arrange, so that is invalidated too.
        /// </summary>
        public static readonly DependencyProperty ToggleArrowMarginProperty =
            DependencyProperty.Register("ToggleArrowMargin", typeof(Thickness), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowMargin, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// A Dock value, Right by default, registered with both AffectsMeasure and AffectsArrange,
        /// since moving to another side can change both the requested size and the final positions.
        /// </summary>
        [Bindable(true)]
        public Dock ToggleArrowDocking
        {
            get { return (Dock)GetValue(ToggleArrowDockingProperty); }
            set { SetValue(ToggleArrowDockingProperty, value); }
        }
        private const Dock DefaultToggleArrowDocking = Dock.Right;
        public static readonly DependencyProperty ToggleArrowDockingProperty =
            DependencyProperty.Register("ToggleArrowDocking", typeof(Dock), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(
                Dock.Right, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Zero by default. The const is written as 0, but its declared type double stores 0.0,
        /// which satisfies Register's type check in the same way as the arrow sizes.
        /// </summary>
        [Bindable(true)]
        public double ToggleArrowStrokeThickness
        {
            get { return (double)GetValue(ToggleArrowStrokeThicknessProperty); }
            set { SetValue(ToggleArrowStrokeThicknessProperty, value); }
        }
        private const double DefaultToggleArrowStrokeThickness =
            0;
        /// <summary>
        /// AffectsMeasure, so a thicker stroke can enlarge the requested size on the next layout
        /// pass.
        /// </summary>
        public static readonly DependencyProperty ToggleArrowStrokeThicknessProperty =
            DependencyProperty.Register("ToggleArrowStrokeThickness", typeof(double), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowStrokeThickness, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Zero on all sides by default, and AffectsMeasure like the margin and stroke settings.
        /// </summary>
        [Bindable(true)]
        public Thickness ToggleArrowBorderThickness
        {
            get { return (Thickness)GetValue(ToggleArrowBorderThicknessProperty); }
            set { SetValue(ToggleArrowBorderThicknessProperty, value); }
        }
        private static readonly Thickness DefaultToggleArrowBorderThickness =
            new Thickness(0, 0, 0, 0);
        public static readonly DependencyProperty ToggleArrowBorderThicknessProperty =
            DependencyProperty.Register("ToggleArrowBorderThickness", typeof(Thickness), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowBorderThickness, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Center by default. Registered with AffectsArrange only, because alignment changes where
        /// content sits within its slot, not how much space it requests.
        /// </summary>
        [Bindable(true)]
        public HorizontalAlignment ToggleArrowHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ToggleArrowHorizontalAlignmentProperty); }
            set { SetValue(ToggleArrowHorizontalAlignmentProperty, value); }
        }
        private const HorizontalAlignment DefaultToggleArrowHorizontalAlignment = HorizontalAlignment.Center;
        public static readonly DependencyProperty ToggleArrowHorizontalAlignmentProperty =
            DependencyProperty.Register("ToggleArrowHorizontalAlignment", typeof(HorizontalAlignment), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(
                HorizontalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Vertical counterpart of ToggleArrowHorizontalAlignment: Center by default, with
        /// arrange-only invalidation.
        /// </summary>
        [Bindable(true)]
        public VerticalAlignment ToggleArrowVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ToggleArrowVerticalAlignmentProperty); }
            set { SetValue(ToggleArrowVerticalAlignmentProperty, value); }
        }
        private const VerticalAlignment DefaultToggleArrowVerticalAlignment = VerticalAlignment.Center;
        public static readonly DependencyProperty ToggleArrowVerticalAlignmentProperty =
            DependencyProperty.Register("ToggleArrowVerticalAlignment", typeof(VerticalAlignment), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(
                VerticalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The first of four ToggleArrow border brushes: disabled LightGray, pressed Black, hover
        /// DimGray and normal DarkGray, all render-only.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowDisabledBorderBrush
        {
            get { return (Brush)GetValue(ToggleArrowDisabledBorderBrushProperty); }
            set { SetValue(ToggleArrowDisabledBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowDisabledBorderBrush =
            Brushes.LightGray;
        public static readonly DependencyProperty ToggleArrowDisabledBorderBrushProperty =
            DependencyProperty.Register("ToggleArrowDisabledBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed border for the arrow, Black by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowPressedBorderBrush
        {
            get { return (Brush)GetValue(ToggleArrowPressedBorderBrushProperty); }
            set { SetValue(ToggleArrowPressedBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowPressedBorderBrush =
            Brushes.Black;
        public static readonly DependencyProperty ToggleArrowPressedBorderBrushProperty =
            DependencyProperty.Register("ToggleArrowPressedBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowPressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover border for the arrow, DimGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowHoverBorderBrush
        {
            get { return (Brush)GetValue(ToggleArrowHoverBorderBrushProperty); }
            set { SetValue(ToggleArrowHoverBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowHoverBorderBrush =
            Brushes.DimGray;
        public static readonly DependencyProperty ToggleArrowHoverBorderBrushProperty =
            DependencyProperty.Register("ToggleArrowHoverBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Normal-state arrow border, DarkGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowBorderBrush
        {
            get { return (Brush)GetValue(ToggleArrowBorderBrushProperty); }
            set { SetValue(ToggleArrowBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowBorderBrush =
            Brushes.DarkGray;
        public static readonly DependencyProperty ToggleArrowBorderBrushProperty =
            DependencyProperty.Register("ToggleArrowBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The first of four ToggleArrow background brushes: disabled GhostWhite, pressed
        /// WhiteSmoke, hover FloralWhite and normal White.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowDisabledBackgroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowDisabledBackgroundBrushProperty); }
            set { SetValue(ToggleArrowDisabledBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowDisabledBackgroundBrush =
            Brushes.GhostWhite;
        public static readonly DependencyProperty ToggleArrowDisabledBackgroundBrushProperty =
            DependencyProperty.Register("ToggleArrowDisabledBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed background for the arrow, WhiteSmoke by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowPressedBackgroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowPressedBackgroundBrushProperty); }
            set { SetValue(ToggleArrowPressedBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowPressedBackgroundBrush =
            Brushes.WhiteSmoke;
        public static readonly DependencyProperty ToggleArrowPressedBackgroundBrushProperty =
            DependencyProperty.Register("ToggleArrowPressedBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowPressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover background for the arrow, FloralWhite by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowHoverBackgroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowHoverBackgroundBrushProperty); }
            set { SetValue(ToggleArrowHoverBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowHoverBackgroundBrush =
            Brushes.FloralWhite;
        public static readonly DependencyProperty ToggleArrowHoverBackgroundBrushProperty =
            DependencyProperty.Register("ToggleArrowHoverBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Normal-state arrow background, White by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowBackgroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowBackgroundBrushProperty); }
            set { SetValue(ToggleArrowBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowBackgroundBrush =
            Brushes.White;
        public static readonly DependencyProperty ToggleArrowBackgroundBrushProperty =
            DependencyProperty.Register("ToggleArrowBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The first of four ToggleArrow foreground brushes: disabled LightGray, pressed Black,
        /// hover DimGray and normal DarkGray.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowDisabledForegroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowDisabledForegroundBrushProperty); }
            set { SetValue(ToggleArrowDisabledForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowDisabledForegroundBrush =
            Brushes.LightGray;
        public static readonly DependencyProperty ToggleArrowDisabledForegroundBrushProperty =
            DependencyProperty.Register("ToggleArrowDisabledForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed foreground for the arrow, Black by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowPressedForegroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowPressedForegroundBrushProperty); }
            set { SetValue(ToggleArrowPressedForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowPressedForegroundBrush =
            Brushes.Black;
        public static readonly DependencyProperty ToggleArrowPressedForegroundBrushProperty =
            DependencyProperty.Register("ToggleArrowPressedForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowPressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover foreground for the arrow, DimGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowHoverForegroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowHoverForegroundBrushProperty); }
            set { SetValue(ToggleArrowHoverForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowHoverForegroundBrush =
            Brushes.DimGray;
        public static readonly DependencyProperty ToggleArrowHoverForegroundBrushProperty =
            DependencyProperty.Register("ToggleArrowHoverForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Normal-state arrow foreground, DarkGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleArrowForegroundBrush
        {
            get { return (Brush)GetValue(ToggleArrowForegroundBrushProperty); }
            set { SetValue(ToggleArrowForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleArrowForegroundBrush =
            Brushes.DarkGray;
        public static readonly DependencyProperty ToggleArrowForegroundBrushProperty =
            DependencyProperty.Register("ToggleArrowForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleArrowForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The Toggle brushes from here on repeat the defaults of the matching ToggleArrow brushes:
        /// backgrounds GhostWhite, WhiteSmoke, FloralWhite and White; foregrounds and borders
        /// LightGray, Black, DimGray and DarkGray. The two sets therefore look the same until one
        /// of them is changed.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleDisabledBackgroundBrush
        {
            get { return (Brush)GetValue(ToggleDisabledBackgroundBrushProperty); }
            set { SetValue(ToggleDisabledBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleDisabledBackgroundBrush =
            Brushes.GhostWhite;
        public static readonly DependencyProperty ToggleDisabledBackgroundBrushProperty =
            DependencyProperty.Register("ToggleDisabledBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed background for the toggle, WhiteSmoke by default.
        /// </summary>
        [Bindable(true)]
        public Brush TogglePressedBackgroundBrush
        {
            get { return (Brush)GetValue(TogglePressedBackgroundBrushProperty); }
            set { SetValue(TogglePressedBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultTogglePressedBackgroundBrush =
            Brushes.WhiteSmoke;
        public static readonly DependencyProperty TogglePressedBackgroundBrushProperty =
            DependencyProperty.Register("TogglePressedBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultTogglePressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover background for the toggle, FloralWhite by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleHoverBackgroundBrush
        {
            get { return (Brush)GetValue(ToggleHoverBackgroundBrushProperty); }
            set { SetValue(ToggleHoverBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleHoverBackgroundBrush =
            Brushes.FloralWhite;
        public static readonly DependencyProperty ToggleHoverBackgroundBrushProperty =
            DependencyProperty.Register("ToggleHoverBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Normal-state toggle background, White by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleBackgroundBrush
        {
            get { return (Brush)GetValue(ToggleBackgroundBrushProperty); }
            set { SetValue(ToggleBackgroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleBackgroundBrush =
            Brushes.White;
        public static readonly DependencyProperty ToggleBackgroundBrushProperty =
            DependencyProperty.Register("ToggleBackgroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Disabled foreground for the toggle, LightGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleDisabledForegroundBrush
        {
            get { return (Brush)GetValue(ToggleDisabledForegroundBrushProperty); }
            set { SetValue(ToggleDisabledForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleDisabledForegroundBrush =
            Brushes.LightGray;
        public static readonly DependencyProperty ToggleDisabledForegroundBrushProperty =
            DependencyProperty.Register("ToggleDisabledForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed foreground for the toggle, Black by default.
        /// </summary>
        [Bindable(true)]
        public Brush TogglePressedForegroundBrush
        {
            get { return (Brush)GetValue(TogglePressedForegroundBrushProperty); }
            set { SetValue(TogglePressedForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultTogglePressedForegroundBrush =
            Brushes.Black;
        public static readonly DependencyProperty TogglePressedForegroundBrushProperty =
            DependencyProperty.Register("TogglePressedForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultTogglePressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover foreground for the toggle, DimGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleHoverForegroundBrush
        {
            get { return (Brush)GetValue(ToggleHoverForegroundBrushProperty); }
            set { SetValue(ToggleHoverForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleHoverForegroundBrush =
            Brushes.DimGray;
        public static readonly DependencyProperty ToggleHoverForegroundBrushProperty =
            DependencyProperty.Register("ToggleHoverForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Normal-state toggle foreground, DarkGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleForegroundBrush
        {
            get { return (Brush)GetValue(ToggleForegroundBrushProperty); }
            set { SetValue(ToggleForegroundBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleForegroundBrush =
            Brushes.DarkGray;
        public static readonly DependencyProperty ToggleForegroundBrushProperty =
            DependencyProperty.Register("ToggleForegroundBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Disabled border for the toggle, LightGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleDisabledBorderBrush
        {
            get { return (Brush)GetValue(ToggleDisabledBorderBrushProperty); }
            set { SetValue(ToggleDisabledBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleDisabledBorderBrush =
            Brushes.LightGray;
        public static readonly DependencyProperty ToggleDisabledBorderBrushProperty =
            DependencyProperty.Register("ToggleDisabledBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Pressed border for the toggle, Black by default.
        /// </summary>
        [Bindable(true)]
        public Brush TogglePressedBorderBrush
        {
            get { return (Brush)GetValue(TogglePressedBorderBrushProperty); }
            set { SetValue(TogglePressedBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultTogglePressedBorderBrush =
            Brushes.Black;
        public static readonly DependencyProperty TogglePressedBorderBrushProperty =
            DependencyProperty.Register("TogglePressedBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultTogglePressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hover border for the toggle, DimGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleHoverBorderBrush
        {
            get { return (Brush)GetValue(ToggleHoverBorderBrushProperty); }
            set { SetValue(ToggleHoverBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleHoverBorderBrush =
            Brushes.DimGray;
        public static readonly DependencyProperty ToggleHoverBorderBrushProperty =
            DependencyProperty.Register("ToggleHoverBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Normal-state toggle border, DarkGray by default.
        /// </summary>
        [Bindable(true)]
        public Brush ToggleBorderBrush
        {
            get { return (Brush)GetValue(ToggleBorderBrushProperty); }
            set { SetValue(ToggleBorderBrushProperty, value); }
        }
        private static readonly Brush DefaultToggleBorderBrush =
            Brushes.DarkGray;
        /// <summary>
        /// The last registration; like every brush here it uses AffectsRender, so changing it only
        /// repaints the control.
        /// </summary>
        public static readonly DependencyProperty ToggleBorderBrushProperty =
            DependencyProperty.Register("ToggleBorderBrush", typeof(Brush), typeof(ExtendedComboBox),
                new FrameworkPropertyMetadata(DefaultToggleBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion // Public Properties
    }
}
