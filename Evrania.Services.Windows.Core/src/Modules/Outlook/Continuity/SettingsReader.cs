/*
 * Builds a `ContinuitySettings` for a session from capability flags and configuration.
 * Capabilities decide whether continuity and each mode are on, and the mode durations are read
 * only when monitoring is enabled. The remaining timings and limits are read in every case, and a
 * few values are fixed.
 */
using System;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Continuity
{
    /// <summary>
    /// Reads settings to be used for a continuity session.
    /// </summary>
    internal static class SettingsReader
    {
        public static ContinuitySettings ReadSettings(CapabilitiesContainer caps, ConfigMgr config)
        {
            if (caps == null) throw new ArgumentNullException("caps");
            if (config == null) throw new ArgumentNullException("config");

            var settings = new ContinuitySettings();

            settings.IsEnabled = caps["Continuity"];

            settings.IsOutboxScannerEnabled = true; //hack for removal/confirmation of sent status once the item is sent

            // With continuity disabled, the monitor and mode flags and the four durations below
            // keep whatever value the new `ContinuitySettings` starts with.
            if (settings.IsEnabled)
            {
                settings.IsMonitorEnabled = caps["Continuity.Monitor"];

                if (settings.IsMonitorEnabled)
                {
                    settings.IsAdminModeEnabled = caps["Continuity.Monitor.Admin"];
                    settings.IsSoftModeEnabled = caps["Continuity.Enable.Auto"];
                    settings.IsUserModeEnabled = caps["Continuity.Monitor.User"];

                    // Monitoring is switched off when no mode capability is set, although the
                    // durations below are still read in that case.
                    if (!(settings.IsAdminModeEnabled || settings.IsSoftModeEnabled || settings.IsUserModeEnabled))
                    {
                        settings.IsMonitorEnabled = false;
                    }
                    
                    settings.PreduplicationPeriod = config.Read<TimeSpan>(KnownSetting.ContinuityPreDuplicationPeriod);
                    settings.PostduplicationPeriod = config.Read<TimeSpan>(KnownSetting.ContinuityPostDupeDuration);
                    settings.SoftStartPeriod = config.Read<TimeSpan>(KnownSetting.ContinuitySoftDuration);
                    settings.SoftEndPeriod = config.Read<TimeSpan>(KnownSetting.EndContinuityExchangeAvailable);
                }
                else
                {
                    // Monitoring off forces all three modes off, regardless of their own
                    // capability flags.
                    settings.IsSoftModeEnabled = settings.IsUserModeEnabled = settings.IsAdminModeEnabled = false;
                }
            }
            
            // Read whether or not continuity is enabled.
            settings.NewMessagePrefix = config.Read<string>(KnownSetting.NewContinuityMessageSubjectPrefix);
            settings.HardMonitorPingFrequency = config.Read<TimeSpan>(KnownSetting.ContinuityHardFrequency);
            settings.OnlineInboxPingFrequency = config.Read<TimeSpan>(KnownSetting.OnlineInboxFrequency);
            settings.OnlineInboxBacktrackPeriod = config.Read<TimeSpan>(KnownSetting.OnlineInboxBacktrackPeriod);
            settings.OnlineInboxMaxCreateMessageAttempts = config.Read<int>(KnownSetting.OnlineInboxAttempts);
            settings.MaxStepIn = config.Read<int>(KnownSetting.ContinuityPredupeMaxStepIn);
            settings.SaveSmashTagForMailItem = config.Read<bool>(KnownSetting.ContinuitySaveSmashTagForMailItem);
            settings.SoftPingPeriod = config.Read<TimeSpan>(KnownSetting.ContinuitySoftPingPeriod);
            settings.SoftPingPeriodStart = config.Read<TimeSpan>(KnownSetting.ContinuitySoftPingPeriodStart);
            settings.DeleteHard = config.Read<bool>(KnownSetting.ContinuityDeleteHard);

            // Only the `IPM.Note` message class is allowed outgoing.
            settings.AllowedOutgoingMapiClasses = new []{"IPM.Note"};

            settings.ExtendedExchangeCheck = true;
            // The extended Exchange check is always on, with a fixed 60-second grace period that
            // is not read from configuration.
            settings.ExtendedExchangeGracePeriod = TimeSpan.FromSeconds(60);
            settings.ExchangeServerPingTimeout = config.Read<TimeSpan>(KnownSetting.ContinuityExchangeServerPingTimeout);

            return settings;
        }
    }
}
