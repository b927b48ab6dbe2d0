/*
 * Detects facts about the host process and the machine and caches them in static nullable fields:
 * the Outlook major version, taken from the file version of the running executable, and whether
 * the Windows edition name contains "server", found through a WMI query. The two caches behave
 * differently on failure. A failed version read is retried on the next access, while a failed WMI
 * query is cached as false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Extension
{
    public static class OutlookHelper
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(OutlookHelper));
        private static OutlookVersion? _outlookMajorVersion;
        private static bool? _isTerminalServer = null;


        /// <summary>
        /// Reads the first module of the current process as the host executable and casts its
        /// FileMajorPart straight to OutlookVersion, so a file version of 16.x gives enum value 16.
        /// An empty path, a missing file or an exception leave the cache null, and the getter then
        /// returns enum value 0.
        /// </summary>
        public static OutlookVersion OutlookMajorVersion
        {
            get
            {
                if (_outlookMajorVersion == null)
                {
                    try
                    {
                        var currentProcess = Process.GetCurrentProcess();
                        var processPath = currentProcess.Modules[0].FileName;
                        if (string.IsNullOrWhiteSpace(processPath))
                        {
                            if (_log.IsWarnEnabled)
                            {
                                _log.Warn("Unable to get outlook process path.");
                            }
                        }
                        else if (!File.Exists(processPath))
                        {
                            if (_log.IsWarnEnabled)
                            {
                                _log.Warn("Unable to locate outlook.exe.");
                            }
                        }
                        else
                        {
                            var outlookFileInfo = FileVersionInfo.GetVersionInfo(processPath);
                            _outlookMajorVersion = (OutlookVersion) outlookFileInfo.FileMajorPart;

                            if (_log.IsDebugEnabled)
                            {
                                _log.Debug("Found Outlook Version: " + _outlookMajorVersion);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        if (_log.IsWarnEnabled)
                        {
                            _log.Warn("Unable to get outlook version", exception);
                        }
                    }
                }

                return _outlookMajorVersion.GetValueOrDefault();
            }
        }

        const string TerminalServerName = "server";

        /// <summary>
        /// Asks WMI for the Name of each Win32_OperatingSystem instance and reports true if any
        /// contains TerminalServerName, ignoring case. The answer, or false after an error, is kept
        /// for the rest of the process.
        /// </summary>
        public static bool IsTerminalServer
        {
            get
            {
                if (_isTerminalServer == null)
                {
                    try
                    {
                        var mos = new ManagementObjectSearcher("Select Name from Win32_OperatingSystem");
                        var results = from ManagementObject win32 in mos.Get() select win32["Name"] as string;
                        _isTerminalServer = results.Any(osVersionName => !string.IsNullOrEmpty(osVersionName) && osVersionName.IndexOf(TerminalServerName, StringComparison.InvariantCultureIgnoreCase) != -1);
                    }
                    catch (Exception exception)
                    {
                        _log.Error("Unable to detect terminal server status", exception);
                        _isTerminalServer = false;
                    }
                }

                return _isTerminalServer.Value;
            }
        }

    }
}
