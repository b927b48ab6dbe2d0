using Evrania.Services.Outlook.Assets;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// The preview's impersonation-protect details command.
    /// </summary>
    public partial class TtpMailPreviewViewModel
    {
        /// <summary>
        /// Opens the details of the previewed message's TTP policies and matches in a window of their own.
        /// </summary>
        private void ShowImpersonationProtectDetails()
        {
            var ttpMessageData = _ttpMailPreviewData?.TtpMessageData;
            if (ttpMessageData == null)
            {
                return;
            }

            WindowService.ShowWindow(
                null,
                Resources.Ttp_ProtectedPreview_ImperonationDetailsViewTitle,
                ViewNames.TtpImpersonationProtectDetails,
                new NavigationParameters { { "TtpMessageData", ttpMessageData } });
        }
    }
}
