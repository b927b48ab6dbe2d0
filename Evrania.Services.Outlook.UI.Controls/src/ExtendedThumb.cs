/*
 * Extends the WPF drag Thumb with dependency properties that a style or template can bind to.
 * These properties are a size, a corner radius, and border and background brushes for the pressed,
 * disabled and hover states. The class adds no drawing or event logic of its own. The static
 * constructor points the default style key at this type, so the look comes from a style keyed to
 * ExtendedThumb. Each property changes the visuals only where that template reads it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(ExtendedThumb))]
    public class ExtendedThumb : Thumb
    {
        private const double DefaultThumbSize = 5.0;
        /// <summary>
        /// A CornerRadius built from one number gives all four corners the same radius of 3.
        /// </summary>
        private static readonly CornerRadius DefaultCornerRadius = new CornerRadius(3.0);
        /// <summary>
        /// The predefined Transparent brush is frozen, so one shared instance can be the default
        /// for every thumb. Until a style sets these brushes, the pressed, disabled and hover
        /// states look no different from each other.
        /// </summary>
        private static readonly Brush DefaultPressedBorderBrush = Brushes.Transparent;
        private static readonly Brush DefaultDisabledBorderBrush = Brushes.Transparent;
        private static readonly Brush DefaultHoverBorderBrush = Brushes.Transparent;
        private static readonly Brush DefaultPressedBackgroundBrush = Brushes.Transparent;
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.Transparent;
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.Transparent;

        /// <summary>
        /// The default is written as 5.0 rather than 5 because Register throws when the default
        /// value's type does not match the registered type double.
        /// </summary>
        public static readonly DependencyProperty ThumbSizeProperty = DependencyProperty.Register("ThumbSize", typeof(double), typeof(ExtendedThumb), new PropertyMetadata(5.0));
        /// <summary>
        /// Each brush and radius default is read once when the class is initialised, so changing
        /// these static fields later would not alter the registered metadata.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ExtendedThumb), new PropertyMetadata(ExtendedThumb.DefaultCornerRadius));
        public static readonly DependencyProperty PressedBorderBrushProperty = DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(ExtendedThumb), new PropertyMetadata(ExtendedThumb.DefaultPressedBorderBrush));
        public static readonly DependencyProperty DisabledBorderBrushProperty = DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(ExtendedThumb), new PropertyMetadata(ExtendedThumb.DefaultDisabledBorderBrush));
        public static readonly DependencyProperty HoverBorderBrushProperty = DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(ExtendedThumb), new PropertyMetadata(ExtendedThumb.DefaultHoverBorderBrush));
        public static readonly DependencyProperty PressedBackgroundBrushProperty = DependencyProperty.Register("PressedBackgroundBrush", typeof(Brush), typeof(ExtendedThumb), new PropertyMetadata(ExtendedThumb.DefaultPressedBackgroundBrush));
        public static readonly DependencyProperty DisabledBackgroundBrushProperty = DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(ExtendedThumb), new PropertyMetadata(ExtendedThumb.DefaultDisabledBackgroundBrush));
        public static readonly DependencyProperty HoverBackgroundBrushProperty = DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(ExtendedThumb), new PropertyMetadata(ExtendedThumb.DefaultHoverBackgroundBrush));

        static ExtendedThumb()
        {
            // Without this override the element would keep Thumb's default style key and pick up
            // Thumb's theme style instead of one defined for ExtendedThumb.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedThumb), new FrameworkPropertyMetadata(typeof(ExtendedThumb)));
        }

        /// <summary>
        /// LengthConverter lets XAML give the size with a unit: "0.05in" becomes 0.05 × 96 = 4.8
        /// device-independent pixels, and "Auto" becomes NaN.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double ThumbSize
        {
            // Returns the effective value, so a local value wins over a style setter, which in
            // turn wins over the 5.0 metadata default.
            get => (double)GetValue(ExtendedThumb.ThumbSizeProperty);
            set => SetValue(ExtendedThumb.ThumbSizeProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(ExtendedThumb.CornerRadiusProperty);
            set => SetValue(ExtendedThumb.CornerRadiusProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBorderBrush
        {
            // A null brush may be set and is returned as null; the reference cast does not fail on
            // it, so a template reading it simply draws nothing.
            get => (Brush)GetValue(ExtendedThumb.PressedBorderBrushProperty);
            set => SetValue(ExtendedThumb.PressedBorderBrushProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            get => (Brush)GetValue(ExtendedThumb.DisabledBorderBrushProperty);
            set => SetValue(ExtendedThumb.DisabledBorderBrushProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            get => (Brush)GetValue(ExtendedThumb.HoverBorderBrushProperty);
            set => SetValue(ExtendedThumb.HoverBorderBrushProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBackgroundBrush
        {
            get => (Brush)GetValue(ExtendedThumb.PressedBackgroundBrushProperty);
            set => SetValue(ExtendedThumb.PressedBackgroundBrushProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            get => (Brush)GetValue(ExtendedThumb.DisabledBackgroundBrushProperty);
            set => SetValue(ExtendedThumb.DisabledBackgroundBrushProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            get => (Brush)GetValue(ExtendedThumb.HoverBackgroundBrushProperty);
            set => SetValue(ExtendedThumb.HoverBackgroundBrushProperty, value);
        }
    }
}
