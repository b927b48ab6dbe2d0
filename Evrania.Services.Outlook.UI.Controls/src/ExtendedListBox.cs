using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Object containing functionality for drawing a custom list box in xaml.
    /// </summary>
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(ExtendedListBox))]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(ExtendedListBoxItem))]
    public class ExtendedListBox : ListBox
    {
        #region Private Static Readonly Variables

        #region DisabledBorderBrush

        /// <summary>
        /// Custom dependency property for DisabledBorderBrush
        /// Default Value = Gray;
        /// </summary>
        private static readonly Brush DefaultDisabledBorderBrush = Brushes.Gray;

        #endregion

        #region HoverBorderBrush

        /// <summary>
        /// Custom dependency property for HoverBorderBrush
        /// Default Value = LightGray;
        /// </summary>
        private static readonly Brush DefaultHoverBorderBrush = Brushes.LightGray;

        #endregion

        #region DisabledBackgroundBrush

        /// <summary>
        /// Custom dependency property for DisabledBackgroundBrush
        /// Default Value = GhostWhite;
        /// </summary>
        private static readonly Brush DefaultDisabledBackgroundBrush = Brushes.GhostWhite;

        #endregion

        #region HoverBackgroundBrush

        /// <summary>
        /// Custom dependency property for HoverBackgroundBrush
        /// Default Value = FloralWhite;
        /// </summary>
        private static readonly Brush DefaultHoverBackgroundBrush = Brushes.FloralWhite;

        #endregion

        #region DisabledForegroundBrush

        /// <summary>
        /// Custom dependency property for DisabledForegroundBrush
        /// Default Value = Gray;
        /// </summary>
        private static readonly Brush DefaultDisabledForegroundBrush = Brushes.Gray;

        #endregion

        #region HoverForegroundBrush

        /// <summary>
        /// Custom dependency property for HoverForegroundBrush
        /// Default Value = White;
        /// </summary>
        private static readonly Brush DefaultHoverForegroundBrush = Brushes.White;

        #endregion

        #endregion

        #region Public Static Readonly DependencyProperties

        #region DisabledBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for DisabledBackgroundBrush
        /// Default Value = DefaultDisabledBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.Register("DisabledBackgroundBrush", typeof (Brush), typeof (ExtendedListBox),
                new FrameworkPropertyMetadata(DefaultDisabledBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region DisabledBorderBrushProperty

        /// <summary>
        /// Custom dependency property for DisabledBorderBrushProperty
        /// Default Value = DefaultDisabledBorderBrush;
        /// </summary>
        public static readonly DependencyProperty DisabledBorderBrushProperty =
            DependencyProperty.Register("DisabledBorderBrush", typeof (Brush), typeof (ExtendedListBox),
                new FrameworkPropertyMetadata(DefaultDisabledBorderBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region HoverBackgroundBrushProperty

        /// <summary>
        /// Custom dependency property for HoverBackgroundBrushProperty
        /// Default Value = DefaultHoverBackgroundBrush;
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundBrushProperty =
            DependencyProperty.Register("HoverBackgroundBrush", typeof (Brush), typeof (ExtendedListBox),
                new FrameworkPropertyMetadata(DefaultHoverBackgroundBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region HoverBorderBrushProperty

        /// <summary>
        /// Custom dependency property for HoverBorderBrushProperty
        /// Default Value = DefaultHoverBorderBrush;
        /// </summary>
        public static readonly DependencyProperty HoverBorderBrushProperty =
            DependencyProperty.Register("HoverBorderBrush", typeof (Brush), typeof (ExtendedListBox),
                new FrameworkPropertyMetadata(DefaultHoverBorderBrush,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EnablePaddingAutoReset

        /// <summary>
        /// Dependency property for enabling/disabling padding auto reset on scroll bar appearance
        /// </summary>
        public static readonly DependencyProperty EnablePaddingAutoResetProperty =
            DependencyProperty.Register("EnablePaddingAutoReset", typeof (bool), typeof (ExtendedListBox),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region PaddingAutoReset

        /// <summary>
        /// Dependency property for the padding used by the auto reset on scroll bar appearance
        /// </summary>
        public static readonly DependencyProperty PaddingAutoResetProperty =
            DependencyProperty.Register("PaddingAutoReset", typeof (Thickness), typeof (ExtendedListBox),
                new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region EnableAutoScrolling

        /// <summary>
        /// Dependency property for enabling/disabling auto scrolling on item selection
        /// </summary>
        public static readonly DependencyProperty EnableAutoScrollingProperty =
            DependencyProperty.Register("EnableAutoScrolling", typeof (bool), typeof (ExtendedListBox),
                new FrameworkPropertyMetadata(false));

        #endregion

        #endregion

        #region Public Properties

        #region DisabledBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background in a disabled state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBackgroundBrush
        {
            // Every value goes through the dependency property so styles, triggers and bindings
            // can set it; avoid adding logic here because XAML bypasses the wrapper.
            get { return (Brush) GetValue(DisabledBackgroundBrushProperty); }
            set { SetValue(DisabledBackgroundBrushProperty, value); }
        }

        #endregion

        #region DisabledBorderBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the border in a disabled state
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush DisabledBorderBrush
        {
            // Wrapper only; XAML and bindings read and write the dependency property directly, so
            // this getter and setter are not called from markup.
            get { return (Brush) GetValue(DisabledBorderBrushProperty); }
            set { SetValue(DisabledBorderBrushProperty, value); }
        }

        #endregion

        #region HoverBackgroundBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the background on mouse over
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBackgroundBrush
        {
            // Falls back to FloralWhite when no style or local value is set; the property is
            // registered with AffectsRender.
            get { return (Brush) GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }

        #endregion

        #region HoverBorderBrush

        /// <summary>
        /// Gets or sets the <see cref="Brush" /> for the border on mouse over
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Brush HoverBorderBrush
        {
            // Falls back to LightGray when nothing else sets it; changing it requests a re-render.
            get { return (Brush) GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }

        #endregion

        #region EnablePaddingAutoReset

        /// <summary>
        /// Gets or sets a value that identifies whether padding auto reset on scroll bar appearance is enabled
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public bool EnablePaddingAutoReset
        {
            // False by default; this flag and PaddingAutoReset are only stored here, and the
            // template or style decides what they do.
            get { return (bool) GetValue(EnablePaddingAutoResetProperty); }
            set { SetValue(EnablePaddingAutoResetProperty, value); }
        }

        #endregion

        #region PaddingAutoReset

        /// <summary>
        /// Gets the value for padding auto reset on scroll bar appearance
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Thickness PaddingAutoReset
        {
            // Defaults to zero thickness on every side; Thickness is a value type, so the getter
            // returns a copy.
            get { return (Thickness) GetValue(PaddingAutoResetProperty); }
            set { SetValue(PaddingAutoResetProperty, value); }
        }

        #endregion

        #region EnableAutoScrolling

        /// <summary>
        /// Gets a value that identifies whether auto scrolling on item selection should be enabled
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public bool EnableAutoScrolling
        {
            // Read by OnSelectionChanged on each selection change, so switching it on scrolls from
            // the next change onward, not right away.
            get { return (bool) GetValue(EnableAutoScrollingProperty); }
            set { SetValue(EnableAutoScrollingProperty, value); }
        }

        #endregion

        #endregion

        #region Public Constructors

        /// <summary>
        /// Static constructor of <see cref="ExtendedListBox" />
        /// </summary>
        static ExtendedListBox()
        {
            // Points the default style key at this type so the theme style for ExtendedListBox is
            // used instead of the ListBox style; without it the extra brushes would have no
            // template to bind them.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedListBox), new FrameworkPropertyMetadata(typeof(ExtendedListBox)));
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// <see cref="OnSelectionChanged" />
        /// </summary>
        /// <param name="e"><see cref="SelectionChangedEventArgs" /></param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base call runs first so SelectionChanged handlers and SelectedItem reflect the
            // new selection before any scrolling happens.
            base.OnSelectionChanged(e);

            // Auto scrolling is off by default, so a list only follows its selection when a style
            // or binding turns this on.
            if (EnableAutoScrolling)
            {
                // When the selection is cleared, SelectedItem is null; with multiple selection it
                // is the first selected item, so only that one is brought into view.
                ScrollIntoView(SelectedItem);
            }
        }

        #endregion

        #region Instance Methods

        #region GetContainerForItemOverride

        /// <summary>
        /// <see cref="GetContainerForItemOverride" />
        /// </summary>
        /// <returns>A <see cref="DependencyObject" /></returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Generated rows are ExtendedListBoxItem so their brush properties and default style
            // apply; a plain ListBoxItem would ignore the row brushes.
            return new ExtendedListBoxItem();
        }

        #endregion

        #region IsItemItsOwnContainerOverride

        /// <summary>
        /// <see cref="IsItemItsOwnContainerOverride" />
        /// </summary>
        /// <param name="item">Item to check</param>
        /// <returns>A bool value representing whether it is an extended list box item</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already ExtendedListBoxItem are used as their own rows; any other
            // item, including a plain ListBoxItem, gets wrapped in a new ExtendedListBoxItem.
            return item is ExtendedListBoxItem;
        }

        #endregion

        #endregion
    }
}
