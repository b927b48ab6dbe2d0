using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Windows.Shell;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Evrania.Services.Outlook.UI.Core
{
    /// <summary>
    /// Interaction logic for PopupWindow.xaml
    /// </summary>
    public partial class PopupWindow
    {
        /// <summary>
        /// Pack URI of the icon embedded in the Core modules assembly; it is loaded once per window
        /// in the constructor.
        /// </summary>
        private const string AppIconUrl = "pack://application:,,,/Evrania.Services.Outlook.UI.Modules.Core;component/Assets/app.ico";

        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger<PopupWindow>();

        /// <summary>
        /// Win32 message and system command ids; each SC_ value is compared for exact equality with
        /// the whole of wParam in the hook.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MINIMIZE = 0xf020;
        private const int SC_MAXIMIZE = 0xf030;

        /// <summary>
        /// Dependency Property to configure enable/disable the minimize button to a given value.
        /// Default is to show the button.
        /// </summary>
        public static DependencyProperty CanMinimizeProperty =
            DependencyProperty.Register(
                "CanMinimize",
                typeof(bool),
                typeof(PopupWindow),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Dependency Property to configure enable/disable the maximize button to a given value.
        /// Default is to show the button.
        /// </summary>
        public static DependencyProperty CanMaximizeProperty =
            DependencyProperty.Register(
                "CanMaximize",
                typeof(bool),
                typeof(PopupWindow),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Dependency Property to configure enable/disable the Help button to a given value.
        /// Default is to show the button.
        /// </summary>
        public static DependencyProperty ShowHelpProperty =
            DependencyProperty.Register(
                "ShowHelp",
                typeof(bool),
                typeof(PopupWindow),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// The hook delegate is kept in a field because RemoveHook in Dispose must be given the
        /// same delegate instance that AddHook received.
        /// </summary>
        private HwndSourceHook _hook;
        private HwndSource _hwndSource;

        /// <summary>
        /// Initializes a new instance of the Evrania.Services.Outlook.UI.Core.PopupWindow class.
        /// </summary>
        public PopupWindow()
        {
            // Borderless frame with no glass and square corners; only the top 5 device-independent
            // pixels act as the caption, so the custom title bar must handle dragging itself.
            var chrome = new WindowChrome()
            {
                GlassFrameThickness = new Thickness(0),
                CornerRadius = new CornerRadius(0),
                CaptionHeight = 5
            };

            // The chrome is attached only after InitializeComponent has run, so it applies to the
            // window as the markup built it.
            InitializeComponent();

            WindowChrome.SetWindowChrome(this, chrome);

            // The guard skips building the log message when debug logging is off.
            if (Log.IsDebugEnabled)
            {
                Log.Debug($"Initializing Hooks");
            }

            // We want to wait until source initialization before overriding the base Window.WndProc method.
            this.SourceInitialized += PopupWindow_SourceInitialized;

            Icon = WindowServiceBase.GetAppIcon(AppIconUrl);
        }

        /// <summary>
        /// Dispose this window and all it's resources.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing keeps a disposed window that was never shown from installing the hook
            // later.
            this.SourceInitialized -= PopupWindow_SourceInitialized;

            // Both fields stay null when SourceInitialized never fired or FromHwnd returned no
            // source; in that case there is nothing to remove.
            if (_hwndSource != null && _hook != null)
            {
                _hwndSource.RemoveHook(_hook);
            }
        }

        /// <summary>
        /// Event to be raised when the HelpButton is clicked
        /// </summary>
        public event EventHandler HelpRequested;

        /// <summary>
        /// Window handle
        /// </summary>
        public static IntPtr WindowHandle { get; private set; }

        /// <summary>
        /// Parent window handle
        /// </summary>
        internal IntPtr ParentWindowHandle { get; set; }

        /// <summary>
        /// The native handle only exists from SourceInitialized on. WindowHandle is static, so
        /// every popup overwrites it and it holds the handle of the last popup initialized.
        /// </summary>
        private void PopupWindow_SourceInitialized(object sender, EventArgs e)
        {
            var handle = new WindowInteropHelper(this).Handle;
            _hwndSource = HwndSource.FromHwnd(handle);
            WindowHandle = handle;

            // hook into native win32 message loop
            _hwndSource?.AddHook(_hook ?? (_hook = PopupWindow_wWindowHook));
        }

        /// <summary>
        /// This is needed in the event of an alt F4 call to close the window.
        /// </summary>
        /// <param name="hwnd">  Window handle </param>
        /// <param name="msg">   message Id </param>
        /// <param name="wParam"> </param>
        /// <param name="lParam"> </param>
        /// <param name="handled"> </param>
        /// <returns> </returns>
        private IntPtr PopupWindow_wWindowHook(
                       IntPtr hwnd,
                       int msg,
                       IntPtr wParam,
                       IntPtr lParam,
                       ref bool handled)
        {
            // The shared window procedure runs first. If it marks the message handled, the
            // minimize and maximize checks below are skipped, and its result is returned either
            // way.
            IntPtr result = Win32.WindowProc(hwnd, msg, wParam, lParam, ref handled);

            if (!handled) // if the message hasn't been handled prior
            {
                // if required
                if (msg == WM_SYSCOMMAND)
                {
                    // one of the system supplied menu commands selected.
                    int command = wParam.ToInt32();

                    // if it is a minimize command and the minimize button shouldn't be visible...
                    if (command == SC_MINIMIZE)
                    {
                        // Setting handled swallows SC_MINIMIZE, so the window cannot be minimized
                        // through the system menu or keyboard even when the title bar button is
                        // bypassed.
                        if (!CanMinimize)
                        {
                            // message no further processing.
                            handled = true;
                        }
                    }
                    else if (command == SC_MAXIMIZE)
                    {
                        // Same rule as minimize: with CanMaximize false, SC_MAXIMIZE never reaches
                        // the default handling.
                        if (!CanMaximize)
                        {
                            // message no further processing.
                            handled = true;
                        }
                    }
                }
            }

            // Return the result of whatever the base window proc returned.
            return result;
        }

        /// <summary>
        /// Gets or sets whether the Minimize button in the window title bar is shown (or can be clicked?). If this
        /// property is false, the combined Maximize and Minimize button will not be visible to the user. This is
        /// the built-in approach designed to control whether the user can minimize the window.
        ///
        /// However, this can be overruled! For example, alt-tab does not always honor this setting.
        /// In that scenario, system menu messages
        /// processed in PopupWindow_wWindowHook can be ignored to prevent minimize operations.
        /// </summary>
        [Bindable(true)]
        public bool CanMinimize
        {
            get { return (bool)GetValue(CanMinimizeProperty); }
            set { SetValue(CanMinimizeProperty, value); }
        }

        /// <summary>
        /// See explaination for CanMinimize - this works exactly the same way.
        /// </summary>
        [Bindable(true)]
        public bool CanMaximize
        {
            get { return (bool)GetValue(CanMaximizeProperty); }
            set { SetValue(CanMaximizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the Help button is visible in the window title bar.
        /// </summary>
        [Bindable(true)]
        public bool ShowHelp
        {
            get { return (bool)GetValue(ShowHelpProperty); }
            set { SetValue(ShowHelpProperty, value); }
        }

        private void WindowTitleBarView_OnHelpClick(object sender, RoutedEventArgs e)
        {
            // With no subscribers nothing happens; a fresh EventArgs is sent each time.
            HelpRequested?.Invoke(this, new EventArgs());
        }
    }
}
