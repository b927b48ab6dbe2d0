/*
 * Fills the expiry view model with fixed sample data, so the panel shows an open state without
 * needing any services.
 */
using System;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    public class LfsSetExpiryDesignTimeViewModel : LfsSetExpiryViewModel
    {
        /// <summary>
        /// Uses the parameterless base constructor, so no event subscriptions are made and no data
        /// container service is set.
        /// </summary>
        public LfsSetExpiryDesignTimeViewModel()
        {
            LfsSentItem lfsItem = new LfsSentItem
            {
                Id = "ID01",
                ToRecipients = new[] { "recipient.one@mail.example", "recipient.two@mail.example" },
                Subject = "Design-time data",
                CreatedDate = DateTime.Today,
                ExpiryDate = DateTime.Today + TimeSpan.FromDays(5),
                AccessCount = 0,
                TotalFileSize = 10241024
            };
            CurrentLfsItem = new LfsSentItemDataItemViewModel(lfsItem);
            // The NewDate setter also fills NewDateString and runs validation, so the sample shows
            // a formatted date and a remaining-days text.
            NewDate = CurrentLfsItem.ValidUntil.Value;
            IsOpen = true;
        }
    }
}
