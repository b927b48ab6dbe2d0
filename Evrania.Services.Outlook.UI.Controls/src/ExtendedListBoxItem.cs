using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Object containing functionality for drawing a custom list box item in xaml.
    /// </summary>
    public class ExtendedListBoxItem : ListBoxItem
    {
        #region Private Static Readonly Variables

        #region DefaultDisabledBorderBrush

        /// <summary>
        /// Custom dependency property for DisabledBorderBrush
        /// Default Value = LightGray;
        /// </summary>
        private static readonly Brush DefaultDisabledBorderBrush = Brushes.LightGray;

        #endregion

        #region DefaultSelectedBorderBrush

        /// <summary>
        /// Custom dependency property for SelectedBorderBrush
        /// Default Value = Black;
        /// </summary>
        private static readonly Brush DefaultSelectedBorderBrush = Brushes.Black;

        #endregion

        #region DefaultHoverBorderBrush

        /// <summary>
        /// Custom dependency property for HoverBorderBrush
        /// Default Value = DarkGray;
        /// </summary>
        private static readonly Brush DefaultHoverBorderBrush = Brushes.DarkGray;

        #endregion

        #region DefaultAlternateBackgroundBrush

        /// <summary>
        /// Custom dependency property for AlternateBackgroundBrush
        /// Default Value = White;
        /// </summary>
        private static readonly Brush DefaultAlternateBackgroundBrush = Brushes.White;
        #endregion

        #region DefaultAlternateDisabledBackgroundBrush

        /// <summary>
        /// Custom dependency property for AlternateDisabledBackgroundBrush
        /// Default Value = GhostWhite;
        /// </summary>
        private static readonly Brush DefaultAlternateDisabledBackgroundBrush = Brushes.GhostWhite;

        #endregion

        #region DefaultAlternateSelectedBackgroundBrush

        /// <summary>
        /// Custom dependency property for AlternateSelectedBackgroundBrush
        /// Default Value = WhiteSmoke;
        /// </summary>
        private static readonly Brush DefaultAlternateSelectedBackgroundBrush = Brushes.WhiteSmoke;

        #endregion

        #region DefaultAlternateHoverBackgroundBrush

        /// <summary>
        /// Custom dependency property for AlternateHoverBackgroundBrush
        /// Default Value = FloralWhite;
        /// </summary>
        private static readonly Brush DefaultAlternateHoverBackgroundBrush = Brushes.FloralWhite;

        #endregion

        #region DefaultDisabledBackgroundBrush

        /// <summary>
        /// Custom dependency property for DisabledBackgroundBrush
        /// Default Value = GhostWhite;
        /// </summary>
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.GhostWhite;

        #endregion

        #region DefaultSelectedBackgroundBrush

        /// <summary>
        /// Custom dependency property for SelectedBackgroundBrush
        /// Default Value = WhiteSmoke;
        /// </summary>
        private static readonly Brush DefaultSelectedBackgroundBrush = Brushes.WhiteSmoke;

        #endregion

        #region DefaultHoverBackgroundBrush

        /// <summary>
        /// Custom dependency property for HoverBackgroundBrush
        /// Default Value = FloralWhite;
        /// </summary>
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.FloralWhite;

        #endregion

        #region DefaultDisabledForegroundBrush

        /// <summary>
        /// Custom dependency property for DisabledForegroundBrush
        /// Default Value = LightGray;
        /// </summary>
        private static readonly Brush DefaultDisabledForegroundBrush = Brushes.LightGray;

        #endregion

        #region DefaultSelectedForegroundBrush

        /// <summary>
        /// Custom dependency property for SelectedForegroundBrush
        /// Default Value = Black;
        /// </summary>
        private static readonly Brush DefaultSelectedForegroundBrush = Brushes.Black;

        #endregion

        #region DefaultHoverForegroundBrush

        /// <summary>
        /// Custom dependency property for HoverForegroundBrush
        /// Default Value = DarkGray;
        /// </summary>
        private static readonly Brush DefaultHoverForegroundBrush = Brushes.DarkGray;

        #endregion

        #endregion

        #region Public Static Readonly DependencyProperties

        #region AlternateDisabledBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for AlternateDisabledBackgroundBrush
        /// Default Value = DefaultAlternateDisabledBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty AlternateDisabledBackgroundBrushProperty =
            DependencyProperty.Register("AlternateDisabledBackgroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultAlternateDisabledBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisabledBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for DisabledBackgroundBrush
        /// Default Value = DefaultDisabledBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisabledForegroundBrushProperty

        /// <summary>
        /// Custom dependency property for DisabledForegroundBrushProperty
        /// Default Value = DefaultDisabledForegroundBrush;
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty =
            DependencyProperty.Register("DisabledForegroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultDisabledForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisabledBorderBrushProperty

        /// <summary>
        /// Custom dependency property for DisabledBorderBrushProperty
        /// Default Value = DefaultDisabledBorderBrush;
        /// </summary>
        public static readonly DependencyProperty DisabledBorderBrushProperty =
            DependencyProperty.Register("DisabledBorderBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultDisabledBorderBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region AlternateSelectedBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for AlternateSelectedBackgroundBrush
        /// Default Value = DefaultAlternateSelectedBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty AlternateSelectedBackgroundBrushProperty =
            DependencyProperty.Register("AlternateSelectedBackgroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultAlternateSelectedBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region SelectedBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for SelectedBackgroundBrush
        /// Default Value = DefaultSelectedBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundBrushProperty =
            DependencyProperty.Register("SelectedBackgroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultSelectedBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region SelectedForegroundBrushProperty

        /// <summary>
        /// Custom dependency property for SelectedForegroundBrushProperty
        /// Default Value = Black;
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundBrushProperty =
            DependencyProperty.Register("SelectedForegroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultSelectedForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region SelectedBorderBrushProperty

        /// <summary>
        /// Custom dependency property for SelectedBorderBrushProperty
        /// Default Value = DefaultSelectedBorderBrush;
        /// </summary>
        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.Register("SelectedBorderBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultSelectedBorderBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region AlternateHoverBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for AlternateHoverBackgroundBrushProperty
        /// Default Value = DefaultAlternateHoverBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty AlternateHoverBackgroundBrushProperty =
            DependencyProperty.Register("AlternateHoverBackgroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultAlternateHoverBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region HoverBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for HoverBackgroundBrushProperty
        /// Default Value = DefaultHoverBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundBrushProperty =
            DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region HoverForegroundBrushProperty

        /// <summary>
        /// Custom dependency property for HoverForegroundBrushProperty
        /// Default Value = DarkGray;
        /// </summary>
        public static readonly DependencyProperty HoverForegroundBrushProperty =
            DependencyProperty.Register("HoverForegroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultHoverForegroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region HoverBorderBrushProperty

        /// <summary>
        /// Custom dependency property for HoverBorderBrushProperty
        /// Default Value = DefaultHoverBorderBrush;
        /// </summary>
        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultHoverBorderBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region AlternateBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for AlternateBackgroundBrush
        /// Default Value = DefaultAlternateBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty AlternateBackgroundBrushProperty =
            DependencyProperty.Register("AlternateBackgroundBrush", typeof(Brush), typeof(ExtendedListBoxItem),
                new FrameworkPropertyMetadata(DefaultAlternateBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #endregion

        #region Public Properties

        #region AlternateDisabledBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background in an alternate disabled row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush AlternateDisabledBackgroundBrush
        {
            // Used for the disabled state on alternate rows; the default GhostWhite matches the
            // non-alternate disabled background, so alternation disappears in the disabled state
            // unless a theme sets the two apart.
            get { return (Brush)GetValue(AlternateDisabledBackgroundBrushProperty); }
            set { SetValue(AlternateDisabledBackgroundBrushProperty, value); }
        }

        #endregion

        #region DisabledBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background in a disabled row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            // GhostWhite by default, the same value the list box uses for its own disabled
            // background.
            get { return (Brush)GetValue(DisabledBackgroundBrushProperty); }
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }

        #endregion

        #region DisabledForegroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the foreground in a disabled row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledForegroundBrush
        {
            // LightGray by default, while the list box uses Gray for its disabled foreground, so
            // disabled row text is lighter than the list's own disabled default.
            get { return (Brush)GetValue(DisabledForegroundBrushProperty); }
            set { SetValue(DisabledForegroundBrushProperty, value); }
        }

        #endregion

        #region DisabledBorderBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the border in a disabled row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            // LightGray by default; the list box uses Gray for its disabled border, so the two are
            // separate properties and must be themed separately.
            get { return (Brush)GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }

        #endregion

        #region AlternateSelectedBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background in an alternate selected row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush AlternateSelectedBackgroundBrush
        {
            // WhiteSmoke by default, the same as SelectedBackgroundBrush, so alternate and normal
            // rows look alike once selected unless a theme changes one of them.
            get { return (Brush)GetValue(AlternateSelectedBackgroundBrushProperty); }
            set { SetValue(AlternateSelectedBackgroundBrushProperty, value); }
        }
        #endregion

        #region SelectedBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background in the selected row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush SelectedBackgroundBrush
        {
            // WhiteSmoke by default; these defaults are registered per type, so a theme that sets
            // this on the list box does not reach its rows.
            get { return (Brush)GetValue(SelectedBackgroundBrushProperty); }
            set { SetValue(SelectedBackgroundBrushProperty, value); }
        }
        #endregion

        #region SelectedForegroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the foreground in the selected row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush SelectedForegroundBrush
        {
            // Black by default; this property and HoverForegroundBrush are registered with
            // AffectsRender, so a change repaints the row.
            get { return (Brush)GetValue(SelectedForegroundBrushProperty); }
            set { SetValue(SelectedForegroundBrushProperty, value); }
        }

        #endregion

        #region SelectedBorderBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the border in the selected row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush SelectedBorderBrush
        {
            // Black by default, giving selected rows a darker border than hover rows, whose border
            // defaults to DarkGray.
            get { return (Brush)GetValue(SelectedBorderBrushProperty); }
            set { SetValue(SelectedBorderBrushProperty, value); }
        }

        #endregion

        #region AlternateHoverBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background on alternate mouse over row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush AlternateHoverBackgroundBrush
        {
            // FloralWhite by default, the same as HoverBackgroundBrush, so the hover color only
            // differs between alternate and normal rows if a theme sets both.
            get { return (Brush)GetValue(AlternateHoverBackgroundBrushProperty); }
            set { SetValue(AlternateHoverBackgroundBrushProperty, value); }
        }

        #endregion

        #region HoverBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background on mouse over row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            // FloralWhite by default, matching the list box's hover background so row and list
            // hover colors agree out of the box.
            get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }

        #endregion

        #region HoverForegroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the foreground on mouse over row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverForegroundBrush
        {
            // DarkGray by default, while the list box uses White for its hover foreground; the two
            // are separate properties.
            get { return (Brush)GetValue(HoverForegroundBrushProperty); }
            set { SetValue(HoverForegroundBrushProperty, value); }
        }

        #endregion

        #region HoverBorderBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the border for mouse over row state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            // DarkGray by default, while the list box hover border defaults to LightGray.
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }

        #endregion

        #region AlternateBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background on alternate rows
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush AlternateBackgroundBrush
        {
            // White by default; how alternate rows are marked is left to the item style or
            // template, since this class only stores the brush.
            get { return (Brush)GetValue(AlternateBackgroundBrushProperty); }
            set { SetValue(AlternateBackgroundBrushProperty, value); }
        }

        #endregion

        #endregion

        #region Public Constructors

        /// <summary>
        /// Static constructor of <see cref="ExtendedListBoxItem" />
        /// </summary>
        static ExtendedListBoxItem()
        {
            // Points the default style key at this type so the theme style for ExtendedListBoxItem
            // is picked up; without it rows keep the ListBoxItem template and the brushes below
            // show nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedListBoxItem), new FrameworkPropertyMetadata(typeof(ExtendedListBoxItem)));
        }

        #endregion
    }
}
