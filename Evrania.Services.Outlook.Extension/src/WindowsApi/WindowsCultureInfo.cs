using System;
using System.Globalization;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// The operating system's display language.
    /// </summary>
    public static class WindowsCultureInfo
    {
        /// <summary>
        /// The culture of the system's display language; null when it can't be read.
        /// </summary>
        public static CultureInfo GetWindowsCultureInfo()
        {
            try
            {
                return CultureInfo.InstalledUICulture;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The language id (LCID) of the system's default display language; null when it can't be read.
        /// </summary>
        public static int? GetOsDefaultUiLanguageId()
        {
            var culture = GetWindowsCultureInfo();
            return culture == null ? (int?)null : culture.LCID;
        }
    }
}
