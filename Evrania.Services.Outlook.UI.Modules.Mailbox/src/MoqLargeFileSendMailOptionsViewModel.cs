/*
 * Fills the large-file send-mail options with three expiry choices, preselects the custom one, and
 * enables both the expiry picker and the accessed notification.
 */
namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    using System.Linq;
    using Infrastructure.Models;

    internal class MoqLargeFileSendMailOptionsViewModel : LargeFileSendMailOptionsViewModel
    {
        public MoqLargeFileSendMailOptionsViewModel()
        {
            // The value -1 sets the Custom entry apart from the real day counts 1 and 2.
            this.ExpiryDays = new LfsExpiryDaysItemModel[]
                                  {
                                      new LfsExpiryDaysItemModel(1, "1 Day"),
                                      new LfsExpiryDaysItemModel(2, "2 Days"),
                                      new LfsExpiryDaysItemModel(-1, "Custom")
                                  };

            this.SelectedExpiryDay = this.ExpiryDays.Last();
            this.CanSelectExpiryDay = true;

            this.CanNotifyAccessed = true;
            this.NotifyAccessed = true;
        }
    }
}
