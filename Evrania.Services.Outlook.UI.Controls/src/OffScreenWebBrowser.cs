using Evrania.Logging;
using System;
using System.ComponentModel;
using System.Security;
using System.Windows;
using System.Windows.Forms;
using Host = Evrania.Services.Outlook.Extension.Common;

namespace Evrania.Services.Outlook.UI.Controls
{
    /// <summary>
    /// See article https://msdn.microsoft.com/en-us/library/ms752127.aspx for further information
    /// <para>
    /// NOTE: IFrame: As per support from MS unsupported - se reference article: https://support.microsoft.com/en-gb/help/942615/iframe-element-cannot-be-dynamically-added-to-the-dom-tree-of-an-ie-we
    /// then the following article https://stackoverflow.com/questions/44461868/can-i-block-an-iframe-in-the-webbrowser-control
    /// 
    /// WPF WebBrowser Control is based on IE7, and there is no full control over it, like forcing higher IE version or using Windows Sockets API to listen and handle requests.
    /// Despite the low score of this control at https://www.html5test.com/results.html, no other option is feasible. You could see that recent SO Q/As refer to this control:
    /// https://stackoverflow.com/questions/29489044/wpf-browser-control-is-not-loading-all-css , https://stackoverflow.com/questions/30217311/wpf-c-sharp-render-html-in-browser-control-separately, https://stackoverflow.com/questions/43905225/new-iframe-url-wont-show-in-wpf-webbrowser-control-in-c-sharp-is-it-even-possib
    /// Couldn't be able to support full css3 using WPF WebBrowser Control, because as already stated this control is based on IE7, which is a couple of years old. There were another Q/A about the related subject: 
    /// https://stackoverflow.com/questions/33750827/wpf-webbrowser-for-using-css3-animations and https://stackoverflow.com/questions/35714941/wpf-and-html-with-css3-animation-support, but I believe there's no standard way of implementing css animations in WPF WebBrowser Control.
    /// </para>
    /// </summary>
    public class OffScreenWebBrowser : IDisposable
    {
        /// <summary>
        /// Asserts that the print dialog is set to display before printing.
        /// </summary>
        /// <value>
        /// <b>true</b> (default) if the user wants to display a print dialog box; otherwise, <b>false</b> to indicate that no print dialog box is displayed. 
        /// This property may not be applicable to all derivatives of OffScreenWebBrowser.
        /// </value>
        /// <seealso cref="System.Boolean"/>
        private const bool DefaultShowPrintOptionsDialog = true;

        /// <summary>
        /// An instance of a logger registered for <see cref="OffScreenWebBrowser"/>.
        /// </summary>
        /// <value>
        /// Instance of <see cref="ILog"/> providing the logger for <see cref="OffScreenWebBrowser"/>.
        /// </value>
        /// <seealso cref="ILog"/>
        protected readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<OffScreenWebBrowser>();

        /// <summary>
        /// This is a Windows Forms WebBrowser. It is never placed in a form here and has a fixed
        /// 600 by 600 size.
        /// </summary>
        [SecurityCritical]
        protected WebBrowser NativeWebBrowserPart;

        [SecurityCritical]
        protected bool IsDisposed;

        public OffScreenWebBrowser()
        {
            ShowPrintOptionsDialog = DefaultShowPrintOptionsDialog;
            // This runs before the browser is created. With the empty default content, the setter
            // can only reach the about:blank branch, and its ?. makes that a no-op at this point.
            Context = DefaultHtmlContext;
            NativeWebBrowserPart = new WebBrowser
            {
                Height = 600,
                Width = 600
            };
            if (NativeWebBrowserPart != null)
            {
                if (Log.IsDebugEnabled) Log.Debug($"WEBBR: cTor called. Hooking events on {nameof(NativeWebBrowserPart)}.");
                NativeWebBrowserPart.Navigating += NativeWebBrowserPart_OnNavigatingCallback;
                NativeWebBrowserPart.Navigated += NativeWebBrowserPart_OnNavigatedCallback;
                NativeWebBrowserPart.DocumentCompleted += NativeWebBrowserPart_OnLoadCompletedCallback;
            }
        }

