/*
 * Fills a notification view model with a short sample message, multi-line detail, and a dismiss
 * label only.
 */
#region usings


using Evrania.Services.Outlook.Assets;

#endregion

namespace Evrania.Services.Outlook.UI.Core.Views
{
    internal class MoqDefaultNotificationViewModel : DefaultNotificationViewModel
    {
        public MoqDefaultNotificationViewModel()
        {
            this.Message = "Yo yo yo!!! This is the content of this notification...yo!";
            this.Detail = "This is message details.\nYou can put some CRLF lines in here!\n\nLike this!";
            // Unlike the sample text, the dismiss label is read from the shared Resources entry
            // rather than written inline.
            this.DismissButtonText = Evrania.Services.Outlook.Assets.Resources.General_Close.ToString();
        }
    }
}
