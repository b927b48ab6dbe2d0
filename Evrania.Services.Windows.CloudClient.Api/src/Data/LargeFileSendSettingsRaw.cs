/*
 * Holds the large-file send settings returned by the API and turns its list of named migrated
 * settings into typed values. The members with DataMember attributes come straight from JSON. The
 * other properties are not serialized; each looks up one lower-case key through GetMigratedSetting
 * and falls back to false, 0 or null when the entry is missing. Every lookup scans
 * MigratedSettings anew, so nothing is cached and values follow whatever array is currently
 * assigned. Log reads all derived properties to write one debug line.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Evrania.Logging;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class LargeFileSendSettingsRaw
    {
        [DataMember(Name = "packageName")]
        public string PackageName { get; set; }

        [DataMember(Name = "accessNotificationAvailable")]
        public bool AccessNotificationAvailable { get; set; }

        [DataMember(Name = "ccDownloadLinkAvailable")]
        public bool CcDownloadLinkAvailable { get; set; }

        [DataMember(Name = "editableLinkExpiry")]
        public bool EditableLinkExpiry { get; set; }

        /// <summary>
        /// This bound value is separate from MaxExpirationDays, which reads the "lfs.maxexpiration"
        /// entry instead; ThresholdSize and UploadLimit are split the same way from ThresholdSizeMb
        /// and UploadLimitMb.
        /// </summary>
        [DataMember(Name = "maxExpiration")]
        public int MaxExpiration { get; set; }

        [DataMember(Name = "thresholdSize")]
        public int ThresholdSize { get; set; }

        [DataMember(Name = "uploadLimit")]
        public int UploadLimit { get; set; }

        /// <summary>
        /// Source for every derived property below; when the key is absent this stays null and
        /// every lookup returns null.
        /// </summary>
        [DataMember(Name = "migratedSettings")]
        public LargeFileMigratedSetting[] MigratedSettings { get; set; }

        /// <summary>
        /// Fixed at 100 and bound to no JSON key, so it is neither read from nor written to the
        /// payload.
        /// </summary>
        public int MaxAttachmentsCount
        {
            get { return 100; }
        }

        /// <summary>
        /// Finds a setting by name ignoring case: both sides are lowered with the invariant culture
        /// and compared ordinally, so "LFS.AllowSend" matches an entry named "lfs.allowsend".
        /// Returns null for a null, empty or whitespace name, a null array, or no match; with
        /// duplicate names the first in array order wins. Each entry's Name must be non-null,
        /// because it is lowered before comparing.
        /// </summary>
        public LargeFileMigratedSetting GetMigratedSetting(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || MigratedSettings == null)
            {
                return null;
            }

            // Lowered once here, so the query only has to lower each entry's name.
            name = name.ToLowerInvariant();
            // The anonymous pair keeps each entry next to its comparison result; only 0 means an
            // exact match, and FirstOrDefault stops at the first such entry.
            return MigratedSettings.Select(migratedSetting => new
                {
                    migratedSetting,
                    index = string.CompareOrdinal(name, migratedSetting.Name.ToLowerInvariant())
                })
                .Where(a => a.index == 0).Select(a => a.migratedSetting).FirstOrDefault();
        }

        public bool AllowAccessNotifications
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.accesslinknotification");
                // A missing entry reads as false; every bool property in this class follows the
                // same rule.
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowKeyless
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.allowkeyless");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowLfr
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.allowreceive");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowLfs
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.allowsend");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowMailLinkToSender
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.ccdownloadlink");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public int MaxExpirationDays
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.maxexpiration");
                // A missing entry yields 0, which cannot be told apart from an entry whose value
                // is 0.
                return migratedSetting != null ? migratedSetting.IntValue : 0;
            }
        }

        public int UploadLimitMb
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.maxmsgsize");
                return migratedSetting != null ? migratedSetting.IntValue : 0;
            }
        }

        public bool ShowPrompt
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.showprompt");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public int ThresholdSizeMb
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.thresholdsize");
                return migratedSetting != null ? migratedSetting.IntValue : 0;
            }
        }

        public bool UserCanEditSettings
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.usereditsettings");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowAccessNotificationsUpgrade
        {
            get
            {
                // The ".upgrade" and ".useredit" keys are separate entries; matching is exact, so
                // this never falls back to the plain "lfs.accesslinknotification" entry.
                var migratedSetting = GetMigratedSetting("lfs.accesslinknotification.upgrade");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowLfrUpgrade
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.allowreceive.upgrade");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowMailLinkToSenderUpgrade
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.ccdownloadlink.upgrade");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowKeylessUpgrade
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.allowkeyless.upgrade");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowAccessNotificationsUserEdit
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.accesslinknotification.useredit");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowLfrUserEdit
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.allowreceive.useredit");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowMailLinkToSenderUserEdit
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.ccdownloadlink.useredit");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool AllowKeylessUserEdit
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.allowkeyless.useredit");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public bool ExpirationDaysUserEdit
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.expiration.useredit");
                return migratedSetting != null && migratedSetting.BoolValue;
            }
        }

        public int DefaultExpirationDays
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.defaultexpiration");
                return migratedSetting != null ? migratedSetting.IntValue : 0;
            }
        }

        public string ExpiryDaysList
        {
            get
            {
                var migratedSetting = GetMigratedSetting("lfs.expirydatelist");
                // Returns the raw string value, or null when the entry is absent; it is not split
                // or parsed here.
                return migratedSetting != null ? migratedSetting.Value : null;
            }
        }

        /// <summary>
        /// Writes nothing unless debug logging is on, which also skips the 21 lookups the arguments
        /// need. Placeholders {0} to {21} match the 22 arguments by position, so a new setting
        /// needs both a placeholder and an argument at the same index. log must not be null.
        /// </summary>
        public void Log(ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(
                    "LFS: ApplyLfsSettings: packageName = {0}, lfs.thresholdsize = {1}, lfs.maxmsgsize = {2}, lfs.maxexpiration = {3}, lfs.usereditsettings = {4}, lfs.accesslinknotification = {5}, lfs.ccdownloadlink = {6}, lfs.allowreceive = {7}, lfs.allowsend = {8}, lfs.allowkeyless = {9}, lfs.showprompt = {10}, lfs.accesslinknotification.upgrade = {11}, lfs.ccdownloadlink.upgrade = {12}, lfs.allowreceive.upgrade = {13}, lfs.allowkeyless.upgrade = {14}, lfs.accesslinknotification.useredit = {15}, lfs.ccdownloadlink.useredit = {16}, lfs.allowreceive.useredit = {17}, lfs.allowkeyless.useredit = {18}, lfs.expiration.useredit = {19}, lfs.defaultexpiration = {20}, lfs.expirydatelist = {21}",
                    PackageName,
                    ThresholdSizeMb.ToString(),
                    UploadLimitMb.ToString(),
                    MaxExpirationDays.ToString(),
                    UserCanEditSettings.ToString(),
                    AllowAccessNotifications.ToString(),
                    AllowMailLinkToSender.ToString(),
                    AllowLfr.ToString(),
                    AllowLfs.ToString(),
                    AllowKeyless.ToString(),
                    ShowPrompt.ToString(),
                    AllowAccessNotificationsUpgrade.ToString(),
                    AllowMailLinkToSenderUpgrade.ToString(),
                    AllowLfrUpgrade.ToString(),
                    AllowKeylessUpgrade.ToString(),
                    AllowAccessNotificationsUserEdit.ToString(),
                    AllowMailLinkToSenderUserEdit.ToString(),
                    AllowLfrUserEdit.ToString(),
                    AllowKeylessUserEdit.ToString(),
                    ExpirationDaysUserEdit.ToString(),
                    DefaultExpirationDays.ToString(),
                    ExpiryDaysList
                );
            }
        }
    }
}