        /// <summary>
        /// The event names shift one step. Navigating is raised as BeforeNavigating, Navigated as
        /// Navigating, and DocumentCompleted as AfterNavigating. Each override runs before the
        /// subscribers, so a Cancel set by an override is visible to them.
        /// </summary>
        private void NativeWebBrowserPart_OnNavigatedCallback(object sender, WebBrowserNavigatedEventArgs args)
        {
            NavigatingCallbackOverride((WebBrowser)sender, args);
            Navigating?.Invoke(this, args);
        }

        private void NativeWebBrowserPart_OnNavigatingCallback(object sender, WebBrowserNavigatingEventArgs args)
        {
            BeforeNavigatingCallbackOverride((WebBrowser)sender, args);
            BeforeNavigating?.Invoke(this, args);
        }

        private void NativeWebBrowserPart_OnLoadCompletedCallback(object sender, WebBrowserDocumentCompletedEventArgs args)
        {
            AfterNavigatingCallbackOverride((WebBrowser)sender, args);
            AfterNavigating?.Invoke(this, args);
        }

        public event EventHandler<WebBrowserNavigatingEventArgs> BeforeNavigating;

        public event EventHandler<WebBrowserNavigatedEventArgs> Navigating;

        public event EventHandler<WebBrowserDocumentCompletedEventArgs> AfterNavigating;

        private static readonly Host.HtmlContext DefaultHtmlContext = new Host.HtmlContext(string.Empty, true, "edge", "UTF-8");

        private Host.HtmlContext _context;

        [Bindable(true)]
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        public Host.HtmlContext Context
        {
            [SecurityCritical]
            get => _context;
            set
            {
                // Assigning an equal context does not reload the page.
                if (_context == value) return;
                _context = value;
                var content = "";

                // Each step transforms the output of the previous one. The no-image version is
                // used only when images were actually found.
                if (!string.IsNullOrWhiteSpace(_context?.Content))
                {
                    content = _context.Content;
                    if (!_context.AreImagesVisible)
                    {
                        var nonImageHtml = Host.HtmlUtils.GetNoImageHtml(content, out var imagesFound);
                        if (imagesFound) content = nonImageHtml;
                    }

                    if (!string.IsNullOrWhiteSpace(_context.BrowserCompatibilityMode))
                    {
                        content = Host.HtmlUtils.GetCompatibleHtml(content, _context.BrowserCompatibilityMode);
                    }

                    if (!string.IsNullOrWhiteSpace(_context.BrowserCharsetEncoding))
                    {
                        content = Host.HtmlUtils.GetCharsetEncodedHtml(content, _context.BrowserCharsetEncoding);
                    }
                }

                // A null context, a cancelled token, or content that ends up empty or whitespace
                // all show a blank page. A null context makes the comparison null, not false.
                if (!string.IsNullOrWhiteSpace(content) && _context?.CancellationToken.IsCancellationRequested == false)
                {
                    // DocumentText loads asynchronously, so the body is available only after
                    // DocumentCompleted (AfterNavigating).
                    NativeWebBrowserPart.DocumentText = content;
                }
                else
                {
                    NativeWebBrowserPart?.Navigate("about:blank");
                }
            }
        }

        private bool _disableScriptError;

        /// <example>See https://learn.microsoft.com/en-us/dotnet/api/system.windows.forms.webbrowser.scriptserrorsuppressed?view=windowsdesktop-7.0&amp;viewFallbackFrom=windowsdesktop-5.0#system-windows-forms-webbrowser-scriptserrorsuppressed for further information.
        /// </example>
        [Bindable(true)]
        [Category("Options")]
        public bool DisableScriptError
        {
            get => _disableScriptError;
            set
            {
                // The browser flag is written only on a change. The initial false matches the
                // browser's own default.
                if (_disableScriptError == value) return;
                _disableScriptError = value;
                if (NativeWebBrowserPart != null)
                {
                    NativeWebBrowserPart.ScriptErrorsSuppressed = _disableScriptError;
                }
            }
        }

