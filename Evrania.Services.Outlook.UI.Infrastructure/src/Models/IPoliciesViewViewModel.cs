/*
 * Declares a policies picker: the policies collection and a view, the selected policy and a count,
 * a policy type, busy and refreshing flags, and OK and cancel commands.
 */
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IPoliciesViewViewModel
    {
        ICommand CancelCommand { get; }

        bool IsBusy { get; set; }

        bool IsRefreshing { get; set; }

        ICommand OkCommand { get; }

        ObservableCollection<PolicyModel> Policies { get; set; }

        PoliciesTypeNames PoliciesType { get; set; }

        /// <summary>
        /// An ICollectionView, which can sort, filter or group items without changing its source
        /// collection.
        /// </summary>
        ICollectionView PoliciesView { get; }

        long PolicyCount { get; }

        PolicyModel SelectedPolicy { get; set; }
    }

    #endregion
}
