/*
 * Holds the tool's configurable settings as public readonly fields, each built with its key and,
 * for some, further values such as bounds. The constructor uses reflection to register each such
 * field with the inherited SettingContainer, which is what later lets a setting be looked up by
 * name and walked through Items. Disabled capability names are kept in a separate plain list
 * beside the registered settings, and GetAvailableCaps lists the capability names found on
 * CapabilityConstants. Clone builds a fresh instance and copies both the list and each setting's
 * base and override values into it.
 */
using System.Collections.Generic;
using System.Reflection;

using Evrania.Logging;
using Evrania.Services.Windows.Interfaces.Data;

namespace MSW_Customization_Tool
{
    public class Settings : SettingContainer, System.ICloneable
    {
        #region Settings

        // Global service settings
        public readonly Setting<string> InstallDir = new Setting<string>("Global.Service.InstallDirectory");

        // Auto update
        public readonly Setting<bool> AutoUpdateEnabled = new Setting<bool>(KnownSetting.AutoUpdateEnabled);
        /// <summary>
        /// Settings keyed by a KnownSetting member and those keyed by a literal string are
        /// registered alike by the constructor, since it looks only at the field type.
        /// </summary>
        public readonly Setting<string> AutoUpdateUrl = new Setting<string>(KnownSetting.AutoUpdateUrl);

        // Web client specific settings
        public readonly Setting<ProxyType> WebProxyType = new Setting<ProxyType>(KnownSetting.WebProxyType);
        public readonly Setting<string> WebProxyUrl = new Setting<string>(KnownSetting.WebProxyUrl);
        public readonly Setting<string> WebProxyUser = new Setting<string>(KnownSetting.WebProxyUserName);
        public readonly Setting<string> WebProxyPass = new Setting<string>(KnownSetting.WebProxyPassword);

        public readonly Setting<string> GridOverrideUrl = new Setting<string>(KnownSetting.GridOverrideUrl);
        public readonly Setting<bool> UseGridOverride = new Setting<bool>(KnownSetting.UseGridOverride);

        // End of web client specific settings

        public readonly Setting<AccountType> ServiceAccountType = new Setting<AccountType>("Global.Service.AccountType", AccountType.Network_Service, AccountType.Network_Service, AccountType.Network_Service);
        public readonly Setting<string> ServiceUserName = new Setting<string>("Global.Service.Username");
        public readonly Setting<string> ServicePassword = new Setting<string>("Global.Service.Password");
        /// <summary>
        /// DataCacheSize, MaxLogSize and MaxLogRolls pass three positional integers after the key,
        /// unlike the durations below, whose bounds are passed by name.
        /// </summary>
        public readonly Setting<int> DataCacheSize = new Setting<int>("Global.Service.MaxCacheSizeInMB", 250, 1, 1024);

        // Logging
        public readonly RelativePathSetting LogPath = new RelativePathSetting("Global.Logging.LogDirectory", "[ServiceDir]", "logs");
        public readonly Setting<int> MaxLogSize = new Setting<int>("Global.Logging.MaxFileSize", 10, 1, 1024);
        public readonly Setting<int> MaxLogRolls = new Setting<int>("Global.Logging.MaxRolls", 30, 1, 365);

        /// <summary>
        /// A List&lt;string&gt; is not an ISetting, so the constructor never registers this; Clone
        /// and SettingsReader.ApplyChanges copy it on their own.
        /// </summary>
        public readonly List<string> DisabledCaps = new List<string>();

        // Caching
        public readonly Setting<bool> LocalIgnore = new Setting<bool>("Global.Settings.IgnoreLocal");

        // AddIn settings
        public readonly Setting<bool> AddInStatusPanelDisplay = new Setting<bool>(KnownSetting.AddInStatusPanelDisplay, true //default
                                                                                    , updateRequired: false);

        // Internal debug settings
        public readonly Setting<LogLevel> LoggingLevel = new Setting<LogLevel>("Global.Logging.LogLevel", LogLevel.Error, minimumValue: LogLevel.Debug);

        // Editable Settings
        public readonly Setting<string> FeedbackRecipients = new Setting<string>("Global.Feedback.Recipients", "app-feedback@company.example");

        /// <summary>
        /// Like the durations below, these two arguments are named, so they bind as the minimum
        /// and maximum.
        /// </summary>
        public readonly Setting<System.TimeSpan> PreDupeDuration = new Setting<System.TimeSpan>(KnownSetting.ContinuityPreDuplicationPeriod,
                                                                                               minimumValue: System.TimeSpan.FromMinutes(1),
                                                                                               maximumValue: System.TimeSpan.FromMinutes(240));

        /// <summary>
        /// Allowed range is one to 240 minutes, the same as PreDupeDuration.
        /// </summary>
        public readonly Setting<System.TimeSpan> PostDupeDuration = new Setting<System.TimeSpan>(KnownSetting.ContinuityPostDupeDuration,
                                                                                               minimumValue: System.TimeSpan.FromMinutes(1),
                                                                                               maximumValue: System.TimeSpan.FromMinutes(240));

