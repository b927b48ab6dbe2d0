/*
 * Declares the view model for picking an export destination folder. It exposes the bootstrapper
 * and export manager services, the mailbox folder tree, a filtered root list with its filter text,
 * the selected folder, loading flags with a message, and commands for OK, cancel, refresh,
 * clearing the filter and selection. Loading happens in two async steps, root folders and then
 * subfolders of one parent. Each step takes a CancellationToken and yields a bool.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    #region Public Interfaces

    public interface IExportDestinationSlidingPanelViewModel
    {
        #region Public Properties

        IBootstrapperService BootstrapperService { get;}

        ICommand CancelCommand { get; }

        ICommand ClearFilterCommand { get; }

        IExportManagerService ExportManagerService { get; set; }

        bool IsBusy { get; }

        bool IsLoadingData { get; set; }

        bool IsPopulatingFolders { get; set; }

        string LoadingDataMessage { get; set; }

        ObservableCollection<IExportMailboxFolderModel> MailboxFolders { get; set; }

        ICommand OkCommand { get; }

        ICommand RefreshCommand { get; }

        ObservableCollection<IExportMailboxFolderModel> RootFilteredFolders { get; set; }

        string RootFilteredText { get; set; }

        IExportMailboxFolderModel SelectedFolder { get; set; }

        ICommand SetSelectedFilteredFolder { get; }

        ICommand SetSelectedFolder { get; }

        #endregion

        #region Public Methods

        Task<bool> PopulateRootFoldersAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Takes the folder whose children are to be loaded; IExportMailboxFolderModel's
        /// FolderExpanded event passes a folder of exactly this type.
        /// </summary>
        Task<bool> PopulateSubFoldersAsync(IExportMailboxFolderModel parentFolder, CancellationToken cancellationToken);

        #endregion
    }

    #endregion
}
