using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model.Configuration;
using Microsoft.Win32;
using Xunit;

namespace Evrania.Services.Windows.Model.Tests
{
    public class ConfigMgrTests
    {
        /// <summary>
        /// MstToolFeed reads settings.mcx (a zip holding config.xml) once, from beside the model
        /// assembly: the feed is written there, read, and removed again.
        /// </summary>
        static ConfigMgrTests()
        {
            var mcxPath = Path.Combine(Path.GetDirectoryName(typeof(MstToolFeed).Assembly.Location), "settings.mcx");
            using (var zip = ZipFile.Open(mcxPath, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("config.xml").Open()))
            {
                writer.Write(
                    "<settings>" +
                    "<capabilities><capability name='Notification' value='true' /></capabilities>" +
                    "<options>" +
                    $"<option name='{KnownSetting.AutoUpdatePolling.Name}' value='90' />" +
                    $"<option name='{KnownSetting.LoggingMaxLogRolls.Name}' value='12' />" +
                    "</options>" +
                    "</settings>");
            }
            try
            {
                Assert.NotNull(MstToolFeed.Instance);
            }
            finally
            {
                File.Delete(mcxPath);
            }
        }

        [Fact]
        public void ReadTakesMachinePolicyThenToolFeedThenDefault()
        {
            var policy = KnownSetting.LoggingMaxLogRolls;
            // The first key below "software" of the policy path that does not exist yet is the one
            // to remove after.
            var parts = policy.GroupPolicyRegistryPath.Split('\\');
            var created = Enumerable.Range(2, parts.Length - 1).Select(n => string.Join("\\", parts.Take(n)))
                .FirstOrDefault(path => { using (var key = Registry.LocalMachine.OpenSubKey(path)) return key == null; });
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(policy.GroupPolicyRegistryPath))
                    key.SetValue(policy.Name, "30");

                var config = new ConfigMgr(gpReader: new GroupPolicyReader());

                Assert.Equal(30, config.Read(policy));
                Assert.Equal(TimeSpan.FromMinutes(90), config.Read(KnownSetting.AutoUpdatePolling));
                Assert.Equal(KnownSetting.AdLockoutInterval.DefaultValue, config.Read(KnownSetting.AdLockoutInterval));
                Assert.True(config.MstToolFeed.GetCapability("notification"));
            }
            finally
            {
                using (var key = Registry.LocalMachine.OpenSubKey(policy.GroupPolicyRegistryPath, true))
                    key?.DeleteValue(policy.Name, false);
                if (created != null)
                    Registry.LocalMachine.DeleteSubKeyTree(created, false);
            }
        }

        [Fact]
        public void ReadGivesTheDefaultForAnEnumValueThatNamesNoMember()
        {
            var policy = KnownSetting.WebProxyType;
            var parts = policy.GroupPolicyRegistryPath.Split('\\');
            var created = Enumerable.Range(2, parts.Length - 1).Select(n => string.Join("\\", parts.Take(n)))
                .FirstOrDefault(path => { using (var key = Registry.LocalMachine.OpenSubKey(path)) return key == null; });
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(policy.GroupPolicyRegistryPath))
                    key.SetValue(policy.Name, "Automatic");

                Assert.Equal(policy.DefaultValue, new ConfigMgr(gpReader: new GroupPolicyReader()).Read(policy));
            }
            finally
            {
                using (var key = Registry.LocalMachine.OpenSubKey(policy.GroupPolicyRegistryPath, true))
                    key?.DeleteValue(policy.Name, false);
                if (created != null)
                    Registry.LocalMachine.DeleteSubKeyTree(created, false);
            }
        }
    }
}
