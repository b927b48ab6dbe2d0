/*
 * A banner for messages flagged as suspicious. It can carry a policy name, an action for reporting
 * phishing and a flag for showing that option. Only the first constructor sets these three
 * properties. The other two pass text, view and callback to the Banner base, ignore their command
 * argument and leave the three properties at their defaults.
 */
using System;
using System.Windows.Input;

namespace Evrania.Services.Outlook.Extension.Banners.Ttp
{
    public class SuspiciousMessageBanner : Banner
    {
        public bool IsReportPhishingVisible { get; }
        public string SuspiciousPolicyName { get; }
        public Action ReportPhishingAction { get; }

        public SuspiciousMessageBanner(string name, string suspiciousPolicyName, bool visible, int height, int width, bool isReportPhishingVisible, Action reportPhishingAction):
            base(name, visible, height, width, null)
        {
            IsReportPhishingVisible = isReportPhishingVisible;
            SuspiciousPolicyName = suspiciousPolicyName;
            ReportPhishingAction = reportPhishingAction;
        }

        public SuspiciousMessageBanner(string name, string text, bool visible, int height, int width, ICommand command, Action callback)
            : base(name, text, visible, height, width, callback)
        {
        }

        public SuspiciousMessageBanner(string name, string text, bool visible, int height, int width, BannerView targetView, ICommand command, Action callback)
            : base(name, text, visible, height, width, targetView, callback)
        {
        }
    }
}
