/*
 * Reports the Outlook install on this machine: the add-ins listed under the Outlook Addins
 * registry key of both hives, and the version and bitness of outlook.exe. The local-machine add-in
 * list is read once and kept in a static field, while current-user entries are read again on every
 * call. Version detection finds outlook.exe through App Paths and reads its PE header for the CPU
 * type. It then takes the file's major version, refines version 16 from the Click-to-Run
 * configuration, and maps the number to a release name.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using Evrania.Logging;

namespace Evrania.Services.Windows.Common
{
    public static class OfficeHelper
    {
        /// <summary>
        /// Null until Precache first runs. After that it is never refreshed, even when the first
        /// read failed and left it empty.
        /// </summary>
        private static List<string> LocalMachinePlugins;

        private static readonly ILog _log = LogFactory.GetLogger(typeof(OfficeHelper));

        /// <summary>
        /// Result of GetOutlookInfo; ToString gives text such as "Outlook 2016 (64bit)".
        /// </summary>
        public class OfficeProduct
        {
            public string ReadableName { get; set; }

            public bool Is64Bit { get; set; }

            public override string ToString()
            {
                return $"Outlook {this.ReadableName} ({(this.Is64Bit ? "64" : "32")}bit)";
            }
        }

        public static List<string> GetOutlookPlugins()
        {
            Precache();

            // Copies the cached list, so callers cannot change the cache by editing the result.
            var plugins = new List<string>(LocalMachinePlugins);
            plugins.AddRange(GetOutlookPlugins(RegistryHive.CurrentUser));

            return plugins;
        }

        public static void Precache()
        {
            if (LocalMachinePlugins == null)
            {
                LocalMachinePlugins = new List<string>();
                LocalMachinePlugins.AddRange(GetOutlookPlugins(RegistryHive.LocalMachine));
            }
        }

        /// <summary>
        /// Each add-in subkey with a string FriendlyName becomes "FriendlyName (LoadBehavior)". For
        /// example, "Sample Add-in (3)", or "Sample Add-in ()" when LoadBehavior is missing.
        /// Subkeys without a FriendlyName are skipped. RegistryView.Default follows the bitness of
        /// the running process.
        /// </summary>
        private static IEnumerable<string> GetOutlookPlugins(RegistryHive hive)
        {
            var plugins = new List<string>();
            try
            {
                var hklm = RegistryKey.OpenBaseKey(hive, RegistryView.Default);
                if (hklm != null)
                {
                    var addins = hklm.OpenSubKey("Software\\Microsoft\\Office\\Outlook\\Addins\\", RegistryKeyPermissionCheck.ReadSubTree);
                    if (addins != null)
                    {
                        foreach (var name in addins.GetSubKeyNames())
                        {
                            var addin = addins.OpenSubKey(name);
                            if (addin != null)
                            {
                                var value = addin.GetValue("FriendlyName") as string;
                                if (value != null)
                                {
                                    var loadBehavior = addin.GetValue("LoadBehavior");
                                    value += " (" + loadBehavior?.ToString() + ")";
                                    plugins.Add(value);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A registry error is logged, and the entries gathered before it are still
                // returned.
                if (_log.IsWarnEnabled) _log.Warn(
                    "ENV: Unable to enumerate outlook plug-ins. ",
                    ex
                );
            }
            return plugins;
        }

        /// <summary>
        /// Takes the default value of the App Paths entry for outlook.exe under HKCU, then under
        /// HKLM when that gave nothing. A missing value makes ToString throw, and the empty catch
        /// turns that into an empty result.
        /// </summary>
        private static string GetComponentPath(out bool is64bit)
        {
            var result = string.Empty;

            var localMachine = Registry.CurrentUser;

            try
            {
                localMachine = localMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\outlook.exe");
                if (localMachine != null)
                {
                    result = localMachine.GetValue(string.Empty).ToString();
                }
            }
            catch
            {
            }

            localMachine = Registry.LocalMachine;
            if (string.IsNullOrEmpty(result))
            {
                try
                {
                    localMachine = localMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\outlook.exe");
                    if (localMachine != null)
                    {
                        result = localMachine.GetValue(string.Empty).ToString();
                    }
                }
                catch
                {
                }
            }

            if (localMachine != null)
            {
                localMachine.Close();
            }

            try
            {
                using (var imageStream = new System.IO.FileStream(result, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (var imageReader = new System.IO.BinaryReader(imageStream))
                    {
                        // Offset 60 (0x3C) of a PE file holds the offset of the PE header. Adding
                        // 4 skips the "PE\0\0" signature to the COFF Machine field, where 0x8664
                        // marks x64. If the header sits at 0x80, the field is read at 0x84.
                        imageStream.Seek(60, System.IO.SeekOrigin.Begin);
                        var peHeaderOffset = imageReader.ReadUInt32();
                        imageStream.Seek(peHeaderOffset + 4, System.IO.SeekOrigin.Begin);
                        ushort machineType = imageReader.ReadUInt16();
                        is64bit = machineType == 0x8664;
                    }
                }
            }
            catch
            {
                // An empty or missing path, or a file too short for the header, lands here and is
                // reported as 32-bit.
                is64bit = false;
            }

            return result;
        }
        
        /// <summary>
        /// Returns 0 when the file is missing or unreadable. Otherwise it returns the file's major
        /// version, with 16 remapped to 17 or 18 so GetReadableName can tell apart releases that
        /// share 16.
        /// </summary>
        private static int GetMajorVersion(string path)
        {
            int version = 0;

            if (System.IO.File.Exists(path))
            {
                try
                {
                    var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
                    version = fileVersion.FileMajorPart;

                    // Version 16 is shared between Microsoft 2016, 2019 and 365
                    if (version == 16)
                    {
                        // Tries the 64-bit registry view first, then the 32-bit one, so either
                        // install type is found.
                        string valueReleaseId = GetOfficeClickToRunValue(RegistryView.Registry64);

                        if (valueReleaseId == null)
                        {
                            valueReleaseId = GetOfficeClickToRunValue(RegistryView.Registry32);
                        }

                        if (valueReleaseId != null)
                        {
                            // "2021" is tested before "2019", so a value listing both maps to 18.
                            // "ProPlus2019Volume" gives 17, and a value with neither year keeps
                            // 16.
                            if (valueReleaseId.Contains("2021"))
                            {
                                version = 18;
                            }
                            else if (valueReleaseId.Contains("2019"))
                            {
                                version = 17;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    if (_log.IsWarnEnabled) _log.Warn(
                        $"ENV: Unable to detect outlook version: " + ex.Message
                    );
                }
            }
            return version;
        }

        /// <summary>
        /// Returns the ProductReleaseIds value as text, or null when the key or value is absent or
        /// reading it throws.
        /// </summary>
        private static string GetOfficeClickToRunValue(RegistryView registryView)
        {
            object valueReleaseIds = null;

            try
            {
                using (var regOfficeClickToRun = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
                {
                    using (var regConfiguration = regOfficeClickToRun.OpenSubKey("Software\\Microsoft\\Office\\ClickToRun\\Configuration"))
                        valueReleaseIds = regConfiguration?.GetValue("ProductReleaseIds");
                }
            }
            catch (System.Exception ex)
            {
                if (_log.IsWarnEnabled) _log.Warn(
                    $"ENV: Unable to detect outlook version: " + ex.Message
                );
            }

            if (valueReleaseIds != null)
            {
                return valueReleaseIds.ToString();
            }
            return null;
        }

        /// <summary>
        /// Both results come from the same path: is64bit from the PE header and the name from the
        /// file version.
        /// </summary>
        public static string GetOutlookVersion(out bool is64bit)
        {
            var path = GetComponentPath(out is64bit);
            var major = GetMajorVersion(path);
            return GetReadableName(major);
        }

        /// <summary>
        /// The case labels are major versions 8 to 18 written in hex, so 0x0f = 15 gives "2013".
        /// Version 13 has no case and comes back as "unknown (13)", and a missing outlook.exe
        /// (major 0) comes back as "unknown (0)".
        /// </summary>
        private static string GetReadableName(int major)
        {
            switch (major)
            {
                case 0x08:
                    return "97";
                case 0x09:
                    return "2000";
                case 0x0a:
                    return "2002";
                case 0x0b:
                    return "2003";
                case 0x0c:
                    return "2007";
                case 0x0e:
                    return "2010";
                case 0x0f:
                    return "2013";
                case 0x10:
                    return "2016";
                case 0x11:
                    return "2019";
                case 0x12:
                    return "2021";
                default:
                    return "unknown (" + major.ToString() + ")";
            }
        }

        /// <summary>
        /// Packs the release name and bitness from GetOutlookVersion into one OfficeProduct.
        /// </summary>
        public static OfficeProduct GetOutlookInfo()
        {
            var version = GetOutlookVersion(out var is64bit);
            return new OfficeProduct { Is64Bit = is64bit, ReadableName = version };
        }
    }
}
