using System;
using System.IO;
using System.Linq;
using System.Timers;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Core
{
    //http://social.msdn.microsoft.com/Forums/windowsazure/en-US/2d096785-f1a2-4ea0-83c5-ee384629e1a7/activity-sampledata-missing-from-wad-storage-tables?forum=waappinsights
    internal class LogCleanser
    {
        /// <summary>
        /// The first tick waits the first delay; the handler then switches to the regular interval.
        /// </summary>
        private readonly Timer _timer;
        private readonly string _logDirectory;
        private readonly double _logFileMaxAgeMinutes;
        private readonly double _timerIntervalInMillis;
        private const int MinutesInADay = 60 * 24;
        private readonly ILog _log = LogFactory.GetLogger(typeof(LogCleanser));

        /// <summary>
        /// Default schedule: check once a day, first check after 65 minutes; with logFileMaxAgeDays
        /// = 7 files older than 10080 minutes are removed.
        /// </summary>
        public LogCleanser(String logDirectory, Int32 logFileMaxAgeDays)
            : this (logDirectory, logFileMaxAgeDays * MinutesInADay, MinutesInADay, 65, true)
        {
        }

        /// <summary>
        /// Creates the log cleaner, which will manage log files.
        /// </summary>
        /// <param name="logDirectory"></param>
        /// <param name="logFileMaxAgeMinutes">The max age that a log file should live before being deleted.</param>
        /// <param name="timerIntervalInMinutes">The number of minutes between each periodic check for expired logs. Note - The first execution of the timer occurs 65 minutes after the service has been running. The service caches log files uploaded - deleting promptly would result in a re-lookup and unnecessary traffic. The first check is doubled up ready for the first upload.</param>
        /// <param name="timerFirstIntervalInMinutes">The number of minutes that the timer should wait before running the first time.</param>
        /// <param name="startTimer">If true, the cleanser timer is started.</param>
        public LogCleanser(String logDirectory, Int32 logFileMaxAgeMinutes, Int32 timerIntervalInMinutes, int timerFirstIntervalInMinutes, bool startTimer)
        {
            // Constructor failures are only logged, so the object can exist with no working timer.
            try
            {
                LastCleaned = null;
                _logDirectory = logDirectory;
                _logFileMaxAgeMinutes = logFileMaxAgeMinutes;
                _timerIntervalInMillis = TimeSpan.FromMinutes(timerIntervalInMinutes).TotalMilliseconds;
                _timer = new Timer(TimeSpan.FromMinutes(timerFirstIntervalInMinutes).TotalMilliseconds) {AutoReset = true};
                _timer.Elapsed += _timer_Elapsed;
                if (startTimer)
                {
                    _timer.Start();
                }
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: LogCleanser started. Max log life = {1} mins ({2} days), Delay before first check = {3} mins, Check interval = {4} mins.", "CFG",
                        logFileMaxAgeMinutes, logFileMaxAgeMinutes / MinutesInADay, timerFirstIntervalInMinutes, timerIntervalInMinutes);
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("{0}: LogCleanser failed to initialize ", "CFG", e);
                }
            }
        }

        /// <summary>
        /// For testing
        /// </summary>
        internal void RemoveAllLogFiles()
        {
            var directory = new DirectoryInfo(_logDirectory);
            // A null threshold deletes every match regardless of age.
            RemoveLogsOlderThanThreshold(directory, "*.log", null);
            // The second pattern covers rolled files such as a name ending in .log.20240101.
            RemoveLogsOlderThanThreshold(directory, "*.log.*", null);
        }

        /// <summary>
        /// For testing
        /// </summary>
        internal void RemoveOldLogFiles()
        {
            var directory = new DirectoryInfo(_logDirectory);
            RemoveLogsOlderThanThreshold(directory, "*.log", DateTime.Now.AddMinutes(-_logFileMaxAgeMinutes));
            RemoveLogsOlderThanThreshold(directory, "*.log.*", DateTime.Now.AddMinutes(-_logFileMaxAgeMinutes));
        }

        /// <summary>
        /// The last time the logs were cleaned
        /// </summary>
        public DateTime? LastCleaned { get; private set; }

        public void ResetLastCleaned()
        {
            LastCleaned = null;
        }

        /// <summary>
        /// This runs on a thread-pool thread; with AutoReset a slow sweep can overlap the next
        /// tick.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //timer fires once after the first delay,
            //then fires in the specified interval to clean all expired files.

            DateTime threshold = DateTime.Now.AddMinutes(-_logFileMaxAgeMinutes);
            var directory = new DirectoryInfo(_logDirectory);
            RemoveLogsOlderThanThreshold(directory, "*.log", threshold);
            RemoveLogsOlderThanThreshold(directory, "*.log.*", threshold);
            //second (and higher) attempts
            _timer.Interval = _timerIntervalInMillis;
        }

        /// <summary>
        /// Returns the number of logs deleted.
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="fileStartPattern">Partial filename pattern, ex. mail.log</param>
        /// <param name="threshold">File age where anything OLDER WILL BE deleted</param>
        private int RemoveLogsOlderThanThreshold(DirectoryInfo dir, string fileStartPattern, DateTime? threshold)
        {
            int deleted = 0;
            // This is a deferred query, so expired.Count() in the debug log below enumerates the
            // directory again and may count differently from the loop.
            var expired = dir.GetFiles(fileStartPattern).Select(f => new { Name=f.Name, FullName=f.FullName, LastWriteTime=f.LastWriteTime});

            foreach (var file in expired)
            {
                if (threshold != null)
                {
                    // Only files last written strictly before the threshold are deleted.
                    if (file.LastWriteTime >= threshold)
                        continue;
                }

                try
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: RemoveLogsOlderThanThreshold: deleting expired log or report {1}", "CFG", file.Name);
                    }
                    // A file locked or denied is logged and skipped; the sweep continues.
                    File.Delete(file.FullName);
                    deleted++;
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: RemoveLogsOlderThanThreshold: failed to purge expired log or report {1} ", "CFG", file.FullName, ex);
                    }
                }
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: RemoveLogsOlderThanThreshold = {1}, Dir = '{2}', Pattern = '{3}' - Found {4} files, Deleted {5} files.", "CFG",
                    threshold, dir, fileStartPattern, expired.Count(), deleted);
            }
            // Recurses through all subdirectories with the same pattern and threshold.
            deleted += dir.GetDirectories().Sum(subdir => RemoveLogsOlderThanThreshold(subdir, fileStartPattern, threshold));
            // Set on every call, including each recursive one, so it records the end of the latest
            // directory visited, in UTC.
            LastCleaned = DateTime.UtcNow;
            return deleted;
        }
    }
}
