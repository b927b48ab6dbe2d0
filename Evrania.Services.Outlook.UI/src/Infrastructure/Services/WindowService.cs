using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using Microsoft.Practices.Prism.Regions;

using Microsoft.Windows.Shell;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.WindowsApi;

using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using FlowDirection = System.Windows.FlowDirection;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Visibility = System.Windows.Visibility;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Default Implementation of IWindowService
    /// </summary>
    [Export(typeof(IWindowService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WindowService : WindowServiceBase, IDisposable
    {
        /// <summary>
        /// Win32 close message, sent to unmanaged windows so they close through their normal close
        /// path.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;

        private IntPtr _printDialogHandle;
        private string _internalWindowsPrintClassName;

        /// <summary>
        /// Default Constructor
        /// </summary>
        [ImportingConstructor]
        public WindowService(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;

            // Keyed by the unique window key. Popups shown without a key are stored under a fresh
            // GUID, so they cannot be found again by key.
            WindowList = new Dictionary<string, Window>();
            UnmanagedWindowList = new List<IntPtr>();
        }

        /// <summary>
        /// Navigates to the OutlookRegion, the ViewModel for host View, OutlookView.xaml, will be created if doesn't exist already.
        /// </summary>
        /// <param name="viewName">View Name to navigate</param>
        /// <param name="navigationParameters">Optional Navigation Parameters</param>
        /// <param name="elementHostContainer">ElementHost container instance</param>
        public override void NavigateToOutlookRegion(ViewNames viewName, NavigationParameters navigationParameters, ElementHost elementHostContainer)
        {
            // A null host is ignored silently; nothing is created or navigated.
            if (elementHostContainer == null)
                return;

            var viewNameStr = viewName.ToString();
            var viewUri = new Uri(viewNameStr, UriKind.Relative);

            var outlookView = (elementHostContainer.Child) as OutlookView;

            IRegionManager outlookRegionManager = null;

            // On first use, builds the host view with its own scoped region manager. Later calls
            // reuse the region manager attached to the existing view.
            if (outlookView == null)
            {
                outlookView = new OutlookView()
                {
                    ViewModel = new OutlookViewModel(RegionManager, EventAggregator, this),
                    IsEnabled = true,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Stretch,
                    Visibility = Visibility.Visible
                };

                elementHostContainer.Child = outlookView;
                elementHostContainer.Dock = System.Windows.Forms.DockStyle.Fill;

                outlookRegionManager = RegionManager.CreateRegionManager();

                Microsoft.Practices.Prism.Regions.RegionManager.SetRegionManager(outlookView, outlookRegionManager);
                RegionManagerAware.SetRegionManagerAware(outlookView, outlookRegionManager);
            }
            else
            {
                // Prefers the RegionManagerAware value and falls back to the attached Prism region
                // manager.
                outlookRegionManager = RegionManagerAware.GetRegionManagerAware(outlookView) ?? Microsoft.Practices.Prism.Regions.RegionManager.GetRegionManager(outlookView);
            }

            if (outlookRegionManager != null)
            {
                //Navigate to the destination region
                outlookRegionManager.RequestNavigate("OutlookRegion", viewUri, navigationParameters);
            }
        }

        /// <summary>
        /// Shell MainWindow's window handle
        /// </summary>
        public override IntPtr ShellWindowHandle => ShellView.WindowHandle;

        /// <summary>
        /// This is the main method of the service, it takes a ViewName and NavigationParametres and displays the Window in an ExternalRegion
        /// </summary>
        /// <param name="viewName">ViewName of the region to be shown in the window</param>
        /// <param name="navigationParameters">Navigation parameters to be passed down the region</param>
        /// <param name="helpRequestedAction">Optional action to add Help button to popup</param>
        public override void ShowWindow(ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null)
        {
            ShowWindow(null, null, viewName, navigationParameters, helpRequestedAction);
        }

        /// <summary>
        /// This is the main method of the service, it takes a ViewName and NavigationParametres and displays the Window in an ExternalRegion
        /// A Unique Window key must be passed to handle Window Activation when already open.
        /// </summary>
        /// <param name="uniqueWindowKey">Unique Window key for Window Activation handling</param>
        /// <param name="viewName">ViewName of the region to be shown in the window</param>
        /// <param name="navigationParameters">Navigation parameters to be passed down the region</param>
        /// <param name="helpRequestedAction">Optional action to add Help button to popup</param>
        public override void ShowWindow(string uniqueWindowKey, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null)
        {
            ShowWindow(uniqueWindowKey, null, viewName, navigationParameters, helpRequestedAction);
        }

        /// <summary>
        /// This is the main method of the service, it takes a ViewName and NavigationParametres and displays the Window in an ExternalRegion
        /// A Unique Window key must be passed to handle Window Activation when already open.
        /// </summary>
        /// <param name="uniqueWindowKey">Unique Window key for Window Activation handling</param>
        /// <param name="title">Window Title</param>
        /// <param name="viewName">ViewName of the region to be shown in the window</param>
        /// <param name="navigationParameters">Navigation parameters to be passed down the region</param>
        /// <param name="helpRequestedAction">Optional action to add Help button to popup</param>
        /// <param name="sizeOptions">Window Size to content</param>
        /// <param name="resizeMode">Window Size Mode</param>
        public override void ShowWindow(string uniqueWindowKey, string title, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null, 
                                        SizeToContent sizeOptions = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.CanResize)
        {
            // If the service already has this window cached and open then just return it
            if (!string.IsNullOrWhiteSpace(uniqueWindowKey) && WindowList.ContainsKey(uniqueWindowKey))
            {
                // An open window with the same key is focused rather than duplicated. No new
                // navigation takes place and the parameters passed in are ignored.
                WindowList[uniqueWindowKey].Focus();
                return;
            }

            var popupWindow = new PopupWindow { Tag = uniqueWindowKey };

            if (!string.IsNullOrWhiteSpace(title))
                popupWindow.Title = title;

            // Add event handler to capture the closing of the popup
            popupWindow.Closing += Shell_Closing;

            popupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindow.SizeToContent = sizeOptions;
            popupWindow.ResizeMode = resizeMode;
            var chrome = new WindowChrome
            {
                GlassFrameThickness = new Thickness(0),
                CornerRadius = new CornerRadius(0),
                CaptionHeight = 5,
            };

            WindowChrome.SetWindowChrome(popupWindow, chrome);

            if (helpRequestedAction != null)
                popupWindow.HelpRequested += (s, e) => helpRequestedAction();

            // We need to create a new Region Manager for each of the popupWindow containers so any ActiveAware operation will be confined to its region
            var popupRegion = RegionManager.CreateRegionManager();

            Microsoft.Practices.Prism.Regions.RegionManager.SetRegionManager(popupWindow, popupRegion);
            RegionManagerAware.SetRegionManagerAware(popupWindow, popupRegion);

            var viewUri = new Uri(viewName.ToString(), UriKind.Relative);

            popupRegion.RequestNavigate("ExternalRegion", viewUri, navigationParameters);

            // We need to hook in to the close of this window so when close is called by the view itself close the window.
            // This is not the Closing event above for dealing with the close button press.
            var popupView = (popupRegion.Regions["ExternalRegion"].GetView(viewName.ToString())) as FrameworkElement;
            // The result its view publishes (the views that close themselves answer with a bool) closes this
            // window. The subscription holds a reference to the window.
            EventAggregator.GetEvent<PopupViewResultEvent<bool>>().Subscribe(payload => { popupWindow.Close(); }, ThreadOption.PublisherThread, false, payload => payload.ViewName == viewName);

            popupWindow.Show();

            // Keyless windows still get tracked so that CloseAllWindows can close them. They get a
            // random key, but the window's Tag stays null or blank.
            if(string.IsNullOrWhiteSpace(uniqueWindowKey))
                uniqueWindowKey = Guid.NewGuid().ToString();

            if (!WindowList.ContainsKey(uniqueWindowKey))
                WindowList.Add(uniqueWindowKey, popupWindow);
        }

        /// <summary>
        /// This is the main method of the dialog service, it takes a ViewName and NavigationParametres and displays the Window in an DialogRegion
        /// </summary>
        /// <param name="uniqueWindowKey">Window identifier</param>
        /// <param name="title">Window title</param>
        /// <param name="viewName">View name</param>
        /// <param name="navigationParameters">Navigation parameters</param>
        /// <param name="helpRequestedAction">Help Action</param>
        /// <param name="sizeOptions">Window size to content</param>
        /// <param name="resizeMode">Window Size mode</param>
        /// <param name="parentWindow"></param>
        /// <returns>Dialog result</returns>
        public override TResult ShowDialog<TResult>(string uniqueWindowKey, string title, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null,
                                       SizeToContent sizeOptions = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.NoResize, IntPtr parentWindow = default(IntPtr))
        {
            TResult dialogResult = default(TResult);
            // Runs synchronously on the UI dispatcher, so the result is available when Invoke
            // returns, even when called from another thread.
            Application.Current.Dispatcher.Invoke(() => { dialogResult = ShowDialogUi<TResult>(uniqueWindowKey, title, viewName, navigationParameters, helpRequestedAction, sizeOptions, resizeMode, parentWindow); });

            return dialogResult;
        }

        private TResult ShowDialogUi<TResult>(string uniqueWindowKey, string title, ViewNames viewName, 
                                               NavigationParameters navigationParameters, Action helpRequestedAction, 
                                               SizeToContent sizeOptions, ResizeMode resizeMode, IntPtr parentWindow)
        {
            // Dialogs require a key because it is used as the WindowList entry that Shell_Closing
            // removes via Tag.
            if (string.IsNullOrWhiteSpace(uniqueWindowKey))
                throw new ArgumentNullException(nameof(uniqueWindowKey));

            var popupWindow = new PopupWindow { Tag = uniqueWindowKey };
            // Creates the HWND now, before the dialog is shown, so that the owner can be set on it
            // at line 415.
            var popupWindowHandle = new WindowInteropHelper(popupWindow).EnsureHandle();

            if (!string.IsNullOrWhiteSpace(title))
                popupWindow.Title = title;

         
            if (parentWindow == IntPtr.Zero)
            {
                if (Application.Current.Windows.Count > 0)
                {
                    // Looks for the most recent active, visible WPF window other than the new
                    // popup, to use as the dialog's parent.
                    var lastActive = Application.Current.Windows.OfType<Window>().LastOrDefault(w => !Equals(w, popupWindow) && w.IsActive && w.IsVisible);

                    if (lastActive != null)
                    {
                        var wih = new WindowInteropHelper(lastActive);
                        parentWindow = wih.Handle;
                    }
                }
            }

            // A stale or destroyed handle falls back to the process main window. That handle may
            // itself be zero.
            if (parentWindow == IntPtr.Zero || !IsWindow(parentWindow))
            {
                parentWindow = Process.GetCurrentProcess().MainWindowHandle;
            }

            if (parentWindow != IntPtr.Zero && IsIconic(parentWindow))
            {
                // 9 is the restore command for ShowWindow, so a minimized parent is restored
                // before the dialog is centred over it.
                ShowWindow(parentWindow, 9);
            }

            popupWindow.ParentWindowHandle = parentWindow;

            // Add event handler to capture the closing of the popup
            popupWindow.Closing += Shell_Closing;

            popupWindow.SizeToContent = sizeOptions;
            popupWindow.ResizeMode = resizeMode;

            // A dialog that cannot be resized is also given no minimize or maximize button.
            popupWindow.CanMinimize = resizeMode != ResizeMode.NoResize;
            popupWindow.CanMaximize = resizeMode != ResizeMode.NoResize;


            popupWindow.ShowHelp = helpRequestedAction != null;

            SetWindowOwner(popupWindowHandle, parentWindow);

            var chrome = new WindowChrome
            {
                GlassFrameThickness = new Thickness(0),
                CornerRadius = new CornerRadius(0),
                CaptionHeight = 5,
            };

            WindowChrome.SetWindowChrome(popupWindow, chrome);

            if (helpRequestedAction != null)
                popupWindow.HelpRequested += (s, e) => helpRequestedAction();

            // We need to create a new Region Manager for each of the popupWindow containers so any ActiveAware operation will be confined to its region
            var popupRegion = RegionManager.CreateRegionManager();

            Microsoft.Practices.Prism.Regions.RegionManager.SetRegionManager(popupWindow, popupRegion);
            RegionManagerAware.SetRegionManagerAware(popupWindow, popupRegion);

            var viewUri = new Uri(viewName.ToString(), UriKind.Relative);

            popupRegion.RequestNavigate("ExternalRegion", viewUri, navigationParameters);

            if (!WindowList.ContainsKey(uniqueWindowKey))
                WindowList.Add(uniqueWindowKey, popupWindow);

            // With a parent, centring waits until Loaded, when the window has its final size.
            // Without one, the window is centred on the screen.
            if (parentWindow != IntPtr.Zero)
            {
                popupWindow.Loaded += PopupWindowOnLoaded;
            }
            else
            {
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            var dialogResult = default(TResult);

            // Filtered by view name, so only results from this dialog's view close it. A null
            // payload still closes the dialog but leaves the default result.
            EventAggregator.GetEvent<PopupViewResultEvent<TResult>>().Subscribe(payload =>
            {
                if (payload != null)
                    dialogResult = payload.Result;
                popupWindow.Close();
            }, ThreadOption.PublisherThread, false, payload => payload.ViewName == viewName);

            // Blocks until the dialog closes. The result is filled in by the subscription above
            // before Close runs.
            popupWindow.ShowDialog();

            // Detached after the dialog closes, so a later load of the same window does not centre
            // it again.
            popupWindow.Loaded -= PopupWindowOnLoaded;

            return dialogResult;
        }

        private void PopupWindowOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var window = sender as PopupWindow;
            if (window != null && window.ParentWindowHandle != IntPtr.Zero)
            {
                var hwnd = new WindowInteropHelper(window).Handle;
                var centerResult = CenterWindow(hwnd, window.ParentWindowHandle);

                // If centring fails, falls back to WPF owner-based placement.
                if(!centerResult)
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>
        /// Centers a child window (Window or UserControl) based on it's parent Window.
        /// </summary>
        /// <param name="childWnd">Child Window Handle</param>
        /// <param name="window">Parent WPF Window</param>
        /// <param name="widthOverride">Overrides the width of the child window</param>
        /// <param name="heightOverride">Overrides the height of the child window</param>
        /// <returns>Bool indicating success</returns>
        public override bool CenterWindow(IntPtr childWnd, Window window, int widthOverride = 0, int heightOverride = 0)
        {
            if (childWnd != IntPtr.Zero && window != null)
            {
                var wih = new WindowInteropHelper(window);
                var ownerWnd = wih.Handle;

                return CenterWindow(childWnd, ownerWnd, widthOverride, heightOverride);
            }

            return false;
        }

        /// <summary>
        /// Centers a child window (Window or UserControl) based on it's owner Window.
        /// </summary>
        /// <param name="childWnd">Child Window Handle</param>
        /// <param name="ownerWnd">Owner Window Handle</param>
        /// <param name="widthOverride">Overrides the width of the child window</param>
        /// <param name="heightOverride">Overrides the height of the child window</param>
        /// <returns>Bool indicating success</returns>
        public override bool CenterWindow(IntPtr childWnd, IntPtr ownerWnd, int widthOverride = 0, int heightOverride = 0)
        {
            RECT ownerRc;
            RECT childRc;

            if (ownerWnd != IntPtr.Zero && childWnd != IntPtr.Zero 
                                        && GetWindowRect(ownerWnd, out ownerRc) 
                                        && GetWindowRect(childWnd, out childRc))
            {
                var ownerW = ownerRc.Right - ownerRc.Left;
                var ownerH = ownerRc.Bottom - ownerRc.Top;

                // An override of zero or less means the child's current size is used.
                var childW = widthOverride <= 0 ? childRc.Right - childRc.Left : widthOverride;
                var childH = heightOverride <= 0 ? childRc.Bottom - childRc.Top : heightOverride;

                // Determine offset of the child window.
                double top = ownerRc.Top + ((ownerH / 2.0) - (childH / 2.0));

                // Clamped so the child never starts above or left of the virtual screen origin.
                if (top < 0.0)
                    top = 0.0;

                double left = ownerRc.Left + ((ownerW / 2.0) - (childW / 2.0));

                if (left < 0.0)
                    left = 0.0;

                try
                {
                    var screen = System.Windows.Forms.Screen.FromHandle(ownerWnd);

                    Rectangle taskbarRect;
                    Win32.TaskbarPosition taskbarPosition;
                    bool autohide;
                    bool alwaysOnTop;

                    var hasTaskbarInfo = Win32.GetTaskbarInfo(out taskbarRect, out taskbarPosition, out autohide, out alwaysOnTop);

                    var newTop = (int) top;

                    // A child taller than the working area is pinned to the top and shrunk to fit.
                    // When it only overflows the bottom edge, it is re-centred vertically.
                    if (childH > screen.WorkingArea.Height)
                    {
                        newTop = screen.WorkingArea.Top;
                        childH = screen.WorkingArea.Height;
                    }
                    else if (top + childH > screen.WorkingArea.Bottom)
                    {
                        // Worked example: a working area at top 0 of height 1040 and a child height
                        // of 600 give 0 + (1040 - 600) / 2 = 220, measured from the working area's
                        // top, so a monitor offset from the primary one is kept.
                        newTop = screen.WorkingArea.Top + (screen.WorkingArea.Height - childH) / 2;
                    }

                    var newLeft = (int) left;

                    if (childW > screen.WorkingArea.Width)
                    {
                        newLeft = screen.WorkingArea.Left;
                        childW = screen.WorkingArea.Width;
                    }
                    else if (left + childW > screen.WorkingArea.Right)
                    {
                        newLeft = screen.WorkingArea.Left + (screen.WorkingArea.Width - childW) / 2;
                    }

                    // Only a taskbar that is not always on top, at the top or left edge, pushes
                    // the window past its far edge.
                    if (hasTaskbarInfo && !alwaysOnTop)
                    {
                        if (taskbarPosition == Win32.TaskbarPosition.Top && newTop < taskbarRect.Top + taskbarRect.Height)
                        {
                            newTop = taskbarRect.Top + taskbarRect.Height;
                        }

                        if (taskbarPosition == Win32.TaskbarPosition.Left && newLeft < taskbarRect.Left + taskbarRect.Width)
                        {
                            newLeft = taskbarRect.Left + taskbarRect.Width;
                        }
                    }

                    // Passing the owner as the insert-after handle places the child just below it
                    // in z-order. The asynchronous flag keeps the call from blocking on the
                    // child's thread.
                    SetWindowPos(childWnd, ownerWnd, newLeft, newTop, childW, childH, SetWindowPosFlags.SWP_ASYNCWINDOWPOS);

                    return true;
                }
                catch (Exception e)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error(string.Format("PopupWindowOnLoaded(): Could not get Screen for Window Handle:{0} - {1}", ownerWnd, e.Message));
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This method handles the shell closing when the windows closes the shell window is deactivated and closes and the last window in the chain is actived.
        /// </summary>
        /// <param name="sender">Sending Object</param>
        /// <param name="e">EventArgs</param>
        void Shell_Closing(object sender, EventArgs e)
        {
            var window = sender as Window;

            if (window == null)
                return;

            // Remove the event handler on the closed window
            window.Closed -= Shell_Closing;

            // Remove the window from the window list
            if (window.Tag is string uniqueWindowKey && !string.IsNullOrWhiteSpace(uniqueWindowKey) && WindowList.ContainsKey(uniqueWindowKey))
                WindowList.Remove(uniqueWindowKey);

            if (!UnmanagedWindowList.Any())
                return;

            var parentWindowHandle = new WindowInteropHelper(window).Handle;

            // Each matching entry is sent a close message and then removed from the list in the
            // same pass.
            UnmanagedWindowList.RemoveAll(childWindow => RemoveUnmanagedWindow(childWindow, parentWindowHandle));
        }

        private bool RemoveUnmanagedWindow(IntPtr childWindow, IntPtr parentWindow)
        {
            if (GetParent(childWindow) != parentWindow)
                return false;
            // Close it
            CloseUnmanagedWindow(childWindow);

            // Remove from in use list
            return true;
        }

        #region Close Unmanaged Modal Window

        private void CloseUnmanagedWindow(IntPtr windowHandle)
        {
            if (windowHandle == IntPtr.Zero)
                return;

            SendMessage(windowHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        #endregion

        /// <summary>
        /// Adds a window to the WindowServices unmanaged list
        /// </summary>
        /// <param name="windowHandle">Window Handle</param>
        public override void AddWindow(IntPtr windowHandle)
        {
            // Zero and duplicate handles are ignored, so each handle gets at most one close
            // message.
            if (windowHandle == IntPtr.Zero || UnmanagedWindowList.Contains(windowHandle))
                return;

            UnmanagedWindowList.Add(windowHandle);
        }

        /// <summary>
        /// Sets window owner
        /// </summary>
        /// <param name="hWndOwnedWindow">Owned Window Handle</param>
        /// <param name="hWndOwner">Owner Window Handle</param>
        /// <param name="centerWindow">Indicates whether if window needs to be centered</param>
        /// <param name="widthOverride">Optional overriden Window Width</param>
        /// <param name="heightOverride">Optional overriden Window Height</param>
        public override void SetWindowOwner(IntPtr hWndOwnedWindow, IntPtr hWndOwner, bool centerWindow = false, int widthOverride = 0, int heightOverride = 0)
        {
            if (hWndOwnedWindow == IntPtr.Zero || hWndOwner == IntPtr.Zero)
                return;
            // -8 is the owner index for SetWindowLong. This sets the owner, not a child parent, so
            // the window stays top-level but follows its owner.
            SetWindowLong(hWndOwnedWindow, -8, hWndOwner);
            if (centerWindow)
                CenterWindow(hWndOwnedWindow, hWndOwner, widthOverride, heightOverride);
        }

        /// <summary>
        ///  Changes the parent window of the specified child window.
        /// </summary>
        /// <param name="hWndChild">The handle to the child window.</param>
        /// <param name="hWndNewParent">The handle to the new parent window. If this parameter is NULL, the desktop window becomes the new parent window. If this parameter is HWND_MESSAGE, the child window becomes a message-only window</param>
        /// <param name="centerWindow">Indicates whether if window needs to be centered</param>
        /// <param name="widthOverride">Optional overriden Window Width</param>
        /// <param name="heightOverride">Optional overriden Window Height</param>
        public override void SetWindowParent(IntPtr hWndChild, IntPtr hWndNewParent, bool centerWindow = false, int widthOverride = 0, int heightOverride = 0)
        {
            if (hWndChild == IntPtr.Zero || hWndNewParent == IntPtr.Zero)
                return;
            SetParent(hWndChild, hWndNewParent);
            if (centerWindow)
                CenterWindow(hWndChild, hWndNewParent, widthOverride, heightOverride);
        }

        /// <summary>
        /// Close a window based on its handle.
        /// </summary>
        /// <param name="windowHandle">Window Handle to close</param>
        public override void CloseWindow(IntPtr windowHandle)
        {
            // Close it
            CloseUnmanagedWindow(windowHandle);

            // Remove from in use list
            if (UnmanagedWindowList.Contains(windowHandle))
                UnmanagedWindowList.Remove(windowHandle);
        }

        /// <summary>
        /// Close registered WPF external Windows and unmanaged windows
        /// </summary>
        public override void CloseAllWindows()
        {
            if (WindowList.Any())
            {
                // Iterates over a copy because Close raises Closing, and Shell_Closing removes
                // entries from WindowList.
                foreach (var window in WindowList.Values.ToList())
                {
                    window.Close();
                }

                WindowList.Clear();
            }

            if (!UnmanagedWindowList.Any())
                return;

            foreach (var widnowHandle in UnmanagedWindowList)
            {
                CloseUnmanagedWindow(widnowHandle);
            }

            UnmanagedWindowList.Clear();
        }

        /// <summary>
        /// Closes all windows of the service
        /// </summary>
        public void Dispose()
        {
            CloseAllWindows();
        }

        #region CenterPrintPreviewDialog

        async Task<IntPtr> FindLastWindowsPrintDialogAsync(CancellationToken cancellationToken, int timeout = 7500)
        {
            //Busy loop to check if Office Print Preview opened and show up;
            //Break after 7500ms without found in Print Preview, going to be shown up after 1s or 2s;
            var printPreviewHandle = await Task.WhenAny(FindLastWindowsPrintDialogTask(cancellationToken),
                         Task.Delay(timeout, cancellationToken).ContinueWith(delayTask => IntPtr.Zero, cancellationToken));

            return printPreviewHandle.Result;
        }

        Task<IntPtr> FindLastWindowsPrintDialogTask(CancellationToken cancellationToken)
        {
            return Task.Run(async () =>
            {
                IntPtr handle;
                do
                {
                    handle = IntPtr.Zero;
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // another thread decided to cancel
                        handle = IntPtr.Zero;
                        break;
                    }

                    // First tries the caption from the current resource culture, then the caption
                    // for the user's default UI language.
                    _internalWindowsPrintClassName = Resources.IE_PrintPreviewDialogTitle;

                    handle = FindWindow(null, _internalWindowsPrintClassName);

                    /* Resources IE_PrintPreviewDialogTitle from assets project are not taking account user language. (Try to use InstalledUICulture)
                    When user Office production language is different the language used on IE_PrintPreviewDialogTitle assets, 
                    the print dialog window is never found.
                    Define the right language by the userDefaultUILanguage.
                    */
                    if (handle == IntPtr.Zero)
                    {
                        // If GetUserDefaultUILanguage gives an id that CultureInfo rejects, the
                        // installed UI culture is used instead.
                        var culture = CultureInfo.InstalledUICulture;

                        try
                        {
                            var userDefaultUILanguage = GetUserDefaultUILanguage();
                            culture = new CultureInfo(userDefaultUILanguage);
                        }
                        catch
                        {
                        }
                        _internalWindowsPrintClassName = Resources.ResourceManager.GetString("IE_PrintPreviewDialogTitle", culture);

                        handle = FindWindow(null, _internalWindowsPrintClassName);
                    }

                    // Polls every 100 ms. Cancelling during the delay ends the task with a
                    // cancellation rather than a zero result.
                    await Task.Delay(100, cancellationToken);

                } while (handle == IntPtr.Zero);

                // found it so break the loop
                return handle;

            }, cancellationToken);

        }

        /// <summary>
        /// Hooks into Windows Print Preview Window and show it up in the center of the calling window based on the parent window
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="parentWindow"></param>
        public override async Task CenterPrintPreviewDialog(CancellationToken cancellationToken, Window parentWindow = null)
        {
            const int popupMinimalWidth = 600;
            // These values are passed as size overrides, so the print preview is resized to 600 by
            // 800 while it is centred.
            const int popupMinimalHeight = 800;

            _printDialogHandle = await FindLastWindowsPrintDialogAsync(cancellationToken);

            var parentHandle = IntPtr.Zero;

            try
            {
                if (parentWindow != null)
                {
                    //Get main window from handle
                    var wih = new WindowInteropHelper(parentWindow);
                    parentHandle = wih.Handle;
                }
            }
            finally
            {
                // If The provided window handle from calling process is not found or is empty, replace by the ShellView;
                if (parentHandle == IntPtr.Zero)
                {
                    // Falls back to the shell window when no caller window was given or its handle
                    // is not yet created.
                    parentHandle = ShellWindowHandle;
                }
            }

            // Zero means the dialog was not found within the timeout, and it is left where it is.
            if (_printDialogHandle != IntPtr.Zero)
            {
                SetWindowOwner(_printDialogHandle, parentHandle, true, popupMinimalWidth, popupMinimalHeight);
            }
        }

        #endregion
    }
}
