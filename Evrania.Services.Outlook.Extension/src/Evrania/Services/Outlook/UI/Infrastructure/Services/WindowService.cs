/*
 * Declares the button-set enums and the IWindowService contract that UI code uses for windows and
 * messages. The contract covers opening Prism-navigated views as windows or typed-result dialogs,
 * or inside an Outlook ElementHost. It also covers tracking, closing, owning, parenting and
 * centering windows by native handle, and showing error, warning, information, confirmation and
 * question messages. Most calls come in pairs of overloads: one takes a WPF Window as the parent
 * and one takes a native handle.
 */
using Microsoft.Practices.Prism.Regions; // Provided by NuGet Microsoft.Practices.Prism.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms.Integration;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Chooses the set of buttons passed to the ShowWarning overload that returns a
    /// ButtonGroupResult.
    /// </summary>
    public enum ButtonGroup
    {
        YesNo,
        OkCancel,
        OkOnly,
        Custom
    }

    /// <summary>
    /// The button a user picked. Left and Right are the custom-text buttons of ShowQuestion.
    /// </summary>
    public enum ButtonGroupResult
    {
        Yes, 
        No, 
        Ok, 
        Cancel,
        Left,
        Right,
        // The question's first (left) button, the action asked about (015).
        Primary = Left
    }

    /// <summary>
    /// Button sets for the error and confirmation overloads. The later members are aliases that
    /// share the underlying values of the earlier ones.
    /// </summary>
    public enum ConfirmationButtons
    {
        YesNo,
        OkCancel,
        Ok,
        Cancel,
        Yes,
        No,
        Close,
        ReplyCancel,
        ForwardCancel,
        /// <summary>
        /// Because aliases share values, a switch cannot list both an alias and its target as
        /// cases, and ToString on such a value may return either name.
        /// </summary>
        OK = Ok,
        OKOnly = Ok,
        OKCancel = OkCancel,
        CancelOkay = OkCancel,
        CloseOnly = Close,
        ConfirmDismissReply = ReplyCancel,
        ConfirmDismissForward = ForwardCancel
    }

    /// <summary>
    /// Every optional parameter default below is compiled into each caller, so changing a default
    /// takes effect only after callers are rebuilt.
    /// </summary>
    public interface IWindowService
    {
        IntPtr ShellWindowHandle { get; }

        void ShowWindow(ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null);
        void ShowWindow(string uniqueWindowKey, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null);
        /// <summary>
        /// Unlike ShowDialog, this defaults to a resizable window. Callers that give no title or
        /// key use the shorter overloads.
        /// </summary>
        void ShowWindow(string uniqueWindowKey, string title, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null, SizeToContent sizeToContent = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.CanResize);
        /// <summary>
        /// Returns a value typed by the caller. By default it uses no parent handle (IntPtr.Zero)
        /// and a window that cannot be resized.
        /// </summary>
        TResult ShowDialog<TResult>(string uniqueWindowKey, string title, ViewNames viewName, NavigationParameters navigationParameters, Action helpRequestedAction = null, SizeToContent sizeOptions = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.NoResize, IntPtr parentWindow = default(IntPtr));

        void NavigateToOutlookRegion(ViewNames viewName, NavigationParameters navigationParameters, ElementHost elementHostContainer);

        void CloseAllWindows();

        void AddWindow(IntPtr windowHandle);
        void CloseWindow(IntPtr windowHandle);
        /// <summary>
        /// A width or height override of 0 is the default value, used when the caller gives no
        /// override for centering.
        /// </summary>
        void SetWindowOwner(IntPtr hWndOwnedWindow, IntPtr hWndOwner, bool centerWindow = false, int widthOverride = 0, int heightOverride = 0 );
        void SetWindowParent(IntPtr hWndChild, IntPtr hWndNewParent, bool centerWindow = false, int widthOverride = 0, int heightOverride = 0 );

        bool CenterWindow(IntPtr childWnd, Window window, int widthOverride = 0, int heightOverride = 0);
        /// <summary>
        /// Same as the Window overload but takes the target as a native handle, for windows that
        /// are not WPF objects.
        /// </summary>
        bool CenterWindow(IntPtr childWnd, IntPtr windowWnd, int widthOverride = 0, int heightOverride = 0);
        /// <summary>
        /// Asynchronous, and can be cancelled through the token. The parent Window is optional.
        /// </summary>
        Task CenterPrintPreviewDialog(CancellationToken cancellationToken, Window parentWindow = null);

        ButtonGroupResult ShowError(Exception error, string title, string message);
        void ShowError(string title, string message, Exception exception = null, ConfirmationButtons buttons = ConfirmationButtons.Ok, Action helpRequestedAction = null);
        void ShowError(string title, string message, Window parentWindow, Exception exception = null, ConfirmationButtons buttons = ConfirmationButtons.Ok, Action helpRequestedAction = null);
        /// <summary>
        /// A literal null as the third argument fits the Exception, Window and IntPtr? overloads
        /// alike, so such calls must cast or name the argument.
        /// </summary>
        void ShowError(string title, string message, IntPtr? parentWindow, Exception exception = null, ConfirmationButtons buttons = ConfirmationButtons.Ok, Action helpRequestedAction = null);
        void ShowWarning(string title, string message, Action helpRequestedAction = null);
        void ShowWarning(string title, string message, Window parentWindow, Action helpRequestedAction = null);
        void ShowWarning(string title, string message, IntPtr parentWindow, Action helpRequestedAction = null);
        void ShowMessage(string title, string message, Action helpRequestedAction = null);
        void ShowMessage(string title, string message, string details, Window parentWindow, Action helpRequestedAction = null);
        void ShowMessage(string title, string message, string details, IntPtr parentWindow, Action helpRequestedAction = null);
        void ShowInformation(string title, string message, Action helpRequestedAction = null);
        void ShowInformation(string title, string message, Window parentWindow, Action helpRequestedAction = null);
        void ShowInformation(string title, string message, IntPtr parentWindow, Action helpRequestedAction = null);
        bool ShowConfirmation(string title, string message, ConfirmationButtons buttons = ConfirmationButtons.OkCancel, Action helpRequestedAction = null);
        bool ShowConfirmation(string title, string message, Window parentWindow, ConfirmationButtons buttons = ConfirmationButtons.OkCancel, Action helpRequestedAction = null);
        bool ShowConfirmation(string title, string message, IntPtr parentWindow, ConfirmationButtons buttons = ConfirmationButtons.OkCancel, Action helpRequestedAction = null);
        bool ShowConfirmation(string title, string message, Window parentWindow, string confirmButtonText, string dismissButtonText, Action helpRequestedAction = null);
        bool ShowConfirmation(string title, string message, IntPtr parentWindow, string confirmButtonText, string dismissButtonText, Action helpRequestedAction = null);
        /// <summary>
        /// Unlike the void ShowWarning overloads, this one reports which button was chosen.
        /// </summary>
        ButtonGroupResult ShowWarning(string title, string message, ButtonGroup buttonGroup);
        ButtonGroupResult ShowQuestion(string title, string message, string customTextLeft, string customTextRight, IntPtr parentWindow);
        void ShowSuccess(string title, string message);
    }
}
