using System;
using System.Collections.Generic;
using Evrania.Logging;
using Evrania.Services.Windows.Core.Application.Persistence;
using Xunit;

namespace Evrania.Services.Windows.Core.Tests
{
    public class ProfilingUpgradeInboxAndStubTests
    {
        /// <summary>A database engine that holds the same 20 MB before and after every query.</summary>
        private sealed class SteadyMemoryDriver : IDriverSpecificInformation
        {
            public long GetCoreMemoryUsed() => 20 * 1024 * 1024;
        }

        [Fact]
        public void QueryWithSteadyDatabaseMemoryIsNotWarnedAboutWithMetricsOff()
        {
            var warnings = new List<string>();
            Action<Log.Chunk> onLine = line =>
            {
                if (line.LoggerName == typeof(ProfiledQuery).FullName && line.Level == "WARN") warnings.Add(line.Message);
            };
            Log.Configuration.Enable(LogType.Routed);
            Log.ChunkLogged += onLine;
            try
            {
                using (new ProfiledQuery(false, "select 1", new SteadyMemoryDriver()))
                {
                }
            }
            finally
            {
                Log.ChunkLogged -= onLine;
                Log.Configuration.Disable(LogType.Routed);
            }

            Assert.Empty(warnings);
        }
    }
}
