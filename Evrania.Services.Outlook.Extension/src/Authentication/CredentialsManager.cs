/*
 * Clears the process's WinINet session state, then requests a URL to learn where it ends up after
 * redirects. PerformFirstTimeHttpWebRequestAsync calls FlushCredentials first, so each request
 * starts without session data WinINet kept from earlier requests. The request also gets a new,
 * empty CookieContainer. It returns the absolute response URI, or null when the URL is null or
 * empty, when the request throws, or when the response has no URI; failures are logged, not
 * thrown.
 */
namespace Evrania.Services.Outlook.Extension.Authentication
{
    using System;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using Logging;

    public class CredentialsManager
    {
        /// <summary>
        /// Request timeout in milliseconds: 120000 ms is two minutes.
        /// </summary>
        private const int WebRequestTimeout = 120000;
        private static readonly ILog Log = global::Evrania.Logging.Log.Default.GetLogger(typeof(CredentialsManager));

        [DllImport("wininet.dll", EntryPoint = "InternetSetOption")]
        private static extern bool InternetSetOption(int hInternet, int dwOption, ref INTERNET_CONNECTED_INFO lpBuffer, int lpdwBufferLength);

        /// <summary>
        /// A handle of 0 applies both options to the whole process rather than to one connection;
        /// the buffer is only a zeroed struct, sent along with its size.
        /// </summary>
        public static void FlushCredentials()
        {
            const int INTERNET_OPTION_END_BROWSER_SESSION = 42;
            const int INTERNET_OPTION_RESET_URLCACHE_SESSION = 60;

            var credentialsManager = new INTERNET_CONNECTED_INFO();

            InternetSetOption(0, INTERNET_OPTION_END_BROWSER_SESSION, ref credentialsManager, Marshal.SizeOf(credentialsManager));
            // A fresh zeroed struct is passed to the second call because the first call took it by
            // reference.
            credentialsManager = new INTERNET_CONNECTED_INFO();
            InternetSetOption(0, INTERNET_OPTION_RESET_URLCACHE_SESSION, ref credentialsManager, Marshal.SizeOf(credentialsManager));
        }

        public static async Task<string> PerformFirstTimeHttpWebRequestAsync(string url)
        {
            if (string.IsNullOrEmpty(url))
                return null;
            try
            {
                FlushCredentials();

                if (Log.IsDebugEnabled)
                    Log.Debug("{0}: Creating first time new http web request.", "AUTH");
                var httpWebRequest = (HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                // A new container means no cookies from earlier requests are sent, and cookies set
                // during redirects stay with this request only.
                httpWebRequest.CookieContainer = new CookieContainer();
                httpWebRequest.AllowAutoRedirect = true;
                httpWebRequest.Timeout = CredentialsManager.WebRequestTimeout;

                if (Log.IsDebugEnabled)
                    Log.Debug("{0}: Performing first time new http web request.", "AUTH");
                using (var httpWebResponse = await httpWebRequest.GetResponseAsync())
                {
                    if (Log.IsDebugEnabled)
                        Log.Debug("{0}: First time new http web request response was successfull.", "AUTH");
                    // With AllowAutoRedirect on, ResponseUri is the address after the last
                    // redirect, and that is what callers receive.
                    var uri = httpWebResponse.ResponseUri;
                    if (uri != null)
                    {
                        if (Log.IsDebugEnabled)
                            Log.Debug("{0}: First time http web request returned a response uri: {1}", "AUTH", uri.AbsoluteUri);
                        return uri.AbsoluteUri;
                    }
                    if (Log.IsDebugEnabled)
                        Log.Debug("{0}: First time http web request did not return a response uri.", "AUTH");
                }
            }
            catch (Exception exception)
            {
                // Any exception ends here and yields null, including timeouts and HTTP error
                // statuses, which GetResponseAsync raises as WebException.
                if (Log.IsErrorEnabled)
                    Log.Error("{0}: Failed to call url: {1}. {2}", "AUTH", url, exception.Message);
            }
            return null;
        }

        private struct INTERNET_CONNECTED_INFO
        {
            public int dwConnectedState;
            public int dwFlags;
        }
    }
}