        [Bindable(true)]
        [Category("Options")]
        public bool ShowPrintOptionsDialog { get; set; }

        /// <example>https://learn.microsoft.com/en-us/dotnet/api/system.windows.forms.webbrowser.body?view=windowsdesktop-7.0#system-windows-forms-webbrowser-body for further information on obtaining page.
        /// </example>
        public void Print()
        {
            // If cancellation requested or there is no body, do not print.
            if (Context?.CancellationToken.IsCancellationRequested == true) return;
            // Nothing is printed before a document has loaded, or when the body has no text, which
            // includes pages that hold only images.
            if (string.IsNullOrWhiteSpace(NativeWebBrowserPart?.Document?.Body?.InnerText)) return;

            if (ShowPrintOptionsDialog)
            {
                // The preview dialog leaves printing to the user. The other branch prints at once
                // with the current page settings and shows no dialog.
                NativeWebBrowserPart?.ShowPrintPreviewDialog();
            }
            else
            {
                NativeWebBrowserPart?.Print();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finaliser only marks the instance disposed. The browser control is left alone
        /// because it may already have been finalised.
        /// </summary>
        ~OffScreenWebBrowser()
        {
            Dispose(false);
        }

        /// <param name="disposing">
        /// To be set true, if called externally, or false if called from within finaliser.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (Log.IsDebugEnabled)
                Log.Debug($"WEBBR: {nameof(Dispose)}({disposing} called. {nameof(IsDisposed)}={IsDisposed}");

            // Call already disposed, no need to continue.
            if (IsDisposed) return;

            // The flag is set before any teardown, so a repeated call, or a failure further down,
            // never runs it twice.
            IsDisposed = true;

            if (!disposing || NativeWebBrowserPart == null) return;

            if (Log.IsDebugEnabled)
                Log.Debug(
                    $"WEBBR: {nameof(Dispose)}({disposing} called. Unhook events for {nameof(NativeWebBrowserPart)}");
            // Handlers are unhooked before the about:blank navigation below, so that navigation
            // raises no public events to subscribers.
            NativeWebBrowserPart.DocumentCompleted -= NativeWebBrowserPart_OnLoadCompletedCallback;
            NativeWebBrowserPart.Navigated -= NativeWebBrowserPart_OnNavigatedCallback;
            NativeWebBrowserPart.Navigating -= NativeWebBrowserPart_OnNavigatingCallback;
            if (Log.IsDebugEnabled)
                Log.Debug($"WEBBR: {nameof(Dispose)}({disposing} called. Request navigation to about:blank");
            NativeWebBrowserPart?.Navigate("about:blank");
            NativeWebBrowserPart?.Dispose();

            if (Log.IsDebugEnabled)
                Log.Debug(
                    $"WEBBR: {nameof(Dispose)}({disposing} called. Request {nameof(NativeWebBrowserPart)} Dispose");
        }

        /// <summary>
        /// The base implementations only reject a null browser. Derived classes override these to
        /// act before subscribers are notified.
        /// </summary>
        [SecurityCritical]
        protected internal virtual void BeforeNavigatingCallbackOverride(WebBrowser browser, WebBrowserNavigatingEventArgs args)
        {
            if (browser == null) throw new ArgumentNullException(nameof(browser));
        }

        [SecurityCritical]
        protected internal virtual void NavigatingCallbackOverride(WebBrowser browser, WebBrowserNavigatedEventArgs args)
        {
            if (browser == null) throw new ArgumentNullException(nameof(browser));
        }

        [SecurityCritical]
        protected internal virtual void AfterNavigatingCallbackOverride(WebBrowser browser, WebBrowserDocumentCompletedEventArgs args)
        {
            if (browser == null) throw new ArgumentNullException(nameof(browser));
        }
    }
}
