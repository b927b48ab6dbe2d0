/*
 * Extends the WPF Track, which lays out the thumb and repeat buttons of a slider or scroll bar,
 * with bindable appearance properties. These are a size, a corner radius, and background brushes
 * for the pressed, disabled and hover states. Layout and value handling stay with the base Track.
 * The static constructor keys the default style to ExtendedTrack, so a matching style can apply
 * these values in its template.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(ExtendedTrack))]
    public class ExtendedTrack : Track
    {
        private const double DefaultTrackSize = 5.0;
        private static readonly CornerRadius DefaultCornerRadius = new CornerRadius(3.0);
        /// <summary>
        /// Transparent defaults mean the three states show no visual change until a style supplies
        /// brushes.
        /// </summary>
        private static readonly Brush DefaultPressedBackgroundBrush = Brushes.Transparent;
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.Transparent;
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.Transparent;

        /// <summary>
        /// As with the thumb, the literal 5.0 is needed so the default matches the registered
        /// double type.
        /// </summary>
        public static readonly DependencyProperty TrackSizeProperty = DependencyProperty.Register("TrackSize", typeof(double), typeof(ExtendedTrack), new PropertyMetadata(5.0));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ExtendedTrack), new PropertyMetadata(ExtendedTrack.DefaultCornerRadius));
        public static readonly DependencyProperty PressedBackgroundBrushProperty = DependencyProperty.Register("PressedBackgroundBrush", typeof(Brush), typeof(ExtendedTrack), new PropertyMetadata(ExtendedTrack.DefaultPressedBackgroundBrush));
        public static readonly DependencyProperty DisabledBackgroundBrushProperty = DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(ExtendedTrack), new PropertyMetadata(ExtendedTrack.DefaultDisabledBackgroundBrush));
        public static readonly DependencyProperty HoverBackgroundBrushProperty = DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(ExtendedTrack), new PropertyMetadata(ExtendedTrack.DefaultHoverBackgroundBrush));

        static ExtendedTrack()
        {
            // Redirects default style lookup from Track to ExtendedTrack; without it, a style
            // keyed to this type would not be applied automatically.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedTrack), new FrameworkPropertyMetadata(typeof(ExtendedTrack)));
        }

        /// <summary>
        /// Accepts unit strings in XAML, such as "10pt", which converts to 10 × 96 / 72 ≈ 13.33
        /// pixels.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        [Bindable(true, BindingDirection.OneWay)]
        public double TrackSize
        {
            get => (double)GetValue(ExtendedTrack.TrackSizeProperty);
            set => SetValue(ExtendedTrack.TrackSizeProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(ExtendedTrack.CornerRadiusProperty);
            set => SetValue(ExtendedTrack.CornerRadiusProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBackgroundBrush
        {
            // The getter returns whichever value currently takes precedence, which is the shared
            // transparent brush when nothing else is set.
            get => (Brush)GetValue(ExtendedTrack.PressedBackgroundBrushProperty);
            set => SetValue(ExtendedTrack.PressedBackgroundBrushProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            get => (Brush)GetValue(ExtendedTrack.DisabledBackgroundBrushProperty);
            set => SetValue(ExtendedTrack.DisabledBackgroundBrushProperty, value);
        }

        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            get => (Brush)GetValue(ExtendedTrack.HoverBackgroundBrushProperty);
            set => SetValue(ExtendedTrack.HoverBackgroundBrushProperty, value);
        }
    }
}
