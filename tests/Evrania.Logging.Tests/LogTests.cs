using System;
using System.IO;
using Evrania.Logging;
using Xunit;

namespace Evrania.Logging.Tests
{
    public class LogTests
    {
        [Fact]
        public void FileLogWritesFormattedLinesAndExceptions()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "test.log");
            Log.Configuration.RootLogLevel = LogLevel.All;
            Log.Configuration.Enable(LogType.FileRoller, path, -1L, 3, null);
            try
            {
                var log = Log.Default.GetLogger<LogTests>();
                log.Info("value {0} and {1}", 42, null);
                log.Log(LogLevel.Warn, "failed {0}", "op", new InvalidOperationException("boom"));
                log.Debug("bad format {5}", 1);
            }
            finally
            {
                Log.Configuration.Disable(LogType.File);
            }
            var text = File.ReadAllText(path);
            Assert.Contains("value 42 and null", text);
            Assert.Contains("failed op", text);
            Assert.Contains("InvalidOperationException: boom", text);
            Assert.Contains("cannot print, incorrect log line format[bad format {5}]", text);
        }

        [Fact]
        public void RollingLogStartsANewFileWhenAskedTo()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "new.log");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "old line" + Environment.NewLine);
            LogExtensions.EnableRollingLog(Log.Configuration, path, true);
            try
            {
                Log.Default.GetLogger<LogTests>().Error("new line");
            }
            finally
            {
                Log.Configuration.Disable(LogType.File);
            }
            var text = File.ReadAllText(path);
            Assert.DoesNotContain("old line", text);
            Assert.Contains("new line", text);
        }
    }
}
