/*
 * Measures one query from construction until Dispose, and is meant to wrap the query in a using
 * block. It samples the process working set and the driver-reported database memory at both ends.
 * When the metrics flag is set it also samples process CPU. On Dispose it logs at warning level if
 * the query took longer than ten seconds or database memory grew by at least 10 MiB. Otherwise it
 * logs at debug level only when metrics are on.
 */
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model.Utils;
using System;
using System.Diagnostics;

namespace Evrania.Services.Windows.Core.Application.Persistence
{
    internal class ProfiledQuery : IDisposable
    {
        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes.
        /// </summary>
        private const long WarnIfHigher = 10 * 1024 * 1024; // 10mb
        private static readonly ILog _log = LogFactory.GetLogger(typeof(ProfiledQuery));
        private static readonly TimeSpan WarnIfLonger = TimeSpan.FromSeconds(10);
        private readonly DateTime _begin = DateTime.UtcNow;
        private readonly string _commandText;
        private readonly IDriverSpecificInformation _driver;
        private readonly float _cpuStart;
        private readonly bool _logExecutionMetrics;
        private readonly long _memoryDbStart;
        private readonly long _memoryWorkingStart;
        private long _memoryDbEnd;
        private long _memoryWorkingEnd;

        public ProfiledQuery(bool logExecutionMetrics, string commandText, IDriverSpecificInformation driver)
        {
            _logExecutionMetrics = logExecutionMetrics;
            _commandText = commandText;
            _driver = driver;
            _memoryWorkingStart = Environment.WorkingSet;

            if (logExecutionMetrics)
            {
                // A failure while sampling CPU is swallowed and leaves _cpuStart at 0.
                try {
                    _cpuStart = Utils.GetProcessCPUUsage(Process.GetCurrentProcess().ProcessName,
                        TimeSpan.FromMilliseconds(100));
                } catch {
                    // ignore
                }
            }

            // Database memory is sampled at start whatever the metrics flag, as Dispose always
            // samples the end, so the growth test compares two readings.
            if (_driver != null)
            {
                // Without a driver, both database readings stay 0, so only elapsed time can
                // trigger a warning.
                _memoryDbStart = _driver.GetCoreMemoryUsed();
            }
        }

        private void LogQuery(bool asWarning, TimeSpan length)
        {
            var query = $"query: {_commandText}";
            var msg1 =
                $"query: exec time: {length}, sql memory start: {ByteFormat.ToString((ulong)_memoryDbStart)}, sql memory end: {ByteFormat.ToString((ulong)_memoryDbEnd)}";
            var msg3 =
                $"query: working memory start: {ByteFormat.ToString((ulong)_memoryWorkingStart)}, working memory end: {ByteFormat.ToString((ulong)_memoryWorkingEnd)}";
            // The CPU line stays empty unless metrics are on and the second sample succeeds. Only
            // the debug branch writes it.
            var msg2 = "";
            if (_logExecutionMetrics) {
                var cpuEnd = 0f;
                try {
                    cpuEnd = Utils.GetProcessCPUUsage(Process.GetCurrentProcess().ProcessName, TimeSpan.FromMilliseconds(100));
                    msg2 = $"query: cpu usage start: {_cpuStart}, cpu usage end: {cpuEnd}";
                } catch {
                    // ignore
                }
            }

            if (asWarning)
            {
                _log.Warn(query);
                _log.Warn(msg1);
                _log.Warn(msg3);
            }
            else
            {
                _log.Debug(query);
                _log.Debug(msg1);
                _log.Debug(msg3);
                _log.Debug(msg2);
            }
        }

        public void Dispose()
        {
            // Elapsed time is wall-clock time, so it includes time the thread spent waiting.
            var diff = (DateTime.UtcNow - _begin);
            var warn = diff > WarnIfLonger;

            if (_driver != null)
            {
                _memoryDbEnd = _driver.GetCoreMemoryUsed();
            }

            if (!warn)
            {
                // The memory test runs only when the time limit was not exceeded. For example, 100
                // MiB at start and 111 MiB at end gives an 11 MiB growth, which is at least 10
                // MiB, so a warning is logged.
                warn = (this._memoryDbEnd - this._memoryDbStart) >= WarnIfHigher;
            }

            // The working set is read after the warning decision and is used only in the logged
            // text.
            _memoryWorkingEnd = Environment.WorkingSet;

            if (warn)
            {
                LogQuery(asWarning: true, length: diff);
            }
            else if (_logExecutionMetrics)
            {
                LogQuery(asWarning: false, length: diff);
            }
        }
    }
}
