/*
 * Writes settings into a copy of an installer package by pairing SettingsWriterBase's traversal
 * with MsiDao's property updates. WriteSettings copies the source to the target first, lets the
 * base class walk the settings, then writes the installer marker property. Only overridden
 * settings reach the package, and the install-directory setting also rewrites the Directory table.
 */
using Evrania.Services.Windows.Interfaces.Data;

namespace MSW_Customization_Tool
{

    internal class MsiSettingsWriter : SettingsWriterBase, System.IDisposable
    {
        private MsiDao _msi;
        private string _targetFile;

        public MsiSettingsWriter(string sourceFile, string targetFile)
        {
            _msi = new MsiDao(sourceFile);
            _targetFile = targetFile;
        }

        public override void WriteSettings(Settings settings)
        {
            // The copy must exist before base.WriteSettings runs, since every property write
            // targets it.
            _msi.StartWrite(_targetFile);
            base.WriteSettings(settings);
            _msi.WriteInstallerValidator();
        }
		public void WriteAdxloaderNotSignedSetting(bool isNotSigned) 
		{
            _msi.WriteProperty("AdxloaderNotSigned", isNotSigned ? "TRUE" : "FALSE");
		}

        protected override void WriteSetting(string name, string value)
        {
            if ("Global.Service.InstallDirectory".Equals(name, System.StringComparison.OrdinalIgnoreCase))
            {
                // The value is still stored as a property below, in addition to the Directory
                // table changes.
                _msi.WriteInstallDir(value);
            }

            _msi.WriteProperty(name, value);
        }

        protected override void WriteSetting(ISetting setting)
        {
            // Settings that are not overridden are skipped, so the package keeps its existing
            // value for them.
            if (setting.IsOverride)
                WriteSetting(setting.Name, setting.OverrideText);
        }

        public void Dispose()
        {
            if (_msi != null)
            {
                _msi.Dispose();
                // Clearing the field makes a second Dispose call do nothing.
                _msi = null;
            }
        }

    }
}
