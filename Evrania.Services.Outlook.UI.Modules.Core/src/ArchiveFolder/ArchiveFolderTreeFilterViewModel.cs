/*
 * Holds one mailbox's archive folder tree, a favourites list and a flat list of folders whose
 * names match a filter text, for a WPF view. FetchFoldersAsync loads favourites and the full tree
 * from the service off the UI thread, then on the dispatcher rebuilds RootFolders, derives
 * FavouritesFolders from tree nodes flagged IsFavourite, and marks one folder as selected. Setting
 * RootFilteredText walks every node through Traverse and hands the matches to a
 * CollectionGroupTask that fills RootFilteredFolders. The selection commands never call their
 * callbacks directly: they queue a callback/folder pair on an ActionEventManager, and the callback
 * runs on the dispatcher only when that manager reports a last action that was not cancelled.
 */
namespace Evrania.Services.Outlook.UI.Modules.Core.ArchiveFolder
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Extension;
    using Evrania.Services.Outlook.Extension.ArchiveFolders;
    using Evrania.Services.Outlook.Extension.Capabilities;
    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Outlook.UI.Infrastructure;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Outlook.UI.Infrastructure.Services;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Regions;
    using CommonServiceLocator;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;

    public class ArchiveFolderTreeFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared by every instance; each Debug call below is wrapped in IsDebugEnabled so the
        /// message is only built when debug logging is on.
        /// </summary>
        protected static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ArchiveFolderTreeFilterViewModel>();

        private ICommand _toggleFolderFavourites;
        private ICommand _setSelectedFolder;
        private ICommand _setSelectedFilteredFolder;
        private ICommand _setSelectedFavouriteFolder;
        private ICommand _clearFilterCommand;
        private string _rootFilteredText;
        private bool _rootFilterCaseSensitive;
        private ObservableCollection<ArchiveFolderModel> _rootfilteredFolders;
        private ObservableCollection<ArchiveFolderModel> _favouritesfolders;
        private ObservableCollection<ArchiveFolderModel> _rootfolders;
        /// <summary>
        /// One instance is reused for every change of the filter text: it gets a new range of
        /// matches, then pushes them into RootFilteredFolders.
        /// </summary>
        private readonly CollectionGroupTask<ArchiveFolderModel> _archiveFolderFilterTask = new CollectionGroupTask<ArchiveFolderModel>();

        /// <summary>
        /// Sets the same defaults as the other constructor but creates no ActionEventManager and
        /// subscribes to nothing, so it leaves the selection queue unset.
        /// </summary>
        public ArchiveFolderTreeFilterViewModel()
        {
            this.RootFilteredText = String.Empty;
            this.RootFilterCaseSensitive = false;
            this.FavouritesFolders = new ObservableCollection<ArchiveFolderModel>();
            this.RootFolders = new ObservableCollection<ArchiveFolderModel>();
            this.RootFilteredFolders = new ObservableCollection<ArchiveFolderModel>();
            this.MailBodySyncDelay = 500;
        }

        public ArchiveFolderTreeFilterViewModel(IRegionManager regionManager, IEventAggregator eventAggregator,
            IServiceAgent service, IProfileService profileService)
            : base(regionManager, eventAggregator, service, profileService)
        {
            this.RootFilteredText = String.Empty;
            this.RootFilterCaseSensitive = false;
            this.FavouritesFolders = new ObservableCollection<ArchiveFolderModel>();
            this.RootFolders = new ObservableCollection<ArchiveFolderModel>();
            this.RootFilteredFolders = new ObservableCollection<ArchiveFolderModel>();
            this.MailBodySyncDelay = 500;

            // The 500 from MailBodySyncDelay is handed to the manager, and TaskScheduler.Current
            // is captured at construction time, not when an action is queued.
            this.ActionEventManager = new ActionEventManager<KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel>>(this.MailBodySyncDelay, TaskScheduler.Current);
            // This subscription is the only route by which queued selections reach
            // FolderSelectionCallback and the other callbacks.
            this.ActionEventManager.LastActionCompleted += this.ActionEventManagerLastActionCompleted;
        }

        private ActionEventManager<KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel>> ActionEventManager { get; }

        private int MailBodySyncDelay { get; set; }

        /// <summary>
        /// FolderSelection Callback
        /// </summary>
        public Action<ArchiveFolderModel> FolderSelectionCallback { get; set; }

        /// <summary>
        /// When this is null, SetSelectedFilteredFolder falls back to FolderSelectionCallback.
        /// </summary>
        public Action<ArchiveFolderModel> FilteredFolderSelectionCallback { get; set; }

        /// <summary>
        /// When this is null, SetSelectedFavouriteFolder falls back to FolderSelectionCallback.
        /// </summary>
        public Action<ArchiveFolderModel> FavouritesFolderSelectionCallback { get; set; }

        /// <summary>
        /// Plain auto-property with no SetProperty call, so changes raise no change notification to
        /// bindings.
        /// </summary>
        public bool IsBusy { get; set; }

        public ObservableCollection<ArchiveFolderModel> FavouritesFolders
        {
            get { return this._favouritesfolders; }
            set { SetProperty(ref this._favouritesfolders, value); }
        }

        public ObservableCollection<ArchiveFolderModel> RootFilteredFolders
        {
            get { return this._rootfilteredFolders; }
            set { SetProperty(ref this._rootfilteredFolders, value); }
        }

        public bool IsEnabled
        {
            get
            {
                // Capabilities are fetched again on every read and never cached, so each binding
                // evaluation calls the service.
                var capabilities = this.Service.Instance.GetCapabilities();
                // True if either capability is on; a view showing only favourites still counts as
                // enabled.
                return capabilities.IsEnabled("Archive.Folders") || capabilities.IsEnabled("Archive.Search.Favourite");
            }
        }

        public ObservableCollection<ArchiveFolderModel> RootFolders
        {
            get { return this._rootfolders; }
            set { SetProperty(ref this._rootfolders, value); }
        }

        // Filter Methods
        public string RootFilteredText
        {
            get { return this._rootFilteredText; }
            set
            {
                // Cleared before filtering so old matches vanish even when the new text is empty
                // or whitespace.
                this.RootFilteredFolders?.Clear();
                // The new value is passed in directly, because the backing field is only updated
                // by SetProperty further down. The case flag is read only here, so changing
                // RootFilterCaseSensitive on its own does not refilter.
                var filteredFolders = this.FilterFolders(value, this.RootFilterCaseSensitive);
                if (filteredFolders != null)
                {
                    this._archiveFolderFilterTask.NewRange(filteredFolders);
                    // Not awaited: the setter returns before RootFilteredFolders is filled, and 40
                    // is passed to UpdateAsync.
                    this._archiveFolderFilterTask.UpdateAsync(this.RootFilteredFolders, 40);
                }
                SetProperty(ref this._rootFilteredText, value);
            }
        }

        public bool RootFilterCaseSensitive
        {
            get { return this._rootFilterCaseSensitive; }
            set { SetProperty(ref this._rootFilterCaseSensitive, value); }
        }

        // Commands
        public ICommand SetSelectedFolder => this._setSelectedFolder ?? (this._setSelectedFolder = new DelegateCommand<ArchiveFolderModel>(
            folder =>
            {
                // Queued even when FolderSelectionCallback is null; the null is absorbed later by
                // the ?.Invoke in ActionEventManagerLastActionCompleted.
                this.ActionEventManager.QueueAction(new KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel>(this.FolderSelectionCallback, folder));
            },
            folder => folder != null));

        public ICommand SetSelectedFilteredFolder => this._setSelectedFilteredFolder ?? (this._setSelectedFilteredFolder = new DelegateCommand<ArchiveFolderModel>(
            folder =>
            {
                this.ActionEventManager.QueueAction(this.FilteredFolderSelectionCallback != null ? new KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel>(this.FilteredFolderSelectionCallback, folder) : new KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel>(this.FolderSelectionCallback, folder));
            },
            folder => folder != null));

        public ICommand SetSelectedFavouriteFolder => this._setSelectedFavouriteFolder ?? (this._setSelectedFavouriteFolder = new DelegateCommand<ArchiveFolderModel>(
            folder =>
            {
                this.ActionEventManager.QueueAction(this.FavouritesFolderSelectionCallback != null ? new KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel>(this.FavouritesFolderSelectionCallback, folder) : new KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel>(this.FolderSelectionCallback, folder));
            },
            folder => folder != null));

        /// <summary>
        /// Goes through the RootFilteredText setter, so the filtered list is cleared as well as the
        /// text.
        /// </summary>
        public ICommand ClearFilterCommand => this._clearFilterCommand ?? (this._clearFilterCommand = new DelegateCommand(
            () => { this.RootFilteredText = ""; }));

        public ICommand ToggleFolderFavourites => this._toggleFolderFavourites ?? (this._toggleFolderFavourites = new DelegateCommand<ArchiveFolderModel>(
                folder =>
                {
                    if (folder == null)
                    {
                        return;
                    }
                    // The entries in FavouritesFolders are the same instances as the tree nodes
                    // (see FetchFoldersAsync), which is what lets Contains find a folder picked
                    // from the tree.
                    if (this.FavouritesFolders.Contains(folder))
                    {
                        // Local list and IsFavourite flag change before the service call, so if
                        // DeleteFavouriteFolder throws, the UI already shows the folder as
                        // unfavoured.
                        this.FavouritesFolders.Remove(folder);
                        folder.IsFavourite = false;
                        this.Service.Instance.DeleteFavouriteFolder(this.ProfileService.ActivePadea.MailboxAddress.Address, folder.FullPath);
                    }
                    else
                    {
                        this.FavouritesFolders.Add(folder);
                        folder.IsFavourite = true;
                        // Favourites are stored by mailbox address and the folder's FullPath; the
                        // same ordering applies here: the local state changes before
                        // SaveFavouriteFolder runs.
                        this.Service.Instance.SaveFavouriteFolder(this.ProfileService.ActivePadea.MailboxAddress.Address, folder.FullPath, folder.Name);
                    }
                },
                folder => folder != null));

        public async Task FetchFoldersAsync(ArchiveFolderPayload payload, ArchiveFolderAspectNames aspect, CancellationToken cancellationToken)
        {
            try
            {
                // Reset to false only at the end of the dispatcher callback; if cancellation or a
                // service exception ends the method early, IsBusy stays true.
                this.IsBusy = true;

                if (Log.IsDebugEnabled)
                {
                    Log.Debug("ArchiveFolderTreeFilterViewModel.FetchFoldersAsync: Getting root folders for user '{0}'", this.ProfileService.ActivePadea.MailboxAddress.Address);
                }
                // Cancellation is checked only before each of the two service calls; once the tree
                // is fetched, the UI update runs regardless of the token.
                cancellationToken.ThrowIfCancellationRequested();
                var resultFavourite = await Task.Run(() => this.Service.Instance.GetArchiveFoldersFavourites(this.ProfileService.ActivePadea.MailboxAddress.Address));

                // The payload is mutated: the favourites are stored on it so ConvertFrom can flag
                // matching folders as IsFavourite.
                payload.Favourites = resultFavourite?.Favourites;

                cancellationToken.ThrowIfCancellationRequested();
                // The second argument is true only when aspect is
                // ArchiveFolderAspectNames.Folders.
                var result = await Task.Run(() => this.Service.Instance.GetCompleteFolderTree(this.ProfileService.ActivePadea.MailboxAddress.Address,
                    aspect == ArchiveFolderAspectNames.Folders));


                IEnumerable<ArchiveFolderModel> sortedFolders = null;

                // Folders are produced only if the result has a top-level count above zero, a
                // non-null folder list and a ROOT folder with at least one subfolder; otherwise
                // sortedFolders stays null and the dispatcher step just empties the lists.
                if (result != null && result.TopLevelCount > 0 && result.Folders != null)
                {
                    if (result.Folders.Any(f => f.FolderType == FolderType.ROOT))
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("ArchiveFolderTreeFilterViewModel.FetchFoldersAsync: Getting root folders only.");
                        }

                        // Only the first ROOT folder is used, and its children become the top
                        // level of RootFolders; the root node itself is not shown.
                        var rootNode = result.Folders.FirstOrDefault(f => f.FolderType == FolderType.ROOT);
                        if (rootNode?.SubFolders != null && rootNode.SubFolders.Count > 0)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("ArchiveFolderTreeFilterViewModel.FetchFoldersAsync: Ordering and Cleaning root folders.");
                            }

                            // Get root folders (SubFolders)
                            var subFolders = ArchiveFoldersDataAdapter.ReorderKnownFolders(rootNode.SubFolders).ToList();

                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("ArchiveFolderTreeFilterViewModel.FetchFoldersAsync: Converting ArchiveFoldersFolder(s) to ArchiveFolderModels(s).");
                            }

                            sortedFolders = ArchiveFolderModel.ConvertFrom(subFolders, payload.Favourites);
                        }
                    }
                }

                // Invoke blocks until the callback has run, so the returned task completes only
                // after the lists are rebuilt.
                this.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("ArchiveFolderTreeViewModel.FetchFoldersAsync: Cleaning RootFolders...");
                    }
                    this.FavouritesFolders?.Clear();
                    this.RootFolders?.Clear();
                    this.RootFilteredFolders?.Clear();
                    // Goes through the setter, which clears the filtered list again; RootFolders
                    // is empty at this point, so no matches are produced.
                    this.RootFilteredText = string.Empty;

                    if (sortedFolders != null)
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("ArchiveFolderTreeViewModel.FetchFoldersAsync: Adding Folders");
                        }
                        this.RootFolders?.AddRange(sortedFolders);

                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug("ArchiveFolderTreeViewModel.FetchFoldersAsync: Adding Favourites");
                        }
                        // Favourites come from flagged tree nodes, so a saved favourite whose path
                        // is not in the tree never appears in FavouritesFolders.
                        this.RootFolders?.ToList().ForEach(r
                            => this.FavouritesFolders.AddRange(ArchiveFolderTreeFilterViewModel.Traverse(r).Where(n => n.IsFavourite)));

                        // determine where to put the selected markers
                        ArchiveFolderModel firstRootFolder = payload.IgnoreDefaultFolderPreSelection ? null : this.RootFolders?.FirstOrDefault();

                        if (payload.IsFavouritePreSelection)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("ArchiveFolderTreeViewModel.FetchFoldersAsync: Attempt to set the selection of favourite folder '{0}'.", payload.FolderInfo);
                            }

                            // Compares full paths after ToLower on both sides, so a FolderInfo of
                            // "Projects" matches a favourite whose FullPath is "PROJECTS". With no
                            // match, the default choice above is kept.
                            firstRootFolder = this.FavouritesFolders?.FirstOrDefault(fav => fav.FullPath.ToLower().Equals(payload.FolderInfo.ToLower())) ?? firstRootFolder;
                        }
                        else
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug("ArchiveFolderTreeViewModel.FetchFoldersAsync: Attempt to set selection of First folder.");
                            }
                        }

                        if (firstRootFolder != null)
                        {
                            firstRootFolder.IsSelected = true;
                        }
                    }

                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("ArchiveFolderTreeViewModel.FetchFoldersAsync: Processing completed.");
                    }

                    this.IsBusy = false;
                    // Asks WPF to re-evaluate every command's CanExecute now that the lists have
                    // changed.
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Empties the same lists as FetchFoldersAsync but reloads nothing and leaves IsBusy
        /// untouched.
        /// </summary>
        public void Reset()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug($"{nameof(ArchiveFolderTreeFilterViewModel)}: Cleaning up in-memory data storage");
            }

            this.FavouritesFolders?.Clear();
            this.RootFolders?.Clear();
            this.RootFilteredFolders?.Clear();
            this.RootFilteredText = string.Empty;
        }

        private IEnumerable<ArchiveFolderModel> FilterFolders(string filter, bool isCaseSensitive = false)
        {
            ObservableCollection<ArchiveFolderModel> filteredList = new ObservableCollection<ArchiveFolderModel>();
            // Null or whitespace returns an empty list, never null.
            if (string.IsNullOrWhiteSpace(filter))
            {
                return filteredList;
            }

            // Substring match on Name over every node at any depth, giving a flat list in Traverse
            // order; a parent and its child that both match appear as separate entries.
            this.RootFolders?.ToList().ForEach(r
                => filteredList.AddRange(ArchiveFolderTreeFilterViewModel.Traverse(r).Where(n
                    => (isCaseSensitive) ? n.Name.Contains(filter) : n.Name.ToLower().Contains(filter.ToLower()))));
            return filteredList;
        }

        /// <summary>
        /// Matches by substring, not equality, on FolderId, so "12" would match an id "312". It
        /// returns the first match in Traverse order, or null when the id is blank or nothing
        /// matches.
        /// </summary>
        public ArchiveFolderModel Find(string folderId, bool isCaseSensitive = false)
        {
            ObservableCollection<ArchiveFolderModel> filteredList = new ObservableCollection<ArchiveFolderModel>();
            if (string.IsNullOrWhiteSpace(folderId))
            {
                return filteredList.FirstOrDefault();
            }

            this.RootFolders?.ToList().ForEach(r
                => filteredList.AddRange(ArchiveFolderTreeFilterViewModel.Traverse(r).Where(n
                    => (isCaseSensitive) ? n.FolderId.Contains(folderId) : n.FolderId.ToLower().Contains(folderId.ToLower()))));
            return filteredList.FirstOrDefault();
        }

        /// <summary>
        /// Iterative pre-order walk with an explicit stack that yields nodes lazily. Children are
        /// pushed in order and popped in reverse, so a root R with children A then B yields R, B,
        /// A.
        /// </summary>
        public static IEnumerable<ArchiveFolderModel> Traverse(ArchiveFolderModel root)
        {
            var stack = new Stack<ArchiveFolderModel>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var current = stack.Pop();
                yield return current;
                foreach (var child in current.SubMenuList)
                {
                    // Each child is cast to ArchiveFolderModel; a SubMenuList entry of another
                    // type throws InvalidCastException partway through the enumeration.
                    stack.Push((ArchiveFolderModel)child);
                }
            }
        }

        private void ActionEventManagerLastActionCompleted(object sender, KeyValuePair<Action<ArchiveFolderModel>, ArchiveFolderModel> action, bool cancelled)
        {
            // A cancelled last action invokes nothing, so only a selection that the manager
            // reports as completed without cancellation reaches its callback.
            if (cancelled)
            {
                return;
            }

            // BeginInvoke returns at once; the callback runs later on the UI thread at Background
            // priority, with the callback and folder taken from the queued pair.
            this.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action<Action<ArchiveFolderModel>, ArchiveFolderModel>((command, model) =>
            {
                command?.Invoke(model);
            }), action.Key, action.Value);
        }
    }
}
