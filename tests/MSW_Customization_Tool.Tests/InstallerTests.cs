using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using Evrania.Services.Windows.Interfaces.Data;
using Xunit;

namespace MSW_Customization_Tool.Tests
{
    public class InstallerTests
    {
        private static readonly string Sep = Path.DirectorySeparatorChar.ToString();

        [Fact]
        public void InstallerPropertiesMapToSettingsAndDisabledCapabilities()
        {
            using (var msi = new StandInMsi())
            {
                var path = msi.Write("Evrania.msi", "EvraniaInstaller\tStandard", "MsiBitness\tx64",
                    "Global.WebProxy.Type\tSystem", "Global.WebProxy.URL\tNULL", "Global.Service.AccountType\tNetwork Service",
                    "Global.Logging.MaxRolls\t12", "Session.Continuity.SoftDuration\t7",
                    "CAP_Common.Options.ChangePassword\tfalse", "CAP_Archive\tTRUE", "Unrelated\tvalue");
                var settings = new Settings();
                using (var dao = new MsiDao(path))
                {
                    Assert.True(dao.Is64BitMsi);
                    dao.ReadSettings(settings);
                }

                Assert.Equal(ProxyType.System, settings.WebProxyType.BaseValue);
                Assert.False(settings.WebProxyUrl.HasBaseValue);
                Assert.True(settings.ServiceAccountType.HasBaseValue);
                Assert.Equal(AccountType.Network_Service, settings.ServiceAccountType.BaseValue);
                Assert.Equal(12, settings.MaxLogRolls.BaseValue);
                Assert.Equal(TimeSpan.FromMinutes(7), settings.SoftDuration.BaseValue);
                Assert.Equal(new[] { "Common.Options.ChangePassword" }, settings.DisabledCaps);
                Assert.Equal("[ProgramFiles64Folder]" + Sep + "Evrania", settings.InstallDir.BaseValue);
            }
        }

        [Fact]
        public void TheCustomisedInstallerGetsTheOverridesTheDisabledCapabilitiesAndTheCustomMarker()
        {
            using (var msi = new StandInMsi())
            {
                var source = msi.Write("Evrania.msi", "EvraniaInstaller\tStandard", "MsiBitness\tx64",
                    "Global.Service.InstallDirectory\tNULL", "Global.Service.MaxCacheSizeInMB\t250",
                    "CAP_Archive\tTRUE", "CAP_Common\tTRUE");
                var target = Path.Combine(msi.Folder, "Custom.msi");
                var settings = new Settings();
                using (var dao = new MsiDao(source))
                {
                    dao.ReadSettings(settings);
                }
                settings.DataCacheSize.OverrideText = "500";
                settings.LoggingLevel.OverrideText = "Debug";
                settings.InstallDir.OverrideText = "[ProgramFiles64Folder]" + Sep + "Contoso" + Sep + "Evrania";
                settings.DisabledCaps.Add("Archive");

                using (var writer = new MsiSettingsWriter(source, target))
                {
                    writer.WriteSettings(settings);
                }

                using (var dao = new MsiDao(target))
                {
                    Assert.Equal("Custom", dao.ReadString("EvraniaInstaller"));
                    Assert.Equal(500, dao.ReadInt("Global.Service.MaxCacheSizeInMB"));
                    Assert.Equal("FALSE", dao.ReadString("CAP_Archive"));
                    Assert.Equal("TRUE", dao.ReadString("CAP_Common"));
                    // Only properties the package defines are updated; none is added.
                    Assert.Null(dao.ReadString("Global.Logging.LogLevel"));
                    Assert.Equal("[FOLDER_1]" + Sep + "Evrania", dao.ReadInstallDir());
                }
                using (var dao = new MsiDao(source))
                {
                    Assert.Equal("Standard", dao.ReadString("EvraniaInstaller"));
                }
            }
        }

        [Fact]
        public void AnAutoUpdateEntryIsWrittenForAnEvraniaInstallerOnly()
        {
            using (var msi = new StandInMsi())
            {
                var other = msi.Write("Other.msi", "ProductVersion\t1.0");
                Assert.Throws<Exception>(() => new AutoUpdateEntry(other));

                var path = msi.Write("Evrania.msi", "EvraniaInstaller\tStandard", "ProductVersion\t7.10.1.133", "MsiBitness\tx64");
                var entry = new AutoUpdateEntry(path) { DownloadUrl = "https://updates.example/Evrania.msi" };
                var xml = Path.Combine(msi.Folder, "update.xml");
                entry.WriteTo(xml);

                var update = XDocument.Load(xml).Root.Element("updates").Element("update");
                Assert.Null(update.Attribute("notes"));
                Assert.Equal("7.10.1.133", (string)update.Element("product-key").Attribute("version"));
                Assert.Equal("X64", (string)update.Element("product-key").Attribute("bitness"));
                var file = update.Element("product-file");
                Assert.Equal(new FileInfo(path).Length.ToString(), (string)file.Attribute("file-size"));
                using (var md5 = MD5.Create())
                {
                    var hash = string.Concat(md5.ComputeHash(File.ReadAllBytes(path)).Select(b => b.ToString("x2")));
                    Assert.Equal(hash, (string)file.Attribute("file-hash"));
                }
                Assert.Equal("https://updates.example/Evrania.msi", (string)update.Element("download").Attribute("url"));
            }
        }
    }
}
