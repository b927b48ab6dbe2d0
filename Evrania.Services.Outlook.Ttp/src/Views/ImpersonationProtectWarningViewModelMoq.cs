/*
 * Fills the impersonation-protect warning view model with one fixed external-sender sample. It
 * builds a message-data object from one policy, one match and one URL pair, then copies two flags
 * out of that object. Both commands get actions that do nothing.
 */
using System.Collections.Generic;
using Evrania.Services.Outlook.Ttp.Model;
using Microsoft.Practices.Prism.Commands;

namespace Evrania.Services.Outlook.Ttp.Views
{
    public class ImpersonationProtectWarningViewModelMoq : ImpersonationProtectWarningViewModel
    {
        public ImpersonationProtectWarningViewModelMoq()
        {
            // Data
            IsSuspicious = false;
            // The suspicious policy name is still filled in below, even though IsSuspicious and
            // both of these visibility flags are off.
            IsReportPhishingVisible = false;
            IsSuspiciousBannerVisible = false;
            SuspiciousPolicyName = "First Suspicious Policy Name for Impersonation Protect Test.";

            var policies = new List<ImpersonationProtectPolicy>
            {
                new ImpersonationProtectPolicy
                {
                    External = true,
                    Policy = "Policy Name",
                    Suspicious = false
                }
            };

            var matches = new List<ImpersonationProtectMatch>
            {
                new ImpersonationProtectMatch(ImpersonationProtectMatchType.External, "External")
            };

            var pairs = new List<TtpUrlProtectPair>
            {
                new TtpUrlProtectPair("http://www.vendor.example", "http://redirect.example")
            };

            // The last argument is a content type string; the three lists each hold exactly one
            // item.
            TtpMessageData = new TtpMessageData(policies, matches, pairs, "text/html");

            // These two reads must come after the TtpMessageData assignment, since their values
            // come from it. IsExternalBannerVisible is set to true directly instead of being
            // derived.
            IsExternal = TtpMessageData.IsExternal;
            IsRecalledMessageBannerVisible = TtpMessageData.IsUserRecalled;
            IsExternalBannerVisible = true;

            // Commands
            ImpersonationProtectDetailsCommand = new DelegateCommand(() => { }, () => true);
            // Both commands report that they can always execute, and running either one has no
            // effect.
            ReportPhishingCommand = new DelegateCommand(() => { }, () => true);
        }
    }
}
