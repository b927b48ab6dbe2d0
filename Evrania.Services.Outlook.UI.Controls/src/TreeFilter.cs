/*
 * A templated WPF control that shows a favourites list and a folder tree, plus a results grid that
 * slides or fades over them while a filter is active. Typing non-blank text in the filter box sets
 * IsFiltering. Its change callback defers work to the dispatcher: it shows the grid, repositions
 * it with AnimateList and enters a visual state. When filtering ends it waits for the hide
 * storyboard, then collapses the grid and raises ClosingFinished. OnApplyTemplate must run first
 * to find the named parts and key frames that AnimateList edits. Replacing the favourites or
 * folder source ends filtering, and several other properties re-raise their changes as bubbling
 * routed events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Evrania.Services.Outlook.UI.Controls
{
    // The template must supply a text box named PART_Filter, a tree named PART_FolderTree and a
    // grid named PART_Results. The filtering and direction callbacks below enter four of the five
    // DefaultStates states, so the template's storyboards for SlideListIn, SlideListOut, HideList
    // and ShowList decide what the results grid does on screen.
    [TemplatePart(Name = PartFilter, Type = typeof (ExtendedTextBox))]
    [TemplatePart(Name = PartFolders, Type = typeof (TreeView))]
    [TemplatePart(Name = PartResults, Type = typeof (Grid))]

    [StyleTypedProperty(Property = "Style", StyleTargetType = typeof (TreeFilter))]
    [StyleTypedProperty(Property = "FavouritesLabelStyle", StyleTargetType = typeof (Label))]
    [StyleTypedProperty(Property = "NoFavouritesTextStyle", StyleTargetType = typeof (Label))]
    [StyleTypedProperty(Property = "FavouritesListStyle", StyleTargetType = typeof (ExtendedListBox))]
    [StyleTypedProperty(Property = "FavouritesItemContainerStyle", StyleTargetType = typeof (ExtendedListBoxItem))]

    [StyleTypedProperty(Property = "FilterTextStyle", StyleTargetType = typeof (ExtendedTextBox))]
    [StyleTypedProperty(Property = "FilteredListStyle", StyleTargetType = typeof (ExtendedListBox))]
    [StyleTypedProperty(Property = "FilteredItemContainerStyle", StyleTargetType = typeof (ExtendedListBoxItem))]

    [StyleTypedProperty(Property = "FoldersLabelStyle", StyleTargetType = typeof (Label))]
    [StyleTypedProperty(Property = "FoldersStyle", StyleTargetType = typeof (TreeView))]
    [StyleTypedProperty(Property = "FoldersItemContainerStyle", StyleTargetType = typeof (TreeViewItem))]

    [StyleTypedProperty(Property = "FoldersLabelStyle", StyleTargetType = typeof (Label))]
    [StyleTypedProperty(Property = "ResultsLabelStyle", StyleTargetType = typeof (Label))]
    [StyleTypedProperty(Property = "NoResultsStyle", StyleTargetType = typeof (Label))]
    [TemplateVisualState(Name = DefaultState, GroupName = DefaultStates)]
    [TemplateVisualState(Name = SlideListOutState, GroupName = DefaultStates)]
    [TemplateVisualState(Name = SlideListInState, GroupName = DefaultStates)]
    [TemplateVisualState(Name = HideListState, GroupName = DefaultStates)]
    [TemplateVisualState(Name = ShowListState, GroupName = DefaultStates)]
    public class TreeFilter: NavigationControlItem
    {
        // Chooses between the sliding SlideListIn/SlideListOut states and the instant
        // ShowList/HideList states, and is passed to AnimateList as the fade switch. Defaults to
        // true.
        public static readonly DependencyProperty IsAnimatedProperty = DependencyProperty.Register(
            nameof(IsAnimated),
            typeof (Boolean),
            typeof (TreeFilter),
            new PropertyMetadata(true));
        
        // Side the results grid slides from. Defaults to FromLeft, and every change repositions
        // the grid at once through AnimationDirectionChanged.
        public static readonly DependencyProperty AnimationDirectionProperty = DependencyProperty.Register(
            nameof(AnimationDirection),
            typeof (LateralAnimationDirection),
            typeof (TreeFilter),
            new PropertyMetadata(LateralAnimationDirection.FromLeft, AnimationDirectionChanged));

        // Bubbling event raised by HideList after the results grid has been collapsed, so
        // listeners learn that a close has finished rather than started.
        public static readonly RoutedEvent ClosingFinishedEvent = EventManager.RegisterRoutedEvent(
            nameof(ClosingFinished),
            RoutingStrategy.Bubble,
            typeof (RoutedEventHandler),
            typeof (TreeFilter));

        // Storyboard whose Completed event triggers HideList after an animated close.
        // OnApplyTemplate looks it up by name and it stays null until then.
        Storyboard _hideListStoryboard;
        // Template key frames whose Value AnimateList rewrites before each slide. The hide and
        // show frames hold horizontal target offsets and the fade frame holds the final opacity,
        // while the two Y frames are only checked for presence.
        SplineDoubleKeyFrame _hideListFrame;
        SplineDoubleKeyFrame _hideListFrameY;
        SplineDoubleKeyFrame _showListFrame;
        SplineDoubleKeyFrame _showListFrameY;
        SplineDoubleKeyFrame _fadeOutListFrame;

        // Prepares the results grid and its key frames for the next slide, using the grid's
        // current ActualWidth as the travel distance. It returns unchanged if the grid or any of
        // the five frames is null, as they are until OnApplyTemplate has found them. With
        // resetShowFrame true the grid is also moved off-screen now, so the next show slides it
        // in; with false the grid stays where it is and only the frames and opacity change.
        internal void AnimateList(LateralAnimationDirection animationDirection, Boolean animateOpacity, Boolean resetShowFrame = true)
        {
            if (_partResults == null)
                return;

            if (_hideListFrame == null)
                return;

            if (_showListFrame == null)
                return;

            if (_hideListFrameY == null)
                return;

            if (_showListFrameY == null)
                return;

            if (_fadeOutListFrame == null)
                return;

            // For a horizontal direction the show frame targets offset 0, the grid's resting
            // place.
            if (animationDirection == LateralAnimationDirection.FromLeft || animationDirection == LateralAnimationDirection.FromRight)
                _showListFrame.Value = 0;

            // Without opacity animation the fade frame targets full opacity and the grid is made
            // fully opaque, so only the movement is visible.
            if (!animateOpacity)
            {
                _fadeOutListFrame.Value = 1;

                _partResults.Opacity = 1;
            }
            else
            {
                // With fading, the hide fades to transparent. A grid that is not filtering starts
                // transparent so a later show can fade it in, while a grid already showing results
                // keeps its opacity.
                _fadeOutListFrame.Value = 0;

                if (!IsFiltering)
                    _partResults.Opacity = 0;
            }

            // Every direction other than FromRight hides to the left. Example: with ActualWidth
            // 300 and FromLeft, the hide frame becomes -300 and, when resetting, the grid is
            // translated to x = -300, one full width off the left edge. With FromRight both values
            // become +300.
            if (animationDirection != LateralAnimationDirection.FromRight)
            {
                _hideListFrame.Value = -_partResults.ActualWidth;

                // A new TranslateTransform replaces whatever RenderTransform the grid had before.
                if (resetShowFrame)
                    _partResults.RenderTransform = new TranslateTransform(-_partResults.ActualWidth, 0);
            }
            else
            {
                // Mirror of the branch above, moving the grid off the right edge.
                _hideListFrame.Value = _partResults.ActualWidth;

                if (resetShowFrame)
                    _partResults.RenderTransform = new TranslateTransform(_partResults.ActualWidth, 0);
            }
        }

        // Read by the filtering and direction callbacks each time they run, so a change applies to
        // the next show or hide.
        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Boolean IsAnimated
        {
            get { return (Boolean)GetValue(IsAnimatedProperty); }
            set { SetValue(IsAnimatedProperty, value); }
        }

        public LateralAnimationDirection AnimationDirection
        {
            get { return (LateralAnimationDirection)GetValue(AnimationDirectionProperty); }
            set { SetValue(AnimationDirectionProperty, value); }
        }

        // Re-targets the results grid when AnimationDirection changes. While filtering with
        // animation on, the grid is reset to the new side and SlideListOut is entered. Otherwise
        // the frames are updated without moving the grid. Then, whenever filtering is on, the grid
        // is reset once more and SlideListIn is entered, so the list comes in from the new side.
        // When filtering is off, the updated frames are in place for the next show.
        static void AnimationDirectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            // Read once so both steps below act on the same value.
            var isFiltering = treeFilter.IsFiltering;

            if (isFiltering && treeFilter.IsAnimated)
            {
                treeFilter.AnimateList((LateralAnimationDirection)args.NewValue, treeFilter.IsAnimated);

                VisualStateManager.GoToState(treeFilter, SlideListOutState, true);
            }
            else
                treeFilter.AnimateList((LateralAnimationDirection)args.NewValue, treeFilter.IsAnimated, false);

            if (isFiltering)
            {
                treeFilter.AnimateList((LateralAnimationDirection)args.NewValue, treeFilter.IsAnimated);

                VisualStateManager.GoToState(treeFilter, SlideListInState, true);
            }
        }

        // Detaches itself before hiding, so one subscription serves exactly one close and a later
        // run of the storyboard does not collapse the grid again.
        void HideListStoryboard_Completed(Object sender, EventArgs e)
        {
            _hideListStoryboard.Completed -= HideListStoryboard_Completed;

            HideList();
        }

        // Final step of both close paths: collapses the results grid and only then raises
        // ClosingFinished. It relies on OnApplyTemplate having found the grid.
        void HideList()
        {
            _partResults.Visibility = Visibility.Collapsed;

            RaiseEvent(new RoutedEventArgs(ClosingFinishedEvent));
        }

        public event RoutedEventHandler ClosingFinished
        {
            add
            {
                AddHandler(ClosingFinishedEvent, value);
            }

            remove
            {
                RemoveHandler(ClosingFinishedEvent, value);
            }
        }
        // Names of the states the template must define in its DefaultStates group. The callbacks
        // pass them to VisualStateManager.GoToState.
        internal const String DefaultStates = "DefaultStates";
        internal const String DefaultState = "Default";
        internal const String SlideListOutState = "SlideListOut";
        internal const String SlideListInState = "SlideListIn";
        internal const String HideListState = "HideList";
        internal const String ShowListState = "ShowList";

        // Template part names, each paired with the field that holds the part once OnApplyTemplate
        // finds it.
        const String PartFilter = "PART_Filter";
        ExtendedTextBox _partFilter;
        const String PartFolders = "PART_FolderTree";
        TreeView _partFolders;
        const String PartResults = "PART_Results";
        Grid _partResults;

        // Overrides the default style key so WPF looks up the default style keyed by TreeFilter
        // rather than the base type's.
        static TreeFilter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (TreeFilter), new FrameworkPropertyMetadata(typeof (TreeFilter)));
        }

        // Binds the control to its template. The three parts are fetched first, and the method
        // stops if any is null. Only with all three present is the filter box's TextChanged
        // hooked, so typing can start filtering only with a complete template. The storyboard and
        // key frames are then found by name. When every frame exists, AnimateList places the
        // results grid off-screen on the current side, so the first show animates in.
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _partFilter = (ExtendedTextBox) GetTemplateChild(PartFilter);
            _partFolders = (TreeView) GetTemplateChild(PartFolders);
            _partResults = (Grid) GetTemplateChild(PartResults);

            if (_partFilter == null)
                return;

            if (_partFolders == null)
                return;

            if (_partResults == null)
                return;

            if (_partFilter != null)
                _partFilter.TextChanged += FilterOnValueChanged;

            // Names the template must give to the hide storyboard and to the key frames that
            // AnimateList edits.
            _hideListStoryboard = (Storyboard)GetTemplateChild("HideStoryboard");
            _hideListFrame = (SplineDoubleKeyFrame)GetTemplateChild("hideFrame");
            _hideListFrameY = (SplineDoubleKeyFrame)GetTemplateChild("hideFrameY");
            _showListFrame = (SplineDoubleKeyFrame)GetTemplateChild("showFrame");
            _showListFrameY = (SplineDoubleKeyFrame)GetTemplateChild("showFrameY");
            _fadeOutListFrame = (SplineDoubleKeyFrame)GetTemplateChild("fadeOutFrame");

            if (_hideListFrame == null)
                return;

            if (_showListFrame == null)
                return;

            if (_hideListFrameY == null)
                return;

            if (_showListFrameY == null)
                return;

            if (_fadeOutListFrame == null)
                return;

            AnimateList(AnimationDirection, IsAnimated);
        }

        // Turns filter-box text into the IsFiltering flag. Any non-blank text starts filtering,
        // while empty or whitespace-only text stops it; a sender that is not a TextBox also counts
        // as blank, because the null-conditional yields null. Example: "inv" sets true and "   "
        // sets false.
        void FilterOnValueChanged(object sender, TextChangedEventArgs eventArgs)
        {
            var textBox = sender as TextBox;

            if (!System.String.IsNullOrWhiteSpace(textBox?.Text))
            {
                // Skips the set while already filtering, so a keystroke during filtering makes no
                // SetValue call.
                if (!IsFiltering)
                    IsFiltering = true;
            }
            else
                IsFiltering = false;
        }

        #region Favourites

        // Style for the favourites heading label, typed as Label by the StyleTypedProperty
        // declaration on the class.
        public static readonly DependencyProperty FavouritesLabelStyleProperty = DependencyProperty.Register(
                nameof(FavouritesLabelStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Text for the favourites heading. Every change is republished as FavouritesLabelChanged.
        public static readonly DependencyProperty FavouritesLabelProperty = DependencyProperty.Register(
                nameof(FavouritesLabel),
                typeof (String),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnFavouritesLabelChanged));

        // Bubbling event carrying the old and new FavouritesLabel values.
        public static readonly RoutedEvent FavouritesLabelChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(FavouritesLabelChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<String>),
                typeof (TreeFilter));

        // Style for the label shown when there are no favourites.
        public static readonly DependencyProperty NoFavouritesTextStyleProperty = DependencyProperty.Register(
                nameof(NoFavouritesTextStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Text shown when there are no favourites. Changes are republished as
        // NoFavouritesTextChanged.
        public static readonly DependencyProperty NoFavouritesTextProperty = DependencyProperty.Register(
                nameof(NoFavouritesText),
                typeof (String),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnNoFavouritesTextChanged));

        public static readonly RoutedEvent NoFavouritesTextChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(NoFavouritesTextChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<String>),
                typeof (TreeFilter));

        // Items for the favourites list. Assigning a new collection also turns filtering off.
        public static readonly DependencyProperty FavouritesSourceProperty = DependencyProperty.Register(
                nameof(FavouritesSource),
                typeof (IEnumerable),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnFavouritesSourceChanged));

        public static readonly RoutedEvent FavouritesSourceChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(FavouritesSourceChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<IEnumerable>),
                typeof (TreeFilter));

        // Style, item template and container style for the favourites list, typed by the
        // StyleTypedProperty declarations on the class.
        public static readonly DependencyProperty FavouritesListStyleProperty = DependencyProperty.Register(
                nameof(FavouritesListStyle),
                typeof (Style),
                typeof (TreeFilter));

        public static readonly DependencyProperty FavouritesItemTemplateProperty = DependencyProperty.Register(
                nameof(FavouritesItemTemplate),
                typeof (DataTemplate),
                typeof (TreeFilter));

        public static readonly DependencyProperty FavouritesItemContainerStyleProperty = DependencyProperty.Register(
                nameof(FavouritesItemContainerStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Command exposed for toggling an item's favourite status, with no default value.
        public static readonly DependencyProperty ToggleFavouriteCommandProperty = DependencyProperty.Register(
                nameof(ToggleFavouriteCommand),
                typeof (ICommand),
                typeof (TreeFilter),
                new UIPropertyMetadata(null));

        // Registered with RegisterAttached rather than Register. The instance wrapper further down
        // reads and writes it like the other properties.
        public static readonly DependencyProperty FavouritesFolderSelectCommandProperty = DependencyProperty.RegisterAttached(
                nameof(FavouritesFolderSelectCommand),
                typeof (ICommand),
                typeof (TreeFilter),
                new UIPropertyMetadata(null));

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FavouritesLabelStyle
        {
            get { return (Style)GetValue(FavouritesLabelStyleProperty); }
            set { SetValue(FavouritesLabelStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public String FavouritesLabel
        {
            get { return (String)GetValue(FavouritesLabelProperty); }
            set { SetValue(FavouritesLabelProperty, value); }
        }

        // Static change callback. It converts the untyped change arguments into
        // RoutedPropertyChangedEventArgs tagged with FavouritesLabelChangedEvent and passes them
        // to the instance method. That method raises them so handlers on this control or any
        // ancestor receive the old and new text. The same pattern repeats for each text and source
        // property below.
        static void OnFavouritesLabelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (String)args.OldValue;
            var newValue = (String)args.NewValue;

            var eventArgs = new RoutedPropertyChangedEventArgs<String>(oldValue, newValue, FavouritesLabelChangedEvent);

            treeFilter.OnFavouritesLabelChanged(eventArgs);
        }

        // The static callback always passes a new instance, so the null check only matters for
        // direct callers.
        void OnFavouritesLabelChanged(RoutedPropertyChangedEventArgs<String> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        // CLR wrapper over the routed event, so handlers can be attached with += or in XAML.
        public event RoutedPropertyChangedEventHandler<String> FavouritesLabelChanged
        {
            add
            {
                AddHandler(FavouritesLabelChangedEvent, value);
            }

            remove
            {
                RemoveHandler(FavouritesLabelChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style NoFavouritesTextStyle
        {
            get { return (Style)GetValue(NoFavouritesTextStyleProperty); }
            set { SetValue(NoFavouritesTextStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public String NoFavouritesText
        {
            get { return (String)GetValue(NoFavouritesTextProperty); }
            set { SetValue(NoFavouritesTextProperty, value); }
        }

        // Same pattern as the favourites label, tagged with NoFavouritesTextChangedEvent.
        static void OnNoFavouritesTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (String)args.OldValue;
            var newValue = (String)args.NewValue;

            var eventArgs = new RoutedPropertyChangedEventArgs<String>(oldValue, newValue, NoFavouritesTextChangedEvent);

            treeFilter.OnNoFavouritesTextChanged(eventArgs);
        }

        void OnNoFavouritesTextChanged(RoutedPropertyChangedEventArgs<String> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<String> NoFavouritesTextChanged
        {
            add
            {
                AddHandler(NoFavouritesTextChangedEvent, value);
            }

            remove
            {
                RemoveHandler(NoFavouritesTextChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public IEnumerable FavouritesSource
        {
            get { return (IEnumerable)GetValue(FavouritesSourceProperty); }
            set { SetValue(FavouritesSourceProperty, value); }
        }

        // Besides republishing the change, a new favourites collection forces IsFiltering to false
        // before the event is raised, closing the results grid if it was open. IsFilteringChanged
        // defers its work to the dispatcher, so the close starts only after
        // FavouritesSourceChanged has been raised.
        static void OnFavouritesSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (IEnumerable)args.OldValue;
            var newValue = (IEnumerable)args.NewValue;

            treeFilter.SetValue(IsFilteringProperty, false);

            var eventArgs = new RoutedPropertyChangedEventArgs<IEnumerable>(oldValue, newValue, FavouritesSourceChangedEvent);

            treeFilter.OnFavouritesSourceChanged(eventArgs);
        }

        void OnFavouritesSourceChanged(RoutedPropertyChangedEventArgs<IEnumerable> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<IEnumerable> FavouritesSourceChanged
        {
            add
            {
                AddHandler(FavouritesSourceChangedEvent, value);
            }

            remove
            {
                RemoveHandler(FavouritesSourceChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FavouritesListStyle
        {
            get { return (Style)GetValue(FavouritesListStyleProperty); }
            set { SetValue(FavouritesListStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public DataTemplate FavouritesItemTemplate
        {
            get { return (DataTemplate)GetValue(FavouritesItemTemplateProperty); }
            set { SetValue(FavouritesItemTemplateProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FavouritesItemContainerStyle
        {
            get { return (Style)GetValue(FavouritesItemContainerStyleProperty); }
            set { SetValue(FavouritesItemContainerStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public ICommand ToggleFavouriteCommand
        {
            get { return (ICommand)GetValue(ToggleFavouriteCommandProperty); }
            set { SetValue(ToggleFavouriteCommandProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public ICommand FavouritesFolderSelectCommand
        {
            get { return FavouritesFolderSelectCommandProperty == null ? (ICommand)GetValue(SelectCommandProperty) : (ICommand)GetValue(FavouritesFolderSelectCommandProperty); }
            set { SetValue(FavouritesFolderSelectCommandProperty, value); }
        }

        #endregion

        #region Filter

        // Defaults to false and binds two-way by default, so a binding without an explicit mode
        // carries changes made by typing back to its source. Every change runs IsFilteringChanged.
        public static readonly DependencyProperty IsFilteringProperty = DependencyProperty.Register(
                nameof(IsFiltering),
                typeof (Boolean),
                typeof (TreeFilter),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsFilteringChanged));

        // Raised at the end of each deferred IsFilteringChanged pass, after any visual state
        // change has been requested.
        public static readonly RoutedEvent FilteringChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(FilteringChanged),
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof (TreeFilter));

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Boolean IsFiltering
        {
            get { return (Boolean)GetValue(IsFilteringProperty); }
            set { SetValue(IsFilteringProperty, value); }
        }

        public event RoutedEventHandler FilteringChanged
        {
            add
            {
                AddHandler(FilteringChangedEvent, value);
            }

            remove
            {
                RemoveHandler(FilteringChangedEvent, value);
            }
        }

        // Runs the show/hide work on the dispatcher at Background priority instead of inside the
        // property change, so it comes after pending layout and render work. In animated mode,
        // turning on drops any pending hide handler, makes the grid visible, resets it off-screen
        // and enters SlideListIn. Turning off moves focus to the control, arms the storyboard's
        // Completed handler (or hides at once when there is no storyboard) and enters
        // SlideListOut. Without animation the grid is shown or collapsed immediately and
        // ShowList/HideList is used.
        static void IsFilteringChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter) obj;

            Action action = delegate()
            {
                var filteredList = treeFilter._partResults;

                if (args.NewValue != args.OldValue)
                {
                    if (treeFilter.IsAnimated)
                    {
                        if ((bool) args.NewValue)
                        {
                            // Removing the handler first means a close still animating when
                            // filtering restarts cannot collapse the reopened grid when its
                            // storyboard completes, and the handler is never attached twice.
                            if (treeFilter._hideListStoryboard != null)
                                treeFilter._hideListStoryboard.Completed -= treeFilter.HideListStoryboard_Completed;

                            filteredList.Visibility = Visibility.Visible;

                            treeFilter.AnimateList(treeFilter.AnimationDirection, treeFilter.IsAnimated);
                        }
                        else
                        {
                            treeFilter.Focus();

                            // The handler is attached before the state change below, so a
                            // storyboard started by that change is observed. The grid stays
                            // visible until Completed fires.
                            if (treeFilter._hideListStoryboard != null)
                                treeFilter._hideListStoryboard.Completed += treeFilter.HideListStoryboard_Completed;
                            else
                                treeFilter.HideList();
                        }

                        // Closing slides out and opening slides in.
                        VisualStateManager.GoToState(treeFilter, !(Boolean)args.NewValue ? SlideListOutState : SlideListInState, true);
                    }
                    else
                    {
                        if ((bool) args.NewValue)
                            filteredList.Visibility = Visibility.Visible;
                        else
                        {
                            // Without animation, focus goes to the filter box when it exists. The
                            // control takes focus itself only when the results grid is also
                            // absent.
                            if (treeFilter._partFilter != null)
                                treeFilter._partFilter.Focus();
                            else if (filteredList == null)
                                treeFilter.Focus();

                            // With no storyboard to wait for, the grid collapses and
                            // ClosingFinished fires at once.
                            treeFilter.HideList();
                        }

                        VisualStateManager.GoToState(treeFilter, !(Boolean) args.NewValue ? HideListState : ShowListState, true);
                    }
                }

                // Raised on every pass, whichever branch ran.
                treeFilter.RaiseEvent(new RoutedEventArgs(FilteringChangedEvent));
            };

            treeFilter.Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }

        // Style for the filter text box, typed as ExtendedTextBox on the class.
        public static readonly DependencyProperty FilterTextStyleProperty = DependencyProperty.Register(
                nameof(FilterTextStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Watermark string for the filter box; it has no change callback.
        public static readonly DependencyProperty FilterTextWatermarkProperty = DependencyProperty.Register(
                nameof(FilterTextWatermark),
                typeof (String),
                typeof (TreeFilter));

        // Filter string exposed to bindings. Its callback can push a new value into the filter
        // box.
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register(
                nameof(FilterText),
                typeof (String),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnFilterTextChanged));

        public static readonly RoutedEvent FilterTextChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(FilterTextChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<String>),
                typeof (TreeFilter));

        // Command exposed for clearing the filter, with no default value.
        public static readonly DependencyProperty ClearFilterCommandProperty = DependencyProperty.Register(
                nameof(ClearFilterCommand),
                typeof (ICommand),
                typeof (TreeFilter),
                new UIPropertyMetadata(null));

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FilterTextStyle
        {
            get { return (Style)GetValue(FilterTextStyleProperty); }
            set { SetValue(FilterTextStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public String FilterTextWatermark
        {
            get { return (String)GetValue(FilterTextWatermarkProperty); }
            set { SetValue(FilterTextWatermarkProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public String FilterText
        {
            get { return (String)GetValue(FilterTextProperty); }
            set { SetValue(FilterTextProperty, value); }
        }

        // Copies a new FilterText into the filter box only when the box exists, both values are
        // non-null, they differ, and the box shows neither of them. Example: old "ab", new "abc"
        // with the box showing "abc" does nothing. Old "ab", new "x" with an empty box writes "x",
        // which fires TextChanged and starts filtering. An assignment from a null old value never
        // reaches the box. In every case FilterTextChanged is raised afterwards.
        static void OnFilterTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (String)args.OldValue;
            var newValue = (String)args.NewValue;

            if (treeFilter._partFilter != null && oldValue != null && newValue != null)
                if (!oldValue.Equals(newValue) && !newValue.Equals(treeFilter._partFilter.Text) && !oldValue.Equals(treeFilter._partFilter.Text))
                    treeFilter._partFilter.Text = newValue;

            var eventArgs = new RoutedPropertyChangedEventArgs<String>(oldValue, newValue, FilterTextChangedEvent);

            treeFilter.OnFilterTextChanged(eventArgs);
        }

        void OnFilterTextChanged(RoutedPropertyChangedEventArgs<String> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<String> FilterTextChanged
        {
            add
            {
                AddHandler(FilterTextChangedEvent, value);
            }

            remove
            {
                RemoveHandler(FilterTextChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public ICommand ClearFilterCommand
        {
            get { return (ICommand)GetValue(ClearFilterCommandProperty); }
            set { SetValue(ClearFilterCommandProperty, value); }
        }

        #endregion

        #region Folders

        public static readonly DependencyProperty FoldersLabelStyleProperty = DependencyProperty.Register(
                nameof(FoldersLabelStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Text for the folder tree heading, republished as FoldersLabelChanged on each change.
        public static readonly DependencyProperty FoldersLabelProperty = DependencyProperty.Register(
                nameof(FoldersLabel),
                typeof (String),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnFoldersLabelChanged));

        public static readonly RoutedEvent FoldersLabelChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(FoldersLabelChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<String>),
                typeof (TreeFilter));

        // Items for the folder tree. A new collection ends filtering.
        public static readonly DependencyProperty FoldersSourceProperty = DependencyProperty.Register(
                nameof(FoldersSource),
                typeof (IEnumerable),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnFoldersSourceChanged));

        public static readonly RoutedEvent FoldersSourceChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(FoldersSourceChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<IEnumerable>),
                typeof (TreeFilter));

        // Style, item template and container style for the folder tree, typed as TreeView and
        // TreeViewItem on the class.
        public static readonly DependencyProperty FoldersStyleProperty = DependencyProperty.Register(
                nameof(FoldersStyle),
                typeof (Style),
                typeof (TreeFilter));

        public static readonly DependencyProperty FoldersItemTemplateProperty = DependencyProperty.Register(
                nameof(FoldersItemTemplate),
                typeof (DataTemplate),
                typeof (TreeFilter));

        public static readonly DependencyProperty FoldersItemContainerStyleProperty = DependencyProperty.Register(
                nameof(FoldersItemContainerStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Command exposed for selecting a folder, with no default value.
        public static readonly DependencyProperty SelectCommandProperty = DependencyProperty.Register(
                nameof(SelectCommand),
                typeof (ICommand),
                typeof (TreeFilter),
                new UIPropertyMetadata(null));

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FoldersLabelStyle
        {
            get { return (Style)GetValue(FoldersLabelStyleProperty); }
            set { SetValue(FoldersLabelStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public String FoldersLabel
        {
            get { return (String)GetValue(FoldersLabelProperty); }
            set { SetValue(FoldersLabelProperty, value); }
        }

        // Same pattern as the favourites label, tagged with FoldersLabelChangedEvent.
        static void OnFoldersLabelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (String)args.OldValue;
            var newValue = (String)args.NewValue;

            var eventArgs = new RoutedPropertyChangedEventArgs<String>(oldValue, newValue, FoldersLabelChangedEvent);

            treeFilter.OnFoldersLabelChanged(eventArgs);
        }

        void OnFoldersLabelChanged(RoutedPropertyChangedEventArgs<String> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<String> FoldersLabelChanged
        {
            add
            {
                AddHandler(FoldersLabelChangedEvent, value);
            }

            remove
            {
                RemoveHandler(FoldersLabelChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public IEnumerable FoldersSource
        {
            get { return (IEnumerable)GetValue(FoldersSourceProperty); }
            set { SetValue(FoldersSourceProperty, value); }
        }

        // As with the favourites source, a new folder collection forces IsFiltering to false
        // before FoldersSourceChanged is raised.
        static void OnFoldersSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (IEnumerable)args.OldValue;
            var newValue = (IEnumerable)args.NewValue;

            treeFilter.SetValue(IsFilteringProperty, false);

            var eventArgs = new RoutedPropertyChangedEventArgs<IEnumerable>(oldValue, newValue, FoldersSourceChangedEvent);

            treeFilter.OnFoldersSourceChanged(eventArgs);
        }

        void OnFoldersSourceChanged(RoutedPropertyChangedEventArgs<IEnumerable> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<IEnumerable> FoldersSourceChanged
        {
            add
            {
                AddHandler(FoldersSourceChangedEvent, value);
            }

            remove
            {
                RemoveHandler(FoldersSourceChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FoldersStyle
        {
            get { return (Style)GetValue(FoldersStyleProperty); }
            set { SetValue(FoldersStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public DataTemplate FoldersItemTemplate
        {
            get { return (DataTemplate)GetValue(FoldersItemTemplateProperty); }
            set { SetValue(FoldersItemTemplateProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FoldersItemContainerStyle
        {
            get { return (Style)GetValue(FoldersItemContainerStyleProperty); }
            set { SetValue(FoldersItemContainerStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public ICommand SelectCommand
        {
            get { return (ICommand)GetValue(SelectCommandProperty); }
            set { SetValue(SelectCommandProperty, value); }
        }

        #endregion

        #region Results

        public static readonly DependencyProperty ResultsLabelStyleProperty = DependencyProperty.Register(
                nameof(ResultsLabelStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Heading text for the results grid, republished as ResultsLabelChanged.
        public static readonly DependencyProperty ResultsLabelProperty = DependencyProperty.Register(
                nameof(ResultsLabel),
                typeof (String),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnResultsLabelChanged));

        public static readonly RoutedEvent ResultsLabelChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(ResultsLabelChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<String>),
                typeof (TreeFilter));

        public static readonly DependencyProperty NoResultsStyleProperty = DependencyProperty.Register(
                nameof(NoResultsStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Text for the no-results label, republished as NoResultsChanged.
        public static readonly DependencyProperty NoResultsProperty = DependencyProperty.Register(
                nameof(NoResults),
                typeof (String),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnNoResultsChanged));

        public static readonly RoutedEvent NoResultsChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(NoResultsChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<String>),
                typeof (TreeFilter));

        // Collection shown in the results grid. Its callback may end filtering, depending on the
        // filter box's text.
        public static readonly DependencyProperty FilteredSourceProperty = DependencyProperty.Register(
                nameof(FilteredSource),
                typeof (IEnumerable),
                typeof (TreeFilter),
                new FrameworkPropertyMetadata(null, OnFilteredSourceChanged));

        public static readonly RoutedEvent FilteredSourceChangedEvent = EventManager.RegisterRoutedEvent(
                nameof(FilteredSourceChanged),
                RoutingStrategy.Bubble,
                typeof (RoutedPropertyChangedEventHandler<IEnumerable>),
                typeof (TreeFilter));

        public static readonly DependencyProperty FilteredListStyleProperty = DependencyProperty.Register(
                nameof(FilteredListStyle),
                typeof (Style),
                typeof (TreeFilter));

        public static readonly DependencyProperty FilteredItemTemplateProperty = DependencyProperty.Register(
                nameof(FilteredItemTemplate),
                typeof (DataTemplate),
                typeof (TreeFilter));

        public static readonly DependencyProperty FilteredItemContainerStyleProperty = DependencyProperty.Register(
                nameof(FilteredItemContainerStyle),
                typeof (Style),
                typeof (TreeFilter));

        // Command exposed for selecting a folder from the filtered results, with no default value.
        public static readonly DependencyProperty FilteredFolderSelectCommandProperty = DependencyProperty.Register(
                nameof(FilteredFolderSelectCommand),
                typeof (ICommand),
                typeof (TreeFilter),
                new UIPropertyMetadata(null));

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style ResultsLabelStyle
        {
            get { return (Style)GetValue(ResultsLabelStyleProperty); }
            set { SetValue(ResultsLabelStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public String ResultsLabel
        {
            get { return (String)GetValue(ResultsLabelProperty); }
            set { SetValue(ResultsLabelProperty, value); }
        }

        // Same pattern as the favourites label, tagged with ResultsLabelChangedEvent.
        static void OnResultsLabelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (String)args.OldValue;
            var newValue = (String)args.NewValue;

            var eventArgs = new RoutedPropertyChangedEventArgs<String>(oldValue, newValue, ResultsLabelChangedEvent);

            treeFilter.OnResultsLabelChanged(eventArgs);
        }

        void OnResultsLabelChanged(RoutedPropertyChangedEventArgs<String> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<String> ResultsLabelChanged
        {
            add
            {
                AddHandler(ResultsLabelChangedEvent, value);
            }

            remove
            {
                RemoveHandler(ResultsLabelChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style NoResultsStyle
        {
            get { return (Style)GetValue(NoResultsStyleProperty); }
            set { SetValue(NoResultsStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public String NoResults
        {
            get { return (String)GetValue(NoResultsProperty); }
            set { SetValue(NoResultsProperty, value); }
        }

        // Same pattern, tagged with NoResultsChangedEvent.
        static void OnNoResultsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (String)args.OldValue;
            var newValue = (String)args.NewValue;

            var eventArgs = new RoutedPropertyChangedEventArgs<String>(oldValue, newValue, NoResultsChangedEvent);

            treeFilter.OnNoResultsChanged(eventArgs);
        }

        void OnNoResultsChanged(RoutedPropertyChangedEventArgs<String> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<String> NoResultsChanged
        {
            add
            {
                AddHandler(NoResultsChangedEvent, value);
            }

            remove
            {
                RemoveHandler(NoResultsChangedEvent, value);
            }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public IEnumerable FilteredSource
        {
            get { return (IEnumerable)GetValue(FilteredSourceProperty); }
            set { SetValue(FilteredSourceProperty, value); }
        }

        // Republishes results changes as FilteredSourceChanged. Unlike the favourites and folder
        // sources, it can leave filtering on. Before a template has been applied _partFilter is
        // null, so every new collection ends filtering.
        static void OnFilteredSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var treeFilter = (TreeFilter)obj;

            var oldValue = (IEnumerable)args.OldValue;
            var newValue = (IEnumerable)args.NewValue;

            // A new results collection ends filtering only when the filter box holds no text, so
            // results that arrive while the user is typing stay shown.
            if (treeFilter._partFilter == null || System.String.IsNullOrWhiteSpace(treeFilter._partFilter.Text))
                treeFilter.SetValue(IsFilteringProperty, false);

            var eventArgs = new RoutedPropertyChangedEventArgs<IEnumerable>(oldValue, newValue, FilteredSourceChangedEvent);

            treeFilter.OnFilteredSourceChanged(eventArgs);
        }

        void OnFilteredSourceChanged(RoutedPropertyChangedEventArgs<IEnumerable> args)
        {
            if (args == null)
                return;

            RaiseEvent(args);
        }

        public event RoutedPropertyChangedEventHandler<IEnumerable> FilteredSourceChanged
        {
            add
            {
                AddHandler(FilteredSourceChangedEvent, value);
            }

            remove
            {
                RemoveHandler(FilteredSourceChangedEvent, value);
            }
        }

        // Style, item template and container style for the results list, typed as ExtendedListBox
        // and ExtendedListBoxItem on the class.
        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FilteredListStyle
        {
            get { return (Style)GetValue(FilteredListStyleProperty); }
            set { SetValue(FilteredListStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public DataTemplate FilteredItemTemplate
        {
            get { return (DataTemplate)GetValue(FilteredItemTemplateProperty); }
            set { SetValue(FilteredItemTemplateProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public Style FilteredItemContainerStyle
        {
            get { return (Style)GetValue(FilteredItemContainerStyleProperty); }
            set { SetValue(FilteredItemContainerStyleProperty, value); }
        }

        [Bindable(true)]
        [Localizability(LocalizationCategory.None)]
        public ICommand FilteredFolderSelectCommand
        {
            get { return FilteredFolderSelectCommandProperty == null ? (ICommand)GetValue(SelectCommandProperty) : (ICommand)GetValue(FilteredFolderSelectCommandProperty); }
            set { SetValue(FilteredFolderSelectCommandProperty, value); }
        }

        #endregion
    }
}
