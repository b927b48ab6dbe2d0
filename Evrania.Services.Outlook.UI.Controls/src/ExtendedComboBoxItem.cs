namespace Evrania.Services.Outlook.UI.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Extended combo-box item control.
    /// </summary>
    public class ExtendedComboBoxItem : ComboBoxItem
    {
        /// <summary>
        /// Defaults shared by every item. The frozen system brushes from Brushes can be shared
        /// across threads and instances; a mutable brush placed here would be shared by all items.
        /// </summary>
        private static readonly Brush DefaultDisabledBorderBrush = Brushes.Gray;
        private static readonly Brush DefaultPressedBorderBrush = Brushes.Black;
        private static readonly Brush DefaultHoverBorderBrush = Brushes.LightGray;
        /// <summary>
        /// These defaults take effect only when no local value, style setter or binding supplies a
        /// value, following the usual dependency property precedence.
        /// </summary>
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.GhostWhite;
        private static readonly Brush DefaultPressedBackgroundBrush = Brushes.WhiteSmoke;
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.FloralWhite;
        private static readonly Brush DefaultDisabledForegroundBrush = Brushes.Gray;
        private static readonly Brush DefaultPressedForegroundBrush = Brushes.Black;
        /// <summary>
        /// The hover foreground is dark so that hover text stays readable on the light hover
        /// background unless a style overrides one of them.
        /// </summary>
        private static readonly Brush DefaultHoverForegroundBrush = Brushes.Black;

        /// <summary>
        /// Gets or sets the disabled background brush property field.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty;

        /// <summary>
        /// Gets or sets the disabled foreground brush property field.
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty;

        /// <summary>
        /// Gets or sets the disabled border brush property field.
        /// </summary>
        public static readonly DependencyProperty DisabledBorderBrushProperty;

        /// <summary>
        /// Gets or sets the pressed background brush property field.
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundBrushProperty;

        /// <summary>
        /// Gets or sets the pressed foreground brush property field.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundBrushProperty;

        /// <summary>
        /// Gets or sets the pressed border brush property field.
        /// </summary>
        public static readonly DependencyProperty PressedBorderBrushProperty;

        /// <summary>
        /// Gets or sets the hover background brush property field.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundBrushProperty;

        /// <summary>
        /// Gets or sets the hover foreground brush property field.
        /// </summary>
        public static readonly DependencyProperty HoverForegroundBrushProperty;

        /// <summary>
        /// Gets or sets the hover border brush property field.
        /// </summary>
        public static readonly DependencyProperty HoverBorderBrushProperty;

        /// <summary>
        /// Initializes static members of the <see cref="ExtendedComboBoxItem"/> class.
        /// </summary>
        static ExtendedComboBoxItem()
        {
            // All nine properties are registered before DefaultStyleKeyProperty is overridden, in
            // the static constructor, so the fields exist before any instance or style looks them
            // up. Renaming a registered name string breaks XAML setters and bindings that use the
            // property name.
            DisabledBackgroundBrushProperty = DependencyProperty.Register(
                "DisabledBackgroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            // AffectsRender causes a redraw when the value changes, so a template that reads the
            // brush picks up the new colour.
            DisabledForegroundBrushProperty = DependencyProperty.Register(
                "DisabledForegroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            DisabledBorderBrushProperty = DependencyProperty.Register(
                "DisabledBorderBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultDisabledBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            PressedBackgroundBrushProperty = DependencyProperty.Register(
                "PressedBackgroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultPressedBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            PressedForegroundBrushProperty = DependencyProperty.Register(
                "PressedForegroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultPressedForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            PressedBorderBrushProperty = DependencyProperty.Register(
                "PressedBorderBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultPressedBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            // Hover, pressed and disabled brushes are independent properties; which one a template
            // shows when states overlap, such as pressed while hovered, is decided by that
            // template's triggers.
            HoverBackgroundBrushProperty = DependencyProperty.Register(
                "HoverBackgroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            HoverForegroundBrushProperty = DependencyProperty.Register(
                "HoverForegroundBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultHoverForegroundBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            HoverBorderBrushProperty = DependencyProperty.Register(
                "HoverBorderBrush",
                typeof(Brush),
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(DefaultHoverBorderBrush, FrameworkPropertyMetadataOptions.AffectsRender));

            // Without this override the item keeps ComboBoxItem's default style key, so a theme
            // style keyed on ExtendedComboBoxItem is never applied and none of the state brushes
            // below are used by any template.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ExtendedComboBoxItem),
                new FrameworkPropertyMetadata(typeof(ExtendedComboBoxItem)));
        }

        /// <summary>
        /// Gets or sets the disabled background brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            // Keep the accessors limited to GetValue and SetValue. XAML and bindings write the
            // value through the dependency property directly and skip this setter, so extra logic
            // here would run only for code that calls the setter.
            get { return (Brush)GetValue(DisabledBackgroundBrushProperty); }
            // A null value is stored as is and is not replaced by the default; only ClearValue
            // restores the registered default.
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the disabled foreground brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledForegroundBrush
        {
            get { return (Brush)GetValue(DisabledForegroundBrushProperty); }
            set { SetValue(DisabledForegroundBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the disabled border brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the pressed background brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBackgroundBrush
        {
            get { return (Brush)GetValue(PressedBackgroundBrushProperty); }
            set { SetValue(PressedBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the pressed foreground brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedForegroundBrush
        {
            get { return (Brush)GetValue(PressedForegroundBrushProperty); }
            set { SetValue(PressedForegroundBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the pressed border brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hover background brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hover foreground brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverForegroundBrush
        {
            get { return (Brush)GetValue(HoverForegroundBrushProperty); }
            set { SetValue(HoverForegroundBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hover border brush.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }
    }
}
