/*
 * Declares the view model for extending a secure message's expiry: the chosen date with start and
 * end date properties, read-only text about the extension, and set and cancel commands.
 */
using System;
using System.Windows.Input;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IExtendSecureMessageDateViewModel
    {
        ICommand CancelCommand { get; }
        DateTime ExpiryDate { get; set; }

        DateTime ExpiryDateEndDate { get; set; }

        DateTime ExpiryDateStartDate { get; set; }

        string ExtendByText { get;}

        ICommand SetExpiryCommand { get; }

    }

    #endregion
}
