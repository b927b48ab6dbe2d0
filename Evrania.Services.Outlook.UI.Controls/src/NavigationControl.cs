/*
 * A WPF navigation pane that shows a header, a footer and two content sections, and switches
 * between an expanded and a collapsed width. The static constructor registers dependency
 * properties, and their change callbacks drive visual states on the control and on the header and
 * footer presenters. OnApplyTemplate must run first: it resolves the template parts, hooks the
 * splitter drag and the Loaded handler, and the state methods skip any part it did not find.
 * Loaded records the expanded width, the splitter drag resizes the pane within limits, and every
 * width change decides whether the header fits next to the branding logo. The parent window and
 * the logo width are looked up once and then cached.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Controls
{
    // Items of a Selector that uses these named visual states and template parts. State changes
    // pick one state in the DefaultStates group on the control, and section changes pick one in
    // DefaultSectionStates. Header and footer states are applied to the presenter parts, and each
    // combines the expanded or collapsed state with the active section.
    [TemplateVisualState(GroupName = "DefaultStates", Name = ExpandedState)]
    [TemplateVisualState(GroupName = "DefaultStates", Name = CollapsedState)]
    [TemplateVisualState(GroupName = "DefaultSectionStates", Name = IsPrimarySectionActivatedState)]
    [TemplateVisualState(GroupName = "DefaultSectionStates", Name = IsSecondarySectionActivatedState)]
    [TemplateVisualState(GroupName = "HeaderStates", Name = IsHeaderCollapsedAndPrimarySectionActivatedState)]
    [TemplateVisualState(GroupName = "HeaderStates", Name = IsHeaderCollapsedAndSecondarySectionActivatedState)]
    [TemplateVisualState(GroupName = "HeaderStates", Name = IsHeaderExpandedAndPrimarySectionActivatedState)]
    [TemplateVisualState(GroupName = "HeaderStates", Name = IsHeaderExpandedAndSecondarySectionActivatedState)]
    [TemplateVisualState(GroupName = "FooterStates", Name = IsHeaderCollapsedAndPrimarySectionActivatedState)]
    [TemplateVisualState(GroupName = "FooterStates", Name = IsHeaderCollapsedAndSecondarySectionActivatedState)]
    [TemplateVisualState(GroupName = "FooterStates", Name = IsHeaderExpandedAndPrimarySectionActivatedState)]
    [TemplateVisualState(GroupName = "FooterStates", Name = IsHeaderExpandedAndSecondarySectionActivatedState)]
    [TemplatePart(Name = HeaderContentPresenterPartName, Type = typeof(ContentControl))]
    [TemplatePart(Name = PrimarySectionContentPresenterPartName, Type = typeof(ContentControl))]
    [TemplatePart(Name = SecondarySectionContentPresenterPartName, Type = typeof(ContentControl))]
    [TemplatePart(Name = FooterContentPresenterPartName, Type = typeof(ContentControl))]
    [TemplatePart(Name = SplitterThumbPartName, Type = typeof(Thumb))]
    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof(NavigationControl))]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(NavigationControlItem))]
    public class NavigationControl : Selector
    {
        // These names are resolved with GetTemplateChild in OnApplyTemplate, so a template has to
        // use exactly these names for the matching feature to work.
        internal const string HeaderContentPresenterPartName = "PART_HeaderContentPresenter";
        internal const string PrimarySectionContentPresenterPartName = "PART_PrimarySectionContentPresenter";
        internal const string SecondarySectionContentPresenterPartName = "PART_SecondarySectionContentPresenter";
        internal const string FooterContentPresenterPartName = "PART_FooterContentPresenter";
        internal const string SplitterThumbPartName = "PART_SplitterThumb";
        // Unlike the PART_ names, this element is searched for in the whole parent window, not in
        // this control's template, and only its ActualWidth is read.
        internal const string ExpandedBrandingLogoImagePartName = "ExpandedBrandingLogoImage";

        internal const string DefaultStates = "DefaultStates";
        internal const string DefaultSectionStates = "DefaultSectionStates";
        internal const string HeaderStates = "HeaderStates";
        internal const string FooterStates = "FooterStates";

        // Names passed to VisualStateManager.GoToState. A name the template does not define leaves
        // the visuals unchanged.
        internal const string ExpandedState = "Expanded";
        internal const string CollapsedState = "Collapsed";
        internal const string IsPrimarySectionActivatedState = "IsPrimarySectionActivated";
        internal const string IsSecondarySectionActivatedState = "IsSecondarySectionActivated";
        internal const string IsHeaderExpandedAndPrimarySectionActivatedState = "HeaderExpandedAndPrimarySectionActivated";
        internal const string IsHeaderExpandedAndSecondarySectionActivatedState = "HeaderExpandedAndSecondarySectionActivated";
        internal const string IsHeaderCollapsedAndPrimarySectionActivatedState = "HeaderCollapsedAndPrimarySectionActivated";
        internal const string IsHeaderCollapsedAndSecondarySectionActivatedState = "HeaderCollapsedAndSecondarySectionActivated";
        internal const string IsFooterExpandedAndPrimarySectionActivatedState = "FooterExpandedAndPrimarySectionActivated";
        internal const string IsFooterExpandedAndSecondarySectionActivatedState = "FooterExpandedAndSecondarySectionActivated";
        internal const string IsFooterCollapsedAndPrimarySectionActivatedState = "FooterCollapsedAndPrimarySectionActivated";
        internal const string IsFooterCollapsedAndSecondarySectionActivatedState = "FooterCollapsedAndSecondarySectionActivated";

        // Width the pane is set to in any non-Expanded state. It is also the drag threshold: a
        // drag that would make the pane this narrow or narrower asks for a size change instead of
        // resizing.
        internal const double CollapsedWidth = 53;
        internal const double MinimumCollapsedWidthForSplitter = 2;

        // Added to the logo width to get the smallest pane width at which the expanded header is
        // shown. For example, a logo 120 wide gives a threshold of 137.
        internal const double ExpandedBrandingLogoLeftOffset = 17;

        public static readonly DependencyProperty RequestChangeSizeCommandProperty;
        public static readonly DependencyProperty StateProperty;
        public static readonly DependencyProperty HeaderProperty;
        public static readonly DependencyProperty FooterProperty;
        public static readonly DependencyProperty PrimarySectionProperty;
        public static readonly DependencyProperty SecondarySectionProperty;
        public static readonly DependencyProperty ActiveSectionProperty;

        // Registers every dependency property with a change callback that forwards to an instance
        // method. Subclasses can override those methods without handling the static plumbing.
        static NavigationControl()
        {
            RequestChangeSizeCommandProperty = DependencyProperty.Register("RequestChangeSizeCommand", typeof(ICommand), typeof(NavigationControl),
                new FrameworkPropertyMetadata(null));

            // Defaults to Expanded. A default value raises no change callback, so the initial
            // Expanded visuals come from the template, not from OnStateChanged.
            StateProperty = DependencyProperty.Register("State", typeof(NavigationControlStateNames), typeof(NavigationControl),
                new FrameworkPropertyMetadata(NavigationControlStateNames.Expanded, OnStateChanged));

            HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(NavigationControl),
                new FrameworkPropertyMetadata(null, OnHeaderChanged));

            FooterProperty = DependencyProperty.Register("Footer", typeof(object), typeof(NavigationControl),
                new FrameworkPropertyMetadata(null, OnFooterChanged));

            PrimarySectionProperty = DependencyProperty.Register("PrimarySection", typeof(object), typeof(NavigationControl),
                new FrameworkPropertyMetadata(null, OnPrimarySectionChanged));

            SecondarySectionProperty = DependencyProperty.Register("SecondarySection", typeof(object), typeof(NavigationControl),
                new FrameworkPropertyMetadata(null, OnSecondarySectionChanged));

            // Defaults to Primary. As with State, this default does not run
            // OnActiveSectionChanged.
            ActiveSectionProperty = DependencyProperty.Register("ActiveSection", typeof(NavigationControlSectionNames), typeof(NavigationControl),
                new FrameworkPropertyMetadata(NavigationControlSectionNames.Primary, OnActiveSectionChanged));

            // Makes the control look for its default style keyed by its own type instead of
            // Selector's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationControl), new FrameworkPropertyMetadata(typeof(NavigationControl)));

            // Adds a callback for Width on this type only. Every Width set by the state logic, the
            // drag handler or Loaded passes through OnWidthChanged.
            WidthProperty.OverrideMetadata(typeof(NavigationControl), new FrameworkPropertyMetadata(OnWidthChanged));
        }

        public NavigationControl()
        {
            
        }

        // Each item that is not already a NavigationControlItem is wrapped in a new
        // NavigationControlItem container.
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new NavigationControlItem();
        }

        // Items that are already NavigationControlItem instances are used as their own containers
        // and are not wrapped.
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is NavigationControlItem;
        }

        // Runs each time a template is applied. The parts can be null if the template leaves them
        // out, and later code checks for this before use.
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as-cast gives null when the named element is missing or is not a
            // ContentPresenter.
            HeaderContentPresenterPart = GetTemplateChild(HeaderContentPresenterPartName) as ContentPresenter;

            PrimarySectionContentPresenterPart = GetTemplateChild(PrimarySectionContentPresenterPartName) as ContentPresenter;

            SecondarySectionContentPresenterPart = GetTemplateChild(SecondarySectionContentPresenterPartName) as ContentPresenter;

            FooterContentPresenterPart = GetTemplateChild(FooterContentPresenterPartName) as ContentPresenter;

            // With no splitter thumb in the template, the pane cannot be resized by dragging.
            SplitterThumbPart = GetTemplateChild(SplitterThumbPartName) as Thumb;
            if (SplitterThumbPart != null)
                SplitterThumbPart.DragDelta += SplitterThumbPart_DragDelta;

            // Removing the handler before adding it keeps one subscription even when the template
            // is applied more than once.
            Loaded -= NavigationControl_Loaded;
            Loaded += NavigationControl_Loaded;
        }

        private void NavigationControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The width is captured once, and only while the pane is Expanded.
            if (State != NavigationControlStateNames.Expanded || ExpandedWidth > 0)
                return;

            // Adds 10 to the measured width. For example, an ActualWidth of 240 stores and sets
            // 250, and expanding the pane later restores that width.
            ExpandedWidth = ActualWidth + 10;
            SetValue(WidthProperty, ExpandedWidth);
        }

        // Turns a splitter drag into a new Width. A result at or below CollapsedWidth runs
        // RequestChangeSizeCommand and keeps the current width. A wider result is capped at half
        // of the parent window's width.
        private void SplitterThumbPart_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The parent window is found on the first drag and cached in ParentWindow, which
            // OnWidthChanged also reads.
            if (ParentWindow == null)
            {
                ParentWindow = TreeHelper.TryFindParent<Window>(this);
                if (ParentWindow == null)
                {
                    // Without a window there is no upper limit, so the width goes back to
                    // automatic sizing.
                    Width = double.NaN;

                    return;
                }
            }

            // The new width is the current rendered width plus the horizontal drag distance. For
            // example, 300 plus -260 gives 40.
            var newWidthValue = ActualWidth + e.HorizontalChange;
            // In the Compacted state, drags do not change the width.
            if (State == NavigationControlStateNames.Compacted)
                return;

            // Continuing the example, 40 is at or below 53, so the command runs and the width
            // stays as it is.
            if (newWidthValue <= CollapsedWidth)
            {
                RequestChangeSizeCommand?.Execute(null);

                return;
            }

            // For example, with a window 1000 wide, 300 plus 250 gives 550, which is capped at
            // 500.
            if (newWidthValue >= ParentWindow.ActualWidth / 2)
            {
                newWidthValue = ParentWindow.ActualWidth / 2;
            }

            SetValue(WidthProperty, newWidthValue);
        }

        private ContentPresenter HeaderContentPresenterPart { get; set; }

        private ContentPresenter PrimarySectionContentPresenterPart { get; set; }

        private ContentPresenter SecondarySectionContentPresenterPart { get; set; }

        private ContentPresenter FooterContentPresenterPart { get; set; }

        private Thumb SplitterThumbPart { get; set; }

        // Shared cache of the containing window. The drag handler and OnWidthChanged fill it
        // lazily, and it stays null until a lookup succeeds.
        private Window ParentWindow { get; set; }

        // This is the width to restore when the pane expands. It is set when the pane first
        // loads while expanded, so it is 0 until then.
        private double ExpandedWidth { get; set; }

        // NaN means the logo has not been measured yet, so OnWidthChanged tries the lookup again
        // on the next width change.
        private double ExpandedBrandingLogoWidth { get; set; } = double.NaN;

        [Bindable(true)]
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand RequestChangeSizeCommand
        {
            get { return (ICommand)GetValue(RequestChangeSizeCommandProperty); }
            set { SetValue(RequestChangeSizeCommandProperty, value); }
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public NavigationControlStateNames State
        {
            get { return (NavigationControlStateNames)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        // Static forwarder required by the dependency property metadata. It passes the boxed old
        // and new values on to the instance method.
        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationControl = (NavigationControl)d;
            navigationControl.OnStateChanged(e.OldValue, e.NewValue);
        }

        // Applies a State change. Expanded restores the recorded width, or automatic width if none
        // was recorded. Every other value, Compacted included, sets CollapsedWidth. It then
        // updates the control, header and footer states for the current ActiveSection.
        protected virtual void OnStateChanged(object oldState, object newState)
        {
            var oldStateEnum = (NavigationControlStateNames)oldState;
            var newStateEnum = (NavigationControlStateNames)newState;

            // The values arrive boxed, so Equals compares the enum values and not the object
            // references.
            if (Equals(oldStateEnum, newStateEnum))
                return;

            if (newStateEnum == NavigationControlStateNames.Expanded)
            {
                // Width is set before the header state. The OnWidthChanged pass this triggers may
                // set a header state first, and the explicit GoToState below then replaces it.
                SetValue(WidthProperty, ExpandedWidth > 0 ? ExpandedWidth : double.NaN);
                VisualStateManager.GoToState(this, ExpandedState, true);

                if (HeaderContentPresenterPart != null)
                {
                    if (ActiveSection == NavigationControlSectionNames.Primary)
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderExpandedAndPrimarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderExpandedAndSecondarySectionActivatedState, true);
                }

                if (FooterContentPresenterPart != null)
                {
                    if (ActiveSection == NavigationControlSectionNames.Primary)
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterExpandedAndPrimarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterExpandedAndSecondarySectionActivatedState, true);
                }
            }
            else
            {
                // Collapsing does not change ExpandedWidth, so the width recorded on load is
                // restored the next time the pane expands.
                SetValue(WidthProperty, CollapsedWidth);
                VisualStateManager.GoToState(this, CollapsedState, true);

                if (HeaderContentPresenterPart != null)
                {
                    if (ActiveSection == NavigationControlSectionNames.Primary)
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderCollapsedAndPrimarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderCollapsedAndSecondarySectionActivatedState, true);
                }

                if (FooterContentPresenterPart != null)
                {
                    if (ActiveSection == NavigationControlSectionNames.Primary)
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterCollapsedAndPrimarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterCollapsedAndSecondarySectionActivatedState, true);
                }
            }
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationControl = (NavigationControl)d;
            navigationControl.OnHeaderChanged(e.OldValue, e.NewValue);
        }

        // Header content is made a logical child of this control, and the old value is removed
        // from the logical tree. The same pattern is used for Footer and both sections.
        protected virtual void OnHeaderChanged(object oldHeader, object newHeader)
        {
            RemoveLogicalChild(oldHeader);
            AddLogicalChild(newHeader);
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public object Footer
        {
            get { return GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        private static void OnFooterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationControl = (NavigationControl)d;
            navigationControl.OnFooterChanged(e.OldValue, e.NewValue);
        }

        protected virtual void OnFooterChanged(object oldFooter, object newFooter)
        {
            RemoveLogicalChild(oldFooter);
            AddLogicalChild(newFooter);
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public object PrimarySection
        {
            get { return GetValue(PrimarySectionProperty); }
            set { SetValue(PrimarySectionProperty, value); }
        }

        private static void OnPrimarySectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationControl = (NavigationControl)d;
            navigationControl.OnPrimarySectionChanged(e.OldValue, e.NewValue);
        }

        protected virtual void OnPrimarySectionChanged(object oldContent, object newContent)
        {
            RemoveLogicalChild(oldContent);
            AddLogicalChild(newContent);
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public object SecondarySection
        {
            get { return GetValue(SecondarySectionProperty); }
            set { SetValue(SecondarySectionProperty, value); }
        }

        private static void OnSecondarySectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationControl = (NavigationControl)d;
            navigationControl.OnSecondarySectionChanged(e.OldValue, e.NewValue);
        }

        protected virtual void OnSecondarySectionChanged(object oldContent, object newContent)
        {
            RemoveLogicalChild(oldContent);
            AddLogicalChild(newContent);
        }

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public NavigationControlSectionNames ActiveSection
        {
            get { return (NavigationControlSectionNames)GetValue(ActiveSectionProperty); }
            set { SetValue(ActiveSectionProperty, value); }
        }

        private static void OnActiveSectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationControl = (NavigationControl)d;
            navigationControl.OnActiveSectionChanged(e.OldValue, e.NewValue);
        }

        // Switches the control to the section's state and updates the header and footer states to
        // match the current State. Any non-Expanded State counts as collapsed here.
        protected virtual void OnActiveSectionChanged(object oldSection, object newSection)
        {
            // Converts the boxed value to the enum through its name. For example, Secondary
            // becomes the string "Secondary" and is parsed back to Secondary.
            var navigationControlSectionName = (NavigationControlSectionNames)Enum.Parse(typeof(NavigationControlSectionNames), newSection.ToString());

            if (navigationControlSectionName == NavigationControlSectionNames.Primary)
            {
                VisualStateManager.GoToState(this, IsPrimarySectionActivatedState, true);

                if (HeaderContentPresenterPart != null)
                {
                    if (State == NavigationControlStateNames.Expanded)
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderExpandedAndPrimarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderCollapsedAndPrimarySectionActivatedState, true);
                }

                if (FooterContentPresenterPart != null)
                {
                    if (State == NavigationControlStateNames.Expanded)
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterExpandedAndPrimarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterCollapsedAndPrimarySectionActivatedState, true);
                }
            }
            else
            {
                VisualStateManager.GoToState(this, IsSecondarySectionActivatedState, true);

                if (HeaderContentPresenterPart != null)
                {
                    if (State == NavigationControlStateNames.Expanded)
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderExpandedAndSecondarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderCollapsedAndSecondarySectionActivatedState, true);
                }

                if (FooterContentPresenterPart != null)
                {
                    if (State == NavigationControlStateNames.Expanded)
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterExpandedAndSecondarySectionActivatedState, true);
                    else
                        VisualStateManager.GoToState(FooterContentPresenterPart, IsFooterCollapsedAndSecondarySectionActivatedState, true);
                }
            }
        }

        private static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navigationControl = (NavigationControl)d;
            navigationControl.OnWidthChanged(e.OldValue, e.NewValue);
        }

        // Shows or hides the expanded header depending on whether the new width leaves room for
        // the branding logo. This only applies while the Primary section is active.
        protected virtual void OnWidthChanged(object oldWidth, object newWidth)
        {
            //get ExpandedBrandingLogoSize
            if (double.IsNaN(ExpandedBrandingLogoWidth))
            {
                // If no window is found, the method returns with the logo width still NaN, so the
                // lookup is tried again on the next width change.
                if (ParentWindow == null)
                {
                    ParentWindow = TreeHelper.TryFindParent<Window>(this);

                    if (ParentWindow == null)
                        return;
                }

                // If the image is not found, the width stays NaN. If it is found but has not been
                // laid out yet, an ActualWidth of 0 is stored, and the check below then skips the
                // header switch.
                var expandedBrandingLogoImagePart = TreeHelper.FindChild<Image>(ParentWindow, ExpandedBrandingLogoImagePartName);
                if (expandedBrandingLogoImagePart != null)
                    ExpandedBrandingLogoWidth = expandedBrandingLogoImagePart.ActualWidth;
            }

            // A width of 0 or NaN means there is no usable logo size, so the header state is left
            // unchanged.
            if (!double.IsNaN(ExpandedBrandingLogoWidth) && ExpandedBrandingLogoWidth != 0)
            {
                // For example, with a logo 120 wide the threshold is 137: a width of 150 shows the
                // expanded header, and 130 shows the collapsed one. An automatic (NaN) width never
                // compares greater, so it falls through to the collapsed header.
                if ((double)newWidth > (ExpandedBrandingLogoWidth + ExpandedBrandingLogoLeftOffset))
                {
                    if (HeaderContentPresenterPart != null && ActiveSection == NavigationControlSectionNames.Primary)
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderExpandedAndPrimarySectionActivatedState, true);
                }
                else
                {
                    if (HeaderContentPresenterPart != null && ActiveSection == NavigationControlSectionNames.Primary)
                        VisualStateManager.GoToState(HeaderContentPresenterPart, IsHeaderCollapsedAndPrimarySectionActivatedState, true);
                }
            }
        }
    }
}
