using Evrania.Services.Outlook.Assets;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// The warning banner's impersonation-protect details command.
    /// </summary>
    public partial class ImpersonationProtectWarningViewModel
    {
        /// <summary>
        /// Opens the details of the message's TTP policies and matches in a window of their own.
        /// </summary>
        private void OnImpersonationProtectDetails()
        {
            if (TtpMessageData == null)
            {
                return;
            }

            WindowService.ShowWindow(
                null,
                Resources.TtpImpersonationProtectDetailsTitle,
                ViewNames.TtpImpersonationProtectDetails,
                new NavigationParameters { { "TtpMessageData", TtpMessageData } });
        }
    }
}
