using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Common.Zip;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Utils;
using OfficeHelper = Evrania.Services.Windows.Common.OfficeHelper;

namespace Evrania.Services.Windows.Core
{
    public static class LogController
    {
        public enum LogFileRollingPeriodNames
        {
            None = 0, //No file rolling
            Hourly = 1, //File rolling once per hour
            Daily = 2 //File rolling once per day
        }

        /// <summary>
        /// Static state shared by the whole process; Configure sets it before logging starts.
        /// </summary>
        private static LogFileRollingPeriodNames _logRollingPeriodType = LogFileRollingPeriodNames.None; //This the actual member that stores the logging period
        private static String _logFolder; // The log folder.
        private const string LogFileName = "msw-service.log"; // The log file name
        private static string _logDatePattern = "yyyyMMdd"; //Filename date pattern for date-based file rolling.
        private static string _logHourPattern = "yyyyMMddHH"; //Filename date pattern for date-based file rolling.
        private static Int64 _logRollingMaxSize; //Max log file size in MB.
        private static Int32 _logRollingPeriod; //The amount of previous logs kept.

        /// <summary>
        /// The number of days to keep log files
        /// </summary>
        private static Int32 GetMaxLogLife
        {
            get
            {
                string setting = System.Configuration.ConfigurationManager.AppSettings["MaxLogLife"];

                int value;
                // A missing or non-numeric MaxLogLife falls back to 7 days.
                if (!Int32.TryParse(setting, out value))
                {
                    value = 7;
                }

                return value;
            }
        }

        /// <summary>
        /// True when Debug mode is configured
        /// </summary>
        private static bool DebugLoggingConfigured
        {
            get
            {
                string setting = System.Configuration.ConfigurationManager.AppSettings["DebugLogging"];

                bool value;
                if (!Boolean.TryParse(setting, out value))
                {
                    // With the setting absent or unparsable, debug logging stays on.
                    value = true;
                }

                return value;
            }
        }

        /// <summary>
        /// True when Test mode is configured - switches to hourly file rolling and short cleanup intervals.
        /// </summary>
        private static bool EnableTestMode
        {
            get
            {
                string setting = System.Configuration.ConfigurationManager.AppSettings["EnableLogCleanerTestMode"];

                bool value;
                if (!Boolean.TryParse(setting, out value))
                {
                    return false;
                }

                return value;
            }
        }

        public static string LogFolderPath
        {
            get
            {
                // A blank configured folder falls back to the user data logs folder.
                if(string.IsNullOrWhiteSpace(_logFolder))
                    return UserDataLocations.GetLogsFolder();
                return _logFolder;
            }
            private set { _logFolder = value; }
        }

        public static string LogFilePath
        {
            get
            {
                return Path.Combine(LogFolderPath, LogFileName);
            }
        }

        /// <summary>
        /// Logfile maintenance services.
        /// </summary>
        private static LogCleanser LogCleanser { get; set;}

        /// <summary>
        /// Maximum size of log files in bytes, or -1 when not configured.
        /// </summary>
        public static long FileRollingMaxSize
        {
            get
            {
                if(_logRollingMaxSize > 0)
                    return _logRollingMaxSize * 1024 *1024; //value in bytes (configured value is MB.)
                return -1;
            }
            private set { _logRollingMaxSize = value; }
        }

        /// <summary>
        /// Log file rolling period.
        /// 
        /// The period in historical logs that are kept even if they exceed the max file rolls.
        /// </summary>
        public static int FileRollingPeriod
        {
            get
            {
                if(_logRollingPeriod > 0)
                    return _logRollingPeriod;
                return -1;
            }
            private set { _logRollingPeriod = value; }
        }

        /// <summary>
        /// Contains the logging roll period configuration: None, Hourly or Daily.
        /// </summary>
        public static LogFileRollingPeriodNames FileRollingType
        {
            get
            {
                return _logRollingPeriodType;
            }
            private set
            {
                _logRollingPeriodType = value;
            }
        }

        /// <summary>
        /// Contains the logging roll date pattern. Is == _logHourPattern if _logRollingPeriodType is Hourly, == _logDatePattern otherwise.
        /// </summary>
        public static string FileRollingDatePattern
        {
            get
            {
                switch (FileRollingType)
                {
                    case LogFileRollingPeriodNames.Hourly:
                        return _logHourPattern;
                    default:
                        return _logDatePattern;
                }
            }
        }

