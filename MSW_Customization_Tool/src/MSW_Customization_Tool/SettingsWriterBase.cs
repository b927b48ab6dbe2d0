/*
 * Walks a Settings object in a fixed order of global settings, session options and capability
 * flags, passing each item to abstract WriteSetting overloads that subclasses implement. Dependent
 * settings are sent only when their controlling setting selects them: the auto-update URL when
 * auto-update is enabled, proxy details for a custom proxy type, and service credentials for a
 * custom account type. EnableSql and LocalIgnore are sent only when overridden. Capabilities are
 * written only for disabled entries.
 */
using Evrania.Services.Windows.Interfaces.Data;

namespace MSW_Customization_Tool
{

    internal abstract class SettingsWriterBase
    {
        protected abstract void WriteSetting(string name, string value);
        protected abstract void WriteSetting(ISetting setting);

        public virtual void WriteSettings(Settings settings)
        {
            WriteGlobalSettings(settings);
            WriteSessionOptions(settings);
            WriteCapabilities(settings);
        }

        public virtual void WriteGlobalSettings(Settings settings)
        {
            var gs = settings;

            WriteSetting(gs.InstallDir);
            WriteSetting(gs.AutoUpdateEnabled);
            // With auto-update off the URL is not sent, so its value in the output is left as it
            // was.
            if (gs.AutoUpdateEnabled.Value)
                WriteSetting(gs.AutoUpdateUrl);

            WriteSetting(gs.WebProxyType);
            // Proxy URL, user and password are sent only for ProxyType.Custom.
            if (gs.WebProxyType.Value == ProxyType.Custom)
            {
                WriteSetting(gs.WebProxyUrl);
                WriteSetting(gs.WebProxyUser);
                WriteSetting(gs.WebProxyPass);
            }

            WriteSetting(gs.UseGridOverride);
            WriteSetting(gs.GridOverrideUrl);

            WriteSetting(gs.ServiceAccountType);
            // The user name and password are sent only for AccountType.Custom.
            if (gs.ServiceAccountType.Value == AccountType.Custom)
            {
                WriteSetting(gs.ServiceUserName);
                WriteSetting(gs.ServicePassword);
            }

            WriteSetting(gs.DataCacheSize);
            WriteSetting(gs.LogPath);
            WriteSetting(gs.MaxLogSize);
            WriteSetting(gs.MaxLogRolls);
            WriteSetting(gs.LoggingLevel);

            if (gs.EnableSql.IsOverride)
                WriteSetting(gs.EnableSql);

            WriteSetting(gs.AddInStatusPanelDisplay);
            WriteSetting(gs.InjectionPersistenceProviderGroup);
            WriteSetting(gs.InjectionMssqlConnectionString);
            WriteSetting(gs.InjectionMysqlConnectionString);

            if (gs.LocalIgnore.IsOverride)
                WriteSetting(gs.LocalIgnore);
        }

        public virtual void  WriteCapabilities(Settings settings) 
		{
			foreach (var entry in settings.DisabledCaps)
			{
                // An entry "Foo" is written as CAP_Foo = "FALSE"; enabled capabilities produce no
                // write, and MsiDao.ReadSettings strips the prefix again when reading.
                WriteSetting($"CAP_{entry}", "FALSE");
			}
		}

        public virtual void WriteSessionOptions(Settings settings)
        {
            WriteSetting(settings.PreDupeDuration);
            WriteSetting(settings.PostDupeDuration);
            WriteSetting(settings.HardFrequency);
            WriteSetting(settings.SoftDuration);
            WriteSetting(settings.EndContinuityExchange);
            WriteSetting(settings.EndContinuityEvrania);
        }
    }
}
