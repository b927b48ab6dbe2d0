/*
 * Turns TTP message data into the banners for the warning panel. It returns null when there is no
 * data or no banner is visible. When the reply-warning setting is on, a suspicious message gets
 * one suspicious banner, and otherwise an external message gets one external banner. When the
 * setting is off, the list comes back empty.
 */
using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Banners;
using Evrania.Services.Outlook.Extension.Banners.Ttp;
using Evrania.Services.Outlook.Ttp.Model;
using Evrania.Services.Outlook.Extension.Capabilities;

namespace Evrania.Services.Outlook.Ttp
{
	public class TtpBannerBuilder
	{
		/// <summary>
		/// Banner heights; the suspicious banner's height drops from 120 to 114 when the
		/// report-phishing button is not enabled.
		/// </summary>
		public const int TtpWarningPanelSuspiciousMessageHeight = 120;
		public const int TtpWarningPanelSuspiciousMessageHeightNoCommand = 114;
		public const int TtpWarningPanelExternalRecipientHeight = 42;
		public const int TtpWarningPanelRecallMessageHeight = 42;

		public static IEnumerable<Banner> CreateTtpBanners(TtpMessageData data, System.Action reportPhishingAction)
		{
			if (data == null || !data.IsAnyBannerVisible)
			{
				return null;
			}

			var ttpBanners = new List<Banner>();

			if (TtpSettings.Current.EnableWarnOnReplySuspiciousMessage)
			{
				if (data.IsSuspicious)
				{
					var ipSuspicious = data.ImpersonationProtectPolicies.Where(policy => policy.Suspicious);
					var ipSuspiciousPolicies = ipSuspicious as IList<ImpersonationProtectPolicy> ?? ipSuspicious.ToList();

					string policyName = null;

					// The title comes from the first suspicious impersonation policy; with none,
					// the banner gets a null policy name.
					if (ipSuspiciousPolicies.Any())
					{
						policyName = Resources.TtpPolicyDetailsTitle + " " + ipSuspiciousPolicies.First().Policy;
					}

					// Only set the ReportPhishingButtonClickAction when the Report Phishing button is enabled

					var enableReportPhishingButton = TtpCapabilities.Instance.IsTtpIpSuspiciousMessageBannerReportPhishingEnabled;

					ttpBanners.Add(new SuspiciousMessageBanner(BannerNames.Suspicious.ToString(), policyName, true, enableReportPhishingButton
						? TtpWarningPanelSuspiciousMessageHeight : TtpWarningPanelSuspiciousMessageHeightNoCommand, 0, enableReportPhishingButton, reportPhishingAction));
				}
				else if (data.IsExternal)
				{
					ttpBanners.Add(new Banner(BannerNames.ExternalRecipient.ToString(), true, TtpWarningPanelExternalRecipientHeight, 0, null));
				}
			}

			return ttpBanners;
		}
	}
}
