namespace Evrania.Services.Outlook.UI.Controls.WindowsApi
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    ///     The WinINet calls the <see cref="WebControl"/> makes to put a redirect cookie in the cookie store its embedded
    ///     browser reads.
    /// </summary>
    internal static class Win32
    {
        /// <summary>
        ///     InternetSetCookieEx flag: the cookie is set for a third-party context.
        /// </summary>
        internal const int INTERNET_COOKIE_THIRD_PARTY = 0x10;

        /// <summary>
        ///     Creates a cookie for the url; returns false on failure (see <see cref="GetLastError"/>).
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool InternetSetCookie(string lpszUrl, string lpszCookieName, string lpszCookieData);

        /// <summary>
        ///     Creates a cookie for the url with the given flags; the native result is the cookie state, where 0 means
        ///     the cookie was not set.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool InternetSetCookieEx(string lpszUrl, string lpszCookieName, string lpszCookieData, int dwFlags, IntPtr dwReserved);

        /// <summary>
        ///     The error code the last WinINet call above left.
        /// </summary>
        internal static int GetLastError()
        {
            return Marshal.GetLastWin32Error();
        }
    }
}
