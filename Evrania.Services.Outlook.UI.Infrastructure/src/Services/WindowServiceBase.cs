using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Base type for window services. Derived classes supply the windows (popups, dialogs, the mail
    /// client's form regions) and the native window handling; the message boxes are built here on
    /// ShowDialog, as the default notification and confirmation views.
    /// </summary>
    public abstract class WindowServiceBase : IWindowService
    {
        protected static readonly ILog Log = Logging.Log.Default.GetLogger<WindowServiceBase>();

        #region Properties

        public IRegionManager RegionManager { get; protected set; }

        public IEventAggregator EventAggregator { get; protected set; }

        /// <summary>
        /// The WPF windows the service opened, by their unique window key.
        /// </summary>
        public Dictionary<string, Window> WindowList { get; protected set; }

        /// <summary>
        /// Native windows handed to the service (AddWindow), closed with their parent or on CloseAllWindows.
        /// </summary>
        public List<IntPtr> UnmanagedWindowList { get; protected set; }

        public abstract IntPtr ShellWindowHandle { get; }

        #endregion

        /// <summary>
        /// Loads a window icon from a pack URI.
        /// </summary>
        public static ImageSource GetAppIcon(string iconUrl)
        {
            return BitmapFrame.Create(new Uri(iconUrl, UriKind.RelativeOrAbsolute));
        }

        #region Windows

        public abstract void ShowWindow(ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null);

        public abstract void ShowWindow(string uniqueWindowKey, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null);

        public abstract void ShowWindow(string uniqueWindowKey, string title, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null,
                                        SizeToContent sizeOptions = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.CanResize);

        public abstract TResult ShowDialog<TResult>(string uniqueWindowKey, string title, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null,
                                                    SizeToContent sizeOptions = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.NoResize, IntPtr parentWindow = default(IntPtr));

        public abstract void NavigateToOutlookRegion(ViewNames viewName, NavigationParameters navigationParameters, ElementHost elementHostContainer);

        public abstract void CloseAllWindows();

        public abstract void AddWindow(IntPtr windowHandle);

        public abstract void CloseWindow(IntPtr windowHandle);

        public abstract void SetWindowOwner(IntPtr hWndOwnedWindow, IntPtr hWndOwner, bool centerWindow = false, int widthOverride = 0, int heightOverride = 0);

        public abstract void SetWindowParent(IntPtr hWndChild, IntPtr hWndNewParent, bool centerWindow = false, int widthOverride = 0, int heightOverride = 0);

        public abstract bool CenterWindow(IntPtr childWnd, Window window, int widthOverride = 0, int heightOverride = 0);

        public abstract bool CenterWindow(IntPtr childWnd, IntPtr ownerWnd, int widthOverride = 0, int heightOverride = 0);

        public abstract Task CenterPrintPreviewDialog(CancellationToken cancellationToken, Window parentWindow = null);

        #endregion

        #region Messages

        public ButtonGroupResult ShowError(Exception error, string title, string message)
        {
            ShowError(title, message, error);
            return ButtonGroupResult.Ok;
        }

        public void ShowError(string title, string message, Exception exception = null, ConfirmationButtons buttons = ConfirmationButtons.Ok, Action helpRequestedAction = null)
        {
            ShowError(title, message, (IntPtr?)null, exception, buttons, helpRequestedAction);
        }

        public void ShowError(string title, string message, Window parentWindow, Exception exception = null, ConfirmationButtons buttons = ConfirmationButtons.Ok, Action helpRequestedAction = null)
        {
            ShowError(title, message, GetHandle(parentWindow), exception, buttons, helpRequestedAction);
        }

        public void ShowError(string title, string message, IntPtr? parentWindow, Exception exception = null, ConfirmationButtons buttons = ConfirmationButtons.Ok, Action helpRequestedAction = null)
        {
            if (exception != null && Log.IsErrorEnabled)
            {
                Log.Error(message, exception);
            }

            ShowNotification(title, message, exception?.Message, parentWindow ?? IntPtr.Zero, buttons, helpRequestedAction);
        }

        public void ShowWarning(string title, string message, Action helpRequestedAction = null)
        {
            ShowWarning(title, message, IntPtr.Zero, helpRequestedAction);
        }

        public void ShowWarning(string title, string message, Window parentWindow, Action helpRequestedAction = null)
        {
            ShowWarning(title, message, GetHandle(parentWindow), helpRequestedAction);
        }

        public void ShowWarning(string title, string message, IntPtr parentWindow, Action helpRequestedAction = null)
        {
            ShowNotification(title, message, null, parentWindow, ConfirmationButtons.Ok, helpRequestedAction);
        }

        /// <summary>
        /// Yes/No and OK/Cancel ask with the confirmation view; any other group only tells, with OK.
        /// </summary>
        public ButtonGroupResult ShowWarning(string title, string message, ButtonGroup buttonGroup)
        {
            switch (buttonGroup)
            {
                case ButtonGroup.YesNo:
                    return ShowConfirmation(title, message, IntPtr.Zero, ConfirmationButtons.YesNo) ? ButtonGroupResult.Yes : ButtonGroupResult.No;
                case ButtonGroup.OkCancel:
                    return ShowConfirmation(title, message, IntPtr.Zero, ConfirmationButtons.OkCancel) ? ButtonGroupResult.Ok : ButtonGroupResult.Cancel;
                default:
                    ShowWarning(title, message);
                    return ButtonGroupResult.Ok;
            }
        }

        public void ShowMessage(string title, string message, Action helpRequestedAction = null)
        {
            ShowMessage(title, message, null, IntPtr.Zero, helpRequestedAction);
        }

        public void ShowMessage(string title, string message, string details, Window parentWindow, Action helpRequestedAction = null)
        {
            ShowMessage(title, message, details, GetHandle(parentWindow), helpRequestedAction);
        }

        public void ShowMessage(string title, string message, string details, IntPtr parentWindow, Action helpRequestedAction = null)
        {
            ShowNotification(title, message, details, parentWindow, ConfirmationButtons.Ok, helpRequestedAction);
        }

        public void ShowInformation(string title, string message, Action helpRequestedAction = null)
        {
            ShowInformation(title, message, IntPtr.Zero, helpRequestedAction);
        }

        public void ShowInformation(string title, string message, Window parentWindow, Action helpRequestedAction = null)
        {
            ShowInformation(title, message, GetHandle(parentWindow), helpRequestedAction);
        }

        public void ShowInformation(string title, string message, IntPtr parentWindow, Action helpRequestedAction = null)
        {
            ShowNotification(title, message, null, parentWindow, ConfirmationButtons.Ok, helpRequestedAction);
        }

        public void ShowSuccess(string title, string message)
        {
            ShowNotification(title, message, null, IntPtr.Zero, ConfirmationButtons.Ok, null);
        }

        public bool ShowConfirmation(string title, string message, ConfirmationButtons buttons = ConfirmationButtons.OkCancel, Action helpRequestedAction = null)
        {
            return ShowConfirmation(title, message, IntPtr.Zero, buttons, helpRequestedAction);
        }

        public bool ShowConfirmation(string title, string message, Window parentWindow, ConfirmationButtons buttons = ConfirmationButtons.OkCancel, Action helpRequestedAction = null)
        {
            return ShowConfirmation(title, message, GetHandle(parentWindow), buttons, helpRequestedAction);
        }

        public bool ShowConfirmation(string title, string message, IntPtr parentWindow, ConfirmationButtons buttons = ConfirmationButtons.OkCancel, Action helpRequestedAction = null)
        {
            var navigationParameters = new NavigationParameters
            {
                { NavigationParameterNames.DefaultConfirmationView_Content, message },
                { NavigationParameterNames.DefaultConfirmationView_ConfirmationButtons, buttons }
            };

            return ShowDialog<bool>(ViewNames.DefaultConfirmationView.ToString(), title, ViewNames.DefaultConfirmationView, navigationParameters, helpRequestedAction,
                                    SizeToContent.WidthAndHeight, ResizeMode.NoResize, parentWindow);
        }

        public bool ShowConfirmation(string title, string message, Window parentWindow, string confirmButtonText, string dismissButtonText, Action helpRequestedAction = null)
        {
            return ShowConfirmation(title, message, GetHandle(parentWindow), confirmButtonText, dismissButtonText, helpRequestedAction);
        }

        public bool ShowConfirmation(string title, string message, IntPtr parentWindow, string confirmButtonText, string dismissButtonText, Action helpRequestedAction = null)
        {
            var navigationParameters = new NavigationParameters
            {
                { NavigationParameterNames.DefaultConfirmationView_Content, message },
                { NavigationParameterNames.DefaultConfirmationView_ConfirmButtonText, confirmButtonText },
                { NavigationParameterNames.DefaultConfirmationView_DismissButtonText, dismissButtonText }
            };

            return ShowDialog<bool>(ViewNames.DefaultConfirmationView.ToString(), title, ViewNames.DefaultConfirmationView, navigationParameters, helpRequestedAction,
                                    SizeToContent.WidthAndHeight, ResizeMode.NoResize, parentWindow);
        }

        /// <summary>
        /// The left (confirm) button answers Left, the right (dismiss) button Right.
        /// </summary>
        public ButtonGroupResult ShowQuestion(string title, string message, string customTextLeft, string customTextRight, IntPtr parentWindow)
        {
            return ShowConfirmation(title, message, parentWindow, customTextLeft, customTextRight) ? ButtonGroupResult.Left : ButtonGroupResult.Right;
        }

        private void ShowNotification(string title, string message, string details, IntPtr parentWindow, ConfirmationButtons buttons, Action helpRequestedAction)
        {
            var navigationParameters = new NavigationParameters
            {
                { NavigationParameterNames.DefaultNotificationView_Content, message },
                { NavigationParameterNames.DefaultNotificationView_DetailContent, details },
                { NavigationParameterNames.DefaultNotificationView_ConfirmationButtons, buttons }
            };

            ShowDialog<bool>(ViewNames.DefaultNotificationView.ToString(), title, ViewNames.DefaultNotificationView, navigationParameters, helpRequestedAction,
                             SizeToContent.WidthAndHeight, ResizeMode.NoResize, parentWindow);
        }

        private static IntPtr GetHandle(Window window)
        {
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }

        #endregion

        #region Native methods

        [StructLayout(LayoutKind.Sequential)]
        protected struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [Flags]
        protected enum SetWindowPosFlags : uint
        {
            SWP_ASYNCWINDOWPOS = 0x4000
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        protected static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        protected static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags uFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        protected static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        protected static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        protected static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", SetLastError = true)]
        protected static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        protected static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        protected static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        protected static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("kernel32.dll")]
        protected static extern ushort GetUserDefaultUILanguage();

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        /// <summary>
        /// SetWindowLong for 32-bit processes, SetWindowLongPtr for 64-bit ones (user32 exports it only there).
        /// </summary>
        protected static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, nIndex, dwNewLong) : new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
        }

        #endregion
    }
}
