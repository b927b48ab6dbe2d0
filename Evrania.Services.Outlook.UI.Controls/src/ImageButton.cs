/*
 * A WPF Button subclass that gives itself its own default style and exposes dependency properties
 * for a control template to read. The properties cover an image given as a string source, with its
 * size, margin, stretch, stroke, docking and alignment; the layout of the text; and background,
 * foreground and border brushes for the disabled, pressed and hover states. Values set in XAML or
 * bindings pass through the property system, where coercion replaces negative image sizes with the
 * default. When the template is applied, the two named parts are looked up and kept in fields.
 * Changing IsBusy raises a bubbling routed event that carries the old and new values.
 */
namespace Evrania.Services.Outlook.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Declares to designers and template authors that the template is expected to contain an
    /// element named PART_Image of any UIElement type and a TextBlock named PART_Text.
    /// </summary>
    [TemplatePart(Name = "PART_Image", Type = typeof(UIElement))]
    [TemplatePart(Name = "PART_Text", Type = typeof(TextBlock))]
    public sealed class ImageButton : Button
    {
        /// <summary>
        /// Static field initializers run in textual order, so every default must be declared above
        /// the registration that reads it. If a default were moved below its registration, the
        /// metadata would capture null or 0 instead of the intended value. The Brushes members are
        /// frozen shared instances, so every button that falls back to a default shares the same
        /// brush, and that brush cannot be changed.
        /// </summary>
        private static readonly Brush DefaultDisabledBorderBrush = Brushes.LightGray;
        private static readonly Brush DefaultPressedBorderBrush = Brushes.Black;
        private static readonly Brush DefaultHoverBorderBrush = Brushes.Gray;
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.GhostWhite;
        private static readonly Brush DefaultPressedBackgroundBrush = Brushes.WhiteSmoke;
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.FloralWhite;
        private static readonly Brush DefaultDisabledForegroundBrush = Brushes.LightGray;
        private static readonly Brush DefaultPressedForegroundBrush = Brushes.Black;
        private static readonly Brush DefaultHoverForegroundBrush = Brushes.Gray;

        /// <summary>
        /// Fill brushes for the image in its normal, disabled, pressed and hover states. No
        /// dependency property in this class registers them.
        /// </summary>
        private static readonly Brush DefaultImageFillBrush = Brushes.DarkGray;
        private static readonly Brush DefaultImageDisabledFillBrush = Brushes.LightGray;
        private static readonly Brush DefaultImagePressedFillBrush = Brushes.Black;
        private static readonly Brush DefaultImageHoverFillBrush = Brushes.Gray;

        /// <summary>
        /// IsBusy starts false, so the change callback runs only once a caller sets it to true.
        /// </summary>
        private static readonly bool DefaultIsBusy = false;
        /// <summary>
        /// The image source is held as a string, and a null default means no image path is given
        /// until one is set.
        /// </summary>
        private static readonly string DefaultImageSource = null;
        /// <summary>
        /// The 16 by 16 size is the registered default, and it is also the value that coercion
        /// substitutes for a negative width or height.
        /// </summary>
        private static readonly double DefaultImageHeight = 16;
        private static readonly double DefaultImageWidth = 16;
        private static readonly double DefaultImageStroke = 1;
        private static readonly Dock DefaultImageDocking = Dock.Left;
        private static readonly Stretch DefaultImageStretch = Stretch.None;
        /// <summary>
        /// The left and right margins are 2 and the top and bottom are 0, which leaves a small
        /// horizontal gap beside the image.
        /// </summary>
        private static readonly Thickness DefaultImageMargin = new Thickness(2, 0, 2, 0);
        private static readonly VerticalAlignment DefaultImageVerticalAlignment = VerticalAlignment.Center;
        private static readonly HorizontalAlignment DefaultImageHorizontalAlignment = HorizontalAlignment.Center;

        private static readonly Thickness DefaultTextMargin = new Thickness(2, 0, 2, 0);
        /// <summary>
        /// With trimming set to CharacterEllipsis and wrapping set to NoWrap, text that is too long
        /// stays on one line and is cut off with an ellipsis.
        /// </summary>
        private static readonly TextTrimming DefaultTextTrimming = TextTrimming.CharacterEllipsis;
        private static readonly TextWrapping DefaultTextWrapping = TextWrapping.NoWrap;
        private static readonly VerticalAlignment DefaultTextVerticalAlignment = VerticalAlignment.Center;
        private static readonly HorizontalAlignment DefaultTextHorizontalAlignment = HorizontalAlignment.Left;

        #region Variables
        /// <summary>
        /// Filled by OnApplyTemplate. Each field stays null until a template is applied, and also
        /// when the template has no element with the matching name.
        /// </summary>
        private UIElement _partImage;
        private TextBlock _partTextBlock;
        #endregion

        #region DependencyProperties
        /// <summary>
        /// AffectsRender makes any change redraw the control, and OnIsBusyChanged turns each real
        /// change into the IsBusyChanged routed event. The property system does not call the
        /// callback when the new value equals the old one.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy",
            typeof(bool),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultIsBusy, FrameworkPropertyMetadataOptions.AffectsRender, OnIsBusyChanged));

        /// <summary>
        /// A bubbling routed event: it is raised on the button and then travels up through its
        /// ancestors, so a containing element can handle it for several buttons at once.
        /// </summary>
        public static readonly RoutedEvent IsBusyChangedEvent = EventManager.RegisterRoutedEvent(
            "IsBusyChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<bool>),
            typeof(ImageButton));

        /// <summary>
        /// Typed as string rather than as an ImageSource object, so a template that needs an image
        /// must convert the string itself or through a binding.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
           "ImageSource",
           typeof(string),
           typeof(ImageButton),
           new FrameworkPropertyMetadata(DefaultImageSource, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The coerce callback runs whenever a value is set or the property is re-evaluated. The
        /// value a caller sets is kept as the base value, and the value after coercion is the one
        /// that readers see.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register(
            "ImageHeight",
            typeof(double),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageHeight, FrameworkPropertyMetadataOptions.AffectsArrange, null, coerceValueCallback: CoerceImageHeight));

        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register(
            "ImageWidth",
            typeof(double),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageWidth, FrameworkPropertyMetadataOptions.AffectsArrange, null, coerceValueCallback: CoerceImageWidth));

        /// <summary>
        /// The layout properties from here on use AffectsArrange, so a change invalidates the
        /// arrange pass rather than only triggering a redraw.
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty = DependencyProperty.Register(
            "ImageMargin",
            typeof(Thickness),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ImageStretchProperty = DependencyProperty.Register(
            "ImageStretch",
            typeof(Stretch),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageStretch, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Stored as a plain double; the TypeConverter on the CLR property controls how XAML
        /// strings are parsed into it.
        /// </summary>
        public static readonly DependencyProperty ImageStrokeProperty = DependencyProperty.Register(
            "ImageStroke",
            typeof(double),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageStroke, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// A Dock value with Left as the default, for the template to use when placing the image
        /// relative to the text.
        /// </summary>
        public static readonly DependencyProperty ImageDockingProperty = DependencyProperty.Register(
            "ImageDocking",
            typeof(Dock),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageDocking, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ImageHorizontalAlignmentProperty = DependencyProperty.Register(
            "ImageHorizontalAlignment",
            typeof(HorizontalAlignment),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageHorizontalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ImageVerticalAlignmentProperty = DependencyProperty.Register(
            "ImageVerticalAlignment",
            typeof(VerticalAlignment),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultImageVerticalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The text properties mirror the image ones, so the template can lay out its text part
        /// separately from the image.
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register(
            "TextMargin",
            typeof(Thickness),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultTextMargin, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register(
            "TextWrapping",
            typeof(TextWrapping),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultTextWrapping, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register(
            "TextTrimming",
            typeof(TextTrimming),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultTextTrimming, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextHorizontalAlignmentProperty = DependencyProperty.Register(
            "TextHorizontalAlignment",
            typeof(HorizontalAlignment),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultTextHorizontalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty TextVerticalAlignmentProperty = DependencyProperty.Register(
            "TextVerticalAlignment",
            typeof(VerticalAlignment),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultTextVerticalAlignment, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// The disabled-state brushes are registered with AffectsRender, so replacing one redraws
        /// the control without a new layout pass.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty = DependencyProperty.Register(
            "DisabledBackgroundBrush",
            typeof(Brush),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledForegroundBrushProperty = DependencyProperty.Register(
            "DisabledForegroundBrush",
            typeof(Brush),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisabledBorderBrushProperty = DependencyProperty.Register(
                "DisabledBorderBrush",
                typeof(Brush),
                typeof(ImageButton),
                new FrameworkPropertyMetadata(DefaultDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Brushes for the pressed state. Like the other state brushes, each falls back to its own
        /// static default when no value is set.
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundBrushProperty = DependencyProperty.Register(
            "PressedBackgroundBrush",
            typeof(Brush),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultPressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressedForegroundBrushProperty = DependencyProperty.Register(
            "PressedForegroundBrush",
            typeof(Brush),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultPressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressedBorderBrushProperty = DependencyProperty.Register(
                "PressedBorderBrush",
                typeof(Brush),
                typeof(ImageButton),
                new FrameworkPropertyMetadata(DefaultPressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Brushes for the hover state, registered in the same way as the disabled and pressed
        /// brushes.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundBrushProperty = DependencyProperty.Register(
            "HoverBackgroundBrush",
            typeof(Brush),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverForegroundBrushProperty = DependencyProperty.Register(
            "HoverForegroundBrush",
            typeof(Brush),
            typeof(ImageButton),
            new FrameworkPropertyMetadata(DefaultHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverBorderBrushProperty = DependencyProperty.Register(
                "HoverBorderBrush",
                typeof(Brush),
                typeof(ImageButton),
                new FrameworkPropertyMetadata(DefaultHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up the theme style keyed by the ImageButton
        /// type. Without this override the key would stay the Button type, and the control would
        /// get the ordinary Button template.
        /// </summary>
        static ImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ImageButton),
                new FrameworkPropertyMetadata(typeof(ImageButton)));
        }
        #endregion

        #region Methods
        /// <summary>
        /// WPF calls this each time a template is applied, so the part fields are refreshed
        /// whenever the template is replaced.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // GetTemplateChild returns null when no element has this name, and the cast then gives
            // null. An element with this name that is not a UIElement throws InvalidCastException.
            _partImage = (UIElement)GetTemplateChild("PART_Image");
            // Likewise, an element named PART_Text that is not a TextBlock makes this cast throw
            // InvalidCastException.
            _partTextBlock = (TextBlock)GetTemplateChild("PART_Text");
        }
        #endregion

        #region Properties
        /// <summary>
        /// CLR wrapper over IsBusyProperty. Setting the property through this wrapper, through a
        /// binding or through a style all reach the same change callback.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        /// <summary>
        /// A static change callback receives the owner only as a DependencyObject. It casts the
        /// owner back to ImageButton and hands the change to the instance method.
        /// </summary>
        private static void OnIsBusyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageButton control = (ImageButton)obj;
            bool valueOldValue = (bool)args.OldValue;
            bool valueNewValue = (bool)args.NewValue;
            // Passing IsBusyChangedEvent sets the RoutedEvent on the arguments, which is how
            // RaiseEvent knows which handlers to call. For example, setting IsBusy from false to
            // true produces OldValue false and NewValue true.
            var eventArgs = new RoutedPropertyChangedEventArgs<bool>(valueOldValue, valueNewValue, IsBusyChangedEvent);
            // Forwards the arguments to the instance so the event is raised from this button as
            // its source.
            control.OnIsBusyChanged(eventArgs);
        }

        /// <summary>
        /// Raises the prepared arguments as a routed event, provided they are not null.
        /// </summary>
        private void OnIsBusyChanged(RoutedPropertyChangedEventArgs<bool> args)
        {
            if (null != args)
            {
                RaiseEvent(args);
            }
        }

        /// <summary>
        /// Custom add and remove accessors store the handlers in the routed-event system rather
        /// than in a delegate field. As a result, handlers attached in XAML and handlers attached
        /// on ancestors both work.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<bool> IsBusyChanged
        {
            add { AddHandler(IsBusyChangedEvent, value); }
            remove { RemoveHandler(IsBusyChangedEvent, value); }
        }

        /// <summary>
        /// The Bindable attribute with OneWay direction is component-model metadata for design
        /// tools.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Any value below zero is replaced by DefaultImageHeight, while zero and positive values
        /// pass through unchanged. For example, -5 becomes 16, 0 stays 0 and 24 stays 24. NaN also
        /// passes through, because NaN &lt; 0 is false.
        /// </summary>
        private static object CoerceImageHeight(DependencyObject element, object value)
        {
            double coercedValue = (double)value;
            ImageButton control = (ImageButton)element;

            // The comparison is strict, so a height of zero is allowed and hides the image
            // vertically.
            if (coercedValue < 0)
            {
                coercedValue = DefaultImageHeight;
                control.ImageHeight = DefaultImageHeight;
            }

            // The returned value becomes the effective value, so readers of ImageHeight see 16
            // after a negative value is set.
            return coercedValue;
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// Follows the same rule as CoerceImageHeight but for width. For example, -3 becomes 16 and
        /// 32 stays 32.
        /// </summary>
        private static object CoerceImageWidth(DependencyObject element, object value)
        {
            double coercedValue = (double)value;
            ImageButton control = (ImageButton)element;

            // Only negative widths are replaced. Zero and positive infinity are kept as they are.
            if (coercedValue < 0)
            {
                coercedValue = DefaultImageWidth;
                control.ImageWidth = DefaultImageWidth;
            }

            return coercedValue;
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Stretch ImageStretch
        {
            get { return (Stretch)GetValue(ImageStretchProperty); }
            set { SetValue(ImageStretchProperty, value); }
        }

        /// <summary>
        /// LengthConverter lets XAML give the stroke with a unit, so "1in" is parsed as 96
        /// device-independent pixels, "2px" as 2, and "Auto" as NaN.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double ImageStroke
        {
            get { return (double)GetValue(ImageStrokeProperty); }
            set { SetValue(ImageStrokeProperty, value); }
        }

        /// <summary>
        /// Changing the docking only invalidates arrange, so the template has to respond to the new
        /// value during layout.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Dock ImageDocking
        {
            get { return (Dock)GetValue(ImageDockingProperty); }
            set { SetValue(ImageDockingProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public HorizontalAlignment ImageHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ImageHorizontalAlignmentProperty); }
            set { SetValue(ImageHorizontalAlignmentProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public VerticalAlignment ImageVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ImageVerticalAlignmentProperty); }
            set { SetValue(ImageVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// The margin around the text part, separate from ImageMargin, so the spacing on each side
        /// of the gap between image and text can be tuned on its own.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public TextTrimming TextTrimming
        {
            get { return (TextTrimming)GetValue(TextTrimmingProperty); }
            set { SetValue(TextTrimmingProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public HorizontalAlignment TextHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextHorizontalAlignmentProperty); }
            set { SetValue(TextHorizontalAlignmentProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public VerticalAlignment TextVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(TextVerticalAlignmentProperty); }
            set { SetValue(TextVerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// Brushes meant for use when IsEnabled is false; applying them depends on the template's
        /// triggers.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            get { return (Brush)GetValue(DisabledBackgroundBrushProperty); }
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledForegroundBrush
        {
            get { return (Brush)GetValue(DisabledForegroundBrushProperty); }
            set { SetValue(DisabledForegroundBrushProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }

        /// <summary>
        /// Brushes meant for use while the button is pressed. They default to a WhiteSmoke
        /// background and black foreground and border.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush PressedBackgroundBrush
        {
            get { return (Brush)GetValue(PressedBackgroundBrushProperty); }
            set { SetValue(PressedBackgroundBrushProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush PressedForegroundBrush
        {
            get { return (Brush)GetValue(PressedForegroundBrushProperty); }
            set { SetValue(PressedForegroundBrushProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }

        /// <summary>
        /// Brushes meant for use while the pointer is over the button. They default to a
        /// FloralWhite background and gray foreground and border.
        /// </summary>
        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverForegroundBrush
        {
            get { return (Brush)GetValue(HoverForegroundBrushProperty); }
            set { SetValue(HoverForegroundBrushProperty, value); }
        }

        [System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }
        #endregion
    }
}
