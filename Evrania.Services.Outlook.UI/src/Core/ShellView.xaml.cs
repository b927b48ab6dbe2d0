/*
 * A WPF shell window, exported through MEF, that draws its own chrome and filters native window
 * messages. The constructor defers the message hook to SourceInitialized, when a native handle
 * exists; the handler stores the handle and registers ShellViewWindowHook, and Dispose removes it.
 * The hook turns close requests into closing child windows and hiding the shell, and blocks
 * minimizing when the title bar forbids it. Title bar clicks open help through the service locator
 * and are logged as analytics through the view model that MEF injects as DataContext.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Outlook.Ttp;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Windows.Shell;
using CommonServiceLocator;

namespace Evrania.Services.Outlook.UI.Core
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    [Export]
    public partial class ShellView : Window
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly ILog Log = Logging.Log.Default.GetLogger<ShellView>();

        private const string appIconUrl = "pack://application:,,,/Evrania.Services.Outlook.UI.Modules.Core;component/Assets/app.ico";

        private const int WM_CLOSE = 0x10;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MINIMIZE = 0xf020;

        /// <summary>
        /// Kept so Dispose can remove the same delegate instance that was added, and so a repeated
        /// SourceInitialized reuses it instead of creating another.
        /// </summary>
        private HwndSourceHook _hook;
        private HwndSource _hwndSource;
        /// <summary>
        /// Static and overwritten on each SourceInitialized, so with several ShellView instances it
        /// holds the handle of the last one initialized.
        /// </summary>
        public static IntPtr WindowHandle { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellView"/> class.
        /// </summary>
        public ShellView()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Initialize the WindowChrome");
            }

            // No glass frame or rounded corners; only the top 5 device-independent pixels act as
            // the draggable caption.
            var chrome = new WindowChrome()
            {
                GlassFrameThickness = new Thickness(0),
                CornerRadius = new CornerRadius(0),
                CaptionHeight = 5
            };

            InitializeComponent();

            WindowChrome.SetWindowChrome(this, chrome);

            if (Log.IsDebugEnabled)
            {
                Log.Debug($"Initializing Hooks");
            }

            // We want to wait until source initialization before overriding the base Window.WndProc method.
            SourceInitialized += ShellView_SourceInitialized;

            Icon = WindowServiceBase.GetAppIcon(appIconUrl);
        }

        /// <summary>
        /// Dispose the resources of this window when it's closed
        /// </summary>
        public void Dispose()
        {
            // If SourceInitialized never ran, both fields are still null and only the event
            // subscription is undone.
            SourceInitialized -= ShellView_SourceInitialized;

            if (_hwndSource != null && _hook != null)
            {
                _hwndSource.RemoveHook(_hook);
            }
        }

        private void ShellView_SourceInitialized(object sender, EventArgs e)
        {
            var handle = new WindowInteropHelper(this).Handle;
            _hwndSource = HwndSource.FromHwnd(handle);
            WindowHandle = handle;

            // hook into native win32 message loop
            _hwndSource?.AddHook(_hook ?? (_hook = ShellViewWindowHook));
        }

        private IntPtr ShellViewWindowHook(
                       IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Win32.WindowProc runs first; if it marks the message handled, the checks below are
            // skipped, and its result is returned unchanged even when this hook sets handled
            // itself.
            IntPtr result = Win32.WindowProc(hwnd, msg, wParam, lParam, ref handled);

            if (!handled)
            {
                switch (msg)
                {
                    // WM_CLOSE is always marked handled, so the close message never reaches
                    // default processing and the window is not destroyed; when CanClose is false
                    // the request is simply swallowed.
                    case WM_CLOSE:
                        if (this.WindowTitleBarView.CanClose)
                        {
                            var model = this.DataContext as ShellViewModel;
                            model?.CloseAllWindows();
                            Hide();
                        }
                        
                        handled = true;
                        break;
                    case WM_SYSCOMMAND:
                        // The command in wParam is compared to SC_MINIMIZE exactly, so any other
                        // system command passes through untouched.
                        int command = wParam.ToInt32();

                        if (command == SC_MINIMIZE && !this.WindowTitleBarView.CanMinimize)
                        {
                            handled = true;
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// MEF assigns the imported view model through this setter, so it becomes the DataContext;
        /// if DataContext is later replaced with another type, the getter returns null and the
        /// tracking calls below do nothing.
        /// </summary>
        [Import]
        private ShellViewModel ViewModel
        {
            get { return DataContext as ShellViewModel; }
            set { DataContext = value; }
        }

        private void WindowTitleBarView_OnHelpClick(object sender, RoutedEventArgs e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug($"Catching OnHelpClick in ShellWindow");
            }

            // Resolved on each click rather than stored, so a missing or null service just skips
            // opening help.
            var helpService = ServiceLocator.Current.GetInstance<IHelpService>();
            helpService?.OpenGeneralHelpWindow();

            ViewModel?.TrackEvent(new AnalyticsData(AnalyticEvents.HelpIconButtonMainWindowClicked));
            // Marking the routed event handled stops it from bubbling further.
            e.Handled = true;
        }

        private void WindowTitleBarView_OnMaximizing(object sender, RoutedEventArgs e)
        {
            // These title bar handlers only record analytics and do nothing else with the event.
            ViewModel?.TrackEvent(new AnalyticsData(AnalyticEvents.MaximizeButtonMainWindowClicked));
        }

        private void WindowTitleBarView_OnMinimizing(object sender, RoutedEventArgs e)
        {
            ViewModel?.TrackEvent(new AnalyticsData(AnalyticEvents.MinimizeButtonMainWindowClicked));
        }

        private void WindowTitleBarView_OnClosing(object sender, RoutedEventArgs e)
        {
            ViewModel?.TrackEvent(new AnalyticsData(AnalyticEvents.CloseButtonMainWindowClicked));
        }
    }
}
