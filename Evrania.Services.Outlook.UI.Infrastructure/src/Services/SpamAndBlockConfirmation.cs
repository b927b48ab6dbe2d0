using System;
using System.Linq;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// Asks the user to confirm before senders are blocked or messages are reported as spam or phishing: one
    /// sender is named in the question, several are listed under it. True when the user confirms.
    /// </summary>
    public static class SpamAndBlockConfirmation
    {
        public static bool GetUserConfirmation(IWindowService windowService, BlockPart blockPart, string[] senders, IntPtr? ownerHandle = null)
        {
            if (senders == null || senders.Length == 0)
            {
                return false;
            }

            var single = senders.Length == 1;
            string message;
            string confirm;
            string dismiss;
            if (blockPart == BlockPart.Domain)
            {
                message = single
                    ? string.Format(Resources.BlockSendersDomain_AreYouSureYouWantToBlockThisDomain_FormattedText, senders[0])
                    : Resources.BlockSendersDomain_AreYouSureYouWantToBlockTheseDomains;
                confirm = single ? Resources.BlockSendersDomain_ConfirmButton_Text : Resources.BlockSendersDomain_ConfirmMultipleButton_Text;
                dismiss = Resources.BlockSendersDomain_DismissButton_Text;
            }
            else
            {
                message = single
                    ? string.Format(Resources.BlockSendersAddress_AreYouSureYouWantToBlockThisAddress_FormattedText, senders[0])
                    : Resources.BlockSendersAddress_AreYouSureYouWantToBlockTheseAddresses;
                confirm = single ? Resources.BlockSendersAddress_ConfirmButton_Text : Resources.BlockSendersAddress_ConfirmMultipleButton_Text;
                dismiss = Resources.BlockSendersAddress_DismissButton_Text;
            }

            return windowService.ShowConfirmation(Resources.BlockSendersAddress_Confirm_Title, WithList(message, senders),
                ownerHandle ?? IntPtr.Zero, confirm, dismiss);
        }

        public static bool GetUserConfirmationForSpam(IWindowService windowService, string[] senders, ReportSpamType reportSpamType, IntPtr? ownerHandle = null)
        {
            if (senders == null || senders.Length == 0)
            {
                return false;
            }

            var single = senders.Length == 1;
            var phishing = reportSpamType == ReportSpamType.Phishing;
            string title;
            string message;
            if (phishing)
            {
                title = single ? Resources.ReportPhishing_Single_ConfirmTitle : Resources.ReportPhishing_Multiple_ConfirmTitle;
                message = single ? Resources.ReportPhishing_AreYouSureYouWantToReportThisItemAsPhishing : Resources.ReportPhishing_AreYouSureYouWantToReportTheseItemsAsPhishing;
            }
            else
            {
                title = single ? Resources.ReportSpam_Single_ConfirmTitle : Resources.ReportSpam_Multiple_ConfirmTitle;
                message = single ? Resources.ReportSpam_AreYouSureYouWantToReportThisItemAsSpam : Resources.ReportSpam_AreYouSureYouWantToReportTheseItemsAsSpam;
            }

            return windowService.ShowConfirmation(title, WithList(message, senders), ownerHandle ?? IntPtr.Zero,
                phishing ? Resources.ReportPhishing_ConfirmButton_Text : Resources.ReportSpam_ConfirmButton_Text,
                phishing ? Resources.ReportPhishing_DismissButton_Text : Resources.ReportSpam_DismissButton_Text);
        }

        /// <summary>
        /// The messages' senders are the ones named.
        /// </summary>
        public static bool GetUserConfirmationForSpam(IWindowService windowService, MailXSmash[] messages, ReportSpamType reportSpamType, IntPtr? ownerHandle = null)
        {
            return GetUserConfirmationForSpam(windowService, messages?.Select(m => m?.From?.Address).Where(a => !string.IsNullOrWhiteSpace(a)).ToArray(), reportSpamType, ownerHandle);
        }

        private static string WithList(string message, string[] senders)
        {
            return senders.Length == 1 ? message : message + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, senders);
        }
    }
}