        /// <summary>
        /// Bounded to one to 60 minutes, like the three durations that follow.
        /// </summary>
        public readonly Setting<System.TimeSpan> HardFrequency = new Setting<System.TimeSpan>(KnownSetting.ContinuityHardFrequency,
                                                                                              minimumValue: System.TimeSpan.FromMinutes(1),
                                                                                              maximumValue: System.TimeSpan.FromMinutes(60));

        public readonly Setting<System.TimeSpan> SoftDuration = new Setting<System.TimeSpan>(KnownSetting.ContinuitySoftDuration,
                                                                                              minimumValue: System.TimeSpan.FromMinutes(1),
                                                                                              maximumValue: System.TimeSpan.FromMinutes(60));

        public readonly Setting<System.TimeSpan> EndContinuityExchange = new Setting<System.TimeSpan>(KnownSetting.EndContinuityExchangeAvailable,
                                                                                                      minimumValue: System.TimeSpan.FromMinutes(1),
                                                                                                      maximumValue: System.TimeSpan.FromMinutes(60));

        public readonly Setting<System.TimeSpan> EndContinuityEvrania = new Setting<System.TimeSpan>(KnownSetting.EndContinuityEvraniaUnavailable,
                                                                                                      minimumValue: System.TimeSpan.FromMinutes(1),
                                                                                                      maximumValue: System.TimeSpan.FromMinutes(60));


        // Data caching
        public readonly Setting<bool> EnableSql = new Setting<bool>("Global.Settings.EnableSql");

        // Persistence settings
        public readonly Setting<string> InjectionPersistenceProviderGroup = new Setting<string>("Global.Injection.Persistence.ProviderGroup", "sqlite");
        /// <summary>
        /// No default is passed for either connection string, while the provider group above
        /// defaults to sqlite.
        /// </summary>
        public readonly Setting<string> InjectionMssqlConnectionString = new Setting<string>("Global.Injection.Persistence.Mssql.ConnectionString");
        public readonly Setting<string> InjectionMysqlConnectionString = new Setting<string>("Global.Injection.Persistence.Mysql.ConnectionString");        

        #endregion

        /// <summary>
        /// Registers every ISetting field so that name lookups, Items and Clone can reach it.
        /// </summary>
        public Settings()
        {
            // Only public instance fields are found, so a setting declared as a property or as a
            // non-public field would never be registered and so could not be applied from a file
            // or cloned.
            System.Reflection.FieldInfo[] fields = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach (System.Reflection.FieldInfo field in fields)
            {
                // This type test is what leaves DisabledCaps and any other non-setting field out.
                if (typeof(ISetting).IsAssignableFrom(field.FieldType))
                {
                    // Field initializers have already run when the constructor body executes, so
                    // GetValue returns the constructed setting object, not null.
                    Add((ISetting)field.GetValue(this));
                }
            }
        }

        /// <summary>
        /// Lazy iterator: the reflection below runs only as the caller enumerates, and again on
        /// each enumeration.
        /// </summary>
        public static IEnumerable<string> GetAvailableCaps()
        {
            // Only public static fields are read; the null target passed to GetValue below relies
            // on that.
            var fields = typeof(Evrania.Services.Windows.Interfaces.Data.CapabilityConstants).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (var field in fields)
            {
                // Fields of any other type are skipped.
                if (field.FieldType != typeof(string))
                    continue;
                string candidate;
                try
                {
                    candidate = (string)field.GetValue(null);
                    // Names beginning with LargeFileSend are left out of the list; a field holding
                    // null makes StartsWith throw, which the catch turns into a skip.
                    if (candidate.StartsWith("LargeFileSend"))
                        continue;
                }
                catch
                {
                    // Any failure reading or testing a field drops just that field and moves on to
                    // the next.
                    continue;
                }
                yield return candidate;
            }
        }



        /// <summary>
        /// Produces an independent copy, so edits to the clone leave this instance's values and
        /// list untouched.
        /// </summary>
        public Settings Clone()
        {
            // The new instance registers the same fields under the same names, which is what makes
            // the name lookup in the loop succeed for every source setting.
            Settings ret = new Settings();

            ret.DisabledCaps.AddRange(DisabledCaps);

            // Only base and override values are copied; everything else on each setting comes from
            // the fresh instance's field initializers.
            foreach (ISetting srcSetting in Items.Values)
            {
                var dstSetting = ret.Items[srcSetting.Name];
                dstSetting.BaseValueObj = srcSetting.BaseValueObj;
                dstSetting.OverrideValue = srcSetting.OverrideValue;
            }

            return ret;
        }

        /// <summary>
        /// The explicit interface member just forwards to the typed Clone.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return Clone();
        }
    }
}
