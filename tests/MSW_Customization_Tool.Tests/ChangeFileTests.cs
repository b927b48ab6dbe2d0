using System;
using System.IO;
using Evrania.Logging;
using Evrania.Services.Windows.Interfaces.Data;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace MSW_Customization_Tool.Tests
{
    public class ChangeFileTests
    {
        [Fact]
        public void TheChangeFileCarriesTheOverridesAndDisabledCapabilitiesBack()
        {
            using (var folder = new StandInMsi())
            {
                var mcx = Path.Combine(folder.Folder, "custom.mcx");
                var settings = new Settings();
                using (var dryRun = new SettingsWriter(mcx) { TestMode = true })
                {
                    dryRun.WriteSettings(settings);
                    Assert.False(dryRun.HasChanges);
                }

                settings.WebProxyType.OverrideValue = ProxyType.Custom;
                settings.WebProxyUrl.OverrideText = "proxy.local:8080";
                settings.LoggingLevel.OverrideValue = LogLevel.Debug;
                settings.HardFrequency.OverrideText = "5";
                settings.DisabledCaps.Add("Common.Options.ChangePassword");
                using (var writer = new SettingsWriter(mcx))
                {
                    writer.WriteSettings(settings);
                }
                using (var zip = new ZipFile(mcx))
                {
                    Assert.True(zip.GetEntry("config.xml").IsCrypted);
                }

                var reader = new SettingsReader(mcx);
                reader.StartRead();
                var applied = new Settings();
                reader.ApplyChanges(applied);

                Assert.Equal(ProxyType.Custom, applied.WebProxyType.Value);
                Assert.Equal("proxy.local:8080", applied.WebProxyUrl.Value);
                Assert.Equal(LogLevel.Debug, applied.LoggingLevel.Value);
                Assert.Equal(TimeSpan.FromMinutes(5), applied.HardFrequency.Value);
                Assert.Equal(new[] { "Common.Options.ChangePassword" }, applied.DisabledCaps);
                Assert.False(applied.AutoUpdateUrl.HasOverride);
            }
        }
    }
}
