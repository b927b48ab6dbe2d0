/*
 * Reports the Windows edition, service pack, version and a combined descriptive name through
 * static properties. Edition queries the WMI Win32_OperatingSystem class and caches its caption in
 * a static field, ServicePack calls the native GetVersionEx with a sequential struct, and Version
 * joins Environment.OSVersion with the UBR registry value. VersionString and FullOsName build on
 * these, so reading FullOsName runs the WMI query (unless cached) and the registry read. Failures
 * in the WMI and registry reads are swallowed and replaced by fallback values.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// Get version and edition of windows
    /// Reg.   : http://social.microsoft.com/Forums/en-US/netfxbcl/thread/286acf82-22ba-481b-9901-3e421991d4ce
    /// WMI    : http://stackoverflow.com/questions/1293862/c-sharp-get-windows-version
    /// PInvoke: http://msdn.microsoft.com/en-us/library/windows/desktop/ms724429%28v=vs.85%29.aspx
    /// </summary>
    public static class OsVersionHelper
    {
        /// <summary>
        /// Gets the string representing the edition of the os 
        /// </summary>
        public static string Edition
        {
            get
            {
                // The cache is set only after a successful query, so after a failure each call
                // retries WMI.
                if (_sEdition != null)
                    return _sEdition;

                string edition = string.Empty;

                try
                {
                    using (ManagementClass managementClass = new ManagementClass("Win32_OperatingSystem"))
                    {
                        var moc = managementClass.GetInstances();
                        var mo = moc.GetEnumerator();
                        // Only the first instance returned is used; if there is none, the code
                        // falls through to "Unknown".
                        if (mo.MoveNext())
                        {
                            // A missing or non-string Caption yields an empty string, which is
                            // still cached and returned instead of "Unknown".
                            edition = mo.Current.Properties["Caption"].Value as string ?? string.Empty;

                            _sEdition = edition;
                            return _sEdition;
                        }
                    }
                }
                catch
                {
                }

                // Reached when the query throws or returns no instances; this value is not cached.
                return "Unknown";
            }
        }

        /// <summary>
        /// Gets the string representing the service pack installed
        /// </summary>
        public static string ServicePack
        {
            get
            {
                string servicePack = string.Empty;
                OsVersionHelperEx osVersionHelper = new OsVersionHelperEx();

                // The size field must be filled before the call so the API can tell which
                // structure layout it was given.
                osVersionHelper.dwOsVersionHelperSize =                 // initialize size                  
                    Marshal.SizeOf(typeof(OsVersionHelperEx));

                // If the call fails, the empty string is returned rather than null.
                if (GetVersionEx(ref osVersionHelper))
                {
                    servicePack = osVersionHelper.szCSDVersion;
                }

                return servicePack;
            }
        }

        /// <summary>
        /// Gets the Version of the Os (Win 8 64-Bit return 6.2.xxxx 
        /// </summary>
        public static Version Version
        {
            get
            {
                // Update build revision, read from the registry
                int patchLv = 0;
                try
                {
                    using (Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                    {
                        // Any failure here, such as a missing key or value or a value that is not
                        // an int, leaves patchLv at 0.
                        patchLv = (int)rkey.GetValue("UBR");
                    }
                }
                catch { }

                // For example, 6.1 build 7601 with UBR 24548 gives 6.1.7601.24548, and without UBR
                // it gives 6.1.7601.0.
                Version version = new Version(
                    Environment.OSVersion.Version.Major,
                    Environment.OSVersion.Version.Minor,
                    Environment.OSVersion.Version.Build,
                    patchLv);

                return version;
            }
        }

        /// <summary>
        /// Gets the ToString representation of Version
        /// </summary>
        public static string VersionString
        {
            get
            {
                return Version.ToString();
            }
        }

        /// <summary>
        /// Gets the full name of the Os
        /// example: "Microsoft Windows 7 Ultimate 6.1.7601.24548 64bit"
        /// </summary>
        public static string FullOsName
        {
            get
            {
                // The bit suffix reflects the running process, so a 32-bit process on 64-bit
                // Windows reports "32bit".
                return Edition + " " + VersionString + " " +
                       (Environment.Is64BitProcess ? "64" : "32") + "bit";
            }
        }

        /// <summary>
        /// Fields are laid out sequentially so their order and sizes match the native structure
        /// GetVersionEx fills in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct OsVersionHelperEx
        {
            public int dwOsVersionHelperSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            /// <summary>
            /// The service pack text is marshalled as an inline buffer of 128 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public Int16 wServicePackMajor;
            public Int16 wServicePackMinor;
            public Int16 wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        } // OsVersionHelperEx

        [DllImport("kernel32.dll")]
        private static extern bool GetVersionEx(ref OsVersionHelperEx osVersionHelper);

        /// <summary>
        /// Holds the edition caption after the first successful WMI query; it is null until then
        /// and is shared by all callers.
        /// </summary>
        private static string _sEdition;
    }
}
