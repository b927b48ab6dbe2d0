/*
 * Gives IExtendSecureMessageDateViewModel a five-day date window that starts now, with the expiry
 * date set to the window's start. ExtendByText and both commands are never assigned, so they stay
 * null.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    public class MoqExtendSecureMessageDateViewModel : IExtendSecureMessageDateViewModel
    {
        [ImportingConstructor]
        public MoqExtendSecureMessageDateViewModel()
        {
            // DateTime.Now is read separately for each property, so ExpiryDate can be a few ticks
            // later than ExpiryDateStartDate.
            ExpiryDateStartDate = DateTime.Now;
            ExpiryDateEndDate = DateTime.Now.AddDays(5D);
            ExpiryDate = DateTime.Now;
        }

        public ICommand CancelCommand { get; }

        public DateTime ExpiryDate { get; set; }

        public DateTime ExpiryDateEndDate { get; set; }

        public DateTime ExpiryDateStartDate { get; set; }

        public string ExtendByText { get; }

        public ICommand SetExpiryCommand { get; }
    }
}
