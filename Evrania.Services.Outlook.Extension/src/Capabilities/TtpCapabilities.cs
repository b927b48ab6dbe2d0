namespace Evrania.Services.Outlook.Extension.Capabilities
{
    using Windows.Interfaces.Data;

    /// <summary>
    /// The URL protection (TTP) features the user's capabilities allow; resolved again each time the capabilities
    /// change, read anywhere through <see cref="Instance"/>.
    /// </summary>
    public sealed class TtpCapabilities
    {
        public static TtpCapabilities Instance { get; } = new TtpCapabilities();

        private TtpCapabilities()
        {
        }

        public bool IsTtpEnabled { get; private set; }

        public bool IsTtpProtectedPreviewEnabled { get; private set; }

        public bool IsTtpIpSuspiciousMessageBannerEnabled { get; private set; }

        /// <summary>
        /// The banner's Report Phishing button: the banner is on and the user may report messages.
        /// </summary>
        public bool IsTtpIpSuspiciousMessageBannerReportPhishingEnabled { get; private set; }

        public void ResolveCapabilities(ExtensionCapabilities caps)
        {
            if (caps == null)
            {
                caps = ExtensionCapabilities.Empty;
            }

            IsTtpEnabled = caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_SECURITY_TTP);
            IsTtpProtectedPreviewEnabled = caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_SECURITY_TTP_PROTECTEDPREVIEW);
            IsTtpIpSuspiciousMessageBannerEnabled = caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_SECURITY_TTP_IP_SUSPICIOUSMESSAGEBANNER);
            IsTtpIpSuspiciousMessageBannerReportPhishingEnabled = IsTtpIpSuspiciousMessageBannerEnabled && caps.IsHeirarchyEnabled(CapabilityConstants.ENABLE_GATEWAY_BLOCK_REPORTSPAM);
        }
    }
}
