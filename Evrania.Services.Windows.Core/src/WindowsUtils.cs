using System;
using Microsoft.Win32;

namespace Evrania.Services.Windows.Core
{
    /// <summary>
    /// Describes the Windows installation for logs and feedback.
    /// </summary>
    internal static class WindowsUtils
    {
        /// <summary>
        /// The product name from the registry with its version, e.g. "Windows 10 Pro (Microsoft
        /// Windows NT 10.0.19045.0)"; the version alone where the registry has no name.
        /// </summary>
        public static string GetOsName()
        {
            string productName = null;
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    productName = key == null ? null : key.GetValue("ProductName") as string;
                }
            }
            catch (Exception)
            {
                // no registry access: the version alone
            }

            return string.IsNullOrEmpty(productName)
                ? Environment.OSVersion.ToString()
                : string.Format("{0} ({1})", productName, Environment.OSVersion);
        }
    }
}