        /// <summary>
        /// Reads the first '*.log' file in the log folder
        /// </summary>
        public static string GetLatestLogAsString
        {
            get
            {
                // GetFiles gives no guaranteed order, so "first" is not necessarily the newest.
                var file = new DirectoryInfo(LogFolderPath).GetFiles("*.log").FirstOrDefault();
                if (file == null)
                    return null;
                using (var reader = new StreamReader(new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return reader.ReadToEnd();
            }
        }

        #region private methods

        private static Stream GetFileAsStream(FileInfo fileInfo, bool compress, out string sha256, out long size)
        {
            Stream data;
            if (!compress)
            {
                data = new MemoryStream();
                // FileShare.ReadWrite lets this read the log while the logger still holds it open
                // for writing.
                using (Stream file = File.Open(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    file.CopyTo(data);
                }
            }
            else
            {
                data = GetCompressedStream(fileInfo);
            }
            // The hash and length come from the full buffered stream, which is rewound to 0 for
            // the caller.
            size = CalculateStreamData(data, out sha256);
            return data;
        }

        private static Stream GetFileAsStream(IEnumerable<FileInfo> fileInfoList, out string sha256, out long size)
        {
            if (fileInfoList == null)
            {
                sha256 = null;
                size = 0;
                return null;
            }

            var data = GetCompressedStream(fileInfoList);
            size = CalculateStreamData(data, out sha256);
            return data;
        }

        private static long CalculateStreamData(Stream input, out string sha256)
        {
            // The stream is rewound before hashing and again afterwards, so the caller reads from
            // the start.
            input.Position = 0;
            sha256 = HashUtils.CalculateStreamSha256(input);
            long size = input.Length;
            input.Position = 0;
            return size;
        }

        private static IZipper OpenArchive()
        {
            const ZipFactory.ZipType zipType = ZipFactory.ZipType.MemoryStream;
            return ZipFactory.CreateZipper(zipType, null);
        }

        private static Stream GetCompressedStream(FileInfo fileInfo)
        {
            var zip = OpenArchive();
            if(fileInfo != null)
                zip.AddEntry(fileInfo.FullName);
            return zip.ZipStream;
        }

        private static Stream GetCompressedStream(IEnumerable<FileInfo> fileInfoList)
        {
            var zip = OpenArchive();
            if (fileInfoList != null)
            {
                foreach (var fileInfo in fileInfoList)
                {
                    zip.AddEntry(fileInfo.FullName);
                }
            }
            return zip.ZipStream;
        }

        #endregion private methods

        /// <summary>
        /// Get the latest log files, up to <paramref name="days"/> of them, as a compressed stream
        /// </summary>
        /// <param name="days"></param>
        public static Stream GetLatestLogAsStream(int days, out string sha256, out long size)
        {
            // This takes every file in the folder, not just logs, and "days" is really a file
            // count: with hourly rolling 7 picks the 7 newest files, not 7 days.
            var files = new DirectoryInfo(LogFolderPath).GetFiles("*.*", SearchOption.TopDirectoryOnly);
            // sort by last date to get latest entries and pick those on days range
            var listOfFilesByDate = files.OrderByDescending(@file => @file.LastWriteTime).ToList();
            int countFiles = listOfFilesByDate.Count();
            if (countFiles > 0)
            {
                if (countFiles > days)
                {
                    listOfFilesByDate = listOfFilesByDate.Take(days).ToList();
                }
                return GetFileAsStream(listOfFilesByDate, out sha256, out size);
            }
            sha256 = null;
            size = 0;
            return null;
        }

        /// <summary>
        /// Get the name log file named msw-service.log
        /// </summary>
        /// <param name="compress"></param>
        /// <param name="sha256"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Stream GetLatestLogAsStream(bool compress, out string sha256, out long size)
        {
            var file = new DirectoryInfo(LogFolderPath).GetFiles(LogController.LogFileName).FirstOrDefault();
            if (file == null)
            {
                sha256 = null;
                size = 0;
                return null;
            }

            return GetFileAsStream(file, compress, out sha256, out size);
        }

        /// <summary>
        /// Logger should be  configured at the earliest opportunity
        /// </summary>
        public static void Configure(bool logToConsole)
        {
            // Test mode rolls hourly; the date pattern below follows this choice.
            if (EnableTestMode)
                FileRollingType = LogFileRollingPeriodNames.Hourly;
            else
                FileRollingType = LogFileRollingPeriodNames.Daily;

            if (!DebugLoggingConfigured)
                Log.Configuration.RootLogLevel = LogLevel.Info;

            if (logToConsole)
            {
                Log.Configuration.Enable(LogType.Console);
            }
            // The first file roller is enabled before the settings are read, so it uses the
            // default folder and unset size and roll limits; startup errors still get logged
            // somewhere.
            Log.Configuration.Enable(LogType.FileRoller, LogController.LogFilePath, LogController.FileRollingMaxSize, LogController.FileRollingPeriod, LogController.FileRollingDatePattern);

            ConfigMgr knownSetting = new ConfigMgr(null, null, MstToolFeed.Instance, GroupPolicyReader.Instance);
            // The configured folder replaces the default from here on; LogFilePath follows it.
            LogFolderPath = knownSetting.Read<string>(KnownSetting.LogDirectory);

            bool logUserName = knownSetting.Read<bool>(KnownSetting.LogUsername);
            if (logUserName)
            {
                Log.Configuration.LogFormat = Logging.Model.LogFormat.WithUserName;
                LogExtensions.AddExtraParameter(LogFactory.ServiceUser); 
            }

            FileRollingPeriod = knownSetting.Read<int>(KnownSetting.LoggingMaxLogRolls);
            FileRollingMaxSize = knownSetting.Read<int>(KnownSetting.LoggingMaxFileSize);

            // The roller is disabled and re-enabled so the newly read folder, size and roll count
            // take effect.
            Log.Configuration.Disable(LogType.FileRoller);

            Log.Configuration.Enable(LogType.FileRoller, LogController.LogFilePath, LogController.FileRollingMaxSize, LogController.FileRollingPeriod, LogController.FileRollingDatePattern);

            var log = LogFactory.GetLogger(typeof (LogController));
            log.Info("-------------------------- Service Started ------------------------------");
            var office = OfficeHelper.GetOutlookInfo();
            log.Info($"ENV: Environment {WindowsUtils.GetOsName()} and {office}");

            if (EnableTestMode)
            {
                // In test mode a roll count of N means N hours both for file age and for check
                // interval, with the first check after 1 minute.
                LogCleanser = new LogCleanser(LogFolderPath, (FileRollingPeriod * MinutesInAnHour), FileRollingPeriod * MinutesInAnHour, 1, true);
            }
            else
            {
                // Outside test mode the configured MaxLogLife is taken as the maximum age in days.
                LogCleanser = new LogCleanser(LogFolderPath, GetMaxLogLife);
            }
        }

        #region Constants

        private const int MinutesInAnHour = 60;

        #endregion //Constants
    }
}
