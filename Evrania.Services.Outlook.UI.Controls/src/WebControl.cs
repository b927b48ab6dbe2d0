namespace Evrania.Services.Outlook.UI.Controls
{
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Navigation;
    using System.Windows.Threading;
    using Extension;
    using Extension.Common;
    using Logging;
    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.Extension.WindowsApi;
    using Evrania.Services.Outlook.UI.Controls.WindowsApi;
    using Win32 = Evrania.Services.Outlook.UI.Controls.WindowsApi.Win32;
    using mshtml;
    using WindowsForm = System.Windows.Forms;

    /// <summary>
    ///     This control represents a Web control that supports HTML rendering.
    /// </summary>
    [TemplateVisualState(Name = Normal, GroupName = CommonStates)]
    [TemplateVisualState(Name = MouseOver, GroupName = CommonStates)]
    [TemplateVisualState(Name = Disabled, GroupName = CommonStates)]
    [TemplateVisualState(Name = Focused, GroupName = FocusStates)]
    [TemplateVisualState(Name = Unfocused, GroupName = FocusStates)]
    [TemplateVisualState(Name = Watermarked, GroupName = WatermarkedStates)]
    [TemplateVisualState(Name = UnWatermarked, GroupName = WatermarkedStates)]
    [TemplatePart(Name = WebBrowserPartName, Type = typeof(WebBrowser))]
    [StyleTypedProperty(Property = WatermarkStyleName, StyleTargetType = typeof(TextBlock))]
    public partial class WebControl : Control, IDisposable, WebControlInterop.IDocHostUIHandler
    {
        /// <summary>
        ///     Name of the watermark style.
        /// </summary>
        internal const string WatermarkStyleName = "WatermarkStyle";

        /// <summary>
        ///     Name of the native web browser part.
        /// </summary>
        internal const string WebBrowserPartName = "PART_WebBrowser";

        /// <summary>
        ///     Name of the about blank page.
        /// </summary>
        internal const string AboutBlankPageName = "about:blank";

        /// <summary>
        ///     The default HTML context.
        /// </summary>
        private static readonly HtmlContext DefaultHtmlContext = new HtmlContext(string.Empty, true, "edge", "UTF-8");

        /// <summary>
        ///     Prefix used for the log messages.
        /// </summary>
        private const string Prefix = "WEBBR";

        /// <summary>
        ///     Name of the normal visual state.
        /// </summary>
        private const string Normal = "Normal";

        /// <summary>
        ///     Name of the mouse over visual state.
        /// </summary>
        private const string MouseOver = "MouseOver";

        /// <summary>
        ///     Name of the disabled visual state.
        /// </summary>
        private const string Disabled = "Disabled";

        /// <summary>
        ///     Name of the focused visual state.
        /// </summary>
        private const string Focused = "Focused";

        /// <summary>
        ///     Name of the unfocused visual state.
        /// </summary>
        private const string Unfocused = "Unfocused";

        /// <summary>
        ///     Name of the watermarked visual state.
        /// </summary>
        private const string Watermarked = "Watermarked";

        /// <summary>
        ///     Name of the unwatermarked visual state.
        /// </summary>
        private const string UnWatermarked = "UnWatermarked";

        /// <summary>
        ///     Name of the common states group.
        /// </summary>
        private const string CommonStates = "CommonStates";

        /// <summary>
        ///     Name of the focus states group.
        /// </summary>
        private const string FocusStates = "FocusStates";

        /// <summary>
        ///     Name of the watermarked states group.
        /// </summary>
        private const string WatermarkedStates = "WatermarkedStates";

        /// <summary>
        ///     IsWatermarkVisible future reserved value to false.
        /// </summary>
        private const bool DefaultWatermarkVisible = false;

        /// <summary>
        ///     <see cref="ShowPrintOptionsDialog"/> default = shown.
        /// </summary>
        private const bool DefaultShowPrintOptionsDialog = true;

        /// <summary>
        ///     Logger instance for the web control.
        /// </summary>
        protected readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<WebControl>();

        /// <summary>
        ///     Internally used for the browser.
        /// </summary>
        private HTMLDocumentEvents2_Event _htmlDocumentEvents;

        /// <summary>
        ///     Internally reserved for the native web browser part.
        /// </summary>
        [SecurityCritical]
        protected WebBrowser _nativeWebBrowserPart;

        /// <summary>
        ///     Is the web control instance disposed?
        /// </summary>
        public bool IsDisposed;

        /// <summary>
        ///     Used for first time Zoom workaround.
        /// </summary>
        private bool _internalFirstTimeZoomWorkaroundCheck = true;

        /// <summary>
        /// Drives the batched highlighting on the UI dispatcher, and is replaced on every load.
        /// </summary>
        private DispatcherTimer _highlighTimer;
        /// <summary>
        /// Tokens still to be highlighted; the head token is the one being searched.
        /// </summary>
        private ConcurrentQueue<string> _highLightTokens;
        /// <summary>
        /// Cancelled on Navigating so a pending highlight batch stops.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        ///     Gets or sets the internal web control HTML DOM element class type.
        /// </summary>
        internal static DependencyObjectType _dType;

        #region Dependency Properties

        /// <summary>
        ///     <see cref="WatermarkStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty WatermarkStyleProperty = DependencyProperty.Register(WatermarkStyleName, typeof(Style), typeof(WebControl), new FrameworkPropertyMetadata(null, null));

        /// <summary>
        ///     <see cref="WatermarkText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register("WatermarkText", typeof(string), typeof(WebControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.None, OnWatermarkTextChangedCallback));

        /// <summary>
        ///     <see cref="Context"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContextProperty = DependencyProperty.Register("Context", typeof(HtmlContext), typeof(WebControl), new FrameworkPropertyMetadata(DefaultHtmlContext, OnHtmlContentChangedCallback));

        /// <summary>
        ///     <see cref="DisableScriptError"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DisableScriptErrorProperty = DependencyProperty.Register("DisableScriptError", typeof(bool), typeof(WebControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnDisableScriptErrorChangedCallback));

        /// <summary>
        ///     <see cref="IsWatermarkVisible"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsWatermarkVisibleProperty = DependencyProperty.Register("IsWatermarkVisible", typeof(bool), typeof(WebControl), new FrameworkPropertyMetadata(DefaultWatermarkVisible, FrameworkPropertyMetadataOptions.None, OnWatermarkVisibleChangedCallback));

        /// <summary>
        ///     <see cref="ShowPrintOptionsDialog"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowPrintOptionsDialogProperty = DependencyProperty.Register("ShowPrintOptionsDialog", typeof(bool), typeof(WebControl), new FrameworkPropertyMetadata(DefaultShowPrintOptionsDialog, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        ///     <see cref="HtmlLinkClickCommand"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HtmlLinkClickCommandProperty = DependencyProperty.Register("HtmlLinkClickCommand", typeof(ICommand), typeof(WebControl), new FrameworkPropertyMetadata(null));

        /// <summary>
        ///     <see cref="AllowHtmlLinkNavigation"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AllowHtmlLinkNavigationProperty = DependencyProperty.Register("AllowHtmlLinkNavigation", typeof(bool), typeof(WebControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

        #endregion

        #region Commands

        /// <summary>
        ///     The print command.
        /// </summary>
        public static RoutedUICommand Print = new RoutedUICommand(Assets.Resources.WebBrowserContextMenuPrint, Assets.Resources.WebBrowserContextMenuPrint, typeof(WebControl));

        /// <summary>
        ///     The copy command.
        /// </summary>
        public static RoutedUICommand Copy = new RoutedUICommand(Assets.Resources.WebBrowserContextMenuCopy, Assets.Resources.WebBrowserContextMenuCopy, typeof(WebControl));

        /// <summary>
        ///     The select all command.
        /// </summary>
        public static RoutedUICommand SelectAll = new RoutedUICommand(Assets.Resources.WebBrowserContextMenuSelectAll, Assets.Resources.WebBrowserContextMenuSelectAll, typeof(WebControl));

        #endregion

        #region Main Events

        /// <summary>
        /// Occurs when the content is about to navigate to the url.
        /// </summary>
        public event EventHandler<NavigatingCancelEventArgs> BeforeNavigating;

        /// <summary>
        /// Occurs when the content is navigating to the url.
        /// </summary>
        public event EventHandler<NavigationEventArgs> Navigating;

        /// <summary>
        /// Occurs when the content has completed the navigation process.
        /// </summary>
        public event EventHandler<NavigationEventArgs> AfterNavigating;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes static members of the <see cref="WebControl"/> class.
        /// </summary>
        static WebControl()
        {
            // The default style key lets the theme style for WebControl, whose template supplies
            // PART_WebBrowser, apply without an explicit style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WebControl), new FrameworkPropertyMetadata(typeof(WebControl)));
            // Cached once per type and exposed through DTypeThemeStyleKey.
            _dType = DependencyObjectType.FromSystemType(typeof(WebControl));

            // Class-level bindings apply to every instance; the handlers are static and find the
            // instance through sender.
            CommandManager.RegisterClassCommandBinding(typeof(WebControl), new CommandBinding(Print, ExecutedPrint, CanExecutePrint));
            CommandManager.RegisterClassCommandBinding(typeof(WebControl), new CommandBinding(Copy, ExecuteCopy, CanExecuteCopy));
            CommandManager.RegisterClassCommandBinding(typeof(WebControl), new CommandBinding(SelectAll, ExecuteSelectAll, CanExecuteSelectAll));

            // Ctrl+P, Ctrl+C and Ctrl+A reach these commands while focus is within the control.
            // Key presses inside the document arrive through NativeBrowser_OnOnkeypress.
            CommandManager.RegisterClassInputBinding(typeof(WebControl), new InputBinding(Print, new KeyGesture(Key.P, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof(WebControl), new InputBinding(Copy, new KeyGesture(Key.C, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof(WebControl), new InputBinding(SelectAll, new KeyGesture(Key.A, ModifierKeys.Control)));

            // Changes to IsEnabled must switch between Disabled and the other common states, which
            // this control would not otherwise notice.
            IsEnabledProperty.OverrideMetadata(typeof(WebControl), new UIPropertyMetadata(OnVisualStatePropertyChanged));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebControl"/> class.
        /// </summary>
        public WebControl()
        {
            // Set default flags for this web control.
            this.Flags = WebControlInterop.HostUIFlags.DISABLE_SCRIPT_INACTIVE | 
                         WebControlInterop.HostUIFlags.FLAT_SCROLLBAR | 
                         WebControlInterop.HostUIFlags.NO3DOUTERBORDER | 
                         WebControlInterop.HostUIFlags.LOCAL_MACHINE_ACCESS_CHECK | 
                         WebControlInterop.HostUIFlags.DISABLE_UNTRUSTEDPROTOCOL | 
                         WebControlInterop.HostUIFlags.ENABLE_REDIRECT_NOTIFICATION | 
                         WebControlInterop.HostUIFlags.DPI_AWARE;
        }
        #endregion

        /// <summary>
        ///     Override to hook-up the native web browser to the template of the control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Call base behavior first
            base.OnApplyTemplate();

            // Retrieve the native web browser from the template
            this._nativeWebBrowserPart = this.GetTemplateChild(WebBrowserPartName) as WebBrowser;
            // A template without the part leaves the control inert: commands stay disabled and
            // content changes are ignored.
            if (this._nativeWebBrowserPart == null && this.Log.IsDebugEnabled)
            {
                this.Log.Debug("WEBBR: OnApplyTemplate called. No NativeWebBrowserPart found or disposed.");
            }

            // Hook-up the native web browser events
            if (this._nativeWebBrowserPart != null)
            {
                // Each subscription here has a matching removal in OnTemplateChanged and Dispose,
                // so events are added or removed in all three places together.
                this._nativeWebBrowserPart.Loaded += this.NativeWebBrowserPart_OnLoadedCallback;
                this._nativeWebBrowserPart.Navigating += this.NativeWebBrowserPart_OnNavigatingCallback;
                this._nativeWebBrowserPart.Navigated += this.NativeWebBrowserPart_OnNavigatedCallback;
                this._nativeWebBrowserPart.LoadCompleted += this.NativeWebBrowserPart_OnLoadCompletedCallback;
                // Drag-and-drop onto the browser is refused. Focusable lets the browser take
                // keyboard focus, which keeps the control-level key bindings reachable.
                this._nativeWebBrowserPart.AllowDrop = false;
                this._nativeWebBrowserPart.Focusable = true;
            }

            // Update visual state
            this.UpdateVisualState();
        }

        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            // This runs before OnApplyTemplate fetches the new part, so the field still holds the
            // old part here and its handlers are detached before it is replaced.
            base.OnTemplateChanged(oldTemplate, newTemplate);

            // Unhook existing events first
            if (this._nativeWebBrowserPart != null)
            {
                this._nativeWebBrowserPart.Loaded -= this.NativeWebBrowserPart_OnLoadedCallback;
                this._nativeWebBrowserPart.LoadCompleted -= this.NativeWebBrowserPart_OnLoadCompletedCallback;
                this._nativeWebBrowserPart.Navigated -= this.NativeWebBrowserPart_OnNavigatedCallback;
                this._nativeWebBrowserPart.Navigating -= this.NativeWebBrowserPart_OnNavigatingCallback;
            }
        }

        /// <summary>
        ///     Override to get the internal web control HTML DOM element class.
        /// </summary>
        internal DependencyObjectType DTypeThemeStyleKey => _dType;

        #region NativeWebBrowserPart Callbacks
        ///<summary>
        /// NativeWebBrowserPart OnLoaded callback method that handles firing additional custom event handlers.
        ///</summary>
        ///<param name="sender">
        /// Event sender.
        ///</param>
        ///<param name="args">
        /// Event arguments.
        ///</param>
        private void NativeWebBrowserPart_OnLoadedCallback(object sender, RoutedEventArgs args)
        {
            // The override runs before the placeholder load starts and throws if the sender is
            // null.
            this.BrowserLoadedCallbackOverride((WebBrowser)sender, args);
            this.UpdateVisualState();

            // Until the first LoadCompleted the flag stays true and the Navigating, Navigated and
            // Context paths all return early. This placeholder page is what produces that first
            // LoadCompleted. Loaded can fire again when the control is re-added to a tree; by then
            // the flag is false and the placeholder is not loaded again.
            if (this._internalFirstTimeZoomWorkaroundCheck)
            {
                // Start of the firs time zoom workaround by navigating to a foundational empty string html page.
                // So that when the Context.HtmlContent is set, the first zoom attempt will work.
                this._nativeWebBrowserPart.NavigateToString("<html><body></body></html>");
            }
        }

        ///<summary>
        /// NativeWebBrowserPart OnNavigated callback method that handles firing additional custom event handlers.
        ///</summary>
        ///<param name="sender">
        /// Event sender.
        ///</param>
        ///<param name="args">
        /// Event arguments.
        ///</param>
        private void NativeWebBrowserPart_OnNavigatedCallback(object sender, NavigationEventArgs args)
        {
            // Excuse the NativeWebBrowserPart_OnNavigatedCallback event callback and do nothing if the first time zoom flag is not straightened.
            if (this._internalFirstTimeZoomWorkaroundCheck)
            {
                // The placeholder navigation is hidden from subscribers and detaches nothing.
                return;
            }

            // Remove the custom context menu event handler before the webbrowser navigate the new content.
            this.InternalRemoveContextMenuEventHandler((WebBrowser)sender);

            // Remove the custom click event handler before the webbrowser navigate the new content.
            this.InternalRemoveClickEventHandler((WebBrowser)sender);

            // Remove the custom press handler before the webbrowser navigate the new content.
            this.InternalRemoveInputBindingHandler((WebBrowser)sender);

            // Disable the script error after the webbrowser navigate the new content.
            InternalDisabledScriptError((WebBrowser)sender, this.DisableScriptError);

            // Call virtualized navigating method override after the webbrowser navigate the new content.
            this.NavigatingCallbackOverride((WebBrowser)sender, args);
            // The handlers removed above are added back in LoadCompleted for the new document, so
            // the two lists must stay in step. Commands are requeried because copy and select all
            // depend on the new document.
            this.UpdateVisualState();

            // Fire the custom navigating event
            this.Navigating?.Invoke(this, args);
        }

        /// <summary>
        /// NativeWebBrowserPart OnNavigating callback method that handles firing additional custom event handlers.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        private void NativeWebBrowserPart_OnNavigatingCallback(object sender, NavigatingCancelEventArgs args)
        {
            // Excuse the NativeWebBrowserPart_OnNavigatingCallback event callback and do nothing if the first time zoom flag is not straightened.
            if (this._internalFirstTimeZoomWorkaroundCheck)
            {
                // The placeholder navigation neither cancels highlighting nor raises
                // BeforeNavigating.
                return;
            }

            // Highlighting is stopped before the document changes, otherwise the timer would keep
            // searching ranges of the page being left.
            _cancellationTokenSource?.Cancel();
            _highlighTimer?.Stop();

            // Call virtualize before navigating method override before the webbrowser navigate the new content.
            this.BeforeNavigatingCallbackOverride((WebBrowser)sender, args);

            this.UpdateVisualState();

            // Fire the before navigating event
            this.BeforeNavigating?.Invoke(this, args);
        }

        /// <summary>
        ///     NativeWebBrowserPart OnLoadCompleted callback method that handles firing additional custom event handlers.
        /// </summary>
        /// <param name="sender">
        /// Event sender.
        /// </param>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        private void NativeWebBrowserPart_OnLoadCompletedCallback(object sender, NavigationEventArgs args)
        {
            // The first LoadCompleted belongs to the placeholder page. Link, context-menu and key
            // handlers, highlighting and the public events are all skipped for it.
            if (this._internalFirstTimeZoomWorkaroundCheck)
            {
                // In case if this event is the first firing after the start of initialization of the webbrowser, handle the zoom overwrite condition.

                // Lower the first time zoom flag to allow the execution of design specified navigating and navigated events from now on.
                this._internalFirstTimeZoomWorkaroundCheck = false;

                // Always do initial zoom to 100%
                this.InternalExecuteZoom((WebBrowser)sender);

                // If for some odd reasons, the context wasn't set to the default args (empty page) by the user prior to the first time zooming process, set the context then.
                if (this.Context?.Equals(DefaultHtmlContext) == false)
                {
                    // A Context set during warm-up was dropped by the early return in
                    // InternalHtmlContentChangedCallback, so it is replayed here. The flag must
                    // already be false at this point, or the replay would return at once. The null
                    // old context marks the call as a replay.
                    this.InternalHtmlContentChangedCallback(null, this.Context);
                }
            }
            else
            {
                // Add the custom context menu event handler after the webbrowser navigated the new content.
                this.InternalAddContextMenuEventHandler((WebBrowser)sender);

                // Add the custom web control click event handler after the webbrowser navigated the new content.
                this.InternalAddClickEventHandler((WebBrowser)sender);

                // Add the custom web control input binding handler after the webbrowser navigated the new content.
                this.InternalAddInputBindingHandler((WebBrowser)sender);

                // Set zoom to 100%
                this.InternalExecuteZoom((WebBrowser)sender);

                //Higlight Search Tokens
                this.InternalExecuteTokenHighlight((WebBrowser)sender);

                // Call virtualized navigating method override after the webbrowser navigate the new content.
                this.AfterNavigatingCallbackOverride((WebBrowser)sender, args);
                // Refreshes command state now that the new document is complete and its handlers
                // are attached.
                this.UpdateVisualState();

                // Fire the after navigating event.
                this.AfterNavigating?.Invoke(this, args);
            }
        }
        #endregion

        /// <summary>
        ///     Handles the internal on click event (intended to be handle internally in the web control and not by the webbrowser control) and allowing the override to be exposed to the consumers of web control.
        /// </summary>
        /// <param name="sender">
        /// Custom COM interface from MSHTML that works together with Inversion of Control Design pattern and represents the object for handling events that are exposed by the MshtmlDocument object.
        /// </param>
        /// <returns>
        /// True if event was handled and html navigation should be allowed, else false.
        /// </returns>
        [SecurityCritical]
        private bool NativeBrowser_Onclick(IHTMLEventObj sender)
        {
            // Default to allow navigation. 
            this.AllowHtmlLinkNavigation = true;

            // Retrieve the element from the HTML. 
            IHTMLElement htmlElement = sender?.srcElement;
            // AllowHtmlLinkNavigation was just reset to true, so every click starts out allowed
            // and only HtmlLinkClickCommand can turn it off for this click. htmlLink stays null
            // only when no element was clicked or the clicked element's text is null.
            string htmlLink = null;

            if (htmlElement != null)
            {
                // First find the href link.
                htmlLink = this.GetDynamicProperty(htmlElement, "href");
                // The element's own href is checked with the second argument true; the later
                // checks pass false.
                if (!HtmlUtils.IsUrlValid(htmlLink, true))
                {
                    // Second, if fail to find the href link, find the href link from the parent elements of the clicked element.
                    string urlFromParentElement = this.FindUrlFromParentElement(htmlElement);
                    // A parent href replaces the element's value only when one was found. It is
                    // checked again just below, because the parent walk returns any non-blank
                    // href.
                    if (urlFromParentElement != null)
                    {
                        htmlLink = urlFromParentElement;
                    }

                    // Third, if still fail to find a valid href link, find the text from the clicked element to use as an invalid href link.
                    if (!HtmlUtils.IsUrlValid(htmlLink, false))
                    {
                        // Last resort is the element's visible text, such as a link written as
                        // plain text. It still has to pass the check further down before anything
                        // is opened.
                        htmlLink = htmlElement.innerText;
                    }
                }

                // If allowed to execute.
                if (this.HtmlLinkClickCommand?.CanExecute(htmlLink) ?? false)
                {
                    // Execute command providing additional information to the consumers of the control.
                    this.HtmlLinkClickCommand.Execute(htmlLink);
                }

                // Release COM object (which may have also been disposed already by the consumer).
                Marshal.ReleaseComObject(htmlElement);
            }

            // Return true or false if valid html link was found.
            if (htmlLink == null)
            {
                // Nothing usable was found, so the result rests only on AllowHtmlLinkNavigation,
                // which the command may have set to false during Execute.
                return this.AllowHtmlLinkNavigation;
            }

            // Check if it is allowed to navigate.
            if (this.AllowHtmlLinkNavigation && HtmlUtils.IsUrlValid(htmlLink, false))
            {
                // Navigate to the html link using default web browser because the click was from within the webbrowser control instance and that is considered non-safe.
                this.NavigateUsingDefaultWebBrowser(htmlLink);
                // The link was handed to the system browser, so returning false keeps the embedded
                // browser from following it as well.
                return false;
            }

            // Default, navigation is allowed.
            return this.AllowHtmlLinkNavigation;
        }

        /// <summary>
        /// Attempts to find an actual hyperlink (href attribute on any element) to open by getting the HTML parentElement until one is found.
        /// </summary>
        /// <param name="element">The actual HTML element</param>
        /// <returns>Returns a string hyperlink if found otherwise null.</returns>
        private string FindUrlFromParentElement(IHTMLElement element)
        {
            // Walks up one parent per call until an element with a non-blank href is found or no
            // parent is left. The recursion depth equals the nesting depth of the clicked element.
            var parentElement = element?.parentElement;

            if (parentElement == null)
            {
                return null;
            }

            var link = this.GetDynamicProperty(parentElement, "href");

            if (string.IsNullOrWhiteSpace(link))
            {
                var nextParent = FindUrlFromParentElement(parentElement);
                // Each parent is released only after the recursive call above it has finished with
                // it.
                Marshal.ReleaseComObject(parentElement);
                return nextParent;
            }

            Marshal.ReleaseComObject(parentElement);
            // The href is returned without validation; the caller checks it.
            return link;
        }

        /// <summary>
        /// Navigates the web browser to a given url, injecting the provided cookie into the request to prevent a 302 response.
        /// </summary>
        /// <param name="redirectUrl">The URL to load</param>
        /// <param name="cookie">The cookie to add to the request</param>
        /// <param name="cookieRaw">The raw '.NET' Cookie object' which will be used, when the '.NET' Cookie object is invalid.</param>
        /// <param name="resolvedUrl"><c>Evrania addition</c> The fully resolved Url provided by the .net cookie object. which was resolved by the web request prior to the 302 redirect.</param>
        private void Redirect(string redirectUrl, System.Net.Cookie cookie, string cookieRaw, string resolvedUrl)
        {
            if (redirectUrl == null)
            {
                return;
            }

            try
            {
                string cookieHeader = null;

                // Evrania addition.
                // If TTP AutoEnrollment option is set to 1, skip the '.NET' Cookie and use the raw cookie from the set-cookie header instead.
                bool tryDotNetCookieFirstBecauseOfDisabledOption = ApplicationSettings.TtpAutoEnrolmentOption == 1;
                // Option 1 skips the System.Net cookie and uses only the raw Set-Cookie text.
                // Option 2 replaces the target with the resolved URL before navigating. With any
                // other value the System.Net cookie is used when present, and the resolved URL
                // only in the last fallback.
                bool forceUseResolvedUrl = ApplicationSettings.TtpAutoEnrolmentOption == 2;

                if (this.Log.IsDebugEnabled)
                {
                    this.Log.Debug($"{Prefix}: TtpAutoEnrolmentOption: {ApplicationSettings.TtpAutoEnrolmentOption}");
                }

                // Evrania addition.
                // If try .NET Cookie is true, then remove HTTPOnly flag from the Cookie and generate the cookie header.
                if (cookie != null && !tryDotNetCookieFirstBecauseOfDisabledOption)
                {
                    // Builds the header from the cookie's own text plus an expires attribute from
                    // CookieUtils, for example "name=value; expires=<date> GMT".
                    if (this.Log.IsDebugEnabled)
                    {
                        this.Log.Debug("WEBBR: Using cookie from the .NET cookie object.");
                    }

                    // Remove the http only flag from the cookie in order to provide the cookie as a header.
                    cookie.HttpOnly = false;

                    // If within two days of regular expiration, remove the expiry completely so the session cookie does not expire.
                    // Reason for this is, because, we don't know when the following automated new Cookie and Header are being created and loaded.
                    var cookieExpiry = CookieUtils.AdjustExpiryDateTime(cookie.Expires);

                    // Generate the cookie header.
                    cookieHeader = $"{cookie}; expires={cookieExpiry} GMT";
                }

                // Evrania addition.
                else if (!string.IsNullOrWhiteSpace(cookieRaw))
                {
                    // This path is taken when option 1 is set or no System.Net cookie was given. A
                    // blank raw value leaves cookieHeader null and the navigation goes out without
                    // a cookie.
                    if (this.Log.IsDebugEnabled)
                    {
                        this.Log.Debug("WEBBR: Using raw cookie from the set-cookie header.");
                    }

                    // Evrania Only Addition: Let's strip out HttpOnly
                    var rawCookieWithoutHttpOnly = CookieUtils.RemoveHttpOnlyFlag(cookieRaw);

                    // Generate the cookie header.
                    cookieHeader = rawCookieWithoutHttpOnly;
                }

                // Evrania addition.
                // Take the cookie and manually insert it into the cookie jar from within the .Net application.
                // As cookies injected directly using the HTTP navigation headers remain HttpOnly cookies the user cannot control them.
                // HttpOnly cookies must be set in the external cookie jar of the .Net process that the control is being called from.
                // Source: https://stackoverflow.com/questions/14627428/how-to-add-httponly-cookies-to-the-system-net-cookiecontainer-in-c-sharp-net-4
                if (cookieHeader != null)
                {
                    if (this.Log.IsDebugEnabled)
                    {
                        this.Log.Debug("WEBBR: Cookie header was created.");
                    }

                    // Stores the cookie in the WinINet cookie store for the redirect URL, which
                    // the embedded browser reads when it sends requests. The explicit '\0'
                    // terminators are part of the strings passed to the native call.
                    var internetSetCookieResult = Win32.InternetSetCookie($"{redirectUrl}{'\0'}", null, $"{cookieHeader}{'\0'}");
                    if (internetSetCookieResult)
                    {
                        if (this.Log.IsDebugEnabled)
                        {
                            this.Log.Debug("WEBBR: Win32.InternetSetCookie: Redirect cookie was set successfully.");
                        }
                    }
                    else
                    {
                        // The second attempt adds the third-party flag. Only its failure is logged
                        // with the Win32 error code.
                        internetSetCookieResult = Win32.InternetSetCookieEx($"{redirectUrl}{'\0'}", null, $"{cookieHeader}{'\0'}", Win32.INTERNET_COOKIE_THIRD_PARTY, IntPtr.Zero);
                        if (!internetSetCookieResult && this.Log.IsDebugEnabled)
                        {
                            this.Log.Debug($"{Prefix}: Win32.InternetSetCookie: Failed to set redirect cookie. Get Last Error Code: {Win32.GetLastError()}");
                        }
                    }
                }
                else if (this.Log.IsDebugEnabled)
                {
                    this.Log.Debug("WEBBR: Cookie was null. Redirecting without cookie.");
                }

                // Evrania addition.
                // If forcing the resolved url, then assign the provided .net resolved url to the redirect url.
                if (forceUseResolvedUrl && resolvedUrl != null)
                {
                    if (this.Log.IsDebugEnabled)
                    {
                        this.Log.Debug($"WEBBR: Force Option Enabled to Use Resolved Url: {resolvedUrl}");
                    }

                    // The cookie was stored above against the original URL, before this
                    // replacement.
                    redirectUrl = resolvedUrl;
                }

                if (this.Log.IsDebugEnabled)
                {
                    this.Log.Debug($"WEBBR: Navigating to Url: {redirectUrl}");
                }

                // Evrania addition.
                // Attempt to navigate with the cookie injected into the Http header.
                if (cookieHeader != null)
                {
                    // The header block is terminated with a line break. The cookie travels both
                    // from the store and in this header.
                    this._nativeWebBrowserPart?.Navigate(redirectUrl, "_blank", null, $"Cookie: {cookieHeader + Environment.NewLine}");
                }
                else
                {
                    this._nativeWebBrowserPart?.Navigate(redirectUrl, "_blank", null, null);
                }
            }
            catch (Exception exception)
            {
                // Evrania addition.
                // If the url having a 302 found response cannot be redirected using the content url.
                // Try to redirect again without the cookie, then fall back to the default web browser.
                if (this.Log.IsErrorEnabled)
                {
                    this.Log.Error($"WEBBR: Redirect Failed. Web Control failed to navigate to URL. {exception.Message}");
                }

                try
                {
                    // Any exception before or during the first Navigate leads to one retry without
                    // headers. The cookie may already be in the store by then.
                    this._nativeWebBrowserPart?.Navigate(redirectUrl, "_blank", null, null);
                }
                catch (Exception secondRedirectException)
                {
                    // If two attempts to redirect the webbrowser control fail, fall back to the default web browser.
                    if (this.Log.IsErrorEnabled)
                    {
                        this.Log.Error($"WEBBR: Second Redirect Attempt Failed. Attempting to redirect using the IE. {secondRedirectException.Message}");
                    }

                    // The resolved URL is preferred for the system browser when one is available.
                    if (resolvedUrl != null)
                    {
                        if (this.Log.IsDebugEnabled)
                        {
                            this.Log.Debug($"WEBBR: Navigating to resolved Url: {resolvedUrl}");
                        }

                        redirectUrl = resolvedUrl;
                    }

                    // Still subject to the scheme filter in NavigateUsingDefaultWebBrowser; other
                    // schemes are dropped after a debug log.
                    this.NavigateUsingDefaultWebBrowser(redirectUrl);
                }
            }
        }

        /// <summary>
        /// Navigates to a url using the internet explorer.
        /// </summary>
        /// <param name="url">The url to open</param>
        private void NavigateUsingInternetExplorer(string url)
        {
            try
            {
                Process.Start("iexplore", url);
            }
            catch (Exception ex)
            {
                if (this.Log.IsErrorEnabled)
                {
                    this.Log.Error("WEBBR: Failed to navigate to url using the internet explorer. Fall back to default web browser. " + ex.Message);
                }

                this.NavigateUsingDefaultWebBrowser(url);
            }
        }

        /// <summary>
        /// Navigates to a url using the default web browster.
        /// </summary>
        /// <param name="url">The url to open</param>
        private void NavigateUsingDefaultWebBrowser(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                Uri.TryCreate($"{Uri.UriSchemeHttp}{Uri.SchemeDelimiter}{url}", UriKind.Absolute, out uri);
            }

            // Only http, https and mailto reach the shell. Anything else, including text that
            // still fails to parse, is dropped.
            if (uri == null
                || !(uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
            {
                if (this.Log.IsDebugEnabled)
                {
                    this.Log.Debug("WEBBR: Url was not opened using the default OS web browser because its scheme is not supported.");
                }

                return;
            }

            try
            {
                // Process.Start with a URI goes through the shell, which opens the user's
                // registered handler for the scheme. Failures are logged and not rethrown.
                Process.Start(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                if (this.Log.IsErrorEnabled)
                {
                    this.Log.Error("WEBBR: Failed to navigate to url using the default OS web browser.", ex);
                }
            }
        }

        /// <summary>
        /// Gets a specific property from a dynamic html element, e.g. mshtml.HTMLAnchorElementClass.
        /// </summary>
        /// <param name="htmlElement">The html element instance from which to query properties.</param>
        /// <param name="propertyName">The property to query.</param>
        /// <returns>The property or an empty string if not found.</returns>
        private string GetDynamicProperty(IHTMLElement htmlElement, string propertyName)
        {
            try
            {
                // Late-bound lookup, because href is not on IHTMLElement but on the concrete
                // element class. Elements without the property throw and fall through to the empty
                // string.
                var value = htmlElement.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, htmlElement, null);
                // A null property value also throws here and yields the empty string, so callers
                // never get null from this method.
                return value.ToString();
            }
            catch
            {
            }

            return string.Empty;
        }

        #region Visual State
        ///<summary>
        /// Visual State change event callback.
        ///</summary>
        ///<param name="sender">
        /// The sender.
        ///</param>
        ///<param name="args">
        /// The event arguments.
        ///</param>
        private static void OnVisualStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            WebControl control = sender as WebControl;
            // Reached for IsEnabled changes through the metadata override in the static
            // constructor, with transitions.
            control?.UpdateVisualState(true);
        }

        /// <summary>
        ///     Updates the visual states to match the associated styles dictionary.
        /// </summary>
        /// <param name="useTransitions">
        /// A flag indicating whether to animate state changes between states as a result of this call.
        /// <para>True to animate state changes between states; otherwise, false.</para>
        /// </param>
        protected internal void UpdateVisualState(bool useTransitions = false)
        {
            // Subclasses change state logic in UpdateVisualStateOverride; this wrapper is what the
            // rest of the class calls.
            this.UpdateVisualStateOverride(useTransitions);
        }
        #endregion

        #region WatermarkStyle
        ///<summary>
        /// Gets or sets the style that is used when rendering the watermark
        ///</summary>
        [Category("Watermark")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public Style WatermarkStyle
        {
            get { return (Style)this.GetValue(WatermarkStyleProperty); }
            set { this.SetValue(WatermarkStyleProperty, value); }
        }
        #endregion

        #region WatermarkText
        ///<summary>
        /// Gets or sets the displayed watermark on the web control.
        ///</summary>
        [Category("Watermark")]
        [Bindable(true, BindingDirection.OneWay)]
        public string WatermarkText
        {
            get { return (string)this.GetValue(WatermarkTextProperty); }
            set { this.SetValue(WatermarkTextProperty, value); }
        }

        ///<summary>
        /// WatermarkText changed event callback.
        ///</summary>
        ///<param name="sender">
        /// The sender.
        ///</param>
        ///<param name="args">
        /// The event arguments.
        ///</param>
        private static void OnWatermarkTextChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            WebControl control = sender as WebControl;
            // Refreshes the state so new text shows with the current watermark state.
            control?.UpdateVisualState();
        }
        #endregion

        #region Context
        ///<summary>
        /// Gets or sets the information about the html context.
        ///</summary>
        [Category("Content")]
        [Localizability(LocalizationCategory.Label)]
        [Bindable(true)]
        public HtmlContext Context
        {
            [SecurityCritical]
            get { return (HtmlContext)this.GetValue(ContextProperty); }
            set { this.SetValue(ContextProperty, value); }
        }

        ///<summary>
        /// Context changed event callback.
        ///</summary>
        ///<param name="sender">
        /// The sender.
        ///</param>
        ///<param name="args">
        /// The event arguments.
        ///</param>
        private static void OnHtmlContentChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            WebControl control = sender as WebControl;
            // A value that is not an HtmlContext arrives as null and is treated like an empty
            // context.
            control?.InternalHtmlContentChangedCallback(args.OldValue as HtmlContext, args.NewValue as HtmlContext);
        }

        ///<summary>
        /// Html content changed event callback.
        ///</summary>
        ///<param name="oldContext">
        /// The old context replaced with the new context.
        ///</param>
        ///<param name="newContext">
        /// The new context.
        ///</param>
        internal void InternalHtmlContentChangedCallback(HtmlContext oldContext, HtmlContext newContext)
        {
            // Validate that calls to the web control can only be done from within the UI thread.
            this.VerifyAccess();

            // Excuse the InternalHtmlContentChangedCallback event callback and do nothing if the first time zoom flag is not straightened.
            if (this._internalFirstTimeZoomWorkaroundCheck)
            {
                // Content set during warm-up is dropped here and replayed from the first
                // LoadCompleted.
                return;
            }

            // Ensure that the template is applied.
            if (this._nativeWebBrowserPart == null)
            {
                // Context can be set before the template is applied; applying it here gives the
                // part a chance to exist.
                this.ApplyTemplate();
            }

            // Bail out if not hooked-up correctly entirely.
            if (this._nativeWebBrowserPart == null)
            {
                return;
            }

            // Evrania addion.
            // Conditional check for auto redirect.
            if (newContext != null && newContext.Redirect)
            {
                // A redirect context skips rendering entirely; its Content and image settings are
                // not used.
                this.Redirect(newContext?.RedirectUrl, newContext?.RedirectCookie, newContext?.RedirectCookieRaw, newContext?.RedirectResolvedUrl);
                return;
            }

            // Default to empty html string context.
            string htmlContentOrEmpty = "";

            // If not blank preview text (may still have zero length).
            if (!string.IsNullOrWhiteSpace(newContext?.Content))
            {
                // Assign the context content first.
                htmlContentOrEmpty = newContext.Content;

                // Check if images are not visible.
                if (!newContext.AreImagesVisible)
                {
                    // Declare a flag if body tag was found
                    bool bodyFound;

                    // Modify the html to not render images.
                    string htmlContentStripped = HtmlUtils.GetNoImageHtml(htmlContentOrEmpty, out bodyFound);

                    // Check if body tag was found
                    if (bodyFound)
                    {
                        // Images are stripped only when HtmlUtils found a body tag; otherwise the
                        // original HTML is kept.
                        htmlContentOrEmpty = htmlContentStripped;
                    }
                }

                // Check if the browser compatibility mode is present.
                if (!string.IsNullOrWhiteSpace(newContext.BrowserCompatibilityMode))
                {
                    // Compatibility mode and then charset are applied after image stripping, each
                    // only when non-blank. Both rewrite the HTML text given to NavigateToString.
                    htmlContentOrEmpty = HtmlUtils.GetCompatibleHtml(htmlContentOrEmpty, newContext.BrowserCompatibilityMode);
                }

                // Check if the browser charset encoding is present.
                if (!string.IsNullOrWhiteSpace(newContext.BrowserCharsetEncoding))
                {
                    htmlContentOrEmpty = HtmlUtils.GetCharsetEncodedHtml(htmlContentOrEmpty, newContext.BrowserCharsetEncoding);
                }
            }

            // Navigate with the html or about blunk if weren't able to update.
            try
            {
                if (!string.IsNullOrWhiteSpace(htmlContentOrEmpty))
                {
                    // Starts a new Navigating, Navigated and LoadCompleted cycle, which
                    // re-attaches handlers and reapplies zoom and highlighting.
                    this._nativeWebBrowserPart?.NavigateToString(htmlContentOrEmpty);
                }
                else
                {
                    // Missing or whitespace-only content shows about:blank.
                    this._nativeWebBrowserPart?.Navigate(AboutBlankPageName);
                }
            }

            // Nothing to catch exceptions upstream, best bet to assume default state and show user a watermarked message.
            catch (Exception ex)
            {
                if (this.Log.IsErrorEnabled)
                {
                    this.Log.Error($"An error occured while loading the HTML Content of the message. Has HTML to load = '{!string.IsNullOrWhiteSpace(htmlContentOrEmpty)}'", ex);
                }

                // Default to a watermarked state.
                this.SetCurrentValue(IsWatermarkVisibleProperty, true);
                // SetCurrentValue keeps any bindings on these properties. Setting
                // IsWatermarkVisible also switches the control to the Watermarked visual state.
                this.SetCurrentValue(WatermarkTextProperty, Assets.Resources.NoBodyPreviewContentUnavailable);
            }

        }
        #endregion

        #region DisableScriptError
        ///<summary>
        /// Gets or sets a value indicating whether to disable script errors.
        ///</summary>
        [Category("Options")]
        [Bindable(true)]
        public bool DisableScriptError
        {
            get { return (bool)this.GetValue(DisableScriptErrorProperty); }
            set { this.SetValue(DisableScriptErrorProperty, value); }
        }

        ///<summary>
        /// DisableScriptError changed event callback.
        ///</summary>
        ///<param name="sender">
        /// The sender.
        ///</param>
        ///<param name="args">
        /// The event arguments.
        ///</param>
        private static void OnDisableScriptErrorChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            WebControl control = sender as WebControl;
            if (args.NewValue == null)
            {
                return;
            }

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                // The property can change before the template is applied, so the part is fetched
                // on demand.
                control?.ApplyTemplate();
            }

            // Bail out if not hooked-up correctly entirely
            if (control?._nativeWebBrowserPart == null)
            {
                return;
            }

            InternalDisabledScriptError(control._nativeWebBrowserPart, (bool)args.NewValue);
            control.UpdateVisualState();
        }
        #endregion

        #region IsWatermarkVisible
        ///<summary>
        /// Gets or sets a value indicating whether the watermark is visble.
        ///</summary>
        [Category("Options")]
        [Bindable(true)]
        public bool IsWatermarkVisible
        {
            get { return (bool)this.GetValue(IsWatermarkVisibleProperty); }
            set { this.SetValue(IsWatermarkVisibleProperty, value); }
        }

        ///<summary>
        /// IsWatermarkVisible changed event callback.
        ///</summary>
        ///<param name="sender">
        /// The sender.
        ///</param>
        ///<param name="args">
        /// The event arguments.
        ///</param>
        private static void OnWatermarkVisibleChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            WebControl control = sender as WebControl;

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                control?.ApplyTemplate();
            }

            // Bail out if not hooked-up correctly entirely
            if (control?._nativeWebBrowserPart == null)
            {
                // Without a part the state is left to OnApplyTemplate, which calls
                // UpdateVisualState itself.
                return;
            }

            control.UpdateVisualState();
        }
        #endregion

        #region ShowPrintOptionsDialog
        ///<summary>
        /// Gets or sets a value indicating whether the print options dialog is shown or not.
        ///</summary>
        [Category("Options")]
        [Bindable(true)]
        public bool ShowPrintOptionsDialog
        {
            get { return (bool)this.GetValue(ShowPrintOptionsDialogProperty); }
            set { this.SetValue(ShowPrintOptionsDialogProperty, value); }
        }
        #endregion

        #region HtmlLinkClickCommand

        /// <summary>
        ///     Gets or sets a command that is run when an html hyperlink is clicked and if <see cref="AllowHtmlLinkNavigation"/> is false.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        public ICommand HtmlLinkClickCommand
        {
            get => this.GetValue(HtmlLinkClickCommandProperty) as ICommand;
            set => this.SetValue(HtmlLinkClickCommandProperty, value);
        }

        #endregion

        #region AllowHtmlLinkNavigation

        /// <summary>
        ///     Gets or sets a value indicating whether to navigate from within the control or not, when the containing <see cref="HtmlLinkClickCommand"/> can execute.
        /// <para>Note: In order to add additional functionality, e.g. let the consumers of this control know about the actual clicked HTML element use <see cref="HtmlLinkClickCommand"/> and retrieve the clicked element by the provided Url parameter.</para>
        /// </summary>
        [Bindable(true)]
        public bool AllowHtmlLinkNavigation
        {
            get => (bool)this.GetValue(AllowHtmlLinkNavigationProperty);
            set => this.SetValue(AllowHtmlLinkNavigationProperty, value);
        }

        #endregion

        #region IDocHostUIHandler

        /// <summary>
        ///     Gets or sets the flags which decides how the webbrowser embedded control renders the content.
        /// </summary>
        internal WebControlInterop.HostUIFlags Flags { get; set; }

        /// <summary>
        /// IDocHostUIHandler.ShowContextMenu method used to replace the Web Browser Control's default context menu with a custom context menu. E_NOTIMPL (0X80004001) if default UI/menu should be used.
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.ShowContextMenu(int dwId, WebControlInterop.POINT pt, object pcmdtReserved, object pdispReserved)
        {
            // S_OK tells MSHTML that the host showed its own menu, so the built-in context menu
            // never appears. The custom menu is opened from NativeBrowser_ContextMenuOpening
            // instead.
            return (uint)IDocHostUIHandlerResultNames.S_OK;
        }

        /// <summary>
        /// IDocHostUIHandler.GetHostInfo method used to retrive information about the host for the Web Brower Control. E_NOTIMPL if default UI/menu should be used.
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.GetHostInfo(ref WebControlInterop.DOCHOSTUIINFO info)
        {
            // The constructor's flags are OR-ed in, keeping any flags MSHTML already set. They
            // take effect only for documents where SetUIHandler has installed this control.
            info.dwFlags |= (int)this.Flags;

            // Set DblClick to DOCHOSTUIDBLCLK.DEFAULT to prevent dbl-clics from launching Internet Explorer
            info.dwDoubleClick = 0;
            return (uint)IDocHostUIHandlerResultNames.S_OK;
        }

        /// <summary>
        /// IDocHostUIHandler.ShowUI method to showUI the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.ShowUI(int dwId, object activeObject, object commandTarget, object frame, object doc)
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.HideUI method to hide the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.HideUI()
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.UpdateUI method to update the UI of the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.UpdateUI()
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.EnableModeless method to enable modalless of the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.EnableModeless(bool fEnable)
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.OnDocWindowActivate method to activate the document in the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.OnDocWindowActivate(bool fActivate)
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.OnFrameWindowActivate method to activate the frame window in the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.OnFrameWindowActivate(bool fActivate)
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.ResizeBorder method to resize the border in the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.ResizeBorder(WebControlInterop.COMRECT rect, object doc, bool fFrameWindow)
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.TranslateAccelerator method used to process the messages in the Web Brower Control and give the document host an opportunity to process messages BEFORE the control processes the messages S_OK if not i use but let the control process, but X_TRANSLATE if i do process.
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.TranslateAccelerator(ref WindowsForm.Message msg, ref Guid group, int nCmdId)
        {
            return (uint)IDocHostUIHandlerResultNames.S_OK;
        }

        /// <summary>
        /// IDocHostUIHandler.GetOptionKeyPath method to get the option key path of the Web Brower Control. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.GetOptionKeyPath(string[] pbstrKey, int dw)
        {
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.GetDropTarget method used by the host to supply a pointer to its own IDropTarget interface. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.GetDropTarget(object pDropTarget, out object ppDropTarget)
        {
            ppDropTarget = this;
            return (uint)IDocHostUIHandlerResultNames.S_OK;
        }

        /// <summary>
        /// IDocHostUIHandler.GetExternal method used by the host to supply a pointer to its IDispatch interface. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.GetExternal(out object ppDispatch)
        {
            // Exposes ObjectForScripting to the document as its external object. This is reachable
            // only after SetUIHandler, which runs with a non-null part.
            ppDispatch = this._nativeWebBrowserPart.ObjectForScripting;
            return (uint)IDocHostUIHandlerResultNames.S_OK;
        }

        /// <summary>
        /// IDocHostUIHandler.TranslateUrl method used by the host to change the URL to be loaded. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.TranslateUrl(int dwTranslate, string strUrlIn, out string pstrUrlOut)
        {
            // E_NOTIMPL with a null out value leaves every URL as MSHTML resolved it.
            pstrUrlOut = null;
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.FilterDataObject method used by the host to supply a pointer to its IDataObject interface. E_NOTIMPL if default UI/menu should be used (returning E_NOTIMPL has no visable effect).
        /// </summary>
        uint WebControlInterop.IDocHostUIHandler.FilterDataObject(System.Runtime.InteropServices.ComTypes.IDataObject pDo, out System.Runtime.InteropServices.ComTypes.IDataObject ppDoRet)
        {
            // No replacement data object is offered, so clipboard and drag data pass through as
            // they are.
            ppDoRet = null;
            return (uint)IDocHostUIHandlerResultNames.E_NOTIMPL;
        }

        /// <summary>
        /// IDocHostUIHandler.Onkeypress event to make a keydown go into the webbrowser control.
        /// </summary>
        [SecurityCritical]
        private bool NativeBrowser_OnOnkeypress(IHTMLEventObj pEvtObj)
        {
            Key key = KeyInterop.KeyFromVirtualKey(pEvtObj.keyCode + 64);
            // Falls back to this control's presentation source when no source is active.
            KeyEventArgs eventArgs = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource ?? PresentationSource.FromVisual(this), 0, key)
            {
                RoutedEvent = Keyboard.KeyDownEvent
            };
            // Re-raised as a WPF KeyDown on this control, so WPF input bindings and key handlers
            // see key presses made inside the document.
            this.RaiseEvent(eventArgs);
            // True leaves the keypress to the document as well.
            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to disable script errors.
        /// </summary>
        /// <param name="nativeBrowser">
        /// The native browser.
        /// </param>
        /// <param name="silent">
        /// The silent.
        /// </param>
        internal static void InternalDisabledScriptError(WebBrowser nativeBrowser, bool silent)
        {
            WebControlInterop.IWebBrowser2 webBrowser2 = WebControlInterop.GetWebBrowser2(nativeBrowser);
            if (webBrowser2 != null)
            {
                webBrowser2.Silent = true;
            }
        }

        #endregion

        #region Print

        /// <summary>
        ///     The opacity for the webbrowser control after printing has finished and it is read to be displayed again.
        /// </summary>
        private const double PrintFinishMaxOpacity = 1.0;

        /// <summary>
        ///     The interval it takes for the webbrowser control to wait while hiding the control after printing (moving it off-screen).
        /// </summary>
        private static readonly TimeSpan PrintWaitIntervall = new TimeSpan(0, 0, 1);

        /// <summary>
        ///     Executed print handler called when the <see cref="Print"/> command is executed.
        /// </summary>
        ///
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="args">
        ///     The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.
        /// </param>
        private static void ExecutedPrint(object sender, ExecutedRoutedEventArgs args)
        {
            WebControl control = sender as WebControl;

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                // Commands can be queried before the template is applied, so the part is fetched
                // on demand.
                control?.ApplyTemplate();
            }

            // Bail out if not hooked up correctly
            if (control?._nativeWebBrowserPart == null)
            {
                // Left unhandled so the routed command can continue to other bindings.
                return;
            }

            control.InternalExecutePrint(control._nativeWebBrowserPart, control.ShowPrintOptionsDialog);
            args.Handled = true;
        }

        /// <summary>
        /// Can execute print handler called when the <see cref="Print"/> command is queried.
        /// </summary>
        ///
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.
        /// </param>
        private static void CanExecutePrint(object sender, CanExecuteRoutedEventArgs args)
        {
            WebControl control = sender as WebControl;

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                control?.ApplyTemplate();
            }

            // Bail out if not hooked up correctly
            if (control?._nativeWebBrowserPart == null)
            {
                // Returning without setting CanExecute leaves it false, so Print stays disabled
                // until the part exists.
                return;
            }

            try
            {
                // The cast itself is the test: a document that is not a COM service provider
                // throws and disables Print, and a missing document yields null, which disables it
                // too.
                WebControlInterop.IOleServiceProvider serviceProv = (WebControlInterop.IOleServiceProvider)control._nativeWebBrowserPart?.Document;
                args.CanExecute = (serviceProv != null);
            }
            catch (Exception)
            {
                args.CanExecute = false;
            }

            args.Handled = true;
        }

        /// <summary>
        /// Executes the IOleCommandTarget print.
        /// </summary>
        /// <param name="nativeBrowser">
        /// The native browser.
        /// </param>
        /// <param name="promtpUser">
        /// The promtp user.
        /// </param>
        private void InternalExecutePrint(WebBrowser nativeBrowser, bool promtpUser = true)
        {
            object pvaIn = IntPtr.Zero;
            object pvaOut = null;

            WebControlInterop.IWebBrowser2 webBrowser2 = WebControlInterop.GetWebBrowser2(nativeBrowser);
            if (webBrowser2 != null)
            {
                webBrowser2.ExecWB(WebControlInterop.OLECMDID.OLECMDID_PRINTPREVIEW, WebControlInterop.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref pvaOut, ref pvaIn);
            }
        }

        /// <summary>
        /// Prints the web browser control content.
        /// </summary>
        public void PrintContent()
        {
            // Same document check as CanExecutePrint; without a document nothing happens.
            WebControlInterop.IOleServiceProvider serviceProv = (WebControlInterop.IOleServiceProvider)this._nativeWebBrowserPart?.Document;
            if (serviceProv != null)
            {
                this.InternalExecutePrint(this._nativeWebBrowserPart, this.ShowPrintOptionsDialog);
            }
        }

        #endregion

        #region Copy
        /// <summary>
        /// Executed copy handler called when the <see cref="Copy"/> command is executed.
        /// </summary>
        ///
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="args">
        ///     The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.
        /// </param>
        private static void ExecuteCopy(object sender, ExecutedRoutedEventArgs args)
        {
            WebControl control = sender as WebControl;

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                control?.ApplyTemplate();
            }

            // Bail out if not hooked up correctly
            if (control?._nativeWebBrowserPart == null)
            {
                return;
            }

            control.InternalExecuteCopy(control._nativeWebBrowserPart);
            args.Handled = true;
        }

        /// <summary>
        /// Can execute copy handler called when the <see cref="Copy"/> command is queried.
        /// </summary>
        ///
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.
        /// </param>
        private static void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs args)
        {
            WebControl control = sender as WebControl;

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                control?.ApplyTemplate();
            }

            // Bail out if not hooked up correctly
            if (control?._nativeWebBrowserPart == null)
            {
                return;
            }

            try
            {
                // Any failure while reading the selection disables Copy instead of escaping from
                // the CanExecute query.
                dynamic documentBodyHtml = (IHTMLDocument2)control._nativeWebBrowserPart?.Document;
                dynamic selectionTypeNone = (IHTMLSelectionObject)documentBodyHtml?.selection;
                string selectionType = selectionTypeNone?.type;
                // MSHTML reports "None" when nothing is selected, so Copy is enabled only for an
                // actual selection.
                args.CanExecute = !string.IsNullOrWhiteSpace(selectionType) && !selectionType.Equals("None");
            }
            catch (Exception)
            {
                args.CanExecute = false;
            }

            args.Handled = true;
        }

        /// <summary>
        /// Executes the IOleCommandTarget copy.
        /// </summary>
        /// <param name="nativeBrowser">
        /// The native browser.
        /// </param>
        private void InternalExecuteCopy(WebBrowser nativeBrowser)
        {
            object pvaIn = null;
            object pvaOut = IntPtr.Zero;

            WebControlInterop.IWebBrowser2 webBrowser2 = WebControlInterop.GetWebBrowser2(nativeBrowser);
            if (webBrowser2 != null)
            {
                // Copies the current selection to the clipboard without prompting.
                webBrowser2.ExecWB(WebControlInterop.OLECMDID.OLECMDID_COPY, WebControlInterop.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref pvaIn, ref pvaOut);
            }
        }

        #endregion

        #region SelectAll

        /// <summary>
        /// Executed select all handler called when the <see cref="SelectAll"/> ICommand is executed.
        /// </summary>
        ///
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.
        /// </param>
        private static void ExecuteSelectAll(object sender, ExecutedRoutedEventArgs args)
        {
            WebControl control = sender as WebControl;

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                control?.ApplyTemplate();
            }

            // Bail out if not hooked up correctly.
            if (control?._nativeWebBrowserPart == null)
            {
                return;
            }

            InternalExecuteSelectAll(control._nativeWebBrowserPart);
            args.Handled = true;
        }

        /// <summary>
        /// Can execute select all handler called when the <see cref="SelectAll"/> ICommand is queried.
        /// </summary>
        ///
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.
        /// </param>
        private static void CanExecuteSelectAll(object sender, CanExecuteRoutedEventArgs args)
        {
            WebControl control = sender as WebControl;

            // Ensure that the template is applied
            if (control?._nativeWebBrowserPart == null)
            {
                control?.ApplyTemplate();
            }

            // Bail out if not hooked up correctly.
            if (control?._nativeWebBrowserPart == null)
            {
                return;
            }

            try
            {
                dynamic documentBodyHtml = (IHTMLDocument2)control._nativeWebBrowserPart?.Document;
                dynamic documentBody = (IHTMLElement)documentBodyHtml?.body;
                // Enabled only when the body holds non-whitespace markup, so the empty placeholder
                // page and about:blank disable Select all.
                args.CanExecute = !string.IsNullOrWhiteSpace(documentBody?.innerHTML);
            }
            catch (Exception)
            {
                args.CanExecute = false;
            }

            args.Handled = true;
        }

        /// <summary>
        /// Executes the select all ICommand.
        /// </summary>
        /// <param name="nativeBrowser">
        /// The native browser.
        /// </param>
        private static void InternalExecuteSelectAll(WebBrowser nativeBrowser)
        {
            object pvaIn = null;
            object pvaOut = IntPtr.Zero;

            WebControlInterop.IWebBrowser2 webBrowser2 = WebControlInterop.GetWebBrowser2(nativeBrowser);
            if (webBrowser2 != null)
            {
                // Selects the whole document without prompting.
                webBrowser2.ExecWB(WebControlInterop.OLECMDID.OLECMDID_SELECTALL, WebControlInterop.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref pvaIn, ref pvaOut);
            }
        }
        #endregion

        #region Context Menu
        ///<summary>
        /// Internal shared. Native ContextMenuOpening Event Handler, handled and updated by the NativeBrowser_OnContextMenuOpening event handler.
        ///</summary>
        ///<param name="sender">
        /// The event sender.
        ///</param>
        ///<returns>
        /// Returns false to execute the default menu, true for customization.
        ///</returns>
        // ReSharper disable InconsistentNaming
        [SecurityCritical]
        bool NativeBrowser_ContextMenuOpening(IHTMLEventObj sender)
        {
            // Check for context menu
            if (this.ContextMenu == null || this.ContextMenu.Items.Count <= 0)
            {
                // Without custom items, false leaves the event to the document.
                return false;
            }

            // Try set the context menu
            try
            {
                foreach (MenuItem childMenuItem in this.ContextMenu.Items)
                {
                    if (childMenuItem.CommandTarget == null)
                    {
                        // The menu lives in a popup outside this control's visual tree, so an item
                        // without a target would route from whatever has focus. Pointing it at
                        // this control lets the class bindings handle Print, Copy and Select all.
                        // Items with their own target are left alone.
                        childMenuItem.CommandTarget = this;
                    }
                }

                // Overwrite all ICommand instances executed from this context menu.
                CommandManager.InvalidateRequerySuggested();

                // Show/Open the custom context menu.
                this.ContextMenu.IsOpen = true;
            }

            // Fail and close the menu prior to the ICommand query execution.
            catch
            {
                // Any failure leaves the menu closed, so the return below falls back to the
                // default behaviour.
                this.ContextMenu.IsOpen = false;
            }

            // If not open, use the default event behavior.
            return !this.ContextMenu.IsOpen;
        }

        #endregion

        #region Zoom Web Browser

        /// <summary>
        /// Executes the zoom on the browser.
        /// </summary>
        /// <param name="nativeBrowser">
        /// The native browser.
        /// </param>
        /// <param name="factor">
        /// The factor.
        /// </param>
        private void InternalExecuteZoom(WebBrowser nativeBrowser, int factor = 0)
        {
            if (factor <= 0)
            {
                // Without a presentation source, for example before the control is in a visual
                // tree, the factor stays 0 and falls back to 100 below.
                PresentationSource source = PresentationSource.FromVisual(this);
                if (source != null && source.CompositionTarget?.TransformToDevice != null)
                {
                    // TransformToDevice.M11 is the horizontal DPI scale, so the zoom percentage
                    // follows the monitor: 96 DPI gives 1.0 and 100, 144 DPI gives 1.5 and 150.
                    factor = Convert.ToInt32(100 * source.CompositionTarget.TransformToDevice.M11);
                }
            }

            if (factor <= 0)
            {
                factor = 100;
            }

            WebControlInterop.IWebBrowser2 webBrowser2 = WebControlInterop.GetWebBrowser2(nativeBrowser);
            // A busy browser is skipped rather than waited on. The next LoadCompleted applies the
            // zoom again.
            if (webBrowser2 != null && !webBrowser2.Busy)
            {
                try
                {
                    // The UI handler must be installed before zooming, so that GetHostInfo and its
                    // DPI_AWARE flag apply to the current document.
                    this.InternalExecuteSetFlags(nativeBrowser);

                    object pvaIn = factor;
                    object pvaOut = IntPtr.Zero;
                    // Optical zoom takes the percentage in pvaIn. A failure is logged and leaves
                    // the page at its current zoom.
                    webBrowser2.ExecWB(WebControlInterop.OLECMDID.OLECMDID_OPTICAL_ZOOM, WebControlInterop.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref pvaIn, ref pvaOut);
                }
                catch (Exception ex)
                {
                    if (this.Log.IsErrorEnabled)
                    {
                        this.Log.Error("WEBBR: InternalExecuteZoom called. Failure to the zoom factor on the webbrowser instance.", ex);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Executes the IOleCommandTarget DPI flag.
        /// </summary>
        /// <param name="nativeBrowser">
        /// The native browser.
        /// </param>
        private void InternalExecuteSetFlags(WebBrowser nativeBrowser)
        {
            WebControlInterop.IWebBrowser2 webBrowser2 = WebControlInterop.GetWebBrowser2(nativeBrowser);
            if (webBrowser2 != null && !webBrowser2.Busy)
            {
                try
                {
                    // Set the High DPI flag
                    WebControlInterop.ICustomDoc customDoc = nativeBrowser.Document as WebControlInterop.ICustomDoc;
                    // Registers this control as the document's IDocHostUIHandler; this is the only
                    // place it is installed. The handler belongs to the current document object,
                    // which is why it is set again each time zoom runs after a load.
                    customDoc?.SetUIHandler(this);
                }
                catch (Exception ex)
                {
                    if (this.Log.IsErrorEnabled)
                    {
                        this.Log.Error("WEBBR: InternalExecuteSetHighDpiFlag called. Failure to the High DPI flag on the webbrowser instance.", ex);
                    }
                }
            }
        }

        /// <summary>
        /// highlights text based tokens in HTML preview.
        /// </summary>
        /// <param name="nativeBrowser">
        /// The native browser.
        /// </param>
        private void InternalExecuteTokenHighlight(WebBrowser nativeBrowser)
        {
            // A new source is created for each load and the previous one, which Navigating may
            // already have cancelled, is disposed first. Only the current page's highlight can
            // observe cancellation.
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();

            // Highlighting runs only when it is enabled and at least one token is non-blank. Blank
            // tokens are filtered out before queuing, so they are never searched for.
            if (Context?.HighlightTokensEnabled == true
                && Context.HighlightTokens?.Any(t => !string.IsNullOrWhiteSpace(t)) == true)
            {
                _highLightTokens = new ConcurrentQueue<string>(Context.HighlightTokens.Where(t => !string.IsNullOrWhiteSpace(t)));

                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                var doc = (IHTMLDocument2)nativeBrowser.Document;
                var sel = doc?.selection;
                // The selection is cleared first so the range created from it does not start from
                // text the user had selected.
                sel?.empty();
                IHTMLTxtRange rng = (IHTMLTxtRange)sel?.createRange();

                // batchsize / wait time are adjustable
                var interval = 500;
                var bacthSize = 0;

                // Any timer from the previous page is stopped before it is replaced, otherwise two
                // timers would tick against different documents.
                _highlighTimer?.Stop();
                _highlighTimer = null;
                // Each tick runs one batch of searches for the token at the head of the queue, so
                // a long message is highlighted over several ticks and the UI thread is never
                // blocked for long. Example with two tokens where the first occurs 30 times: tick
                // one paints 24 matches, tick two paints the last 6, misses, dequeues the token
                // and ends the batch, and tick three starts on the second token.
                _highlighTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), DispatcherPriority.Render, (sender, args) =>
                {
                    // A tick that arrives while a batch still holds a positive counter does
                    // nothing.
                    if (bacthSize > 0)
                    {
                        return;
                    }

                    try
                    {
                        // Navigating cancels this source, so a tick that fires after the user
                        // moved to another message stops here and does not search a range of the
                        // previous document.
                        _cancellationTokenSource?.Token.ThrowIfCancellationRequested();

                        string result = string.Empty;
                        // Peek, not dequeue: the token stays at the head until a search for it
                        // fails, so one token can span several ticks.
                        _highLightTokens?.TryPeek(out result);

                        // Starting at 25 with a pre-decrement in the loop test gives at most 24
                        // findText calls per tick. The counter is always back at 0 when the loop
                        // ends, which reopens the guard above for the next tick.
                        bacthSize = 25;
                        while (--bacthSize > 0)
                        {
                            if (rng?.findText(result, 1073741823, 0) == true)
                            {
                                rng?.execCommand("BackColor", false, this.GetHighlightColor());
                                // Collapsing to the end of the match makes the next search start
                                // after it. Without this the same match would be found again on
                                // every iteration.
                                rng?.collapse(false);
                            }
                            else
                            {
                                // No further match for this token: it is dropped and a new range
                                // is built from a fresh, empty selection for the next token, and
                                // the batch ends so the next token begins on a new tick.
                                _highLightTokens.TryDequeue(out result);

                                sel = doc?.selection;
                                sel?.empty();

                                rng = (IHTMLTxtRange)sel?.createRange();
                                bacthSize = 0;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        if (this.Log.IsErrorEnabled)
                        {
                            this.Log.Error($"WEBBR: {nameof(InternalExecuteTokenHighlight)}. Web Control failed to highlight text.", ex);
                        }

                        return;
                    }
                    finally
                    {
                        // The timer stops only once every token has been dequeued, and the
                        // document references are released at the same point.
                        if (_highLightTokens?.IsEmpty == true)
                        {
                            rng = null;
                            sel = null;
                            doc = null;

                            _highlighTimer?.Stop();
                        }
                    }
                }, this.Dispatcher);

                // A DispatcherTimer first fires after one interval, so the first batch runs 500 ms
                // after the load completed.
                _highlighTimer?.Start();
            }
        }

        /// <summary>
        /// Used for highlight searched tokens. Converting from System.Drawing.Color to UCOLOR.
        /// </summary>
        /// <returns></returns>
        private string GetHighlightColor()
        {
            string highlightColor = System.Windows.Application.Current?.FindResource("SearchResultHighlightBackgroundColor")?.ToString();

            if (highlightColor == null)
            {
                highlightColor = Color.Yellow.ToString();
            }

            string removeAlphaColor = highlightColor;

            if (removeAlphaColor.Length > 7)
            {
                // A WPF colour formats as "#AARRGGBB". Removing the two characters after '#' drops
                // the alpha so MSHTML gets "#RRGGBB": "#FFFFFF00" becomes "#FFFF00". Values of
                // seven characters or fewer pass through unchanged.
                removeAlphaColor = removeAlphaColor.Remove(1, 2);
            }

            return removeAlphaColor;
        }
        #region IDisposable

        /// <summary>
        /// Dispose method from IDisposable.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Suppress finalization of this disposed instance to the Garbage Collection (GC).
            GC.SuppressFinalize(this);
        }

        // Destructor/Finalizer if Dispose method is not being called.
        /// <summary>
        /// The destructor.
        /// </summary>
        ~WebControl()
        {
            // From the finalizer only the flag is set. The browser part is a UI-thread object and
            // is not touched from the finalizer thread.
            this.Dispose(false);
        }

        // Overloadded internal Dispose method which can be overwritten by derived classes by using the override keyword.
        /// <summary>
        /// The Dispose method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.Log.IsDebugEnabled)
            {
                this.Log.Debug($"{Prefix}: Dispose({disposing} called. IsDisposed={this.IsDisposed}");
            }

            // Check to see if Dispose has already been called.
            if (this.IsDisposed)
            {
                // Repeated calls do nothing. The flag is set before cleanup, so a failure below is
                // not retried.
                return;
            }

            // Actually disposed by the Garbage Collection! Done.
            this.IsDisposed = true;

            // If disposing equals true, dispose all managed and unmanaged resources.
            if (disposing && this._nativeWebBrowserPart != null)
            {
                if (this.Log.IsDebugEnabled)
                {
                    this.Log.Debug($"{Prefix}: Dispose({disposing} called. Unhook events for NativeWebBrowserPart");
                }

                // Mirrors the subscriptions made in OnApplyTemplate.
                this._nativeWebBrowserPart.Loaded -= this.NativeWebBrowserPart_OnLoadedCallback;
                this._nativeWebBrowserPart.LoadCompleted -= this.NativeWebBrowserPart_OnLoadCompletedCallback;
                this._nativeWebBrowserPart.Navigated -= this.NativeWebBrowserPart_OnNavigatedCallback;
                this._nativeWebBrowserPart.Navigating -= this.NativeWebBrowserPart_OnNavigatingCallback;

                // Prevent Word like apps from crashing due to an 'Stream' error indicting the Streams has been disposed.
                try
                {
                    // Prevent the embedded HTML document from throwing callback exceptions to the '.Net 4' in context to 'mscorlibh.dll'.
                    // Did this because when the 'Editor/Input'-type 'ItemClassDesc' application has already disposed its.
                    // Source Stream instance prior to when this object is been disposed.
                    if (this._nativeWebBrowserPart.Handle != IntPtr.Zero)
                    {
                        if (this.Log.IsDebugEnabled)
                        {
                            this.Log.Debug("WEBBR: Disposing. Request navigation to about:blank");
                        }

                        // Runs only when the native window exists. Loading about:blank unloads the
                        // current document before teardown, and a failure here is logged only as a
                        // warning.
                        this._nativeWebBrowserPart.Navigate(AboutBlankPageName);
                    }
                }
                catch (Exception disposeException)
                {
                    if (this.Log.IsWarnEnabled)
                    {
                        this.Log.Warn("WEBBR: Dispose. Web Control failed to navigate to about:blank. " + disposeException.Message);
                    }
                }
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Updates the visual states to match the associated styles dictionary.
        /// </summary>
        /// <param name="useTransitions">
        /// A flag indicating whether to animate state changes between states as a result of this call.
        /// <para>True to animate state changes between states; otherwise, false.</para>
        /// </param>
        protected internal virtual void UpdateVisualStateOverride(bool useTransitions = false)
        {
            // Invalidate all ICommand instances on state changes.
            CommandManager.InvalidateRequerySuggested();

            // Apply enable visual state
            if (!this.IsEnabled)
            {
                // Disabled takes precedence over MouseOver. All three state groups are set on
                // every call, so none keeps a stale state.
                VisualStateManager.GoToState(this, Disabled, useTransitions);
            }
            else if (this.IsMouseOver)
            {
                VisualStateManager.GoToState(this, MouseOver, useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, Normal, useTransitions);
            }

            // Apply keyboard focus visual state
            if (this.IsKeyboardFocusWithin)
            {
                VisualStateManager.GoToState(this, Focused, useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, Unfocused, useTransitions);
            }

            // Apply watermark visual state
            if (this.IsWatermarkVisible)
            {
                VisualStateManager.GoToState(this, Watermarked, useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, UnWatermarked, useTransitions);
            }
        }

        /// <summary>
        /// BrowserLoadedCallback override method that handles firing additional custom event handlers.
        /// </summary>
        /// <param name="browser">
        /// Event sender.
        /// </param>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        [SecurityCritical]
        protected internal virtual void BrowserLoadedCallbackOverride(WebBrowser browser, RoutedEventArgs args)
        {
            if (browser == null)
            {
                // Subclasses that call base keep this check. Every caller passes the event sender
                // cast to WebBrowser.
                throw new ArgumentNullException(nameof(browser));
            }
        }

        /// <summary>
        /// BeforeNavigatingCallback override method that handles firing additional custom event handlers.
        /// </summary>
        /// <param name="browser">
        /// Event sender.
        /// </param>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        [SecurityCritical]
        protected internal virtual void BeforeNavigatingCallbackOverride(WebBrowser browser, NavigatingCancelEventArgs args)
        {
            if (browser == null)
            {
                throw new ArgumentNullException(nameof(browser));
            }
        }

        /// <summary>
        /// NavigatingCallback override method that handles firing additional custom event handlers.
        /// </summary>
        /// <param name="browser">
        /// Event sender.
        /// </param>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        [SecurityCritical]
        protected internal virtual void NavigatingCallbackOverride(WebBrowser browser, NavigationEventArgs args)
        {
            if (browser == null)
            {
                throw new ArgumentNullException(nameof(browser));
            }
        }

        /// <summary>
        /// AfterNavigating override method that handles firing additional custom event handlers.
        /// </summary>
        /// <param name="browser">
        /// Event sender.
        /// </param>
        /// <param name="args">
        /// Event arguments.
        /// </param>
        [SecurityCritical]
        protected internal virtual void AfterNavigatingCallbackOverride(WebBrowser browser, NavigationEventArgs args)
        {
            if (browser == null)
            {
                throw new ArgumentNullException(nameof(browser));
            }
        }
        #endregion

        #region COM COM Constructs

        // IDocHostUIHandler method result names as unsigned integers.
        /// <summary>
        /// COM names for the IDocHostUIHandler.
        /// </summary>
        private enum IDocHostUIHandlerResultNames : uint
        {
            /// <summary>
            /// HRESULT values returned through the uint-typed interface methods. E_NOTIMPL tells
            /// MSHTML to use its default behaviour.
            /// </summary>
            S_OK = 0x00000000,
            S_FALSE = 0x00000001,
            E_NOTIMPL = 0X80004001
        }

        #endregion
    }

}
