/*
 * Declares attached properties for styling a context menu: a header (content, template, height,
 * background, visibility, bottom border) and per-item row height and state brushes. Each property
 * is registered once in a static field, and a static Get/Set pair reads or writes it on any
 * DependencyObject, which is what lets XAML write attributes such as
 * ExtendedContextMenu.HeaderVisibility on an element. No change callbacks are registered, so a
 * value only takes effect where a template or style reads it. Any property never set on a target
 * returns the default from its metadata.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// context menu attached properties
    /// </summary>
    public class ExtendedContextMenu : DependencyObject
    {
        #region attach properties

        /// <summary>
        /// header
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.RegisterAttached("Header", typeof(object), typeof(ExtendedContextMenu));

        /// <summary>
        /// A null target makes this a no-op, because of the null-conditional call; every setter in
        /// the class behaves this way.
        /// </summary>
        public static void SetHeader(DependencyObject target, object value)
        {
            target?.SetValue(HeaderProperty, value);
        }

        /// <summary>
        /// Unlike the setter, a null target throws NullReferenceException here; every getter
        /// dereferences target directly. With no metadata, an unset Header returns null.
        /// </summary>
        public static object GetHeader(DependencyObject target)
        {
            return target.GetValue(HeaderProperty);
        }

        /// <summary>
        /// header template
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.RegisterAttached("HeaderTemplate", typeof(DataTemplate),
                typeof(ExtendedContextMenu));

        public static void SetHeaderTemplate(DependencyObject target, DataTemplate value)
        {
            target?.SetValue(HeaderTemplateProperty, value);
        }

        /// <summary>
        /// The cast is safe because the property was registered as DataTemplate. An unset template
        /// comes back null.
        /// </summary>
        public static DataTemplate GetHeaderTemplate(DependencyObject target)
        {
            return (DataTemplate)target.GetValue(HeaderTemplateProperty);
        }

        /// <summary>
        /// header height
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty =
            DependencyProperty.RegisterAttached("HeaderHeight", typeof(GridLength), typeof(ExtendedContextMenu),
                new PropertyMetadata(new GridLength(32)));

        /// <summary>
        /// The property stores a GridLength, but this setter takes a double and always wraps it as
        /// a pixel length. For example, 40 becomes GridLength(40) with GridUnitType.Pixel. Auto or
        /// star heights can only be stored by calling SetValue with a GridLength directly.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        public static void SetHeaderHeight(DependencyObject target, double value)
        {
            target?.SetValue(HeaderHeightProperty, new GridLength(value));
        }

        /// <summary>
        /// Returns the stored GridLength. When unset, that is the 32-pixel default from the
        /// registration.
        /// </summary>
        [TypeConverter(typeof(GridLengthConverter))]
        public static GridLength GetHeaderHeight(DependencyObject target)
        {
            return (GridLength)target.GetValue(HeaderHeightProperty);
        }

        /// <summary>
        /// header background
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.RegisterAttached("HeaderBackground", typeof(Brush), typeof(ExtendedContextMenu),
                new PropertyMetadata(Brushes.GhostWhite));

        /// <summary>
        /// The default GhostWhite brush comes from Brushes, so every target without its own value
        /// shares that one brush instance.
        /// </summary>
        public static void SetHeaderBackground(DependencyObject target, Brush value)
        {
            target?.SetValue(HeaderBackgroundProperty, value);
        }

        public static Brush GetHeaderBackground(DependencyObject target)
        {
            return (Brush)target.GetValue(HeaderBackgroundProperty);
        }

        /// <summary>
        /// header visibility
        /// </summary>
        public static readonly DependencyProperty HeaderVisibilityProperty =
            DependencyProperty.RegisterAttached("HeaderVisibility", typeof(Visibility),
                typeof(ExtendedContextMenu),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// The default is Collapsed, so the header stays hidden on every target until this is set
        /// to Visible.
        /// </summary>
        public static void SetHeaderVisibility(DependencyObject target, Visibility value)
        {
            target?.SetValue(HeaderVisibilityProperty, value);
        }

        public static Visibility GetHeaderVisibility(DependencyObject target)
        {
            return (Visibility)target.GetValue(HeaderVisibilityProperty);
        }

        /// <summary>
        /// header border thickness
        /// </summary>
        public static readonly DependencyProperty HeaderBorderThicknessProperty =
            DependencyProperty.RegisterAttached("HeaderBorderThickness", typeof(Thickness),
                typeof(ExtendedContextMenu),
                new PropertyMetadata(new Thickness(0, 0, 0, 1)));

        /// <summary>
        /// The default Thickness(0, 0, 0, 1) sets left, top, right and bottom, so the header shows
        /// only a one-unit line along its bottom edge.
        /// </summary>
        public static void SetHeaderBorderThickness(DependencyObject target, Thickness value)
        {
            target?.SetValue(HeaderBorderThicknessProperty, value);
        }

        public static Thickness GetHeaderBorderThickness(DependencyObject target)
        {
            return (Thickness)target.GetValue(HeaderBorderThicknessProperty);
        }

        /// <summary>
        /// menu item row height
        /// </summary>
        public static readonly DependencyProperty MenuItemRowHeightProperty =
            DependencyProperty.RegisterAttached("MenuItemRowHeight", typeof(GridLength),
                typeof(ExtendedContextMenu),
                new PropertyMetadata(new GridLength(32)));

        /// <summary>
        /// Unlike SetHeaderHeight, this setter takes a GridLength, so Auto or star row heights can
        /// be passed through it as well as pixel values.
        /// </summary>
        [TypeConverter(typeof(GridLengthConverter))]
        public static void SetMenuItemRowHeight(DependencyObject target, GridLength value)
        {
            target?.SetValue(MenuItemRowHeightProperty, value);
        }

        [TypeConverter(typeof(GridLengthConverter))]
        public static GridLength GetMenuItemRowHeight(DependencyObject target)
        {
            // An unset target returns the 32-pixel default.
            return (GridLength)target.GetValue(MenuItemRowHeightProperty);
        }

        /// <summary>
        /// This brush and the three that follow are all registered as Brush with GhostWhite as the
        /// default. Until they are set, the selected, pressed, hover and disabled states therefore
        /// resolve to the same colour as the header background default.
        /// </summary>
        public static readonly DependencyProperty MenuItemSelectedBackgroundBrushProperty =
            DependencyProperty.RegisterAttached("MenuItemSelectedBackgroundBrush", typeof(Brush),
                typeof(ExtendedContextMenu),
                new PropertyMetadata(Brushes.GhostWhite));

        public static void SetMenuItemSelectedBackgroundBrush(DependencyObject target, Brush value)
        {
            // Only the value is stored here; what counts as "selected" is decided by whatever
            // reads this property.
            target?.SetValue(MenuItemSelectedBackgroundBrushProperty, value);
        }

        public static Brush GetMenuItemSelectedBackgroundBrush(DependencyObject target)
        {
            return (Brush)target.GetValue(MenuItemSelectedBackgroundBrushProperty);
        }

        /// <summary>
        /// Uses the same registration pattern as the selected brush. The name string passed to
        /// RegisterAttached must match the Get/Set method suffix for XAML to resolve it.
        /// </summary>
        public static readonly DependencyProperty MenuItemPressedBackgroundBrushProperty =
            DependencyProperty.RegisterAttached("MenuItemPressedBackgroundBrush", typeof(Brush),
                typeof(ExtendedContextMenu),
                new PropertyMetadata(Brushes.GhostWhite));

        public static void SetMenuItemPressedBackgroundBrush(DependencyObject target, Brush value)
        {
            target?.SetValue(MenuItemPressedBackgroundBrushProperty, value);
        }

        public static Brush GetMenuItemPressedBackgroundBrush(DependencyObject target)
        {
            return (Brush)target.GetValue(MenuItemPressedBackgroundBrushProperty);
        }

        /// <summary>
        /// Stores the brush for the hover state, with the same GhostWhite default.
        /// </summary>
        public static readonly DependencyProperty MenuItemHoverBackgroundBrushProperty =
            DependencyProperty.RegisterAttached("MenuItemHoverBackgroundBrush", typeof(Brush),
                typeof(ExtendedContextMenu),
                new PropertyMetadata(Brushes.GhostWhite));

        public static void SetMenuItemHoverBackgroundBrush(DependencyObject target, Brush value)
        {
            target?.SetValue(MenuItemHoverBackgroundBrushProperty, value);
        }

        public static Brush GetMenuItemHoverBackgroundBrush(DependencyObject target)
        {
            return (Brush)target.GetValue(MenuItemHoverBackgroundBrushProperty);
        }

        /// <summary>
        /// Unlike the three brushes above, this one is meant for a foreground rather than a
        /// background. It still defaults to GhostWhite.
        /// </summary>
        public static readonly DependencyProperty MenuItemDisableForegroundBrushProperty =
            DependencyProperty.RegisterAttached("MenuItemDisableForegroundBrush", typeof(Brush),
                typeof(ExtendedContextMenu),
                new PropertyMetadata(Brushes.GhostWhite));

        public static void SetMenuItemDisableForegroundBrush(DependencyObject target, Brush value)
        {
            target?.SetValue(MenuItemDisableForegroundBrushProperty, value);
        }

        public static Brush GetMenuItemDisableForegroundBrush(DependencyObject target)
        {
            // The cast to Brush holds because the registration restricts values to Brush; SetValue
            // with any other type throws before it is stored.
            return (Brush)target.GetValue(MenuItemDisableForegroundBrushProperty);
        }
        #endregion

    }
}
