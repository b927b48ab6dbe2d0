/*
 * Draws a custom title bar with help, minimize, maximize, restore and close buttons, and supports
 * drag-to-move and a double-click toggle. Each button first raises a bubbling routed event, so an
 * ancestor can set Handled and take over the action. If no ancestor handles it, the bar acts on
 * its parent Window. The parent is found through GetParentByType once the control is initialized
 * or loaded. From then on, the window's StateChanged calls HandleButtonStateChange to show the
 * buttons that fit the new state. Boolean dependency properties, all defaulting to true, switch
 * single buttons on or off when they change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Window = System.Windows.Window;

namespace Evrania.Services.Outlook.UI.Core
{
    /// <summary>
    /// Interaction logic for WindowTitleBarView.xaml
    /// </summary>
    public partial class WindowTitleBarView
    {
        #region Dependency Properties

        #region Log

        /// <summary>
        /// Used only to trace state changes in HandleButtonStateChange.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger<WindowTitleBarView>();

        #endregion

        #region WindowReference

        /// <summary>
        /// Window hosting this bar, found on initialization or on Loaded. While it is null, the
        /// click handlers only raise their routed events, and double-click and drag change nothing.
        /// </summary>
        private Window _parentWindow;

        #endregion

        #region Title

        /// <summary>
        /// Caption for the bar with default text "Title". The metadata passes no change callback,
        /// so nothing in this class reacts when the value changes.
        /// </summary>
        public static DependencyProperty TitleProperty = DependencyProperty.Register(
             "Title",
             typeof(string),
             typeof(WindowTitleBarView),
             new FrameworkPropertyMetadata("Title", null)
        );

        [Bindable(true)]
        [Category("Text")]
        [Localizability(LocalizationCategory.Label)]
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        #endregion

        #region ShowHelp
        /// <summary>
        /// Defaults to true; its callback shows or collapses HelpButton when the value changes, and
        /// no other method in this class touches HelpButton.
        /// </summary>
        public static DependencyProperty ShowHelpProperty = DependencyProperty.Register(
            "ShowHelp",
            typeof(Boolean),
            typeof(WindowTitleBarView),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnShowHelpChanged)
        );

        [Bindable(true)]
        public bool ShowHelp
        {
            get { return (bool)GetValue(ShowHelpProperty); }
            set { SetValue(ShowHelpProperty, value); }
        }

        /// <summary>
        /// d is the instance whose property changed; the as cast skips any other type, and
        /// e.NewValue is the boxed bool. Example: setting ShowHelp to false collapses HelpButton so
        /// it takes no layout space.
        /// </summary>
        private static void OnShowHelpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var titleBarView = d as WindowTitleBarView;
            if (titleBarView != null)
            {
                titleBarView.HelpButton.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region CanMinimize
        /// <summary>
        /// Toggles MinimizeButton on change; HandleButtonStateChange also reads it for the Normal
        /// and Maximized states, so it is reapplied on each window state change.
        /// </summary>
        public static DependencyProperty CanMinimizeProperty = DependencyProperty.Register(
            "CanMinimize",
            typeof(Boolean),
            typeof(WindowTitleBarView),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnCanMinimizeChanged)
        );

        [Bindable(true)]
        public bool CanMinimize
        {
            get { return (bool)GetValue(CanMinimizeProperty); }
            set { SetValue(CanMinimizeProperty, value); }
        }

        private static void OnCanMinimizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var titleBarView = d as WindowTitleBarView;
            if (titleBarView != null)
            {
                titleBarView.MinimizeButton.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region CanMaximize

        /// <summary>
        /// Toggles MaximizeButton on change. It is reapplied for the Normal state by
        /// HandleButtonStateChange and also gates the double-click toggle.
        /// </summary>
        public static DependencyProperty CanMaximizeProperty = DependencyProperty.Register(
            "CanMaximize",
            typeof(Boolean),
            typeof(WindowTitleBarView),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnCanMaximizeChanged)
        );

        private static void OnCanMaximizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var titleBarView = d as WindowTitleBarView;
            if (titleBarView != null)
            {
                titleBarView.MaximizeButton.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [Bindable(true)]
        public bool CanMaximize
        {
            get { return (bool)GetValue(CanMaximizeProperty); }
            set { SetValue(CanMaximizeProperty, value); }
        }
        #endregion
        
        #region CanRestore
        /// <summary>
        /// Shows or collapses RestoreButton only when the value changes. HandleButtonStateChange
        /// sets RestoreButton from the window state without reading this property, so the next
        /// state change decides its visibility again.
        /// </summary>
        public static DependencyProperty CanRestoreProperty = DependencyProperty.Register(
            "CanRestore",
            typeof(Boolean),
            typeof(WindowTitleBarView),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnCanRestoreChanged)
        );

        private static void OnCanRestoreChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var titleBarView = d as WindowTitleBarView;
            if (titleBarView != null)
            {
                titleBarView.RestoreButton.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [Bindable(true)]
        public bool CanRestore
        {
            get { return (bool)GetValue(CanRestoreProperty); }
            set { SetValue(CanRestoreProperty, value); }
        }
        #endregion

        #region CanCloseProperty
        /// <summary>
        /// Unlike the other flags, this one enables or disables CloseButton instead of hiding it,
        /// since HandleButtonStateChange always keeps the close button visible.
        /// </summary>
        public static DependencyProperty CanCloseProperty = DependencyProperty.Register(
           "CanClose",
           typeof(Boolean),
           typeof(WindowTitleBarView),
           new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnCanCloseChanged)
        );

        private static void OnCanCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var titleBarView = d as WindowTitleBarView;
            if (titleBarView != null)
            {
                titleBarView.CloseButton.IsEnabled = (bool)e.NewValue;
            }
        }

        public bool CanClose
        {
            get { return (bool)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }
        #endregion
        #endregion

        #region Events

        #region OnMinimizing Event

        /// <summary>
        /// Bubble routing lets an ancestor, such as the hosting window, listen for this event and
        /// set Handled to replace the default minimize.
        /// </summary>
        public static readonly RoutedEvent OnMinimizingEvent = EventManager.RegisterRoutedEvent("OnMinimizing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBarView));

        public event RoutedEventHandler OnMinimizing
        {
            add { AddHandler(OnMinimizingEvent, value); }
            remove { RemoveHandler(OnMinimizingEvent, value); }
        }

        /// <summary>
        /// The event is raised before acting, so listeners can cancel the default. It uses the
        /// clicked element as source, and the window is minimized only if no handler set Handled. A
        /// null sender does nothing at all.
        /// </summary>
        public void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                // Allow the parent window to take control of this event
                var newEventArgs = new RoutedEventArgs(OnMinimizingEvent, sender);
                RaiseEvent(newEventArgs);

                // Minimize the window
                if (_parentWindow != null && !newEventArgs.Handled)
                {
                    _parentWindow.WindowState = WindowState.Minimized;
                }                
            }
        }

        #endregion

        #region OnRestoring Event

        /// <summary>
        /// On restoring event
        /// </summary>
        public static readonly RoutedEvent OnRestoringEvent = EventManager.RegisterRoutedEvent("OnRestoring", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBarView));

        public event RoutedEventHandler OnRestoring
        {
            add { AddHandler(OnRestoringEvent, value); }
            remove { RemoveHandler(OnRestoringEvent, value); }
        }

        /// <summary>
        /// Same pattern as minimize: the OnRestoring listeners run first, and an unhandled event
        /// sets the parent to WindowState.Normal.
        /// </summary>
        public void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                // Allow the parent window to take control of this event
                var newEventArgs = new RoutedEventArgs(OnRestoringEvent, sender);
                RaiseEvent(newEventArgs);

                // Restore the window
                if (_parentWindow != null && !newEventArgs.Handled)
                {
                    _parentWindow.WindowState = WindowState.Normal;
                }
            }
        }

        #endregion

        #region OnMaximizing Event

        /// <summary>
        /// On maximizing event
        /// </summary>
        public static readonly RoutedEvent OnMaximizingEvent = EventManager.RegisterRoutedEvent("OnMaximizing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBarView));

        public event RoutedEventHandler OnMaximizing
        {
            add { AddHandler(OnMaximizingEvent, value); }
            remove { RemoveHandler(OnMaximizingEvent, value); }
        }

        /// <summary>
        /// Same pattern as minimize: the OnMaximizing listeners run first, and an unhandled event
        /// sets the parent to WindowState.Maximized.
        /// </summary>
        public void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                // Allow the parent window to take control of this event
                var newEventArgs = new RoutedEventArgs(OnMaximizingEvent, sender);
                RaiseEvent(newEventArgs);

                // Maximize the window
                if (_parentWindow != null && !newEventArgs.Handled)
                {
                    _parentWindow.WindowState = WindowState.Maximized;
                }
            }
        }

        #endregion

        #region OnClosing Event
        public static readonly RoutedEvent OnClosingEvent = EventManager.RegisterRoutedEvent("OnClosing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBarView));

        public event RoutedEventHandler OnClosing
        {
            add { AddHandler(OnClosingEvent, value); }
            remove { RemoveHandler(OnClosingEvent, value); }
        }

        /// <summary>
        /// Same pattern as the other buttons; when unhandled it calls Window.Close, which still
        /// raises the window's own Closing event, where closing can be cancelled.
        /// </summary>
        public void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                // Allow the parent window to take control of this event
                var newEventArgs = new RoutedEventArgs(OnClosingEvent, sender);
                RaiseEvent(newEventArgs);

                // Close the window
                if (_parentWindow != null && !newEventArgs.Handled)
                {
                    _parentWindow.Close();
                }
            }
        }
        #endregion

        #region OnDoubleClick

        /// <summary>
        /// On double click event
        /// </summary>
        public static readonly RoutedEvent OnDoubleClickEvent = EventManager.RegisterRoutedEvent("OnDoubleClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBarView));

        public event RoutedEventHandler OnDoubleClick
        {
            add { AddHandler(OnDoubleClickEvent, value); }
            remove { RemoveHandler(OnDoubleClickEvent, value); }
        }

        /// <summary>
        /// Nothing happens, not even the routed event, while CanMaximize is false. When unhandled
        /// it toggles only between two states: Normal becomes Maximized, and any other state,
        /// Maximized or Minimized, becomes Normal.
        /// </summary>
        public void UserControl_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (sender != null && CanMaximize)
            {
                // Allow the parent window to take control of this event
                var newEventArgs = new RoutedEventArgs(OnDoubleClickEvent, sender);
                RaiseEvent(newEventArgs);

                // Toggle Maximized/Restored the window
                if (_parentWindow != null && !newEventArgs.Handled)
                {
                    _parentWindow.WindowState = _parentWindow.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
                }
            }
        }
        #endregion

        #region OnHelpClick Event

        public static readonly RoutedEvent OnHelpClickEvent = EventManager.RegisterRoutedEvent("OnHelpClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowTitleBarView));

        public event RoutedEventHandler OnHelpClick
        {
            add { AddHandler(OnHelpClickEvent, value); }
            remove { RemoveHandler(OnHelpClickEvent, value); }
        }

        /// <summary>
        /// Help has no built-in action; it only raises OnHelpClick, so without a listener a click
        /// has no effect.
        /// </summary>
        private void HelpButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                // Allow the parent window to take control of this event
                var newEventArgs = new RoutedEventArgs(OnHelpClickEvent, sender);
                RaiseEvent(newEventArgs);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Assigning true to flags that already default to true does not run their change
        /// callbacks, because dependency property callbacks fire only on a real change. The first
        /// button layout therefore comes from the Normal-state call below: minimize, maximize and
        /// close shown, restore collapsed.
        /// </summary>
        public WindowTitleBarView()
        {
            InitializeComponent();
            ShowHelp = true;
            CanMinimize = true;
            CanMaximize = true;
            CanClose = true;

            // Set the initial button states
            HandleButtonStateChange(WindowState.Normal);
        }

        #region Property Changed Events
        /// <summary>
        /// The first assignment, from null, is let through, and any later change of Content throws
        /// InvalidOperationException, keeping the bar's own layout in place.
        /// </summary>
        protected override void OnContentChanged(Object oldContent, Object newContent)
        {
            if (oldContent != null)
                throw new InvalidOperationException("You can’t change Content!");
        }

        /// <summary>
        /// Finds the parent window at once if already loaded, otherwise on Loaded. Only the Loaded
        /// path requires WindowStyle.None before syncing buttons and listening to StateChanged, and
        /// only it attaches drag-to-move. Even when the style check fails, _parentWindow is still
        /// assigned, so the click handlers can still act on that window.
        /// </summary>
        protected override void OnInitialized(EventArgs ignored)
        {
            base.OnInitialized(ignored);
            if (IsLoaded)
            {
                _parentWindow = this.GetParentByType<Window>();
                if (_parentWindow != null)
                {
                    HandleButtonStateChange(_parentWindow.WindowState);

                    // Listen for change events
                    _parentWindow.StateChanged += delegate { HandleButtonStateChange(_parentWindow.WindowState); };
                }
            }
            else
            {
                Loaded += delegate
                {
                    _parentWindow = this.GetParentByType<Window>();
                    if (_parentWindow != null && _parentWindow.WindowStyle == WindowStyle.None)
                    {
                        HandleButtonStateChange(_parentWindow.WindowState);

                        // Listen for change events
                        _parentWindow.StateChanged += delegate { HandleButtonStateChange(_parentWindow.WindowState); };
                    }
                    MouseDown += WindowTitleBarView_MouseDown;
                };
            }
        }
        #endregion

        #region Move Window
        /// <summary>
        /// Drags only for an unhandled left-button press whose source is the bar itself rather than
        /// a child element such as a button. DragMove needs the left button held down, which this
        /// check ensures. Setting Handled stops the press from bubbling further.
        /// </summary>
        private void WindowTitleBarView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_parentWindow != null)
            {
                if (e.Source != null && e.Source == this)
                {
                    if (e.ChangedButton == MouseButton.Left && !e.Handled)
                    {
                        _parentWindow.DragMove();
                        e.Handled = true;
                    }
                }
            }
        }
        #endregion

        #region Show/Hide Buttons
        /// <summary>
        /// Maps a window state to button visibilities. Example: Maximized with CanMinimize true
        /// shows minimize and restore and collapses maximize, while Normal with CanMaximize false
        /// shows only minimize and close. Minimized shows restore and maximize and collapses
        /// minimize without reading the flags. HelpButton is left as it is.
        /// </summary>
        internal void HandleButtonStateChange(WindowState windowState)
        {
            // Handle minimize/maximize/normal buttons states
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Raising event for '{0}' state change.", windowState.ToString());
            }

            switch (windowState)
            {
                case WindowState.Minimized:
                    MinimizeButton.Visibility = Visibility.Collapsed;
                    RestoreButton.Visibility = Visibility.Visible;
                    MaximizeButton.Visibility = Visibility.Visible;
                    break;
                case WindowState.Maximized:
                    MinimizeButton.Visibility = CanMinimize ? Visibility.Visible : Visibility.Collapsed;
                    RestoreButton.Visibility = Visibility.Visible;
                    MaximizeButton.Visibility = Visibility.Collapsed;
                    break;
                default:
                    MinimizeButton.Visibility = CanMinimize ? Visibility.Visible : Visibility.Collapsed;
                    RestoreButton.Visibility = Visibility.Collapsed;
                    MaximizeButton.Visibility = CanMaximize ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }

            // Close stays visible in every state; CanClose only changes whether it is enabled.
            CloseButton.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
