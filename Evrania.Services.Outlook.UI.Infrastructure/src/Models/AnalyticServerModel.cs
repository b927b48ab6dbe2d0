/*
 * Holds the account and tracking-server settings for analytics, starting from constructor defaults
 * that callers can overwrite through the public setters.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public class AnalyticServerModel
    {
        public AnalyticServerModel()
        {
            TrackingServer = "analytics-tracking.example";
            // Secure and debug tracking both start switched off until a caller sets them.
            UseSecureTracking = false;
            Account = "ANALYTICS_ACCOUNT_ID";
            DebugTracking = false;
        }

        public string Account { get; set; }

        public string TrackingServer { get; set; }

        public bool UseSecureTracking { get; set; }

        public bool DebugTracking { get; set; }
    }
}
