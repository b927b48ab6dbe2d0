/*
 * Declares the secure message policy picker: the policies and a view, the selected policy and a
 * count, busy and refreshing flags, and OK and cancel commands. It also exposes read-only reply,
 * reply-all and print flags, plus expiration and sender option texts.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    


    #region Public Interfaces

    public interface ISelectSecureMessagePolicyViewModel
    {
        ICommand CancelCommand { get; }

        bool CanPrint { get; }

        bool CanReplayAll { get; }

        bool CanReply { get; }

        bool IsBusy { get; set; }

        bool IsRefreshing { get; set; }

        string MessageExpiration { get; }
        ICommand OkCommand { get; }

        ObservableCollection<SecureMessagePolicyModel> Policies { get; set; }

        /// <summary>
        /// An ICollectionView, which can sort, filter or group items without changing its source
        /// collection.
        /// </summary>
        ICollectionView PoliciesView { get; }

        long PolicyCount { get; }

        SecureMessagePolicyModel SelectedPolicy { get; set; }

        string SenderOptions { get; }

        string SenderOptionsCanExtendExpiry { get; }

        string SenderOptionsReadReceipts { get; }

    }

    #endregion
}
