/*
 * Holds settings bound under the keys shown: auto-update, log level, notification level, whether
 * local settings are overridden, and whether feedback is allowed. The two levels are plain ints
 * with no mapping defined in this type.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    [DataContract]
    public class Mso4Settings
    {
        [DataMember(Name = "enableAutoUpdate")]
        public bool EnableAutoUpdate { get; set; }

        [DataMember(Name = "logLevel")]
        public int LogLevel { get; set; }

        [DataMember(Name = "notificationLevel")]
        public int NotificationLevel { get; set; }

        [DataMember(Name = "overrideLocalSettings")]
        public bool OverrideLocalSettings { get; set; }

        [DataMember(Name = "allowFeedback")]
        public bool AllowFeedback { get; set; }
    }
}
