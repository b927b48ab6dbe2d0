/*
 * Fills the large-file receive options with the same three expiry choices as the send-mail sample,
 * preselects the custom one, and turns the access key on.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System.Linq;
    using Infrastructure.Models;

    internal class MoqLargeFileSendReceiveOptionsViewModel : LargeFileSendReceiveOptionsViewModel
    {
        public MoqLargeFileSendReceiveOptionsViewModel()
        {
            this.ExpiryDays = new LfsExpiryDaysItemModel[]
                                  {
                                      new LfsExpiryDaysItemModel(1, "1 Day"),
                                      new LfsExpiryDaysItemModel(2, "2 Days"),
                                      new LfsExpiryDaysItemModel(-1, "Custom")
                                  };

            // Last() reads the array assigned just above, so it picks the Custom entry with value
            // -1.
            this.SelectedExpiryDay = this.ExpiryDays.Last();
            this.CanSelectExpiryDay = true;

            this.CanUseAccessKey = true;
            this.UseAccessKey = true;
        }
    }
}
