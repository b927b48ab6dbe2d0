using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// Tree item for the navigation panel. The TemplateVisualState attributes list the state groups
    /// and names a template for this control is expected to define. VisualStateManager.GoToState
    /// finds states by these exact strings, so renaming a constant without renaming the matching
    /// VisualState in the template makes that state change do nothing, with no error. This class
    /// itself drives only the ExpansionStates and TrackingStates groups. The other groups are
    /// declared here but never switched by the code in this class.
    /// </summary>
    [TemplateVisualState(GroupName = CommonStatesGroupName, Name = NormalStateName)]
    [TemplateVisualState(GroupName = CommonStatesGroupName, Name = MouseOverStateName)]
    [TemplateVisualState(GroupName = CommonStatesGroupName, Name = DisabledStateName)]
    [TemplateVisualState(GroupName = ExpansionStatesGroupName, Name = ExpandedStateName)]
    [TemplateVisualState(GroupName = ExpansionStatesGroupName, Name = CollapsedStateName)]
    [TemplateVisualState(GroupName = ExpansionStatesGroupName, Name = CompactedStateName)]
    [TemplateVisualState(GroupName = TrackingStatesGroupName, Name = InactiveStateName)]
    [TemplateVisualState(GroupName = TrackingStatesGroupName, Name = ActiveStateName)]
    [TemplateVisualState(GroupName = FocusStatesGroupName, Name = FocusedStateName)]
    [TemplateVisualState(GroupName = FocusStatesGroupName, Name = UnfocusedStateName)]
    [TemplateVisualState(GroupName = ValidationStatesGroupName, Name = ValidStateName)]
    [TemplateVisualState(GroupName = ValidationStatesGroupName, Name = InvalidFocusedStateName)]
    [TemplateVisualState(GroupName = ValidationStatesGroupName, Name = InvalidUnfocusedStateName)]
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(NavigationControlItem))]
    public class NavigationControlItem : Button
    {
        #region Fields
        /// <summary>
        /// A value indicating the name of the Common-States visual-state-group used in NavigationControlItem instances. This field is constant.
        /// </summary>
        internal const String CommonStatesGroupName = "CommonStates";
        /// <summary>
        /// A value indicating the name of the Normal common-state that maps to the CommonStatesGroupName common-state-group. This field is constant.
        /// </summary>
        internal const String NormalStateName = "Normal";
        /// <summary>
        /// A value indicating the name of the MouseOver common-state that maps to the CommonStatesGroupName common-state-group. This field is constant.
        /// </summary>
        internal const String MouseOverStateName = "MouseOver";
        /// <summary>
        /// A value indicating the name of the Disabled common-state that maps to the CommonStatesGroupName common-state-group. This field is constant.
        /// </summary>
        internal const String DisabledStateName = "Disabled";
        /// <summary>
        /// A value indicating the name of the Expansion-States visual-state-group used in NavigationControlItem instances. This field is constant.
        /// </summary>
        internal const String ExpansionStatesGroupName = "ExpansionStates";
        /// <summary>
        /// A value indicating the name of the Expanded expansion-state that maps to the ExpansionStatesGroupName expansion-state-group. This field is constant.
        /// </summary>
        internal const String ExpandedStateName = "Expanded";
        /// <summary>
        /// A value indicating the name of the Collapsed expansion-state that maps to the ExpansionStatesGroupName expansion-state-group. This field is constant.
        /// </summary>
        internal const String CollapsedStateName = "Collapsed";
        /// <summary>
        /// A value indicating the name of the Compacted expansion-state that maps to the ExpansionStatesGroupName expansion-state-group. This field is constant.
        /// </summary>
        internal const String CompactedStateName = "Compacted";
        /// <summary>
        /// A value indicating the name of the Tracking-States visual-state-group used in NavigationControlItem instances. This field is constant.
        /// </summary>
        internal const String TrackingStatesGroupName = "TrackingStates";
        /// <summary>
        /// A value indicating the name of the Inactive tracking-state that maps to the TrackingStatesGroupName tracking-state-group. This field is constant.
        /// </summary>
        internal const String InactiveStateName = "Inactive";
        /// <summary>
        /// A value indicating the name of the Active tracking-state that maps to the TrackingStatesGroupName tracking-state-group. This field is constant.
        /// </summary>
        internal const String ActiveStateName = "Active";
        /// <summary>
        /// A value indicating the name of the Focus-States visual-state-group used in NavigationControlItem instances. This field is constant.
        /// </summary>
        internal const String FocusStatesGroupName = "FocusStates";
        /// <summary>
        /// A value indicating the name of the Focused focus-state that maps to the FocusStatesGroupName focus-state-group. This field is constant.
        /// </summary>
        internal const String FocusedStateName = "Focused";
        /// <summary>
        /// A value indicating the name of the Unfocused focus-state that maps to the FocusStatesGroupName focus-state-group. This field is constant.
        /// </summary>
        internal const String UnfocusedStateName = "Unfocused";
        /// <summary>
        /// A value indicating the name of the Validation-States visual-state-group used in NavigationControlItem instances. This field is constant.
        /// </summary>
        internal const String ValidationStatesGroupName = "ValidationStates";
        /// <summary>
        /// A value indicating the name of the Valid validation-state that maps to the ValidationStatesGroupName validation-state-group. This field is constant.
        /// </summary>
        internal const String ValidStateName = "Valid";
        /// <summary>
        /// A value indicating the name of the InvalidFocused validation-state that maps to the ValidationStatesGroupName validation-state-group. This field is constant.
        /// </summary>
        internal const String InvalidFocusedStateName = "InvalidFocused";
        /// <summary>
        /// A value indicating the name of the InvalidUnfocused validation-state that maps to the ValidationStatesGroupName validation-state-group. This field is constant.
        /// </summary>
        internal const String InvalidUnfocusedStateName = "InvalidUnfocused";
        /// <summary>
        /// Identifies the Position dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty;
        /// <summary>
        /// Identifies the Title dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty;
        /// <summary>
        /// Identifies the TitleMargin dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleMarginProperty;
        /// <summary>
        /// Identifies the DynamicTitleMargin dependency property.
        /// </summary>
        public static readonly DependencyProperty DynamicTitleMarginProperty;
        /// <summary>
        /// Identifies the Summary dependency property.
        /// </summary>
        public static readonly DependencyProperty SummaryProperty;
        /// <summary>
        /// Identifies the SummaryMargin dependency property.
        /// </summary>
        public static readonly DependencyProperty SummaryMarginProperty;
        /// <summary>
        /// Identifies the State dependency property.
        /// </summary>
        public static readonly DependencyProperty StateProperty;
        /// <summary>
        /// Identifies the IsSelected dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty;
        /// <summary>
        /// Identifies the IsChildSelected dependency property.
        /// </summary>
        public static readonly DependencyProperty IsChildSelectedProperty;
        /// <summary>
        /// Identifies the HasChildren dependency property.
        /// </summary>
        public static readonly DependencyProperty HasChildrenProperty;
        /// <summary>
        /// Identifies the PrimaryImageSource dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryImageSourceProperty;
        /// <summary>
        /// Identifies the PrimaryImageMargin dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryImageMarginProperty;
        /// <summary>
        /// Identifies the PrimaryImageBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryImageBackgroundBrushProperty;
        /// <summary>
        /// Identifies the PrimaryImageWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryImageWidthProperty;
        /// <summary>
        /// Identifies the PrimaryImageHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryImageHeightProperty;
        /// <summary>
        /// Identifies the PrimaryImageRenderTransform dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryImageRenderTransformProperty;
        /// <summary>
        /// Identifies the PrimaryCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryCommandProperty;
        /// <summary>
        /// Identifies the PrimaryCommandParameter dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryCommandParameterProperty;
        /// <summary>
        /// Identifies the HasPrimaryImage dependency property.
        /// </summary>
        public static readonly DependencyProperty HasPrimaryImageProperty;
        /// <summary>
        /// Identifies the SecondaryImageCollapsedSource dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageCollapsedSourceProperty;
        /// <summary>
        /// Identifies the SecondaryImageExpandedSource dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageExpandedSourceProperty;
        /// <summary>
        /// Identifies the SecondaryImageCompactedSource dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageCompactedSourceProperty;
        /// <summary>
        /// Identifies the SecondaryImageMargin dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageMarginProperty;
        /// <summary>
        /// Identifies the SecondaryImageBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageBackgroundBrushProperty;
        /// <summary>
        /// Identifies the SecondaryImageWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageWidthProperty;
        /// <summary>
        /// Identifies the SecondaryImageHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageHeightProperty;
        /// <summary>
        /// Identifies the SecondaryImageStretch dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageStretchProperty;
        /// <summary>
        /// Identifies the SecondaryCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryCommandProperty;
        /// <summary>
        /// Identifies the SecondaryCommandParameter dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryCommandParameterProperty;
        /// <summary>
        /// Identifies the HighlightWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightWidthProperty;
        /// <summary>
        /// Identifies the HighlightBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightBackgroundBrushProperty;
        /// <summary>
        /// Identifies the DisabledBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty;
        /// <summary>
        /// Identifies the DisabledForegroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty;
        /// <summary>
        /// Identifies the ActiveFontFamily dependency property.
        /// </summary>
        public static readonly DependencyProperty ActiveFontFamilyProperty;
        /// <summary>
        /// Identifies the ActiveBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ActiveBackgroundBrushProperty;
        /// <summary>
        /// Identifies the ActiveForegroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ActiveForegroundBrushProperty;
        /// <summary>
        /// Identifies the InactiveBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty InactiveBackgroundBrushProperty;
        /// <summary>
        /// Identifies the InactiveForegroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty InactiveForegroundBrushProperty;
        /// <summary>
        /// Identifies the InactiveBorderBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty InactiveBorderBrushProperty;
        /// <summary>
        /// Identifies the HoverBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundBrushProperty;
        /// <summary>
        /// Identifies the HoverForegroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty HoverForegroundBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuBackgroundBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuForegroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuForegroundBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuBorderBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuBorderBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuItemBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemBackgroundBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuItemForegroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemForegroundBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuItemHoverBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemHoverBackgroundBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuItemPressedBackgroundBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemPressedBackgroundBrushProperty;
        /// <summary>
        /// Identifies the ContextMenuItemFontSize dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemFontSizeProperty;
        /// <summary>
        /// Identifies the ContextMenuItems dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextMenuItemsProperty;
        /// <summary>
        /// Identifies the HeaderRowHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderRowHeightProperty;
        /// <summary>
        /// Identifies the IsHierarchyFolder dependency property.
        /// </summary>
        public static readonly DependencyProperty IsHierarchyFolderProperty;
        /// <summary>
        /// Identifies the IsFavouriteFolder dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFavouriteFolderProperty;
        /// <summary>
        /// Identifies the IsFavourite dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFavouriteProperty;
        #endregion

        #region Constructors
        static NavigationControlItem()
        {
            // Position defaults to Other. Neither Position nor most of the brushes and margins
            // below have callbacks, so changing them affects only the template and bindings and
            // never re-runs the visual-state switch.
            NavigationControlItem.PositionProperty = DependencyProperty.Register("Position", typeof(NavigationControlItemPositionNames), typeof(NavigationControlItem), new FrameworkPropertyMetadata(NavigationControlItemPositionNames.Other));
            // Title and Summary have no default, so they read null until set, and the template
            // decides how null text is shown.
            NavigationControlItem.TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.TitleMarginProperty = DependencyProperty.Register("TitleMargin", typeof(Thickness), typeof(NavigationControlItem), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0)));
            NavigationControlItem.DynamicTitleMarginProperty = DependencyProperty.Register("DynamicTitleMargin", typeof(Thickness), typeof(NavigationControlItem), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0)));
            NavigationControlItem.SummaryProperty = DependencyProperty.Register("Summary", typeof(string), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.SummaryMarginProperty = DependencyProperty.Register("SummaryMargin", typeof(Thickness), typeof(NavigationControlItem), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0)));
            // State starts as Collapsed. WPF does not call OnStateChanged for a default value, so
            // an item that never has State set gets its initial visual states only from
            // OnApplyTemplate.
            NavigationControlItem.StateProperty = DependencyProperty.Register("State", typeof(NavigationControlItemStateNames), typeof(NavigationControlItem), new FrameworkPropertyMetadata(NavigationControlItemStateNames.Collapsed, OnStateChanged));
            // IsSelected and IsChildSelected both default to false. Their callbacks re-run the
            // full visual-state switch, including the container expansion and BringIntoView, not
            // only the tracking state.
            NavigationControlItem.IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(NavigationControlItem), new FrameworkPropertyMetadata(false, OnIsSelectedChanged));
            NavigationControlItem.IsChildSelectedProperty = DependencyProperty.Register("IsChildSelected", typeof(bool), typeof(NavigationControlItem), new FrameworkPropertyMetadata(false, OnIsChildSelectedChanged));
            // HasChildren is never read by this class. Expansion is driven only by State, whatever
            // HasChildren says.
            NavigationControlItem.HasChildrenProperty = DependencyProperty.Register("HasChildren", typeof(bool), typeof(NavigationControlItem), new FrameworkPropertyMetadata(false));
            // The third argument is an explicit null coerce callback, so any string, including
            // null or whitespace, is stored as given. Only the changed callback reacts to it.
            NavigationControlItem.PrimaryImageSourceProperty = DependencyProperty.Register("PrimaryImageSource", typeof(string), typeof(NavigationControlItem), new FrameworkPropertyMetadata(null, OnPrimaryImageSourceChanged, null));
            NavigationControlItem.PrimaryImageMarginProperty = DependencyProperty.Register("PrimaryImageMargin", typeof(Thickness), typeof(NavigationControlItem), new FrameworkPropertyMetadata((new Thickness(0, 0, 0, 0))));
            NavigationControlItem.PrimaryImageBackgroundBrushProperty = DependencyProperty.Register("PrimaryImageBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(CoercePrimaryImageBackground)));
            // The primary image starts at 24 by 24. The coerce callbacks on width and height only
            // look at values below zero.
            NavigationControlItem.PrimaryImageWidthProperty = DependencyProperty.Register("PrimaryImageWidth", typeof(double), typeof(NavigationControlItem), new FrameworkPropertyMetadata(24.0, null, new CoerceValueCallback(CoercePrimaryImageWidth)));
            NavigationControlItem.PrimaryImageHeightProperty = DependencyProperty.Register("PrimaryImageHeight", typeof(double), typeof(NavigationControlItem), new FrameworkPropertyMetadata(24.0, null, new CoerceValueCallback(CoercePrimaryImageHeight)));
            // No default transform, so the property reads null. The template treats that as no
            // transform on the primary image.
            NavigationControlItem.PrimaryImageRenderTransformProperty = DependencyProperty.Register("PrimaryImageRenderTransform", typeof(Transform), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            // The commands and their parameters default to null. This class never executes them
            // itself; the template's parts decide when they run.
            NavigationControlItem.PrimaryCommandProperty = DependencyProperty.Register("PrimaryCommand", typeof(ICommand), typeof(NavigationControlItem), new FrameworkPropertyMetadata(null));
            NavigationControlItem.PrimaryCommandParameterProperty = DependencyProperty.Register("PrimaryCommandParameter", typeof(object), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.HasPrimaryImageProperty = DependencyProperty.Register("HasPrimaryImage", typeof(bool), typeof(NavigationControlItem), new FrameworkPropertyMetadata(false));
            NavigationControlItem.SecondaryImageCollapsedSourceProperty = DependencyProperty.Register("SecondaryImageCollapsedSource", typeof(string), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.SecondaryImageExpandedSourceProperty = DependencyProperty.Register("SecondaryImageExpandedSource", typeof(string), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.SecondaryImageCompactedSourceProperty = DependencyProperty.Register("SecondaryImageCompactedSource", typeof(string), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.SecondaryImageMarginProperty = DependencyProperty.Register("SecondaryImageMargin", typeof(Thickness), typeof(NavigationControlItem), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 0)));
            NavigationControlItem.SecondaryImageBackgroundBrushProperty = DependencyProperty.Register("SecondaryImageBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(CoerceSecondaryImageBackgroundBrush)));
            // The secondary image starts at 16 by 16, smaller than the 24 by 24 primary image.
            NavigationControlItem.SecondaryImageWidthProperty = DependencyProperty.Register("SecondaryImageWidth", typeof(double), typeof(NavigationControlItem), new FrameworkPropertyMetadata(16.0, null, new CoerceValueCallback(CoerceSecondaryImageWidth)));
            NavigationControlItem.SecondaryImageHeightProperty = DependencyProperty.Register("SecondaryImageHeight", typeof(double), typeof(NavigationControlItem), new FrameworkPropertyMetadata(16.0, null, new CoerceValueCallback(CoerceSecondaryImageHeight)));
            // The only property here with AffectsArrange. A change invalidates arrange on this
            // control itself, not only through bindings in the template. The default Stretch.None
            // draws the image at its natural size within the 16 by 16 box.
            NavigationControlItem.SecondaryImageStretchProperty = DependencyProperty.Register("SecondaryImageStretch", typeof(Stretch), typeof(NavigationControlItem), new FrameworkPropertyMetadata(Stretch.None, FrameworkPropertyMetadataOptions.AffectsArrange));
            NavigationControlItem.SecondaryCommandProperty = DependencyProperty.Register("SecondaryCommand", typeof(ICommand), typeof(NavigationControlItem), new FrameworkPropertyMetadata(null));
            NavigationControlItem.SecondaryCommandParameterProperty = DependencyProperty.Register("SecondaryCommandParameter", typeof(object), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            // The highlight strip defaults to 3 units wide. Negative values are checked in
            // CoerceHighlightWidth.
            NavigationControlItem.HighlightWidthProperty = DependencyProperty.Register("HighlightWidth", typeof(double), typeof(NavigationControlItem), new FrameworkPropertyMetadata(3.0, null, new CoerceValueCallback(CoerceHighlightWidth)));
            NavigationControlItem.HighlightBackgroundBrushProperty = DependencyProperty.Register("HighlightBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.DisabledBackgroundBrushProperty = DependencyProperty.Register("DisabledBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.DisabledForegroundBrushProperty = DependencyProperty.Register("DisabledForegroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            // The active font is stored as a family name string, not a FontFamily. A template
            // setter or binding to FontFamily has to convert it, and an unknown name falls back to
            // the font WPF substitutes.
            NavigationControlItem.ActiveFontFamilyProperty = DependencyProperty.Register("ActiveFontFamily", typeof(string), typeof(NavigationControlItem), new FrameworkPropertyMetadata("Segoe UI Semibold"));
            NavigationControlItem.ActiveBackgroundBrushProperty = DependencyProperty.Register("ActiveBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ActiveForegroundBrushProperty = DependencyProperty.Register("ActiveForegroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.InactiveBackgroundBrushProperty = DependencyProperty.Register("InactiveBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.InactiveForegroundBrushProperty = DependencyProperty.Register("InactiveForegroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            // The only brush with a non-null default. Brushes.Black is a frozen shared brush, so
            // it cannot be changed in place; assign a new brush instead.
            NavigationControlItem.InactiveBorderBrushProperty = DependencyProperty.Register("InactiveBorderBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata(Brushes.Black));
            NavigationControlItem.HoverBackgroundBrushProperty = DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.HoverForegroundBrushProperty = DependencyProperty.Register("HoverForegroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ContextMenuBackgroundBrushProperty = DependencyProperty.Register("ContextMenuBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ContextMenuForegroundBrushProperty = DependencyProperty.Register("ContextMenuForegroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ContextMenuBorderBrushProperty = DependencyProperty.Register("ContextMenuBorderBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ContextMenuItemBackgroundBrushProperty = DependencyProperty.Register("ContextMenuItemBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ContextMenuItemForegroundBrushProperty = DependencyProperty.Register("ContextMenuItemForegroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ContextMenuItemHoverBackgroundBrushProperty = DependencyProperty.Register("ContextMenuItemHoverBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            NavigationControlItem.ContextMenuItemPressedBackgroundBrushProperty = DependencyProperty.Register("ContextMenuItemPressedBackgroundBrush", typeof(Brush), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            // The default menu item font size is 12.0. No coerce callback, so any double is
            // accepted.
            NavigationControlItem.ContextMenuItemFontSizeProperty = DependencyProperty.Register("ContextMenuItemFontSize", typeof(double), typeof(NavigationControlItem), new FrameworkPropertyMetadata(12.0));
            // No collection is created in the metadata, so ContextMenuItems reads null until a
            // collection is assigned. Adding items before that throws a NullReferenceException at
            // the caller.
            NavigationControlItem.ContextMenuItemsProperty = DependencyProperty.Register("ContextMenuItems", typeof(ObservableCollection<ContextMenuItem>), typeof(NavigationControlItem), new FrameworkPropertyMetadata());
            // The stored value type is GridLength, with a default of 24 pixels. A value set for
            // this property must be a GridLength to pass the registration's type check.
            NavigationControlItem.HeaderRowHeightProperty = DependencyProperty.Register("HeaderRowHeight", typeof(GridLength), typeof(NavigationControlItem), new FrameworkPropertyMetadata(new GridLength(24.0, GridUnitType.Pixel)));
            // IsHierarchyFolder decides whether CalculateDynamicMargins writes an indent. Changing
            // it after the template is applied has no effect until OnApplyTemplate runs again.
            NavigationControlItem.IsHierarchyFolderProperty = DependencyProperty.Register("IsHierarchyFolder", typeof(bool), typeof(NavigationControlItem), new FrameworkPropertyMetadata(false));
            // IsFavouriteFolder and IsFavourite are never read by this class; only the template or
            // bindings use them.
            NavigationControlItem.IsFavouriteFolderProperty = DependencyProperty.Register("IsFavouriteFolder", typeof(bool), typeof(NavigationControlItem), new FrameworkPropertyMetadata(false));
            NavigationControlItem.IsFavouriteProperty = DependencyProperty.Register("IsFavourite", typeof(bool), typeof(NavigationControlItem), new FrameworkPropertyMetadata(false));
            // Points the default style lookup at this type instead of Button. Without this
            // override the theme style and template for Button would be used, and none of the
            // visual states or parts declared above would exist.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationControlItem), new FrameworkPropertyMetadata(typeof(NavigationControlItem)));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Property changed callbacks can fire before the template exists, and GoToState then has
        /// no state groups to move. Re-running the switch here brings the freshly applied template
        /// in line with the current IsSelected, IsChildSelected and State values.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call must run first, because the named parts and VisualStateGroups only
            // exist after the template is built.
            base.OnApplyTemplate();
            // Synchronise visual state
            SwitchVisualState(this.IsSelected, this.IsChildSelected, this.State);
            // Visual states are always applied when an OnApplyTemplate runs which occurs after any dynamic changes
            CalculateDynamicMargins();
        }

        /// <summary>
        /// Computes the left indent of the title for hierarchy folder items from the depth of the
        /// TreeViewItem that holds this item. It runs only from OnApplyTemplate, so the indent is
        /// fixed when the template is applied. If the item later moves to another depth, the margin
        /// is not recalculated until the template is applied again.
        /// </summary>
        private void CalculateDynamicMargins()
        {
            // An item that is not inside a TreeViewItem gets no dynamic margin. DynamicTitleMargin
            // then keeps its current value, which is zero unless it was set elsewhere.
            TreeViewItem parent = this.TryFindParent<TreeViewItem>();
            if (parent == null)
            {
                // Early exit
                return;
            }
            // Calulate dynamic margin to offset content based on position
            if (IsHierarchyFolder)
            {
                // base depth dynamic margin offest
                int depthBase = parent.GetDepth() - 2;
                // nested additional offset
                int addMarginOffset = 0;
                // Item offset per indent depth is static so no need to calc
                double baseMargin = 12; // parent indent 19 (i.e. 2nd line items have 19 less spaces) - 7 (item offset) == 12
                // Only the left side of the margin is set; top, right and bottom are always 0.
                // Worked numbers: a parent depth of 4 gives depthBase 2 and a left margin of 12 *
                // 2 + 0 = 24. A depth of 3 gives 12, and a depth of 2 gives 0. TitleMargin is a
                // separate property and is left as it is, so the template can combine the two.
                this.DynamicTitleMargin = new Thickness((baseMargin * depthBase) + addMarginOffset, 0, 0, 0);
            }
        }
        #endregion

        #region Position Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating the relative position of this navigation control item, contributing to its styling.
        /// </summary>
        /// <returns>A NavigationControlItemPositionNames value indicating the relative position of this navigation control item, contributing to its styling. The default is Other.</returns> 
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public NavigationControlItemPositionNames Position
        {
            get
            {
                return (NavigationControlItemPositionNames)GetValue(PositionProperty);
            }
            set
            {
                SetValue(PositionProperty, value);
            }
        }
        #endregion

        #region Title Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating the text used for the title part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A string value indicating the title text of this NavigationControlItem instance. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }
        #endregion

        #region TitleMargin Dependency Property Members
        /// <summary>
        /// Gets or sets the margin for the title text of the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A Thickness indicating the margin of the title text of the command part of this navigation control item. The default is 0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Thickness TitleMargin
        {
            get
            {
                return (Thickness)GetValue(TitleMarginProperty);
            }
            set
            {
                SetValue(TitleMarginProperty, value);
            }
        }
        #endregion

        #region DynamicTitleMargin Dependency Property Members
        /// <summary>
        /// Gets or sets the dynamic margin for the title text of the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A Thickness indicating the dynamic margin of the title text of the command part of this navigation control item. The default is 0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Thickness DynamicTitleMargin
        {
            // Written by CalculateDynamicMargins for hierarchy folder items each time the template
            // is applied. A value set from outside is overwritten then for those items.
            get
            {
                return (Thickness)GetValue(DynamicTitleMarginProperty);
            }
            set
            {
                SetValue(DynamicTitleMarginProperty, value);
            }
        }
        #endregion

        #region Summary Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating the text used for the summary part of this navigation control item.
        /// </summary>
        /// <returns>A string value indicating the summary text of this navigation control item. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string Summary
        {
            get
            {
                return (string)GetValue(SummaryProperty);
            }
            set
            {
                SetValue(SummaryProperty, value);
            }
        }
        #endregion

        #region SummaryMargin Dependency Property Members
        /// <summary>
        /// Gets or sets the margin for the summary text of this navigation control item.
        /// </summary>
        /// <returns>A Thickness indicating the summary margin of this navigation control item. The default is 0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Thickness SummaryMargin
        {
            get
            {
                return (Thickness)GetValue(SummaryMarginProperty);
            }
            set
            {
                SetValue(SummaryMarginProperty, value);
            }
        }
        #endregion

        #region State Dependency Property Members

        /// <summary>
        /// Gets or sets a value indicating whether the subtree of this navigation control item is hidden (Collapsed), expanded (Expanded), or compacted (Compacted).
        /// </summary>
        /// <returns>A NavigationControlItemStateNames value indicating whether the subtree is hidden, expanded or compacted. The default is Collapsed.</returns> 
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public NavigationControlItemStateNames State
        {
            // Setting State re-runs the visual-state switch. That switch also sets IsExpanded on
            // the containing TreeViewItem and, for a selected item, scrolls it into view.
            get
            {
                return (NavigationControlItemStateNames)GetValue(StateProperty);
            }
            set
            {
                SetValue(StateProperty, value);
            }
        }

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast cannot fail for values set through this property, because it is registered
            // with this class as owner and callbacks fire only on instances of it or of derived
            // types.
            NavigationControlItem control = (NavigationControlItem)d;
            control.OnStateChanged(e.OldValue, e.NewValue);
        }
        /// <summary>
        /// The callback runs after the new value is stored, so newState equals this.State here. A
        /// derived override that does not call this base method leaves the visual states and
        /// container expansion unchanged on State changes.
        /// </summary>
        protected virtual void OnStateChanged(object oldState, object newState)
        {
            SwitchVisualState(this.IsSelected, this.IsChildSelected, (NavigationControlItemStateNames)newState);
        }

        /// <summary>
        /// Visual-state switcher for the expansion-state and tracking-state visual state groups.
        /// </summary>
        private void SwitchVisualState(bool selected, bool childSelected, NavigationControlItemStateNames expansionState)
        {
            // Every visual-state switch needs the containing TreeViewItem, because expansion is
            // applied to that container's IsExpanded. With no container found, the method returns
            // before any GoToState call. The tracking and expansion states then stay as they were
            // until a later property change or OnApplyTemplate finds a container.
            TreeViewItem parent = this.TryFindParent<TreeViewItem>();
            if (parent == null)
            {
                // Early exit
                return;

            }
            // The container is scrolled into view, not just this control, so the whole tree row
            // becomes visible. This runs on every switch while the item is selected, not only when
            // selection starts. A State or IsChildSelected change on a selected item, or a
            // template reapplication, scrolls it into view again.
            if (selected)
            {
                // Bring the selected item into view in the navigation control tree
                parent.BringIntoView();
            }

            // ExpansionState visual states mapped to the ExpansionStateGroup state Group
            switch (expansionState)
            {
                // A State value outside the three named members leaves IsExpanded and both
                // visual-state groups unchanged. BringIntoView above has still run for a selected
                // item.
                default:
                    break;
                // Collapsed hides the subtree of the container. Only the item's own selection
                // makes it Active here; a selected child has no visual effect in this state.
                case NavigationControlItemStateNames.Collapsed:
                    if (parent != null)
                    {
                        // Collapsed SubTree
                        parent.IsExpanded = false;
                    }
                    if (selected)
                    {
                        // useTransitions is false in every GoToState call of this method. Each
                        // state jumps straight to its end values, and no VisualTransition defined
                        // in the template is played.
                        VisualStateManager.GoToState(this, ActiveStateName, false);
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, InactiveStateName, false);
                    }
                    // The tracking state is set before the expansion state in every branch. The
                    // two groups are independent, so each call only replaces the current state
                    // within its own group.
                    VisualStateManager.GoToState(this, CollapsedStateName, false);
                    break;
                // Expanded opens the subtree of the container. As with Collapsed, only the item's
                // own selection makes it Active, because a selected child is already visible below
                // it.
                case NavigationControlItemStateNames.Expanded:
                    // This class only writes IsExpanded and never reads it back. When the user
                    // expands or collapses the TreeViewItem directly, State does not change, and
                    // the next switch overwrites the container's value again.
                    if (parent != null)
                    {
                        // Expanded SubTree
                        parent.IsExpanded = true;
                    }
                    if (selected)
                    {
                        VisualStateManager.GoToState(this, ActiveStateName, false);
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, InactiveStateName, false);
                    }
                    VisualStateManager.GoToState(this, ExpandedStateName, false);
                    break;
                // Compacted closes the subtree just like Collapsed, and differs from it only in
                // the visual state that is applied. Because the children are hidden, a selected
                // child also marks this item Active, so the selection path stays visible on the
                // collapsed parent.
                case NavigationControlItemStateNames.Compacted:
                    if (parent != null)
                    {
                        // Collapse SubTree
                        parent.IsExpanded = false;
                    }
                    // This is the only place where IsChildSelected affects the result. Example:
                    // selected false and childSelected true gives Active when Compacted, but
                    // Inactive when Collapsed or Expanded.
                    if (selected || childSelected)
                    {
                        VisualStateManager.GoToState(this, ActiveStateName, false);
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, InactiveStateName, false);
                    }
                    VisualStateManager.GoToState(this, CompactedStateName, false);
                    break;
            }
        }
        #endregion

        #region IsSelected Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating whether this navigation control item is currently selected.
        /// </summary>
        /// <returns>A bool indicating whether to be selected. The default is False.</returns> 
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public bool IsSelected
        {
            // Setting IsSelected to true scrolls the containing TreeViewItem into view, provided
            // one is found.
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigationControlItem control = (NavigationControlItem)d;
            control.OnIsSelectedChanged(e.OldValue, e.NewValue);
        }
        /// <summary>
        /// newIsSelected is the value already stored in IsSelected, passed through for clarity. A
        /// derived override that does not call this base method skips the highlight update and
        /// BringIntoView.
        /// </summary>
        protected virtual void OnIsSelectedChanged(object oldIsSelected, object newIsSelected)
        {
            SwitchVisualState((bool)newIsSelected, this.IsChildSelected, this.State);
        }
        #endregion

        #region IsChildSelected Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating whether this navigation control item has a child item that is currently selected.
        /// </summary>
        /// <returns>A bool indicating whether to have a child item selected. The default is False.</returns> 
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public bool IsChildSelected
        {
            // Only in Compacted state does this flag change the tracking state. In the other
            // states a change still re-runs the switch but yields the same visual result.
            get
            {
                return (bool)GetValue(IsChildSelectedProperty);
            }
            set
            {
                SetValue(IsChildSelectedProperty, value);
            }
        }

        private static void OnIsChildSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigationControlItem control = (NavigationControlItem)d;
            control.OnIsChildSelectedChanged(e.OldValue, e.NewValue);
        }
        /// <summary>
        /// When State is Collapsed or Expanded, the result of this switch does not depend on the
        /// child flag, so only Compacted items show a visible change.
        /// </summary>
        protected virtual void OnIsChildSelectedChanged(object oldIsChildSelected, object newIsChildSelected)
        {
            SwitchVisualState(this.IsSelected, (bool)newIsChildSelected, this.State);
        }
        #endregion

        #region HasChildren Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating whether this navigaton control item has any child items.
        /// </summary>
        /// <returns>A bool indicating whether to have the child items. The default is False.</returns> 
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public bool HasChildren
        {
            get
            {
                return (bool)GetValue(HasChildrenProperty);
            }
            set
            {
                SetValue(HasChildrenProperty, value);
            }
        }
        #endregion

        #region PrimaryImageSource
        /// <summary>
        /// Gets or sets the source of the primary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A value that represents the source of the primary image in the command part of this NavigationControlItem instance. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string PrimaryImageSource
        {
            // Setting this property also updates HasPrimaryImage through
            // OnPrimaryImageSourceChanged, even when the new string is only whitespace.
            get
            {
                return (string)GetValue(PrimaryImageSourceProperty);
            }
            set
            {
                SetValue(PrimaryImageSourceProperty, value);
            }
        }

        private static void OnPrimaryImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigationControlItem control = (NavigationControlItem)d;
            control.OnPrimaryImageSourceChanged(e.OldValue, e.NewValue);
        }
        /// <summary>
        /// The cast to String reflects that PrimaryImageSource is registered as a string. A derived
        /// override that does not call this base method stops HasPrimaryImage from tracking the
        /// source.
        /// </summary>
        protected virtual void OnPrimaryImageSourceChanged(Object oldImageSource, Object newImageSource)
        {
            // HasPrimaryImage is derived from the source string. For example, null, "" and "   "
            // all give false, while any text with a non-space character gives true. The default
            // null never triggers this callback, so the default false of HasPrimaryImage matches
            // it. HasPrimaryImage also has a public setter, and a value set there is overwritten
            // the next time PrimaryImageSource changes.
            this.SetValue(NavigationControlItem.HasPrimaryImageProperty, !String.IsNullOrWhiteSpace(((String)newImageSource)));
        }
        #endregion

        #region PrimaryImageMargin Dependency Property Members
        /// <summary>
        /// Gets or sets the margin for the primary image of the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A Thickness indicating the margin of the primary image of the command part of this navigation control item. The default is 0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Thickness PrimaryImageMargin
        {
            get
            {
                return (Thickness)GetValue(PrimaryImageMarginProperty);
            }
            set
            {
                SetValue(PrimaryImageMarginProperty, value);
            }
        }
        #endregion

        #region PrimaryImageBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the background brush for the primary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A Brush that represents the primary image background brush in the command part of this NavigationControlItem instance. A value equal to the Background is replaced by the Foreground. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush PrimaryImageBackgroundBrush
        {
            // The value read back may be Foreground instead of the brush that was assigned, when
            // that brush is the same instance as Background.
            get
            {
                return (Brush)GetValue(PrimaryImageBackgroundBrushProperty);
            }
            set
            {
                SetValue(PrimaryImageBackgroundBrushProperty, value);
            }
        }

        /// <summary>
        /// Keeps the primary image background from being the same brush as the control background
        /// by substituting Foreground. Coercion runs only when this property is set or re-coerced.
        /// A later change to Background or Foreground does not re-run it from this class.
        /// </summary>
        private static object CoercePrimaryImageBackground(DependencyObject element, object value)
        {
            Brush ground = (Brush)value;
            NavigationControlItem control = (NavigationControlItem)element;
            // Brush is a DependencyObject, and DependencyObject seals Equals to reference
            // equality. So only the same brush instance counts as equal. Example: Background =
            // Brushes.White and value = Brushes.White returns Foreground, but new
            // SolidColorBrush(Colors.White) is a different instance and is kept. When both the
            // value and Background are null, they are equal and Foreground is returned.
            if (Object.Equals(ground, control.Background))
            {
                ground = control.Foreground;
            }
            return ground;
        }
        #endregion

        #region PrimaryImageWidth Dependency Property Members
        /// <summary>
        /// Gets or sets the render width for the primary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A double indicating the render width of the primary image in the command part of this navigation control item. 
        /// If the value is negative, the width property is reset to 24.0. The default is 24.0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public double PrimaryImageWidth
        {
            // The default is 24.0. Negative assignments are examined in CoercePrimaryImageWidth.
            get
            {
                return (double)GetValue(PrimaryImageWidthProperty);
            }
            set
            {
                SetValue(PrimaryImageWidthProperty, value);
            }
        }

        private static object CoercePrimaryImageWidth(DependencyObject element, object value)
        {
            double isize = (double)value;
            NavigationControlItem control = (NavigationControlItem)element;
            // The test uses a plain less-than, so 0.0, positive infinity and NaN all pass it (NaN
            // < 0.0 is false). The incoming value is returned as given in every case.
            if (isize < 0.0)
            {
                control.PrimaryImageWidth = 24.0;
            }
            return isize;
        }
        #endregion

        #region PrimaryImageHeight Dependency Property Members
        /// <summary>
        /// Gets or sets the render height for the primary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A double indicating the render Height of the primary image in the command part of this navigation control item. 
        /// If the value is negative, the Height property is reset to 24.0. The default is 24.0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public double PrimaryImageHeight
        {
            get
            {
                return (double)GetValue(PrimaryImageHeightProperty);
            }
            set
            {
                SetValue(PrimaryImageHeightProperty, value);
            }
        }

        private static object CoercePrimaryImageHeight(DependencyObject element, object value)
        {
            double isize = (double)value;
            NavigationControlItem control = (NavigationControlItem)element;
            // Same check as for the width: only values below zero enter the branch, so 0.0 and NaN
            // pass, and the incoming value is returned as given.
            if (isize < 0.0)
            {
                control.PrimaryImageHeight = 24.0;
            }
            return isize;
        }
        #endregion

        #region PrimaryImageRenderTransform Dependency Property Members
        /// <summary>
        /// Gets or sets the geometric transform of the primary image in the command part of this NavigationControlItem instance. 
        /// The display region of the primary image is also transformed as specified by PrimaryImageRenderTransform.
        /// </summary>
        /// <returns>
        /// A value that defines a transformation on the primary image in the command part of this NavigationControlItem instance displayed region.
        /// The default is null, which is equivalent to passing Transform.Identity.
        /// </returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Transform PrimaryImageRenderTransform
        {
            get
            {
                return (Transform)GetValue(PrimaryImageRenderTransformProperty);
            }
            set
            {
                SetValue(PrimaryImageRenderTransformProperty, value);
            }
        }
        #endregion

        #region PrimaryCommand Dependency Property Members
        /// <summary>
        /// Gets or sets the command associated with the primary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>The ICommand implementation associated with the primary image in the command part of this NavigationControlItem instance. The value is null if an implementation of ICommand has not been set. The default is null.</returns>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand PrimaryCommand
        {
            get
            {
                return (ICommand)GetValue(PrimaryCommandProperty);
            }
            set
            {
                SetValue(PrimaryCommandProperty, value);
            }
        }
        #endregion

        #region PrimaryCommandParameter Dependency Property Members
        /// <summary>
        /// Gets or sets a parameter, as an object value, to be passed to the command property associated with the primary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>The parameter to be passed to the command (see the PrimaryCommand property) associated with the primary image in the command part of this NavigationControlItem instance. If there is no command parameter, the value is null. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public object PrimaryCommandParameter
        {
            get
            {
                return GetValue(PrimaryCommandParameterProperty);
            }
            set
            {
                SetValue(PrimaryCommandParameterProperty, value);
            }
        }
        #endregion

        #region HasPrimaryImage Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating whether this navigation control item has a primary image.
        /// </summary>
        /// <returns>A bool indicating whether to have a primary image. The default is False.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public bool HasPrimaryImage
        {
            // Normally kept in step with PrimaryImageSource by OnPrimaryImageSourceChanged. A
            // direct assignment lasts only until the source next changes.
            get
            {
                return (bool)GetValue(HasPrimaryImageProperty);
            }
            set
            {
                SetValue(HasPrimaryImageProperty, value);
            }
        }
        #endregion

        #region SecondaryImageCollapsedSource Dependency Property Members
        /// <summary>
        /// Gets or sets the source of the secondary image to display when the NavigationControlItem is in the "Collapsed state".
        /// </summary>
        /// <returns>A value that represents the source of the secondary image to display in collapsed state. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string SecondaryImageCollapsedSource
        {
            get
            {
                return (String)GetValue(SecondaryImageCollapsedSourceProperty);
            }
            set
            {
                SetValue(SecondaryImageCollapsedSourceProperty, value);
            }
        }
        #endregion

        #region SecondaryImageExpandedSource Dependency Property Members
        /// <summary>
        /// Gets or sets the source of the secondary image to display when the NavigationControlItem is in the "Expanded state".
        /// </summary>
        /// <returns>A value that represents the source of the secondary image to display in expanded state. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string SecondaryImageExpandedSource
        {
            get
            {
                return (String)GetValue(SecondaryImageExpandedSourceProperty);
            }
            set
            {
                SetValue(SecondaryImageExpandedSourceProperty, value);
            }
        }
        #endregion

        #region SecondaryImageCompactedSource Dependency Property Members
        /// <summary>
        /// Gets or sets the source of the secondary image to display when the NavigationControlItem is in the "Compacted state".
        /// </summary>
        /// <returns>A value that represents the source of the secondary image to display in compacted state. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public string SecondaryImageCompactedSource
        {
            get
            {
                return (String)GetValue(SecondaryImageCompactedSourceProperty);
            }
            set
            {
                SetValue(SecondaryImageCompactedSourceProperty, value);
            }
        }
        #endregion

        #region SecondaryImageMargin Dependency Property Members
        /// <summary>
        /// Gets or sets the margin for the secondary image of the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A Thickness indicating the secondary image margin of this navigation control item. The default is 0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Thickness SecondaryImageMargin
        {
            get
            {
                return (Thickness)GetValue(SecondaryImageMarginProperty);
            }
            set
            {
                SetValue(SecondaryImageMarginProperty, value);
            }
        }
        #endregion

        #region SecondaryImageBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the background brush for the secondary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>A Brush that represents the secondary image background brush in the command part of this NavigationControlItem instance. A value equal to the Background is replaced by the Foreground. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush SecondaryImageBackgroundBrush
        {
            // The value read back may be Foreground instead of the brush that was assigned, when
            // that brush is the same instance as Background.
            get
            {
                return (Brush)GetValue(SecondaryImageBackgroundBrushProperty);
            }
            set
            {
                SetValue(SecondaryImageBackgroundBrushProperty, value);
            }
        }

        /// <summary>
        /// Same rule as for the primary image background: the same brush instance as Background is
        /// replaced by Foreground, and null equals null. Later changes to Background or Foreground
        /// do not re-run this coercion from this class.
        /// </summary>
        private static object CoerceSecondaryImageBackgroundBrush(DependencyObject element, object value)
        {
            Brush ground = (Brush)value;
            NavigationControlItem control = (NavigationControlItem)element;
            if (Object.Equals(ground, control.Background))
            {
                ground = control.Foreground;
            }
            return ground;
        }
        #endregion

        #region SecondaryImageWidth Dependency Property Members
        /// <summary>
        /// Gets or sets the render width for the secondary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A double indicating the render width of the secondary image in the command part of this navigation control item. 
        /// If the value is negative, the width property is reset to 16.0. The default is 16.0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public double SecondaryImageWidth
        {
            // The default is 16.0. Negative assignments are examined in CoerceSecondaryImageWidth.
            get
            {
                return (double)GetValue(SecondaryImageWidthProperty);
            }
            set
            {
                SetValue(SecondaryImageWidthProperty, value);
            }
        }

        private static object CoerceSecondaryImageWidth(DependencyObject element, object value)
        {
            double isize = (double)value;
            NavigationControlItem control = (NavigationControlItem)element;
            // Only values below zero enter the branch. 0.0, infinity and NaN pass through, and the
            // incoming value is returned as given.
            if (isize < 0.0)
            {
                control.SecondaryImageWidth = 16.0;
            }
            return isize;
        }
        #endregion

        #region SecondaryImageHeight Dependency Property Members
        /// <summary>
        /// Gets or sets the render height for the secondary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A double indicating the render height of the secondary image in the command part of this navigation control item. 
        /// If the value is negative, the height property is reset to 16.0. The default is 16.0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public double SecondaryImageHeight
        {
            get
            {
                return (double)GetValue(SecondaryImageHeightProperty);
            }
            set
            {
                SetValue(SecondaryImageHeightProperty, value);
            }
        }

        private static object CoerceSecondaryImageHeight(DependencyObject element, object value)
        {
            double isize = (double)value;
            NavigationControlItem control = (NavigationControlItem)element;
            // Same rule as the secondary width: only values below zero enter the branch, and the
            // incoming value is returned as given.
            if (isize < 0.0)
            {
                control.SecondaryImageHeight = 16.0;
            }
            return isize;
        }
        #endregion

        #region SecondaryImageStretch Dependency Property Members
        /// <summary>
        /// BindingDirection.OneWay on this attribute is metadata for designers. It does not stop a
        /// TwoWay binding from being set on the property at runtime.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public Stretch SecondaryImageStretch
        {
            get
            {
                return (Stretch)GetValue(SecondaryImageStretchProperty);
            }
            set
            {
                SetValue(SecondaryImageStretchProperty, value);
            }
        }
        #endregion

        #region SecondaryCommand Dependency Property Members
        /// <summary>
        /// Gets or sets the command associated with the secondary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>The ICommand implementation associated with the secondary image in the command part of this NavigationControlItem instance. The value is null if an implementation of ICommand has not been set. The default is null.</returns>
        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand SecondaryCommand
        {
            get
            {
                return (ICommand)GetValue(SecondaryCommandProperty);
            }
            set
            {
                SetValue(SecondaryCommandProperty, value);
            }
        }
        #endregion

        #region SecondaryCommandParameter Dependency Property Members
        /// <summary>
        /// Gets or sets a parameter, as an object value, to be passed to the command property associated with the secondary image in the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>The parameter to be passed to the command (see the SecondaryCommand property) associated with the secondary image in the command part of this NavigationControlItem instance. If there is no command parameter, the value is null. The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public object SecondaryCommandParameter
        {
            get
            {
                return GetValue(SecondaryCommandParameterProperty);
            }
            set
            {
                SetValue(SecondaryCommandParameterProperty, value);
            }
        }
        #endregion

        #region HighlightWidth Dependency Property Members
        /// <summary>
        /// Gets or sets the width of the highlighted part of this navigation control item.
        /// </summary>
        /// <returns>
        /// A double indicating the width of the highlighted part of this navigation control item. The default is 3.0.
        /// </returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public double HighlightWidth
        {
            // The default is 3.0. Negative assignments are examined in CoerceHighlightWidth.
            get
            {
                return (double)GetValue(HighlightWidthProperty);
            }
            set
            {
                SetValue(HighlightWidthProperty, value);
            }
        }
        private static object CoerceHighlightWidth(DependencyObject element, object value)
        {
            double iwidth = (double)value;
            NavigationControlItem control = (NavigationControlItem)element;
            // Only values below zero enter the branch. 0.0, infinity and NaN pass through, and the
            // incoming value is returned as given.
            if (iwidth < 0.0)
            {
                control.HighlightWidth = 3.0;
            }
            return iwidth;
        }

        #endregion

        #region HighlightBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the background brush for the highlighted part of this navigation control item.
        /// </summary>
        /// <returns>
        /// A Brush that represents the background brush of the highlighted part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush HighlightBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(HighlightBackgroundBrushProperty);
            }
            set
            {
                SetValue(HighlightBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region DisabledBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the disabled background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the disabled background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush DisabledBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(DisabledBackgroundBrushProperty);
            }
            set
            {
                SetValue(DisabledBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region DisabledForegroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the disabled foreground brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the disabled foreground brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush DisabledForegroundBrush
        {
            get
            {
                return (Brush)GetValue(DisabledForegroundBrushProperty);
            }
            set
            {
                SetValue(DisabledForegroundBrushProperty, value);
            }
        }
        #endregion

        #region ActiveFontFamily Dependency Property Members
        /// <summary>
        /// Gets or sets the text font family for the command part of this NavigationControlItem instance when it is active.
        /// </summary>
        /// <returns>
        /// A String that represents the font family of the command part of this navigation control item. 
        /// The default is the Segoe UI Semibold font face.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public String ActiveFontFamily
        {
            get
            {
                return (String)GetValue(ActiveFontFamilyProperty);
            }
            set
            {
                SetValue(ActiveFontFamilyProperty, value);
            }
        }
        #endregion

        #region ActiveBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Active background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Active background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ActiveBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ActiveBackgroundBrushProperty);
            }
            set
            {
                SetValue(ActiveBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region ActiveForegroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Active foreground brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Active foreground brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ActiveForegroundBrush
        {
            get
            {
                return (Brush)GetValue(ActiveForegroundBrushProperty);
            }
            set
            {
                SetValue(ActiveForegroundBrushProperty, value);
            }
        }
        #endregion

        #region InactiveBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Inactive background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Inactive background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush InactiveBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(InactiveBackgroundBrushProperty);
            }
            set
            {
                SetValue(InactiveBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region InactiveForegroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Inactive foreground brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Inactive foreground brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush InactiveForegroundBrush
        {
            get
            {
                return (Brush)GetValue(InactiveForegroundBrushProperty);
            }
            set
            {
                SetValue(InactiveForegroundBrushProperty, value);
            }
        }
        #endregion

        #region InactiveBorderBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Inactive border brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Inactive border brush of the command part of this navigation control item. 
        /// The default is the value Black.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush InactiveBorderBrush
        {
            get
            {
                return (Brush)GetValue(InactiveBorderBrushProperty);
            }
            set
            {
                SetValue(InactiveBorderBrushProperty, value);
            }
        }
        #endregion

        #region HoverBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the hover background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the hover background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush HoverBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(HoverBackgroundBrushProperty);
            }
            set
            {
                SetValue(HoverBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region HoverForegroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the hover foreground brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the hover foreground brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush HoverForegroundBrush
        {
            get
            {
                return (Brush)GetValue(HoverForegroundBrushProperty);
            }
            set
            {
                SetValue(HoverForegroundBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Context Menu background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Context Menu background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ContextMenuBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ContextMenuBackgroundBrushProperty);
            }
            set
            {
                SetValue(ContextMenuBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuForegroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Context Menu foreground brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Context Menu foreground brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ContextMenuForegroundBrush
        {
            get
            {
                return (Brush)GetValue(ContextMenuForegroundBrushProperty);
            }
            set
            {
                SetValue(ContextMenuForegroundBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuBorderBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Context Menu border brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Context Menu border brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ContextMenuBorderBrush
        {
            get
            {
                return (Brush)GetValue(ContextMenuBorderBrushProperty);
            }
            set
            {
                SetValue(ContextMenuBorderBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuItemBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Context Menu Item background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Context Menu Item background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ContextMenuItemBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ContextMenuItemBackgroundBrushProperty);
            }
            set
            {
                SetValue(ContextMenuItemBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuItemForegroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Context Menu Item foreground brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Context Menu Item foreground brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ContextMenuItemForegroundBrush
        {
            get
            {
                return (Brush)GetValue(ContextMenuItemForegroundBrushProperty);
            }
            set
            {
                SetValue(ContextMenuItemForegroundBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuItemHoverBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Context Menu Item Hover background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Context Menu Item Hover background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ContextMenuItemHoverBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ContextMenuItemHoverBackgroundBrushProperty);
            }
            set
            {
                SetValue(ContextMenuItemHoverBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuItemPressedBackgroundBrush Dependency Property Members
        /// <summary>
        /// Gets or sets the Context Menu Item Pressed background brush for the command part of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A Brush that represents the Context Menu Item Pressed background brush of the command part of this navigation control item. 
        /// The default is null.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Brush ContextMenuItemPressedBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ContextMenuItemPressedBackgroundBrushProperty);
            }
            set
            {
                SetValue(ContextMenuItemPressedBackgroundBrushProperty, value);
            }
        }
        #endregion

        #region ContextMenuItemFontSize Dependency Property Members
        /// <summary>
        /// Gets or sets the font size of the Context Menu Items of this NavigationControlItem instance.
        /// </summary>
        /// <returns>
        /// A double that represents the font size of the Context Menu Items of this navigation control item. 
        /// The default is 12.0.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public double ContextMenuItemFontSize
        {
            get
            {
                return (double)GetValue(ContextMenuItemFontSizeProperty);
            }
            set
            {
                SetValue(ContextMenuItemFontSizeProperty, value);
            }
        }
        #endregion

        #region ContextMenuItems Dependency Property Members
        /// <summary>
        /// Gets or sets a collection of items that will be presented within Context Menu.
        /// </summary>
        /// <returns>
        /// An ObservableCollection`1, containing ContextMenuItem objects.
        /// The default is null.
        /// </returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public ObservableCollection<ContextMenuItem> ContextMenuItems
        {
            // The getter returns the stored collection reference itself. Changes made through
            // ObservableCollection raise collection-change notifications, but replacing the whole
            // collection goes through SetValue.
            get
            {
                return (ObservableCollection<ContextMenuItem>)GetValue(ContextMenuItemsProperty);
            }
            set
            {
                SetValue(ContextMenuItemsProperty, value);
            }
        }
        #endregion

        #region HeaderRowHeight Dependency Property Members
        /// <summary>
        /// Gets or sets the row height of the header of this navigation control item.
        /// </summary>
        /// <returns>
        /// The height of the header header of this navigation control item. The default is 24.0.
        /// </returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public double HeaderRowHeight
        {
            get
            {
                return ((GridLength)GetValue(HeaderRowHeightProperty)).Value;
            }
            set
            {
                SetValue(HeaderRowHeightProperty, new GridLength(value, GridUnitType.Pixel));
            }
        }
        #endregion

        #region IsHierarchyFolder Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating whether this navigation control item is a hierarchy folder.
        /// </summary>
        /// <returns>A bool indicating whether this navigation control item is a hierarchy folder. The default is False.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public bool IsHierarchyFolder
        {
            // Read only once per template application, inside CalculateDynamicMargins. A later
            // change does not reset or recompute DynamicTitleMargin.
            get
            {
                return (bool)GetValue(IsHierarchyFolderProperty);
            }
            set
            {
                SetValue(IsHierarchyFolderProperty, value);
            }
        }
        #endregion

        #region IsFavouriteFolder Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating whether this navigation control item is a favourite folder.
        /// </summary>
        /// <returns>A bool indicating whether this navigation control item is a favourite folder. The default is False.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public bool IsFavouriteFolder
        {
            get
            {
                return (bool)GetValue(IsFavouriteFolderProperty);
            }
            set
            {
                SetValue(IsFavouriteFolderProperty, value);
            }
        }
        #endregion

        #region IsFavourite Dependency Property Members
        /// <summary>
        /// Gets or sets a value indicating whether this navigation control item is a favourite.
        /// </summary>
        /// <returns>A bool indicating whether this navigation control item is a favourite. The default is False.</returns>
        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public bool IsFavourite
        {
            get
            {
                return (bool)GetValue(IsFavouriteProperty);
            }
            set
            {
                SetValue(IsFavouriteProperty, value);
            }
        }
        #endregion
    }
}
