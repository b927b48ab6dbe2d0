/*
 * Reads the Windows registry and file metadata to describe the Outlook installation and its
 * add-ins. GetOutlookPlugins merges machine-wide add-in names, read once by Precache into a static
 * list, with current-user names read again on every call. GetOutlookInfo resolves the outlook.exe
 * path from the App Paths key, trying the current user before the local machine, then reads the
 * file's major version, maps it to a release name and infers bitness from the expanded path.
 * Registry and file errors are swallowed, so failures show up as shorter lists, an empty path or
 * version 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Model
{
    internal static class OfficeHelper
    {
        
        /// <summary>
        /// Expands short 8.3 path segments, so the "(x86)" test sees full folder names.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern int GetLongPathName(string path, StringBuilder longPath, int longPathLength);

        /// <summary>
        /// Stays null until Precache runs, then holds the machine-wide add-in names for the rest of
        /// the process.
        /// </summary>
        private static List<string> LocalMachinePlugins;
        
        public static List<string> GetOutlookPlugins()
        {
            Precache();

            // Copies the cache so that appending the current-user entries leaves it unchanged;
            // machine entries come first and duplicates are kept.
            var result = new List<string>( LocalMachinePlugins );
            result.AddRange(GetOutlookPlugins(RegistryHive.CurrentUser));
            return result;
        }

        public static void Precache()
        {
            // Only the first call reads HKLM, so later changes to machine-wide add-ins are not
            // seen.
            if ( LocalMachinePlugins == null )
            {
                LocalMachinePlugins = new List<string>();
                LocalMachinePlugins.AddRange(GetOutlookPlugins(RegistryHive.LocalMachine));
            }
        }

        private static IEnumerable<String> GetOutlookPlugins( RegistryHive hive )
        {
            var result = new List<string>();

            try
            {
                // The default view follows the process bitness, so a 32-bit process on a 64-bit OS
                // sees the redirected 32-bit registry.
                var baseRegistryKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
                if (baseRegistryKey != null)
                {
                    var outlookKey = baseRegistryKey.OpenSubKey("Software\\Microsoft\\Office\\Outlook\\Addins\\", RegistryKeyPermissionCheck.ReadSubTree);
                    if (outlookKey != null)
                    {
                        var addinsKeyName = outlookKey.GetSubKeyNames();

                        foreach (var addinKeyName in addinsKeyName)
                        {
                            var addinKey = outlookKey.OpenSubKey(addinKeyName);

                            if (addinKey != null)
                            {
                                // Add-ins without a string FriendlyName are skipped.
                                var friendlyName = (addinKey.GetValue("FriendlyName") as string);
                                if ( friendlyName != null )
                                {
                                    var value = addinKey.GetValue("LoadBehavior");
                                    // For example, FriendlyName "Foo" with LoadBehavior 3 gives
                                    // "Foo (3)"; a missing LoadBehavior gives "Foo ()".
                                    friendlyName = $"{friendlyName} ({value})";
                                    result.Add( friendlyName );
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Because result is declared outside the try, entries collected before the
                // exception are still returned.
                log.Warn("unexpected", e);
            }

            return result;
        }


        /// <summary>
        /// Returns the registered executable path, or an empty string if neither hive has it, and
        /// reports whether that path lies outside the "(x86)" folder on a 64-bit OS.
        /// </summary>
        private static string GetComponentPath( OfficeComponent component, out bool is64bit)
        {
            string path = string.Empty;

            string officeComponetKeyName = string.Empty;

            switch (component)
            {
                case OfficeComponent.Word:
                    officeComponetKeyName = "winword.exe";
                    break;
                case OfficeComponent.Excel:
                    officeComponetKeyName = "excel.exe";
                    break;
                case OfficeComponent.PowerPoint:
                    officeComponetKeyName = "powerpnt.exe";
                    break;
                case OfficeComponent.Outlook:
                    officeComponetKeyName = "outlook.exe";
                    break;
            }

            RegistryKey baseRegistryKey = Registry.CurrentUser;

            try
            {
                baseRegistryKey = baseRegistryKey.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + officeComponetKeyName,
                                                false);
                if (baseRegistryKey != null)
                {
                    // The unnamed default value holds the full exe path; when it is absent,
                    // GetValue returns null, ToString throws, the empty catch swallows it, and
                    // path stays empty.
                    path = baseRegistryKey.GetValue(string.Empty).ToString();
                }
            }
            catch
            {
            }

            baseRegistryKey = Registry.LocalMachine;

            // HKLM is consulted only when the current-user lookup produced nothing.
            if (String.IsNullOrEmpty(path))
            {
                try
                {
                    baseRegistryKey = baseRegistryKey.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + officeComponetKeyName, false);

                    if (baseRegistryKey != null)
                    {
                        path = baseRegistryKey.GetValue(string.Empty).ToString();
                    }
                }
                catch
                {
                }
            }

            if (baseRegistryKey != null) baseRegistryKey.Close();

            StringBuilder builder = new StringBuilder(1024);
            GetLongPathName(path, builder, builder.Capacity);
            var longPath = builder.ToString();
            // "C:\Program Files (x86)\...\OUTLOOK.EXE" gives false, "C:\Program
            // Files\...\OUTLOOK.EXE" gives true on a 64-bit OS, and a 32-bit OS always gives
            // false.
            is64bit = Environment.Is64BitOperatingSystem && !longPath.Contains("(x86)");

            return path;
        }

        private static int GetMajorVersion(string path)
        {
            int result = 0;

            // A missing or empty path yields 0, which GetReadableName turns into "unknown (0)".
            if (File.Exists(path))
            {
                try
                {
                    var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
                    // For a file version of 16.0.4266.1001, this reads 16.
                    result = fileVersionInfo.FileMajorPart;
                }
                catch
                {
                }
            }

            return result;
        }

        public static int GetMajorVersion(OfficeComponent component, out bool is64bit)
        {
            var path = GetComponentPath( component, out is64bit);
            return GetMajorVersion(path);
        }

        /// <summary>
        /// There is no case for 13, so 13 falls through to default; every build whose major version
        /// is 16 reads as "2016".
        /// </summary>
        private static string GetReadableName(int major)
        {
            switch (major)
            {
                case 8:
                    return "97";
                case 9:
                    return "2000";
                case 10:
                    return "2002";
                case 11:
                    return "2003";
                case 12:
                    return "2007";
                case 14:
                    return "2010";
                case 15:
                    return "2013";
                case 16:
                    return "2016";
                default:
                    return "unknown (" + major + ")";
            }
        }

        public enum OfficeComponent { Word, Excel, PowerPoint, Outlook }

        public class OfficeProduct
        {
            public string ProductName { get; set; }

            public int MajorVersion { get; set; }

            public string ReadableName { get; set; }

            public bool Is64Bit { get; set; }

            public override string ToString()
            {
                // For example, "Outlook 2016 (64bit)".
                return $"{ProductName} {ReadableName} ({(Is64Bit ? "64" : "32")}bit)";
            }
        }

        public static OfficeProduct GetOutlookInfo()
        {
            var component = OfficeComponent.Outlook;
            bool is64bit;
            var major = GetMajorVersion( component, out is64bit);
            return new OfficeProduct { ProductName = "Outlook", Is64Bit = is64bit, MajorVersion = major, ReadableName = GetReadableName( major) };
        }

        /// <summary>
        /// The logger is used only for warnings raised while enumerating add-ins.
        /// </summary>
        private static ILog log = LogFactory.GetLogger(typeof(OfficeHelper));
    }

}
