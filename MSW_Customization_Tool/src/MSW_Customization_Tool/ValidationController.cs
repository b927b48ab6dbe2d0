/*
 * Validation helpers: IsValidProxy makes a test request through a proxy configuration, and the
 * Validate*Input methods check a RadTextBox's text and can show the result on an ErrorProvider.
 * Every text check goes through ValidateGenericInput, which handles blank input and treats any
 * non-empty message from the supplied function as a failure. Path checking splits input on the
 * directory separator, accepts an optional leading drive, MSI property or environment variable,
 * then checks each remaining folder name. The proxy test returns false for most failures but
 * rethrows selected network errors and cancellation so the caller can report them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using Telerik.WinControls.UI;
using System.Windows.Forms;

using Evrania.Services.Windows.Interfaces.Data;

namespace MSW_Customization_Tool
{
    /// <summary>
    /// Class contains static fields and methods for performing operations involving input validation.
    /// </summary>
    internal static class ValidationController
    {
        /// <summary>
        /// Kept as a string so ValidatePathInput can use EndsWith and its Length.
        /// </summary>
        internal static readonly string PathSeparator = Path.DirectorySeparatorChar.ToString();
        internal static readonly char[] InvalidPathChars = Path.GetInvalidPathChars();
        internal static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Returns true only when the test request succeeds; with a cancellation callback the
        /// request runs asynchronously and the callback is polled every 100 ms.
        /// </summary>
        public static bool IsValidProxy(ProxyType proxyType, string proxyAddress, string username, string password, Func<bool> cancellationCallback = null)
        {
            // Only the manual type needs an address; for the other types it is ignored.
            if (proxyType == ProxyType.Manual && proxyAddress == null)
                throw new ArgumentNullException("proxyAddress");

            IWebProxy proxy = null;
            try
            {
                switch (proxyType)
                {
                    case ProxyType.Manual:
                        // A malformed address makes WebProxy throw, which the catch below turns
                        // into false.
                        proxy = new WebProxy(proxyAddress);
                        // Credentials are attached when either the user name or the password is
                        // non-empty.
                        if (string.IsNullOrEmpty(username) == false || string.IsNullOrEmpty(password) == false)
                        {
                            proxy.Credentials = new NetworkCredential(username, password);
                        }
                        break;
                    case ProxyType.System:
                        proxy = WebRequest.DefaultWebProxy;
                        break;
                    // The proxy stays null, which makes the WebClient connect without a proxy.
                    case ProxyType.Direct:
                        break;
                    default:
                        throw new InvalidEnumArgumentException("proxyType", (int)proxyType, typeof(ProxyType));
                }
            }
            catch
            {
                // An unknown enum value also lands here and returns false.
                return false;
            }

            try
            {
                // The no-cache policy forces a real network round trip instead of a cached answer.
                var webClient = new WebClientNoKeepAlive
                {
                    Proxy = proxy,
                    CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore),
                    UseDefaultCredentials = false,
                };
                var uri = new Uri("https://gateway.service.example/mso/acknowledge");

                if (cancellationCallback == null)
                {
                    webClient.DownloadString(uri);
                    return true;
                }
                else
                {
                    // The event is set by the completion handler and waited on by the polling
                    // loop.
                    using (var downloadCompleted = new ManualResetEvent(false))
                    {
                        Exception downloadError = null;

                        webClient.DownloadStringCompleted += (sender, e) =>
                                                                 {
                                                                     // A cancelled download is recorded as
                                                                     // OperationCanceledException so it reaches the catch
                                                                     // that rethrows it to the caller.
                                                                     if (e.Cancelled)
                                                                         downloadError = new OperationCanceledException();
                                                                     else
                                                                         downloadError = e.Error;
                                                                     // Skips Set once the using block has closed the
                                                                     // event's handle.
                                                                     if(!downloadCompleted.SafeWaitHandle.IsClosed)
                                                                     downloadCompleted.Set();
                                                                 };

                        webClient.DownloadStringAsync(uri);

                        // Each 100 ms timeout gives the caller a chance to cancel.
                        while ( ! downloadCompleted.WaitOne(100) //timeout value
                        )
                        {
                            if ( cancellationCallback() )
                            {
                                // After CancelAsync the full wait lets the completion handler
                                // record its result before it is read.
                                webClient.CancelAsync();
                                downloadCompleted.WaitOne();
                                break;
                            }
                        }

                        // A WebException thrown here goes through the status filtering below, as a
                        // synchronous failure would.
                        if (downloadError != null)
                            throw downloadError;

                        return true;
                    }
                }
            }
            catch (WebException ex)
            {
                // Statuses not listed fall out of the switch and return false.
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.TrustFailure:
                    case WebExceptionStatus.ServerProtocolViolation:
                        throw; // Re-throw the exception (we handle in the form)
                    case WebExceptionStatus.ProtocolError: // Invalid HTTP response
                        {
                            // For example 407 Proxy Authentication Required is rethrown, while 404
                            // or 401 ends in false.
                            var response = ex.Response as HttpWebResponse;
                            if (response != null)
                            {
                                switch (response.StatusCode)
                                {
                                    case HttpStatusCode.UseProxy: // Wrong proxy
                                    case HttpStatusCode.BadRequest: // Caller passed an invalid URL
                                    case HttpStatusCode.MethodNotAllowed:
                                    case HttpStatusCode.ProxyAuthenticationRequired:
                                    case HttpStatusCode.GatewayTimeout:
                                        throw; // Re-throw the exception (we handle in the form)
                                }
                            }
                        }
                        break;
                    case WebExceptionStatus.ConnectionClosed:
                    case WebExceptionStatus.SecureChannelFailure:
                        // These occur after a login
                        break;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation always reaches the caller instead of becoming false.
                throw;
            }
            catch
            { }
            // Reached only for failures not rethrown above.
            return false;
        }
        
        /// <summary>
        /// Returns whether the text passes; an empty message from the function means valid, and a
        /// null ErrorProvider just skips the visual feedback.
        /// </summary>
        private static bool ValidateGenericInput(RadTextBox sender, Func<string, string> validate, ErrorProvider error = null, bool allowEmpty = false)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");

            // With allowEmpty, blank or whitespace-only text passes without calling the function.
            if (allowEmpty && string.IsNullOrWhiteSpace(sender.Text))
            {
                ClearError(sender, error);
                return true;
            }

            bool isValid = true;
            string message = String.Empty;

            // Without allowEmpty, whitespace-only text fails with a fixed message before the
            // function is called.
            if (String.IsNullOrWhiteSpace(sender.Text))
            {
                isValid = false;
                message = "Value cannot be empty";
            }
            else
            {
                message = validate(sender.Text);
                isValid = string.IsNullOrEmpty(message);
            }

            if (isValid == false)
            {
                SetError(sender, error, message);
                return false;
            }

            ClearError(sender, error);
            return true;
        }

        public static bool ValidateURLInput(RadTextBox sender, ErrorProvider error = null, bool allowEmpty = false)
        {
            return ValidateGenericInput(sender, (url) =>
                                                    {
                                                        Uri testUri;
                                                        // Only absolute URIs pass, so a relative reference
                                                        // such as a bare path gets "Invalid URL".
                                                        return Uri.TryCreate(url, UriKind.Absolute, out testUri) == false ? "Invalid URL" : String.Empty; 
                                                    }
                , error
                , allowEmpty
                );
        }

        public static bool ValidateHostNameInput(RadTextBox sender, ErrorProvider error = null, bool allowEmpty = false)
        {
            // Always returns an empty message, so any non-blank text passes.
            return ValidateGenericInput(sender, (url) =>
                                                    {
                                                        return String.Empty;
                                                    }
                , error
                , allowEmpty
                );
        }

        public static bool ValidateNumericInput(RadTextBox sender, int min, int max, ErrorProvider error = null, bool allowEmpty = false)
        {
            return ValidateGenericInput(sender, (numeric) =>
                                                    {
                                                        try
                                                        {
                                                            // int.Parse uses the current culture; text that
                                                            // isn't a whole number throws FormatException and a
                                                            // value beyond int range throws OverflowException.
                                                            int value = int.Parse(numeric);
                                                            // Both bounds are inclusive: with min 1 and max
                                                            // 1024, 1 and 1024 pass, while 0 or 1025 fall
                                                            // through to the message.
                                                            if (value >= min && value <= max )
                                                                return String.Empty;
                                                        }
                                                        catch (OverflowException)
                                                        {
                                                            
                                                        }
                                                        catch (FormatException)
                                                        {
                                                            
                                                        }
                                                        // Parse failures and out-of-range values get this
                                                        // same message.
                                                        return "must be a number between " + min + " and " + max;

                                                    },
                error,
                allowEmpty);
        }

        public static bool IsDriveLetter(char ch)
        {
            // Simple unidiomatic comparison used
            // as opposed to the usual Char.IsLetter method
            // as this includes accented character,
            // which are not permitted in drive letters
            // and therefore not in our MSI property names either.
            return ('a' <= ch && ch <= 'z') ||
                   ('A' <= ch && ch <= 'Z');
        }

        public static bool IsDriveSpec(string segment)
        {
            // Checks if the first element is a drive specification in standard format
            // NB. Very important to do it this way as we need to differentiate between MSI
            // properties and Windows environment variables.
            return segment != null && segment.Length == 2 &&
                    segment[1] == ':' && IsDriveLetter(segment[0]);
        }


        /// <summary>
        /// A colon is among the invalid file name characters on Windows, so a drive spec passes
        /// only as the leading element ValidatePathInput skips.
        /// </summary>
        private static bool ValidateFolderName(string segment)
        {
            return !string.IsNullOrEmpty(segment) &&
                    segment != "." && segment != ".." &&
                    segment.IndexOfAny(InvalidPathChars) < 0 &&
                    segment.IndexOfAny(InvalidFileNameChars) < 0;
        }

        /// <summary>
        /// For example [ServiceDir]\logs\ loses its trailing separator, splits into [ServiceDir]
        /// and logs, skips the bracketed first element and accepts logs; C:\a\\b fails on the empty
        /// element between the two separators.
        /// </summary>
        public static bool ValidatePathInput(RadTextBox sender, ErrorProvider error = null, bool allowEmpty = false)
        {
            return ValidateGenericInput(sender, (path) =>
                {
                    // Removing a trailing path separator
                    if (path.EndsWith(PathSeparator))
                        path = path.Substring(0, path.Length - PathSeparator.Length);

                    // Splitting the path for manipulating and extracting individual elements for validation
                    var pathComponents = path.Split(Path.DirectorySeparatorChar);

                    // The index starts at the first element and moves past it only when that
                    // element matches one of the accepted leading forms.
                    var elemNumber = 0;
                    // Split always returns at least one element, so index 0 exists even for a lone
                    // separator.
                    var pathElement = pathComponents[0];

                    // Checking the first element for valid formats. Since it is optional, we are
                    // accepting and discarding the first element if it is valid.
                    if (string.IsNullOrEmpty(pathElement) || IsDriveSpec(pathElement) ||
                                    ValidateMsiProperty(pathElement) || ValidateWindowsProperty(pathElement))
                        ++elemNumber;

                    // Validating every folder name in the resultants path components
                    for (; elemNumber < pathComponents.Length; ++elemNumber)
                    {
                        // A first element that matched none of the leading forms is still checked
                        // here as an ordinary folder name, so relative paths such as logs\x pass.
                        pathElement = pathComponents[elemNumber];

                        // One bad element fails the whole path.
                        if (!ValidateFolderName(pathElement))
                        {
                            return "This path is invalid";
                        }
                    }
                
                    return String.Empty;
                }
                , error
                , allowEmpty);
        }

        /// <summary>
        /// Only the surrounding brackets are checked, not the characters inside.
        /// </summary>
        private static bool ValidateMsiProperty(string property)
        {
            return property.StartsWith("[") && property.EndsWith("]");
        }

        /// <summary>
        /// Only the surrounding percent signs are checked; a lone % satisfies both tests.
        /// </summary>
        private static bool ValidateWindowsProperty(string property)
        {
            return property.StartsWith("%") && property.EndsWith("%");
        }

        /// <summary>
        /// With no ErrorProvider given, this does nothing.
        /// </summary>
        private static void SetError(Control control, ErrorProvider error, string text)
        {
            if (error != null)
                error.SetError(control, text);
        }

        /// <summary>
        /// Setting null error text removes the error shown for the control.
        /// </summary>
        private static void ClearError(Control control, ErrorProvider error)
        {
            if (error != null)
                error.SetError(control, null);
        }

        /// <summary>
        /// Used only by IsValidProxy's test request.
        /// </summary>
        private class WebClientNoKeepAlive : WebClient
        {
            protected override  WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                var httpWebRequest = request as HttpWebRequest;
                if (httpWebRequest != null)
                {
                    // With keep-alive off, the connection is closed after each test request
                    // instead of being kept for reuse.
                    httpWebRequest.KeepAlive = false;
                }
                return request;
            }
        }
    }
}
