/*
 * Defines a WPF toggle button whose checked state follows a context menu that drops down beneath
 * it, plus many styling properties its theme template can read. The constructor binds IsChecked
 * two-way to the IsOpen of the menu held in DropDownContextMenu, so the button shows as pressed
 * exactly while that menu is open. Assigning a menu runs a change callback that anchors it below
 * the button. A click runs DropDownButtonCommand and then flips the menu's IsOpen, and the binding
 * carries the result back into IsChecked. The remaining dependency properties only store image,
 * arrow, text and per-state brush settings for the template; the defaults come from the private
 * constants and static brushes at the top.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Derives from ToggleButton so the checked visual state is available, but the checked value is
    /// driven by the menu binding set up in the constructor rather than by ToggleButton's own click
    /// toggling.
    /// </summary>
    public class DropDownButton : ToggleButton
    {
        #region Default *Brush properties
        /// <summary>
        /// Default brushes for the three interaction states. Brushes members are frozen shared
        /// instances, so using one object as the default for every DropDownButton cannot leak a
        /// change from one button to another.
        /// </summary>
        private static readonly Brush DefaultDisabledBorderBrush = Brushes.LightGray;
        private static readonly Brush DefaultPressedBorderBrush = Brushes.Black;
        private static readonly Brush DefaultHoverBorderBrush = Brushes.Gray;
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.GhostWhite;
        private static readonly Brush DefaultPressedBackgroundBrush = Brushes.WhiteSmoke;
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.FloralWhite;

        /// <summary>
        /// Foreground defaults reuse the same colours as the matching border defaults: light gray
        /// when disabled, black when pressed, gray on hover.
        /// </summary>
        private static readonly Brush DefaultDisabledForegroundBrush = Brushes.LightGray;
        private static readonly Brush DefaultPressedForegroundBrush = Brushes.Black;
        private static readonly Brush DefaultHoverForegroundBrush = Brushes.Gray;

        /// <summary>
        /// Arrow defaults differ from the border set only in the normal and hover cases, which both
        /// use DarkGray.
        /// </summary>
        private static readonly Brush DefaultArrowFillBrush = Brushes.DarkGray;
        private static readonly Brush DefaultArrowDisabledFillBrush = Brushes.LightGray;
        private static readonly Brush DefaultArrowPressedFillBrush = Brushes.Black;
        private static readonly Brush DefaultArrowHoverFillBrush = Brushes.DarkGray;

        /// <summary>
        /// Image fill defaults, registered as defaults of the Image*Fill properties further down.
        /// </summary>
        private static readonly Brush DefaultImageFillBrush = Brushes.DarkGray;
        private static readonly Brush DefaultImageDisabledFillBrush = Brushes.LightGray;
        private static readonly Brush DefaultImagePressedFillBrush = Brushes.Black;
        private static readonly Brush DefaultImageHoverFillBrush = Brushes.Gray;
        #endregion

        #region Default Image properties
        /// <summary>
        /// A null default means no image path is set unless a consumer assigns ImageSource.
        /// </summary>
        private const string DefaultImageSource = null;

        /// <summary>
        /// Default image box is 16 by 16; the coerce callbacks also write these values back when a
        /// negative size arrives.
        /// </summary>
        private const double DefaultImageHeight = 16;
        private const double DefaultImageWidth = 16;
        private static readonly double DefaultImageStroke = 1;

        private const Dock DefaultImageDocking = Dock.Left;
        private const Stretch DefaultImageStretch = Stretch.None;
        /// <summary>
        /// Thickness takes left, top, right, bottom, so the image gets 4 units on its left and 2 on
        /// its right with no vertical padding.
        /// </summary>
        private static readonly Thickness DefaultImageMargin = new Thickness(4, 0, 2, 0);

        private const VerticalAlignment DefaultImageVerticalAlignment = VerticalAlignment.Center;
        private const HorizontalAlignment DefaultImageHorizontalAlignment = HorizontalAlignment.Center;
        #endregion

        #region Default Arrow properties
        /// <summary>
        /// Path markup geometry: move to (0,0), line to (4,4), line to (8,0), close. With WPF's
        /// downward y axis this is a triangle 8 units wide and 4 tall pointing down.
        /// </summary>
        private const string DefaultArrowSource = "M 0 0 L 4 4 L 8 0 Z";

        private const double DefaultArrowHeight = 8;
        private const double DefaultArrowWidth = 8;
        private static readonly double DefaultArrowStroke = 1;

        private const Dock DefaultArrowDocking = Dock.Right;
        private const Stretch DefaultArrowStretch = Stretch.None;
        /// <summary>
        /// Mirror of the image margin: 2 units toward the text on the left, 4 toward the button
        /// edge on the right.
        /// </summary>
        private static readonly Thickness DefaultArrowMargin = new Thickness(2, 0, 4, 0);

        private const VerticalAlignment DefaultArrowVerticalAlignment = VerticalAlignment.Center;
        private const HorizontalAlignment DefaultArrowHorizontalAlignment = HorizontalAlignment.Center;
        #endregion

        #region Default Text properties
        /// <summary>
        /// Two units of horizontal padding on each side of the text, none above or below.
        /// </summary>
        private static readonly Thickness DefaultTextMargin = new Thickness(2, 0, 2, 0);

        private const TextTrimming DefaultTextTrimming = TextTrimming.None;
        private const TextWrapping DefaultTextWrapping = TextWrapping.NoWrap;

        private const VerticalAlignment DefaultTextVerticalAlignment = VerticalAlignment.Center;
        /// <summary>
        /// Text is left-aligned by default while the image and arrow are centred within their own
        /// slots.
        /// </summary>
        private const HorizontalAlignment DefaultTextHorizontalAlignment = HorizontalAlignment.Left;
        #endregion

        #region Image property members
        /// <summary>
        /// Plain string metadata with no layout or render options, so changing it triggers no
        /// measure, arrange or render pass by itself.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof (string), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageSource));

        /// <summary>
        /// Registered with the Inherits option and CoerceImageHeight; the default is 16.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof (double), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageHeight, 
                    FrameworkPropertyMetadataOptions.Inherits, null, CoerceImageHeight));

        /// <summary>
        /// AffectsArrange makes a new width schedule an arrange pass; CoerceImageWidth runs on each
        /// set.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof (double), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageWidth, 
                    FrameworkPropertyMetadataOptions.AffectsArrange, null, CoerceImageWidth));

        /// <summary>
        /// The default comes from the static readonly field, since a const here would be boxed the
        /// same way; the value is 1.
        /// </summary>
        public static readonly DependencyProperty ImageStrokeProperty =
            DependencyProperty.Register("ImageStroke", typeof (double), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageStroke, 
                    FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ImageMarginProperty =
            DependencyProperty.Register("ImageMargin", typeof (Thickness), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Stretch.None is given inline; it has the same value as DefaultImageStretch.
        /// </summary>
        public static readonly DependencyProperty ImageStretchProperty =
            DependencyProperty.Register("ImageStretch", typeof (Stretch), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(Stretch.None, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Docking defaults to Dock.Left, matching DefaultImageDocking.
        /// </summary>
        public static readonly DependencyProperty ImageDockingProperty =
            DependencyProperty.Register("ImageDocking", typeof (Dock), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(Dock.Left, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ImageHorizontalAlignmentProperty =
            DependencyProperty.Register("ImageHorizontalAlignment", typeof (HorizontalAlignment), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(HorizontalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ImageVerticalAlignmentProperty =
            DependencyProperty.Register("ImageVerticalAlignment", typeof (VerticalAlignment), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(VerticalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsArrange));
        #endregion

        #region Text properties
        /// <summary>
        /// Text layout properties; each passes its default from the Default Text constants and
        /// requests an arrange pass on change.
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof (Thickness), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultTextMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultTextWrapping, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register("TextTrimming", typeof(TextTrimming), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultTextTrimming, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextHorizontalAlignmentProperty =
            DependencyProperty.Register("TextHorizontalAlignment", typeof(HorizontalAlignment), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultTextHorizontalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextVerticalAlignmentProperty =
            DependencyProperty.Register("TextVerticalAlignment", typeof(VerticalAlignment), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultTextVerticalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));
        #endregion

        #region Arrow property members
        /// <summary>
        /// Unlike the other arrow settings, a new path string requests a render pass instead of an
        /// arrange pass.
        /// </summary>
        public static readonly DependencyProperty ArrowSourceProperty =
            DependencyProperty.Register("ArrowSource", typeof(string), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowSource, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Arrow size properties carry no coerce callback, so negative values are stored as given.
        /// </summary>
        public static readonly DependencyProperty ArrowHeightProperty =
            DependencyProperty.Register("ArrowHeight", typeof (double), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowHeight, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ArrowWidthProperty =
            DependencyProperty.Register("ArrowWidth", typeof (double), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowWidth, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ArrowStrokeProperty =
            DependencyProperty.Register("ArrowStroke", typeof (double), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowStroke, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ArrowMarginProperty =
            DependencyProperty.Register("ArrowMargin", typeof (Thickness), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ArrowStretchProperty =
            DependencyProperty.Register("ArrowStretch", typeof (Stretch), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(Stretch.None, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ArrowDockingProperty =
            DependencyProperty.Register("ArrowDocking", typeof(Dock), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(Dock.Right, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ArrowHorizontalAlignmentProperty =
            DependencyProperty.Register("ArrowHorizontalAlignment", typeof(HorizontalAlignment), typeof(DropDownButton),
                new FrameworkPropertyMetadata(HorizontalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ArrowVerticalAlignmentProperty =
            DependencyProperty.Register("ArrowVerticalAlignment", typeof(VerticalAlignment), typeof(DropDownButton),
                new FrameworkPropertyMetadata(VerticalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsArrange));
        #endregion

        #region Button brush property members
        /// <summary>
        /// State brushes all use AffectsRender: swapping a colour only redraws and never re-lays
        /// out the control.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledForegroundBrushProperty =
            DependencyProperty.Register("DisabledForegroundBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledBorderBrushProperty =
            DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));


        public static readonly DependencyProperty PressedBackgroundBrushProperty =
            DependencyProperty.Register("PressedBackgroundBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultPressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressedForegroundBrushProperty =
            DependencyProperty.Register("PressedForegroundBrush", typeof(Brush), typeof(DropDownButton),
                new FrameworkPropertyMetadata(DefaultPressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressedBorderBrushProperty =
            DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultPressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));


        public static readonly DependencyProperty HoverBackgroundBrushProperty =
            DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverForegroundBrushProperty =
            DependencyProperty.Register("HoverForegroundBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region Arrow brush property members
        /// <summary>
        /// ArrowFill is the normal-state fill; the hover, pressed and disabled variants follow.
        /// </summary>
        public static readonly DependencyProperty ArrowFillProperty =
            DependencyProperty.Register("ArrowFill", typeof (Brush), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowHoverFillProperty =
            DependencyProperty.Register("ArrowHoverFill", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowHoverFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowPressedFillProperty =
            DependencyProperty.Register("ArrowPressedFill", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowPressedFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArrowDisabledFillProperty =
            DependencyProperty.Register("ArrowDisabledFill", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultArrowDisabledFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #region Image brush property members
        /// <summary>
        /// Image fills follow the same four-state pattern as the arrow fills.
        /// </summary>
        public static readonly DependencyProperty ImageFillProperty =
            DependencyProperty.Register("ImageFill", typeof (Brush), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ImageHoverFillProperty =
            DependencyProperty.Register("ImageHoverFill", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageHoverFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ImagePressedFillProperty =
            DependencyProperty.Register("ImagePressedFill", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImagePressedFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ImageDisabledFillProperty =
            DependencyProperty.Register("ImageDisabledFill", typeof(Brush), typeof(DropDownButton), 
                new FrameworkPropertyMetadata(DefaultImageDisabledFillBrush, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        /// <summary>
        /// The change callback attaches each newly assigned menu to this button for placement.
        /// </summary>
        public static readonly DependencyProperty DropDownContextMenuProperty =
            DependencyProperty.Register("DropDownContextMenu", typeof (ContextMenu), typeof (DropDownButton), 
                new FrameworkPropertyMetadata(null, DropDownContextMenu_PropertyChangedCallback));

        /// <summary>
        /// Registered without metadata, so its default is null and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(UIElement), typeof(DropDownButton));

        /// <summary>
        /// Changes to this property are mirrored into the inherited Command property by
        /// OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DropDownButtonCommandProperty =
            DependencyProperty.Register("DropDownButtonCommand", typeof(ICommand), typeof(DropDownButton),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up the theme style keyed by DropDownButton
        /// instead of the ToggleButton style, so the control needs such a style to get its
        /// template.
        /// </summary>
        static DropDownButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownButton),
                new FrameworkPropertyMetadata(typeof(DropDownButton)));
        }

        /// <summary>
        /// The binding uses the path DropDownContextMenu.IsOpen with this control as Source.
        /// Whenever the menu opens or closes, including when it closes because the user clicked
        /// elsewhere, IsChecked follows. Because the binding is TwoWay, setting IsChecked from code
        /// opens or closes the menu. While DropDownContextMenu is null the path cannot resolve and
        /// IsChecked is not driven.
        /// </summary>
        public DropDownButton()
        {
            var binding = new Binding("DropDownContextMenu.IsOpen") {Source = this, Mode = BindingMode.TwoWay};
            SetBinding(IsCheckedProperty, binding);
        }

        /// <summary>
        /// Called for every dependency property change on this control, so the method returns at
        /// once unless the changed property is DropDownButtonCommand.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Assigning Command hands the command to ButtonBase, which uses its CanExecute to
            // decide whether the button is enabled.
            if (e.Property != DropDownButtonCommandProperty) return;
            Command = DropDownButtonCommand;
        }

        /// <summary>
        /// Replaces the ToggleButton click handling and does not call the base method, so the
        /// toggle step and the base Click/Command handling do not run. The checked state changes
        /// only through the IsOpen binding.
        /// </summary>
        protected override void OnClick()
        {
            // With no menu attached, a click does nothing at all, and DropDownButtonCommand is not
            // executed either.
            if (DropDownContextMenu == null) return;

            // The command runs with a null parameter and before the menu opens, so it can prepare
            // or update the menu's items first.
            DropDownButtonCommand?.Execute(null);

            // Flipping IsOpen both shows or hides the menu and, through the constructor's binding,
            // updates IsChecked. Example: menu closed, click, IsOpen becomes true, button becomes
            // checked.
            DropDownContextMenu.IsOpen = !DropDownContextMenu.IsOpen;
        }

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue. XAML and bindings set the
        /// dependency property directly, so logic placed in a wrapper would be skipped; use
        /// metadata callbacks instead.
        /// </summary>
        [Bindable(true)]
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        [Bindable(true)]
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Runs when ImageHeight is set or re-coerced. The cast assumes the owner is a
        /// DropDownButton, which holds because the property is registered only on this type.
        /// </summary>
        private static object CoerceImageHeight(DependencyObject element, object value)
        {
            var height = (double)value;
            DropDownButton dropDownButton = (DropDownButton)element;

            // Only strictly negative values match, so 0 passes through. For example, a value of -5
            // leads to DefaultImageHeight (16) being assigned through the setter.
            if (height < 0)
                dropDownButton.ImageHeight = DefaultImageHeight;

            return height;
        }

        [Bindable(true)]
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// Same shape as CoerceImageHeight, applied to ImageWidth and DefaultImageWidth.
        /// </summary>
        private static object CoerceImageWidth(DependencyObject element, object value)
        {
            var width = (double)value;
            DropDownButton dropDownButton = (DropDownButton)element;

            // As with height, 0 is accepted, and a value such as -3 leads to 16 being assigned
            // through the setter.
            if (width < 0)
                dropDownButton.ImageWidth = DefaultImageWidth;

            return width;
        }

        /// <summary>
        /// LengthConverter lets XAML give the stroke with units such as "1pt" or "0.1in", which are
        /// converted to device-independent units.
        /// </summary>
        [Bindable(true), TypeConverter(typeof(LengthConverter))]
        public double ImageStroke
        {
            get { return (double)GetValue(ImageStrokeProperty); }
            set { SetValue(ImageStrokeProperty, value); }
        }

        [Bindable(true)]
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        [Bindable(true)]
        public Stretch ImageStretch
        {
            get { return (Stretch)GetValue(ImageStretchProperty); }
            set { SetValue(ImageStretchProperty, value); }
        }

        [Bindable(true)]
        public Dock ImageDocking
        {
            get { return (Dock)GetValue(ImageDockingProperty); }
            set { SetValue(ImageDockingProperty, value); }
        }

        [Bindable(true)]
        public HorizontalAlignment ImageHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ImageHorizontalAlignmentProperty); }
            set { SetValue(ImageHorizontalAlignmentProperty, value); }
        }

        [Bindable(true)]
        public VerticalAlignment ImageVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ImageVerticalAlignmentProperty); }
            set { SetValue(ImageVerticalAlignmentProperty, value); }
        }

        [Bindable(true)]
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        [Bindable(true)]
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty);}
            set { SetValue(TextWrappingProperty, value);}
        }

        [Bindable(true)]
        public TextTrimming TextTrimming
        {
            get { return (TextTrimming)GetValue(TextTrimmingProperty); }
            set { SetValue(TextTrimmingProperty, value); }
        }

        [Bindable(true)]
        public HorizontalAlignment TextHorizontalAlignment
        {
            get { return (HorizontalAlignment) GetValue(TextHorizontalAlignmentProperty); }
            set { SetValue(TextHorizontalAlignmentProperty, value); }
        }

        [Bindable(true)]
        public VerticalAlignment TextVerticalAlignment
        {
            get { return (VerticalAlignment) GetValue(TextVerticalAlignmentProperty); }
            set { SetValue(TextVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// The string is stored as given; nothing in this class parses it as geometry.
        /// </summary>
        [Bindable(true)]
        public string ArrowSource
        {
            get { return (string)GetValue(ArrowSourceProperty); }
            set { SetValue(ArrowSourceProperty, value); }
        }

        [Bindable(true)]
        public double ArrowHeight
        {
            get { return (double)GetValue(ArrowHeightProperty); }
            set { SetValue(ArrowHeightProperty, value); }
        }

        [Bindable(true)]
        public double ArrowWidth
        {
            get { return (double)GetValue(ArrowWidthProperty); }
            set { SetValue(ArrowWidthProperty, value); }
        }

        /// <summary>
        /// The arrow stroke takes the same unit-aware XAML values as ImageStroke.
        /// </summary>
        [Bindable(true), TypeConverter(typeof(LengthConverter))]
        public double ArrowStroke
        {
            get { return (double)GetValue(ArrowStrokeProperty); }
            set { SetValue(ArrowStrokeProperty, value); }
        }

        [Bindable(true)]
        public Thickness ArrowMargin
        {
            get { return (Thickness)GetValue(ArrowMarginProperty); }
            set { SetValue(ArrowMarginProperty, value); }
        }

        [Bindable(true)]
        public Stretch ArrowStretch
        {
            get { return (Stretch)GetValue(ArrowStretchProperty); }
            set { SetValue(ArrowStretchProperty, value); }
        }

        [Bindable(true)]
        public Dock ArrowDocking
        {
            get { return (Dock)GetValue(ArrowDockingProperty); }
            set { SetValue(ArrowDockingProperty, value); }
        }

        [Bindable(true)]
        public HorizontalAlignment ArrowHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ArrowHorizontalAlignmentProperty); }
            set { SetValue(ArrowHorizontalAlignmentProperty, value); }
        }

        [Bindable(true)]
        public VerticalAlignment ArrowVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ArrowVerticalAlignmentProperty); }
            set { SetValue(ArrowVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// Brush wrappers: a null assigned here is stored as null rather than falling back to the
        /// default brush.
        /// </summary>
        [Bindable(true)]
        public Brush DisabledBackgroundBrush
        {
            get { return (Brush)GetValue(DisabledBackgroundBrushProperty); }
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }

        [Bindable(true)]
        public Brush DisabledForegroundBrush
        {
            get { return (Brush)GetValue(DisabledForegroundBrushProperty); }
            set { SetValue(DisabledForegroundBrushProperty, value); }
        }

        [Bindable(true)]
        public Brush DisabledBorderBrush
        {
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }

        [Bindable(true)]
        public Brush PressedBackgroundBrush
        {
            get { return (Brush)GetValue(PressedBackgroundBrushProperty); }
            set { SetValue(PressedBackgroundBrushProperty, value); }
        }

        [Bindable(true)]
        public Brush PressedForegroundBrush
        {
            get { return (Brush)GetValue(PressedForegroundBrushProperty); }
            set { SetValue(PressedForegroundBrushProperty, value); }
        }

        [Bindable(true)]
        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty);}
            set { SetValue(PressedBorderBrushProperty, value);}
        }

        [Bindable(true)]
        public Brush HoverBackgroundBrush
        {
            get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }

        [Bindable(true)]
        public Brush HoverForegroundBrush
        {
            get { return (Brush)GetValue(HoverForegroundBrushProperty); }
            set { SetValue(HoverForegroundBrushProperty, value); }
        }

        [Bindable(true)]
        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty);}
            set { SetValue(HoverBorderBrushProperty, value);}
        }

        [Bindable(true)]
        public Brush ArrowFill
        {
            get { return (Brush)GetValue(ArrowFillProperty); }
            set { SetValue(ArrowFillProperty, value); }
        }

        [Bindable(true)]
        public Brush ArrowHoverFill
        {
            get { return (Brush)GetValue(ArrowHoverFillProperty); }
            set { SetValue(ArrowHoverFillProperty, value); }
        }

        [Bindable(true)]
        public Brush ArrowPressedFill
        {
            get { return (Brush)GetValue(ArrowPressedFillProperty); }
            set { SetValue(ArrowPressedFillProperty, value); }
        }

        [Bindable(true)]
        public Brush ArrowDisabledFill
        {
            get { return (Brush)GetValue(ArrowDisabledFillProperty); }
            set { SetValue(ArrowDisabledFillProperty, value); }
        }

        [Bindable(true)]
        public Brush ImageFill
        {
            get { return (Brush)GetValue(ImageFillProperty); }
            set { SetValue(ImageFillProperty, value); }
        }

        [Bindable(true)]
        public Brush ImageHoverFill
        {
            get { return (Brush)GetValue(ImageHoverFillProperty); }
            set { SetValue(ImageHoverFillProperty, value); }
        }

        [Bindable(true)]
        public Brush ImagePressedFill
        {
            get { return (Brush)GetValue(ImagePressedFillProperty); }
            set { SetValue(ImagePressedFillProperty, value); }
        }

        [Bindable(true)]
        public Brush ImageDisabledFill
        {
            get { return (Brush)GetValue(ImageDisabledFillProperty); }
            set { SetValue(ImageDisabledFillProperty, value); }
        }

        /// <summary>
        /// Called after DropDownContextMenu changes; args.NewValue holds the menu just assigned.
        /// </summary>
        private static void DropDownContextMenu_PropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DropDownButton dropDownButton = (DropDownButton)obj;
            ContextMenu contextMenu = (ContextMenu)args.NewValue;

            // Clearing the property to null needs no placement setup, so the callback stops here.
            if (contextMenu == null) return;

            // PlacementTarget makes the menu position itself relative to this button instead of
            // the mouse pointer, and Bottom opens it directly below the button's lower edge.
            contextMenu.PlacementTarget = dropDownButton;
            contextMenu.Placement = PlacementMode.Bottom;
        }

        /// <summary>
        /// The getter uses an as cast, so it yields null when no menu is set. OnClick relies on
        /// that null check.
        /// </summary>
        [Bindable(true)]
        public ContextMenu DropDownContextMenu
        {
            get { return GetValue(DropDownContextMenuProperty) as ContextMenu; }
            set { SetValue(DropDownContextMenuProperty, value); }
        }

        /// <summary>
        /// Only holds a UIElement reference for bindings or the template; this class itself does
        /// nothing with it.
        /// </summary>
        [Bindable(true)]
        public UIElement Target
        {
            get { return GetValue(TargetProperty) as UIElement; }
            set { SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Setting this property also replaces Command through OnPropertyChanged, so the two do not
        /// need to be assigned separately.
        /// </summary>
        [Bindable(true)]
        public ICommand DropDownButtonCommand
        {
            get { return GetValue(DropDownButtonCommandProperty) as ICommand; }
            set { SetValue(DropDownButtonCommandProperty, value); }
        }
    }
}
