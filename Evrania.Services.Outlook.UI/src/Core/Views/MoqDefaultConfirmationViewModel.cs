/*
 * Fills a confirmation view model with fixed sample text: a long message, a multi-line detail and
 * labels for both the confirm and dismiss buttons.
 */
#region usings



#endregion

namespace Evrania.Services.Outlook.UI.Core.Views
{
    internal class MoqDefaultConfirmationViewModel : DefaultConfirmationViewModel
    {
        public MoqDefaultConfirmationViewModel()
        {
            // The long message and the detail's embedded newlines give the view text that must
            // wrap or overflow.
            this.Message = "Yo yo yo!!! This is the content of this notification...yo! But what happens if the message is tooooo long?????";
            this.Detail  = "This is message details.\nYou can put some \n\nCRLF lines in here!\n\nLike this!\n...and like this,\nand so on and so on!";
            this.ConfirmButtonText  = "Do it!";
            this.DismissButtonText  = "Do not do it!";
        }
    }
}
