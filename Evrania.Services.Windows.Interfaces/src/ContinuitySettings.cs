/*
 * Carries the continuity feature's switches, timing periods, limits, message prefix and allowed
 * MAPI classes as one serializable object. ToString renders them as a single comma-separated line.
 * All members are plain read-write properties with no defaults or validation, so an unset TimeSpan
 * is TimeSpan.Zero, an unset int is 0, and the string and array are null.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class ContinuitySettings
    {
        /// <summary>
        /// IsEnabled and the mode flags are independent bools; nothing in this class enforces any
        /// combination between them.
        /// </summary>
        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public bool IsOutboxScannerEnabled { get; set; }

        [DataMember]
        public bool IsMonitorEnabled { get; set; }

        [DataMember]
        public bool IsUserModeEnabled { get; set; }

        [DataMember]
        public bool IsSoftModeEnabled { get; set; }

        [DataMember]
        public bool IsAdminModeEnabled { get; set; }

        [DataMember]
        public bool ExtendedExchangeCheck { get; set; }

        /// <summary>
        /// Nothing here checks the ranges of the TimeSpan periods and frequencies or their order
        /// relative to each other; a negative span is accepted as is.
        /// </summary>
        [DataMember]
        public TimeSpan ExtendedExchangeGracePeriod { get; set; }

        [DataMember]
        public TimeSpan ExchangeServerPingTimeout { get; set; }

        [DataMember]
        public TimeSpan PreduplicationPeriod { get; set; }

        [DataMember]
        public TimeSpan PostduplicationPeriod { get; set; }

        [DataMember]
        public TimeSpan SoftStartPeriod { get; set; }

        [DataMember]
        public TimeSpan SoftEndPeriod { get; set; }

        [DataMember]
        public TimeSpan SoftPingPeriod { get; set; }

        [DataMember]
        public TimeSpan SoftPingPeriodStart { get; set; }

        [DataMember]
        public TimeSpan HardMonitorPingFrequency { get; set; }

        [DataMember]
        public TimeSpan OnlineInboxPingFrequency { get; set; }

        [DataMember]
        public TimeSpan OnlineInboxBacktrackPeriod { get; set; }

        [DataMember]
        public int OnlineInboxMaxCreateMessageAttempts { get; set; }

        [DataMember]
        public string NewMessagePrefix { get; set; }

        [DataMember]
        public int MaxStepIn { get; set; }

        [DataMember]
        public bool DeleteHard { get; set; }

        [DataMember]
        public bool SaveSmashTagForMailItem { get; set; }

        /// <summary>
        /// This is the only member that ToString leaves out, so its contents never appear in that
        /// text.
        /// </summary>
        [DataMember]
        public string[] AllowedOutgoingMapiClasses { get; set; }

        /// <summary>
        /// The labels follow a different order from the declarations, e.g. the soft ping values
        /// come after Max Step-In. Some labels differ from the property names, such as "User
        /// Monitor" for IsUserModeEnabled. A new member appears in the output only if it is
        /// appended here explicitly.
        /// </summary>
        public override string ToString()
        {
            StringBuilder settings = new StringBuilder();

            // Each value uses its default ToString, so bools print as True or False and TimeSpans
            // in the constant format, e.g. 90 seconds prints as 00:01:30.
            settings.Append("Enabled: ");
            settings.Append(IsEnabled.ToString());
            settings.Append(", Outbox Scanner Enabled: ");
            settings.Append(IsOutboxScannerEnabled.ToString());
            settings.Append(", Monitor Enabled: ");
            settings.Append(IsMonitorEnabled.ToString());
            settings.Append(", User Monitor: ");
            settings.Append(IsUserModeEnabled.ToString());
            settings.Append(", Soft Monitor: ");
            settings.Append(IsSoftModeEnabled.ToString());
            settings.Append(", Admin Monitor: ");
            settings.Append(IsAdminModeEnabled.ToString());
            settings.Append(", Preduplicaton period: ");
            settings.Append(PreduplicationPeriod.ToString());
            settings.Append(", Postduplication period: ");
            settings.Append(PostduplicationPeriod.ToString());
            settings.Append(", Soft Start: ");
            settings.Append(SoftStartPeriod.ToString());
            settings.Append(", Soft End: ");
            settings.Append(SoftEndPeriod.ToString());
            settings.Append(", Hard Ping Frequency: ");
            settings.Append(HardMonitorPingFrequency.ToString());
            settings.Append(", Online Inbox Ping Frequency: ");
            settings.Append(OnlineInboxPingFrequency.ToString());
            settings.Append(", Online Inbox Backtrack time: ");
            settings.Append(OnlineInboxBacktrackPeriod.ToString());
            settings.Append(", Online Inbox max create message attempts: ");
            settings.Append(OnlineInboxMaxCreateMessageAttempts.ToString());
            settings.Append(", New Message Prefix: ");
            // A null NewMessagePrefix appends nothing, leaving the label followed by an empty
            // value.
            settings.Append(NewMessagePrefix);
            settings.Append(", Max Step-In: ");
            settings.Append(MaxStepIn.ToString());
            settings.Append(", Soft Ping Period: ");
            settings.Append(SoftPingPeriod.ToString());
            settings.Append(", Soft Ping Period Start: ");
            settings.Append(SoftPingPeriodStart.ToString());
            settings.Append(", Delete Hard: ");
            settings.Append(DeleteHard.ToString());
            settings.Append(", Extended Exchange Check: ");
            settings.Append(ExtendedExchangeCheck.ToString());
            settings.Append(", Extended Exchange Grace Period: ");
            settings.Append(ExtendedExchangeGracePeriod.ToString());
            settings.Append(", Exchange Server Ping Timeout: ");
            settings.Append(ExchangeServerPingTimeout.ToString());
            settings.Append(", Save Smash Tag For MailItem: ");
            settings.Append(SaveSmashTagForMailItem.ToString());

            return settings.ToString();
        }
    }
}
