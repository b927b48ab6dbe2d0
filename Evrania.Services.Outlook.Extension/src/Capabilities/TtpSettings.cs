namespace Evrania.Services.Outlook.Extension.Capabilities
{
    using Evrania.Services.Outlook.Extension.Server;
    using Windows.Interfaces;
    using Windows.Interfaces.Data;

    /// <summary>
    /// The URL protection (TTP) options of the signed-in user, from the user environment's settings.
    /// </summary>
    public class TtpSettings
    {
        private TtpSettings()
        {
        }

        public TtpSettings(UserEnvironment environment)
        {
            var options = environment != null ? environment.RawOptions : null;

            EnableWarnOnReplySuspiciousMessage = GetBool(options, CapabilityConstants.ENABLE_SECURITY_TTP_IP_SUSPICIOUS_MESSAGE_WARN_ON_REPLY);
            EnableUserReplyOnSuspiciousMessage = GetBool(options, CapabilityConstants.ENABLE_SECURITY_TTP_IP_SUSPICIOUS_MESSAGE_USER_REPLY);
        }

        public static TtpSettings Empty
        {
            get { return new TtpSettings(); }
        }

        /// <summary>
        /// The settings of the service agent's user; empty while there is no service agent.
        /// </summary>
        public static TtpSettings Current
        {
            get { return ServiceAgent.InstanceInitialised ? ServiceAgent.Instance.GetTtpConfig() : Empty; }
        }

        /// <summary>
        /// Warn before replying to or forwarding a suspicious message.
        /// </summary>
        public bool EnableWarnOnReplySuspiciousMessage { get; private set; }

        /// <summary>
        /// Let the user reply to or forward a suspicious message after the warning.
        /// </summary>
        public bool EnableUserReplyOnSuspiciousMessage { get; private set; }

        private static bool GetBool(StringMap options, string key)
        {
            bool value;
            return options != null && bool.TryParse(options[key], out value) && value;
        }
    }
}
