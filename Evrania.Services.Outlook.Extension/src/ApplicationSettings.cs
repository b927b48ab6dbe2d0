using Evrania.Logging;
using System;
using System.Collections.Specialized;
using System.Configuration;

namespace Evrania.Services.Outlook.Extension
{
    /// <summary>
    /// Add-in application settings class
    /// </summary>
    public class ApplicationSettings
    {
        /// <summary>
        /// Logging object
        /// </summary>
        private static readonly ILog Log;

        /// <summary>
        /// Static constructor of the <see cref="ApplicationSettings"/> class.
        /// </summary>
        static ApplicationSettings()
        {
            // The logger is assigned before InitializeSettings runs, since that method logs
            // through it.
            Log = Logging.Log.Default.GetLogger<ApplicationSettings>();
            InitializeSettings();
        }

        #region Configuration Defaults

        /// <summary>
        /// Gets or sets the delay for initialization that does not require Outlook/Explorer window to be ready.
        /// </summary>
        public static int AsynchronousInitializationDelay { get; set; }

        /// <summary>
        /// Gets or sets the delay between new emails processing.
        /// </summary>
        public static int ContinuityNewMailProcessingDelay { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the add-in should hook into the ribbon reply and reply-all
        /// events.
        /// </summary>
        /// <remarks>Ribbon reply hook is required for pane banner support.</remarks>
        public static bool HookRibbonReplyEvents { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of network recovery attempt before giving up.
        /// </summary>
        public static int MaxNetworkRecoveryAttempts { get; set; }

        /// <summary>
        /// Gets or sets the delay before issuing another attempt to connect to Evrania.
        /// </summary>
        public static int DelayBeforeNetworkRecoveryRetry { get; set; }

        /// <summary>
        /// Gets or sets the default host name.
        /// </summary>
        public static string DefaultHostUrl { get; set; }

        /// <summary>
        /// Gets or sets the fallback default host name.
        /// </summary>
        public static string DefaultHostUrlFallback { get; set; }

        /// <summary>
        /// Gets or sets the FIPS compliant default host name
        /// </summary>
        public static string DefaultHostUrlFedRamp { get; set; }

        /// <summary>
        /// Gets or sets the FIPS compliant fallback default host name.
        ///</summary>
        public static string DefaultHostUrlFallbackFedRamp { get; set; }

        /// <summary>
        /// Gets or sets the value indicating the application can automatically enroll user into TTP.
        /// </summary>
        /// <remarks>0 - Disabled, 1 - Prompt, 2 - Automatically enroll</remarks>
        public static int TtpAutoEnrolmentOption { get; set; }
        #endregion Configuration Defaults

        #region Configuration Constraints

        /// <summary>
        /// The delay between new emails processing minimum (milliseconds).
        /// </summary>
        private const int ContinuityNewMailProcessingDelayMin = 250;

        /// <summary>
        /// The delay between new emails processing maximum (milliseconds).
        /// </summary>
        private const int ContinuityNewMailProcessingDelayMax = 180000; // 3 minutes.

        /// <summary>
        /// The delay before network recovery retry - minimum.
        /// </summary>
        private const int DelayBeforeNetworkRecoveryRetryMin = 1000;

        /// <summary>
        /// The delay before network recovery retry - maximum.
        /// </summary>
        private const int DelayBeforeNetworkRecoveryRetryMax = 20000;

        /// <summary>
        /// The maximum number of network recovery attempts - minimum.
        /// </summary>
        private const int MaxNetworkRecoveryAttemptsMin = 1;

        /// <summary>
        /// The maximum number of network recovery attempts - maximum.
        /// </summary>
        private const int MaxNetworkRecoveryAttemptsMax = 100;
        #endregion Configuration Constraints

        /// <summary>
        /// Initializes default settings and then constrains their values.
        /// </summary>
        private static void InitializeSettings()
        {
            // Set default setting values.
            AsynchronousInitializationDelay = 5; // 5 seconds
            // The default for this delay is the lowest value the configuration range allows.
            ContinuityNewMailProcessingDelay = ContinuityNewMailProcessingDelayMin;
            HookRibbonReplyEvents = true;
            MaxNetworkRecoveryAttempts = 40;
            DelayBeforeNetworkRecoveryRetry = 3000;
            DefaultHostUrl = "https://api.mailservice.example/connectivity";
            DefaultHostUrlFallback = "http://api.mailservice.example/connectivity";
            DefaultHostUrlFedRamp = "https://api.gov-mailservice.example/connectivity";
            DefaultHostUrlFallbackFedRamp = "https://api.gov-mailservice.example/connectivity";
            TtpAutoEnrolmentOption = 2; // Auto enrol

            // Reads application settings from .config file.
            var appSettings = ReadApplicationSettings();
            // ReadApplicationSettings returns an empty collection on failure, so this null return
            // is only a guard; with an empty collection every lookup below is null and the
            // defaults stay.
            if (appSettings == null) return;

            // Parse values and constrain their values to defined ranges.
            var asIniDelay = ParseInt(appSettings["AsynchronousInitializationDelay"]);
            // Any non-negative value is accepted, with no upper limit; negative or unparsable
            // values keep the default of 5.
            if (asIniDelay != null && asIniDelay >= 0) AsynchronousInitializationDelay = asIniDelay.Value;

            var mailDelay = ParseInt(appSettings["ContinuityNewMailProcessingDelay"]);
            // An out-of-range value is ignored rather than clamped. For example, 100 keeps the
            // default of 250, and 200000 keeps 250 as well instead of becoming 180000.
            if (mailDelay != null && mailDelay >= ContinuityNewMailProcessingDelayMin && mailDelay <= ContinuityNewMailProcessingDelayMax) ContinuityNewMailProcessingDelay = mailDelay.Value;

            // The default of true applies only when the key is missing or blank. A value present
            // but unparsable, such as "yes", becomes false, because TryParse sets its out value to
            // false on failure.
            HookRibbonReplyEvents = ParseBool(appSettings["HookRibbonReplyEvents"], defaultValue: true);

            var maxAttempts = ParseInt(appSettings["MaxNetworkRecoveryAttempts"]);
            // Accepted range is 1 to 100; anything else keeps 40.
            if (maxAttempts != null && maxAttempts >= MaxNetworkRecoveryAttemptsMin && maxAttempts <= MaxNetworkRecoveryAttemptsMax) MaxNetworkRecoveryAttempts = maxAttempts.Value;

            var delayBeforeRetry = ParseInt(appSettings["DelayBeforeNetworkRecoveryRetry"]);
            // Accepted range is 1000 to 20000 ms; anything else keeps 3000.
            if (delayBeforeRetry != null && delayBeforeRetry >= DelayBeforeNetworkRecoveryRetryMin && delayBeforeRetry <= DelayBeforeNetworkRecoveryRetryMax) DelayBeforeNetworkRecoveryRetry = delayBeforeRetry.Value;

            var enrolmentOption = ParseInt(appSettings["TtpAutoEnrolmentOption"]);
            // Any integer is taken here with no range check.
            if (enrolmentOption != null) TtpAutoEnrolmentOption = enrolmentOption.Value;

            var maxHostUrl = appSettings["DefaultHostUrl"];
            // Only the primary host can be overridden from configuration; the fallback and FedRamp
            // hosts always keep their built-in values.
            if (maxHostUrl != null) DefaultHostUrl = maxHostUrl;

            // Debug configuration file.
            if (!Log.IsDebugEnabled) return;
            foreach (var key in appSettings.AllKeys)
            {
                Log.Debug("{0}: Setting {1} = {2}", "CFG", key, appSettings[key]);
            }
        }

        /// <summary>
        /// Parses a <see cref="bool"/> value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">The default value (optional).</param>
        /// <returns>True or False.</returns>
        private static bool ParseBool(string value, bool defaultValue = false)
        {
            var isTrue = defaultValue;
            // The TryParse result is ignored. On a parse failure isTrue is overwritten with false,
            // not left at defaultValue.
            if (!string.IsNullOrWhiteSpace(value)) bool.TryParse(value, out isTrue);
            return isTrue;
        }

        /// <summary>
        /// Parses an <see cref="int"/> value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The int value or null.</returns>
        private static int? ParseInt(string value)
        {
            // Null and whitespace map to null so callers can tell a missing value from zero.
            if (string.IsNullOrWhiteSpace(value)) return default(int?);

            int intValue;
            if (int.TryParse(value, out intValue)) return intValue;

            return default(int?);
        }

        /// <summary>
        /// Safely retries the application <see cref="NameValueCollection"/> settings from the
        /// .config file embedded with the application.
        /// </summary>
        /// <returns>The A <see cref="NameValueCollection"/> containing the application configuration settings.</returns>
        private static NameValueCollection ReadApplicationSettings()
        {
            try
            {
                // A broken .config file makes ConfigurationManager throw here, and the catch below
                // turns that into an empty result.
                return ConfigurationManager.AppSettings;
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled) Log.Debug("{0}: Failed to read application settings. {1}", "CFG", ex);
            }

            // Return an empty collection rather than null;
            return new NameValueCollection();
        }
    }
}
