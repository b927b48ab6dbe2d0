using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Ttp.Model;
using OfficeInterop = Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Ttp
{
    /// <summary>
    /// The profile the item belongs to, the constructor that owns the item, and the recall of the item.
    /// </summary>
    public partial class SafeTtpMailItem
    {
        private readonly OutlookProfile _outlookProfile;

        /// <summary>
        /// Takes the mail item over: disposing (or SafeRelease) releases it.
        /// </summary>
        public SafeTtpMailItem(OutlookProfile outlookProfile, OfficeInterop.MailItem mailItem)
            : this(outlookProfile, mailItem, false)
        {
        }

        /// <summary>
        /// Recalls the message through the TTP service when its recall status allows it (and then marks it
        /// recalled); the result carries the text to show on the message's window.
        /// </summary>
        public async Task<TtpRecallMessageResponse> TtpRecallMessageAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var recallStatus = GetRecallMessageStatus();

            if (recallStatus.IsRecalled)
            {
                return new TtpRecallMessageResponse(false, Resources.Ttp_Recall_Message_Message_Has_Already_Been_Recalled);
            }

            if (recallStatus.IsSecure)
            {
                return new TtpRecallMessageResponse(false, Resources.Ttp_Recall_Message_Secure_Message_Cannot_Be_Recalled);
            }

            if (recallStatus.IsStubbed)
            {
                return new TtpRecallMessageResponse(false, Resources.Ttp_Recall_Inspector_Recall_Stubbed_Message);
            }

            if (!recallStatus.CanBeRecalled)
            {
                return new TtpRecallMessageResponse(false, recallStatus.IsCurrentUserTheSender
                    ? Resources.Ttp_Recall_Message_Message_Cannot_Be_Recalled
                    : Resources.Ttp_Recall_Message_Message_User_Is_Not_The_Sender);
            }

            var ttpService = ServiceLocator.Current.GetInstance<ITtpService>();
            var result = await ttpService.RecallMessageAsync(recallStatus.MailXSmash, cancellationToken);

            if (result?.Success == true)
            {
                MarkAsRecalled();
                return new TtpRecallMessageResponse(true, Resources.Ttp_Recall_Inspector_Recalled_Message);
            }

            return new TtpRecallMessageResponse(false, $"{Resources.Ttp_Recall_Message_Failure} {result?.Error}");
        }

        /// <summary>
        /// Releases the mail item (unless the item was given with its release suppressed).
        /// </summary>
        public void SafeRelease()
        {
            Dispose();
        }
    }
}
