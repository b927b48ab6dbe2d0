/*
 * Gives a sliding panel for choosing an export folder a fixed state: open, loading, with three
 * root mailbox folders. A DispatcherTimer started in the constructor moves the selection and
 * expansion to the next root folder every two seconds and wraps back to the first. The
 * folder-population methods return false at once without loading anything, so the folder tree set
 * in the constructor is the only data the panel ever shows.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    /// <summary>
    /// NonShared creation policy gives each import its own instance, and so its own running timer
    /// and its own folder tree.
    /// </summary>
    [Export(typeof(MoqExportDestinationSlidingPanelViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class MoqExportDestinationSlidingPanelViewModel : SlidingPanelViewModel, IExportDestinationSlidingPanelViewModel
    {
        [ImportingConstructor]
        public MoqExportDestinationSlidingPanelViewModel()
        {
            // IsOpen is inherited from SlidingPanelViewModel, and setting it puts the panel in its
            // open state from the start.
            IsOpen = true;

            // The loading flag and its message are set together and are never cleared later, so
            // the panel keeps showing them.
            IsLoadingData = true;
            LoadingDataMessage = "...please wait while we load your data";

            // Inbox has nine children and Sent Items has six. Junk has no child list but is
            // flagged HasSubFolders, so it is marked as having children while holding none. The
            // children share ids across the two parents, for example subfolder1 under both Inbox
            // and Sent Items.
            MailboxFolders = new ObservableCollection<IExportMailboxFolderModel>
                             {
                                 new ExportMailboxFolderModel("Inbox", "inbox", new List<ExportMailboxFolderModel> {
                                         new ExportMailboxFolderModel("Sub Folder 1", "subfolder1"),
                                         new ExportMailboxFolderModel("Sub Folder 2", "subfolder2"),
                                         new ExportMailboxFolderModel("Sub Folder 3", "subfolder3"),
                                         new ExportMailboxFolderModel("Sub Folder 4", "subfolder4"),
                                         new ExportMailboxFolderModel("Sub Folder 5", "subfolder5"),
                                         new ExportMailboxFolderModel("Sub Folder 6", "subfolder6"),
                                         new ExportMailboxFolderModel("Sub Folder 7", "subfolder7"),
                                         new ExportMailboxFolderModel("Sub Folder 8", "subfolder8"),
                                         new ExportMailboxFolderModel("Sub Folder 9", "subfolder9")
                                 }),
                                 new ExportMailboxFolderModel("Sent Items", "sentitems", new List<ExportMailboxFolderModel> {
                                         new ExportMailboxFolderModel("Sub Folder 1", "subfolder1"),
                                         new ExportMailboxFolderModel("Sub Folder 2", "subfolder2"),
                                         new ExportMailboxFolderModel("Sub Folder 3", "subfolder3"),
                                         new ExportMailboxFolderModel("Sub Folder 4", "subfolder4"),
                                         new ExportMailboxFolderModel("Sub Folder 5", "subfolder5"),
                                         new ExportMailboxFolderModel("Sub Folder 6", "subfolder6")
                                 }),
                                 new ExportMailboxFolderModel("Junk", "junk") { HasSubFolders = true }
                             };

            // Selected Folder
            var folderIndex = 0;
            // Background priority runs each tick only after higher-priority dispatcher work, and
            // the two-second interval sets how fast the selection moves along.
            var dt = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromSeconds(2d) };
            // folderIndex is captured by this handler, so each tick reads the value the previous
            // tick left.
            dt.Tick += delegate
            {
                SelectedFolder = MailboxFolders[folderIndex];
                SelectedFolder.IsSelected = true;

                // Collapsing every expanded root before expanding the new one keeps at most one
                // root folder expanded after each tick.
                MailboxFolders.Where(m => m.IsExpanded).ToList().ForEach(m => m.IsExpanded = false);
                SelectedFolder.IsExpanded = true;

                // The index wraps at the last root. With three roots it goes 0, 1, 2, 0, and so
                // on, because Count - 1 is 2.
                folderIndex = folderIndex < MailboxFolders.Count - 1 ? folderIndex + 1 : 0;
            };
            // The timer starts inside the constructor, so cycling begins as soon as the instance
            // exists, with nothing else needing to be called.
            dt.Start();
        }

        /// <summary>
        /// Get-only and never assigned, so this stays null, as do the get-only commands and IsBusy,
        /// which stays false.
        /// </summary>
        public IBootstrapperService BootstrapperService { get; }

        public ICommand CancelCommand { get; }

        public ICommand ClearFilterCommand { get; }

        public IExportManagerService ExportManagerService { get; set; }

        public bool IsBusy { get; }

        public bool IsLoadingData { get; set; }

        public bool IsPopulatingFolders { get; set; }

        public string LoadingDataMessage { get; set; }

        public ObservableCollection<IExportMailboxFolderModel> MailboxFolders { get; set; }

        public ICommand OkCommand { get; }

        public ICommand RefreshCommand { get; }

        public ObservableCollection<IExportMailboxFolderModel> RootFilteredFolders { get; set; }

        public string RootFilteredText { get; set; }

        public IExportMailboxFolderModel SelectedFolder { get; set; }

        public ICommand SetSelectedFilteredFolder { get; }

        public ICommand SetSelectedFolder { get; }

        /// <summary>
        /// Returns an already completed task with the result false and loads no folders, so
        /// MailboxFolders stays as built in the constructor.
        /// </summary>
        public Task<bool> PopulateRootFoldersAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Ignores both parentFolder and the token and returns false at once, so no child folders
        /// are ever added.
        /// </summary>
        public Task<bool> PopulateSubFoldersAsync(IExportMailboxFolderModel parentFolder, CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }
    }
}
