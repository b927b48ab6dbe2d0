namespace Evrania.Services.Windows.Interfaces
{
    /// <summary>
    /// Short tags that mark which area of the program a log line came from; existing logs hold
    /// these exact strings, so the values should stay the same.
    /// </summary>
    public static class LogPrefix
    {
        /// <summary>
        /// Defines log prefex tags for archive log entries.
        /// </summary>
        public struct Area
        {
            /// <summary>
            /// The discovery.
            /// </summary>
            public const string Discovery = "DISCO";

            /// <summary>
            /// The authentication.
            /// </summary>
            public const string Authentication = "AUTH";

            /// <summary>
            /// Registration calls.
            /// </summary>
            public const string RegisterDevice = "REGDC";

            /// <summary>
            /// Always active email
            /// </summary>
            public const string Padea = "PADEA";

            /// <summary>
            /// Secure Message style
            /// </summary>
            public const string SecureMessaging = "CCM";

            /// <summary>
            /// Generic parent details row
            /// </summary>
            public const string GPD = "GPD";

            /// <summary>
            /// Large file share
            /// </summary>
            public const string LFS = "LFS";
            
            /// <summary>
            /// Encryption/decryption and instance tracking
            /// </summary>
            public const string Persistence = "DATA";

            /// <summary>
            /// Capabilities handling
            /// </summary>
            public const string Capabilities = "CAPS";

            /// <summary>
            /// Maintenance runs
            /// </summary>
            public const string MailCache = "CACHE";

            /// <summary>
            /// SendMessageProcessor
            /// </summary>
            public const string SendMessage = "SEND";

            /// <summary>
            /// FeedbackTask
            /// </summary>
            public const string Feedback = "FBACK";

            /// <summary>
            /// Continuity
            /// </summary>
            public const string Continuity = "CONT";

            /// <summary>
            /// PerformanceCounters control
            /// </summary>
            public const string PerformanceCounters = "PERF";

            /// <summary>
            /// MC API Call
            /// </summary>
            public const string ApiCall = "API";

            /// <summary>
            /// MC internal service API Call
            /// </summary>
            public const string MswCall = "MSW";

            /// <summary>
            /// Configuration handling
            /// </summary>
            public const string Configuration = "CFG";

            /// <summary>
            /// Group policy handling
            /// </summary>
            public const string GroupPolicy = "GPO";

            /// <summary>
            /// Settings migration
            /// </summary>
            public const string Migration = "MIGR";

            /// <summary>
            /// Async Operations
            /// </summary>
            public const string AsyncOp = "ASYNC";

            /// <summary>
            /// [FF|AA|CE] Host integration
            /// </summary>
            public const string Host = "HOST";

            /// <summary>
            /// Processing of mail messages
            /// </summary>
            public const string MessageProcessing = "MSG";

            /// <summary>
            /// Spam and phishing control
            /// </summary>
            public const string SpamPhishing = "SPAM";

            /// <summary>
            /// Impersonation control
            /// </summary>
            public const string Impersonation = "IMPRS";

            /// <summary>
            /// Automatic updates
            /// </summary>
            public const string AutoUpdate = "UPDAT";

            /// <summary>
            /// Web browser area
            /// </summary>
            public const string WebBrowser = "WEBBR";

            /// <summary>
            /// Help area
            /// </summary>
            public const string Help = "HELP";

            /// <summary>
            /// Notifications
            /// </summary>
            public const string Notifications = "NOTIF";

            /// <summary>
            /// Targeted threat protection
            /// </summary>
            public const string Ttp = "TTP";
        }

    }
}
