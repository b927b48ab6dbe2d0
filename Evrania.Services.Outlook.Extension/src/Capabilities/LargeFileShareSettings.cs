namespace Evrania.Services.Outlook.Extension.Capabilities
{
    using System.Globalization;
    using Evrania.Services.Outlook.Extension.Server;
    using Windows.Interfaces;
    using Windows.Interfaces.Data;

    /// <summary>
    /// The large file send options of the signed-in user: the "lfs.*" settings of the user environment (as the cloud
    /// registration fills them), gated by the "Application.LargeFileSend" capability.
    /// </summary>
    public class LargeFileShareSettings
    {
        private LargeFileShareSettings()
        {
            ExpiryDaysList = string.Empty;
        }

        public LargeFileShareSettings(ExtensionCapabilities capabilities, UserEnvironment environment)
        {
            var options = environment != null ? environment.RawOptions : null;
            var enabled = capabilities != null && capabilities.IsHeirarchyEnabled(CapabilityConstants.LARGEFILESHARE);

            AllowSend = enabled && GetBool(options, CapabilityConstants.LARGEFILESHARE_ALLOW_SEND);
            AllowReceive = enabled && GetBool(options, CapabilityConstants.LARGEFILESHARE_ALLOW_RECEIVE);
            AllowKeyless = GetBool(options, CapabilityConstants.LARGEFILESHARE_ALLOW_KEYLESS);
            AllowMailLinkToSender = GetBool(options, CapabilityConstants.LARGEFILESEND_MAIL_LINK_TO_SENDER);
            AllowNotifications = GetBool(options, CapabilityConstants.LARGEFILESHARE_ACCESS_NOTIFICATION);
            AllowKeylessRequiresUpgrade = GetBool(options, CapabilityConstants.LARGEFILESHARE_ALLOW_KEYLESS_UPGRADE);
            AllowMailLinkToSenderRequiresUpgrade = GetBool(options, CapabilityConstants.LARGEFILESEND_MAIL_LINK_TO_SENDER_UPGRADE);
            AllowNotificationsRequiresUpgrade = GetBool(options, CapabilityConstants.LARGEFILESHARE_ACCESS_NOTIFICATION_UPGRADE);
            AllowReceiveRequiresUpgrade = GetBool(options, CapabilityConstants.LARGEFILESHARE_ALLOW_RECEIVE_UPGRADE);
            AllowKeylessUserEdit = GetBool(options, CapabilityConstants.LARGEFILESHARE_ALLOW_KEYLESS_USEREDIT);
            AllowMailLinkToSenderUserEdit = GetBool(options, CapabilityConstants.LARGEFILESEND_MAIL_LINK_TO_SENDER_USEREDIT);
            AllowNotificationsUserEdit = GetBool(options, CapabilityConstants.LARGEFILESHARE_ACCESS_NOTIFICATION_USEREDIT);
            AllowReceiveUserEdit = GetBool(options, CapabilityConstants.LARGEFILESHARE_ALLOW_RECEIVE_USEREDIT);
            ExpiryDaysUserEdit = GetBool(options, CapabilityConstants.LARGEFILESHARE_EXPIRY_USEREDIT);
            UserEdit = GetBool(options, CapabilityConstants.LARGEFILESHARE_USER_CANEDIT);
            ShowUI = GetBool(options, CapabilityConstants.LARGEFILESHARE_SHOW_PROMPT);
            MaxExpiryDays = GetNumber(options, CapabilityConstants.LARGEFILESHARE_MAX_LINK_EXPIRY);
            DefaultExpiryDays = GetNumber(options, CapabilityConstants.LARGEFILESHARE_DEFAULT_LINK_EXPIRY);
            SizeThresholdMb = GetNumber(options, CapabilityConstants.LARGEFILESEND_SIZE_THRESHOLD);
            SizeLimitMb = GetNumber(options, CapabilityConstants.LARGEFILESHARE_SIZE_LIMIT);
            MaxAttachmentsCount = (int)GetNumber(options, CapabilityConstants.LARGEFILESEND_MAX_ATTACHMENTS_COUNT);
            ExpiryDaysList = (options != null ? options[CapabilityConstants.LARGEFILESHARE_EXPIRYDATE_LIST] : null) ?? string.Empty;
        }

        /// <summary>
        /// Nothing allowed, all numbers zero.
        /// </summary>
        public static LargeFileShareSettings Empty
        {
            get { return new LargeFileShareSettings(); }
        }

        /// <summary>
        /// The settings of the service agent's user; empty while there is no service agent.
        /// </summary>
        public static LargeFileShareSettings Current
        {
            get { return ServiceAgent.InstanceInitialised ? ServiceAgent.Instance.GetLfsConfig() : Empty; }
        }

        public bool AllowSend { get; private set; }
        public bool AllowReceive { get; private set; }
        public bool AllowKeyless { get; private set; }
        public bool AllowMailLinkToSender { get; private set; }
        public bool AllowNotifications { get; private set; }
        public bool AllowKeylessRequiresUpgrade { get; private set; }
        public bool AllowMailLinkToSenderRequiresUpgrade { get; private set; }
        public bool AllowNotificationsRequiresUpgrade { get; private set; }
        public bool AllowReceiveRequiresUpgrade { get; private set; }
        public bool AllowKeylessUserEdit { get; private set; }
        public bool AllowMailLinkToSenderUserEdit { get; private set; }
        public bool AllowNotificationsUserEdit { get; private set; }
        public bool AllowReceiveUserEdit { get; private set; }
        public bool ExpiryDaysUserEdit { get; private set; }
        public bool UserEdit { get; private set; }
        public bool ShowUI { get; private set; }
        public long MaxExpiryDays { get; private set; }
        public long DefaultExpiryDays { get; private set; }
        public long SizeThresholdMb { get; private set; }
        public long SizeLimitMb { get; private set; }
        public int MaxAttachmentsCount { get; private set; }

        /// <summary>
        /// The expiry choices, comma separated days ("7,14,30").
        /// </summary>
        public string ExpiryDaysList { get; private set; }

        private static bool GetBool(StringMap options, string key)
        {
            bool value;
            return options != null && bool.TryParse(options[key], out value) && value;
        }

        private static long GetNumber(StringMap options, string key)
        {
            double value;
            return options != null && double.TryParse(options[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (long)value : 0;
        }
    }
}
