namespace Evrania.Services.Outlook.Extension.Common
{
    using System;
    using System.Net;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// Object to encapsulate the rendering context for the browser helper
    /// </summary>
    public class HtmlContext
    {
        /// <summary>
        /// Constructor for HTML CTX object.
        /// </summary>
        /// <param name="content">HTML content.</param>
        /// <param name="areImagesVisible">Boolean to indicate images are visible.</param>
        /// <param name="browserCompatibilityMode">IE compatibility mode.</param>
        public HtmlContext(
            string content,
            bool areImagesVisible,
            string browserCompatibilityMode,
            string charsetEncoding)
        {
            // This constructor is for rendering content. All redirect properties stay null, so
            // Redirect is false.
            Content = content;
            AreImagesVisible = areImagesVisible;
            BrowserCompatibilityMode = browserCompatibilityMode;
            BrowserCharsetEncoding = charsetEncoding;
        }

        /// <summary>
        /// Calls the default constructor, and assigns to the extra parameters to it.
        /// </summary>
        /// <param name="content">The HTML content.</param>
        /// <param name="areImagesVisible">true if images are enabled.</param>
        /// <param name="browserCompatibilityMode">The browser compatibility mode to use.</param>
        /// <param name="charsetEncoding">The browser character encoding to use.</param>
        /// <param name="printPreviewParentWindow">Parent window for the print preview interface.</param>
        public HtmlContext(
            string content,
            bool areImagesVisible,
            string browserCompatibilityMode,
            string charsetEncoding,
            Window printPreviewParentWindow)
            : this(content, areImagesVisible, browserCompatibilityMode, charsetEncoding)
        {
            // This adds a print preview owner on top of the rendering constructor.
            PrintPreviewParentWindow = printPreviewParentWindow;
        }

        /// <summary>
        /// Constructor to specify a redirect url and cookie.
        /// </summary>
        /// <param name="redirectUrl">Redirect destination.</param>
        /// <param name="cookie">Cookie to accompany the redirect.</param>
        /// <param name="rawCookie">Cookie string they be stored in case an original cookie won't work.</param>
        /// <param name="resolvedRedirectUrl">Specified less uri.</param>
        public HtmlContext(string redirectUrl, Cookie cookie, string rawCookie, string resolvedRedirectUrl)
        {
            // This constructor is for redirects. Content stays null and AreImagesVisible stays
            // false.
            RedirectUrl = redirectUrl;
            RedirectCookie = cookie;
            RedirectCookieRaw = rawCookie;
            RedirectResolvedUrl = resolvedRedirectUrl;
        }

        /// <summary>
        /// html content to render
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Cancellation token to cancel All htmlContext task.
        /// it is upto the helper to check through request if things needs to be cancelled.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// indication of images visible.
        /// defaults to false
        /// </summary>
        public bool AreImagesVisible { get; set; }

        /// <summary>
        /// compatibility mode for IE
        /// </summary>
        public string BrowserCompatibilityMode { get; set; }

        /// <summary>
        /// Character encoding for the browser.
        /// </summary>
        public string BrowserCharsetEncoding { get; set; }

        /// <summary>
        /// Gets or sets window parent for Print Preview.
        /// </summary>
        public Window PrintPreviewParentWindow { get; set; }

        /// <summary>
        /// Gets or sets destination to redirect the browser to.
        /// </summary>
        public string RedirectUrl { get; set; }

        /// <summary>
        /// Gets or sets cookie to apply to the redirect.
        /// </summary>
        public Cookie RedirectCookie { get; set; }

        /// <summary>
        /// Gets or sets a copy of the cookie as a string in case the original does not work.
        /// </summary>
        public string RedirectCookieRaw { get; set; }

        /// <summary>
        /// Gets or sets optional param to fix relative or semi relative urls.
        /// (would remove this if browser bug happened to be fixed)
        /// </summary>
        public string RedirectResolvedUrl { get; set; }

        /// <summary>
        /// Gets a value indicating whether redirect.
        /// </summary>
        public bool Redirect
        {
            get
            {
                // Redirect mode is decided only by RedirectUrl; whitespace-only counts as no
                // redirect. Content is ignored when this is true.
                return !string.IsNullOrWhiteSpace(RedirectUrl);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Highlighting is enabled
        /// </summary>
        public bool HighlightTokensEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value list of tokens to highlight
        /// </summary>
        public System.Collections.Generic.List<string> HighlightTokens { get; set; }
    }
}
