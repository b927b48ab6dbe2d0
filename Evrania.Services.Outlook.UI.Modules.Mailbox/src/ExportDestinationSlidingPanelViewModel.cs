/*
 * A sliding panel view model that lets the user pick a mailbox folder as the destination for
 * exporting a set of message tokens, and that reports export sessions from the export manager
 * service as alerts. An activation event supplies the tokens and loading state; opening the panel
 * loads root folders on a background thread, and a folder with subfolders loads its children when
 * it is first expanded. Choosing a folder, by command or through a folder's FolderSelected event,
 * enables OK, which starts the export. Session events share _exportSessionQueue, where the queued
 * handler stores a progress alert per session that the later handlers look up. Typing filter text
 * collects matching folders from the loaded tree into a flat list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
    /// <summary>
    ///     Export Destination Panel View Model
    /// </summary>
    [Export(typeof (ExportDestinationSlidingPanelViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExportDestinationSlidingPanelViewModel : SlidingPanelViewModel, IExportDestinationSlidingPanelViewModel
    {
        /// <summary>
        /// One logger shared by all instances; most failures here are only written at debug level,
        /// and only when that level is enabled.
        /// </summary>
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ExportDestinationSlidingPanelViewModel>();
        /// <summary>
        /// Command backing fields stay null until their property getter first runs, which builds
        /// the command once and returns the same instance after that.
        /// </summary>
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _setSelectedFolder;
        private ICommand _clearFilterCommand;
        private ICommand _setSelectedFilteredFolder;
        private ICommand _refreshCommand;

        /// <summary>
        /// Tree of root folders whose children are loaded on demand; stays null until the first
        /// population, and ResetData sets it back to null when no load is running.
        /// </summary>
        private ObservableCollection<IExportMailboxFolderModel> _mailboxFolders;
        private string _rootFilteredText;
        /// <summary>
        /// Flat list of folders at any loaded depth whose names contain the filter text; it is
        /// updated in place as the text changes rather than rebuilt.
        /// </summary>
        private ObservableCollection<IExportMailboxFolderModel> _rootFilteredFolders;
        private IExportMailboxFolderModel _selectedFolder;
        /// <summary>
        /// Guards against overlapping root loads and drives IsBusy; folder expansion also sets it
        /// while a subfolder load runs.
        /// </summary>
        private bool _isPopulatingFolders;

        /// <summary>
        /// The Export Session Queue
        /// </summary>
        protected IDictionary<IExportSession, ProgressAlert> _exportSessionQueue;

        protected IAlertService AlertService { get; set; }
        /// <summary>
        /// Shared by folder loading and refresh; each activation replaces it with the payload's
        /// external source or a new one, and CancelCommand and Dispose cancel it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private bool _isLoadingData;
        /// <summary>
        /// Identifiers of the messages to export, taken from the activation payload; OK stays
        /// disabled while this is null or empty.
        /// </summary>
        private IEnumerable<string> _tokens;
        private string _loadingDataMessage;
        /// <summary>
        /// Holds the filter's matching results and is disposed in Dispose.
        /// </summary>
        private readonly CollectionGroupTask<IExportMailboxFolderModel> _archiveFolderFilterTask;

        #region .Ctors

        /// <summary>
        ///     This .ctor is only required by design.cs
        /// </summary>
        public ExportDestinationSlidingPanelViewModel()
        {
            // No services are set here, but the session dictionary is still created so it is never
            // null.
            IsModalWhenOpen = true;
            _exportSessionQueue = new Dictionary<IExportSession, ProgressAlert>();
        }

        /// <summary>
        /// Used by MEF composition; NonShared means each import gets its own instance, with its own
        /// subscriptions.
        /// </summary>
        [ImportingConstructor]
        public ExportDestinationSlidingPanelViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IExportManagerService exportManagerService, IWindowService windowService, IAlertService alertService, IBootstrapperService bootstrapperService)
            : base(regionManager, eventAggregator, service, profileService, windowService)
        {
            // Only these two services are checked because the handlers below subscribe to them at
            // once; the other arguments go to the base or are stored as they are.
            if (exportManagerService == null)
            {
                throw new ArgumentNullException("exportManagerService");
            }

            if (alertService == null)
            {
                throw new ArgumentNullException("alertService");
            }

            IsModalWhenOpen = true;
            ExportManagerService = exportManagerService;
            AlertService = alertService;
            BootstrapperService = bootstrapperService;

            _exportSessionQueue = new Dictionary<IExportSession, ProgressAlert>();

            _archiveFolderFilterTask = new CollectionGroupTask<IExportMailboxFolderModel>();

            // The queued handler is the only place an alert enters _exportSessionQueue; the
            // cancelled, failed, progress and completed handlers all index the dictionary by
            // session and depend on this entry existing. Queuing the same session again overwrites
            // its alert.
            ExportManagerService.SessionQueued +=
                session =>
                {
                    // app is shutting down, don't display alerts
                    if (BootstrapperService.IsShuttingDown)
                    {
                        return;
                    }

                    // The alert starts at 0 percent and is a Background alert, which is the only
                    // type OnCancelProgress acts on.
                    var progressAlert = AlertService.CreateProgressAlert(Resources.ExportDestinationSlidingPanel_ExportMailbox_Text,
                        string.Format(Resources.ExportDestinationSlidingPanel_WaitingToExport_FormattedText,
                            session.Destination.Name), "", 0, ProgressAlertType.Background);

                    _exportSessionQueue[session] = progressAlert;
                };

            // On cancellation the progress alert is removed and replaced by an information alert
            // that stays until the user dismisses it.
            ExportManagerService.SessionCancelled +=
                session =>
                {
                    var progressAlert = _exportSessionQueue[session];

                    // app is shutting down, don't display alerts
                    if (BootstrapperService.IsShuttingDown)
                    {
                        return;
                    }

                    AlertService.ClearProgressAlert(progressAlert);
                    AlertService.CreateInformationAlert(Resources.ExportDestinationSlidingPanel_ExportCancelled_Text,
                        string.Format(Resources.ExportDestinationSlidingPanel_ExportToCancelled_FormattedText,
                            session.Destination.Name), AlertPersistencyMode.UntilDismissed, null, true);
                };

            // A single failed token is not shown as its own alert: progress still advances so the
            // counts stay right, and the failure is only logged at debug level.
            ExportManagerService.SessionTokenExportFailed +=
             (session, token, ex) =>
             {
                 var progressAlert = _exportSessionQueue[session];

                 progressAlert.Value = session.CompletionPercentage;
                 progressAlert.Message = string.Format(Resources.ExportDestinationSlidingPanel_TokenExportProgress_FormattedText,
                     session.CompletionCount, session.TokenCount);

                 if (Log.IsDebugEnabled)
                 {
                     Log.Debug(Resources.ExportDestinationSlidingPanel_TokenExportFailed_FormattedText, session.Destination.Name, token, (ex != null) ? ex.Message : null);
                 }
             };

            // Example: with 10 tokens and 3 done, the subject uses the total of 10 and the
            // destination name, and the message is formatted from 3 and 10.
            ExportManagerService.SessionProgressChanged +=
                session =>
                {
                    var progressAlert = _exportSessionQueue[session];

                    progressAlert.Value = session.CompletionPercentage;
                    progressAlert.Subject = string.Format(Resources.ExportDestinationSlidingPanel_ExportingTo_FormattedText, session.TokenCount, session.Destination.Name);
                    progressAlert.Message = string.Format(Resources.ExportDestinationSlidingPanel_TokenExportProgress_FormattedText,
                        session.CompletionCount, session.TokenCount);
                };

            // Completion clears the progress alert and then picks the result alert from the tokens
            // the session reports as failed.
            ExportManagerService.SessionCompleted +=
                session =>
                {
                    var progressAlert = _exportSessionQueue[session];

                    // app is shutting down, don't display alerts
                    if (BootstrapperService.IsShuttingDown)
                    {
                        return;
                    }

                    AlertService.ClearProgressAlert(progressAlert);
                    var failedTokens = session.QueryTokens(ExportStatusNames.Failed);

                    // No failed tokens gives a success alert; otherwise a warning carries the
                    // failure count, for example 2 when two tokens failed.
                    if (!failedTokens.Any())
                    {
                        AlertService.CreateSuccessAlert(Resources.ExportDestinationSlidingPanel_ExportCompleted_Text,
                            string.Format(Resources.ExportDestinationSlidingPanel_ExportToCompleted_FormattedText,
                                session.Destination.Name), AlertPersistencyMode.UntilDismissed);
                    } else
                    {
                        AlertService.CreateWarningAlert(Resources.ExportDestinationSlidingPanel_ExportCompleted_Text,
                            string.Format(Resources.ExportDestinationSlidingPanel_ExportToCompletedWithFailures_FormattedText,
                            session.Destination.Name, failedTokens.Count()), AlertPersistencyMode.UntilDismissed);
                    }
                };

            // Lets the user cancel an export from its progress alert; Dispose removes this
            // subscription.
            AlertService.CancelProgress += OnCancelProgress;

            // Handles only activations aimed at the export destination view (the filter compares
            // ViewName), runs on the publisher's thread, and keeps a strong reference to this
            // subscriber.
            EventAggregator.GetEvent<ActivateSlidingPanelEvent<IEnumerable<string>>>().Subscribe(async payload =>
            {
                Tokens = payload.Data;
                IsLoadingData = payload.IsDataLoading;
                LoadingDataMessage = payload.IsDataLoading ? payload.LoadingDataMessage : null;

                // Replaced on every activation, so a source cancelled earlier by CancelCommand is
                // not reused for the next load.
                _cancellationTokenSource = payload.ExternalCancellationTokenSource ?? new CancellationTokenSource();

                // ResetContent clears the filter and selection, and drops the folder tree unless a
                // load is still filling it.
                if (payload.ResetContent)
                {
                    ResetData();
                }

                // Folders load only on the change from closed to open; because of the await,
                // IsOpen is set after loading ends, and PopulateFoldersAsync catches its own
                // exceptions, so the panel still opens after a failed or cancelled load.
                if (payload.IsExpanded && !IsOpen)
                {
                    await PopulateFoldersAsync();
                }

                IsOpen = payload.IsExpanded;
            }, ThreadOption.PublisherThread, true, panel => panel.ViewName == ViewNames.ExportDestinationPanelView);

            // Closes the panel when the overlay is hidden, but only for a non-modal panel that is
            // open; the filter and the body test the same conditions.
            EventAggregator.GetEvent<SlidingPanelOverlayVisibilityEvent>().Subscribe(visible =>
            {
                if (IsModalWhenOpen == false && visible == false && IsOpen)
                {
                    IsOpen = false;
                }
            }, ThreadOption.PublisherThread, false, visible => IsModalWhenOpen == false && IsOpen);
        }

        /// <summary>
        /// Asks before cancelling: the session is paused while the confirmation dialog is shown,
        /// then either cancelled or resumed.
        /// </summary>
        private async void OnCancelProgress(ProgressAlert progressAlert)
        {
            // Only Background alerts are handled, which are the kind created by the queued handler
            // above.
            if (progressAlert.Type != ProgressAlertType.Background)
            {
                return;
            }

            // IsCancelling acts as a re-entry guard, so repeated clicks while the dialog is up
            // start no second round.
            if (progressAlert.IsCancelling)
            {
                return;
            }

            try
            {
                progressAlert.IsCancelling = true;
                // The dictionary is searched by value to find the session that owns this alert; an
                // alert not found there is ignored.
                if (_exportSessionQueue.Any(keyvaluepair => keyvaluepair.Value.Equals(progressAlert)))
                {
                    var session = _exportSessionQueue.First(keyvaluepair => keyvaluepair.Value.Equals(progressAlert)).Key;
                    // Pausing first keeps the export from moving on while the user decides.
                    await ExportManagerService.PauseExportAsync(session);
                    if (base.WindowService.ShowConfirmation(
                        Resources.ExportDestinationSlidingPanel_CancelExport_Title,
                        Resources.ExportDestinationSlidingPanel_AreYouSureYouWantToCancelThisExport_FormattedText,
                        Application.Current.MainWindow))
                    {
                        var result = await ExportManagerService.CancelExportAsync(session);
                        // The alert is marked cancelled only when the manager reports that the
                        // cancel succeeded.
                        if (result)
                        {
                            progressAlert.IsCancelled = true;
                        }
                    }
                    else
                    {
                        await ExportManagerService.ResumeExportAsync(session);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("OnCancelProgress() - {0}",ex));
                }
            }
            finally
            {
                // Always reset, even after a failure, so the alert can be cancelled again later.
                progressAlert.IsCancelling = false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// A change of tokens can switch OK between enabled and disabled, so its CanExecute is
        /// raised again.
        /// </summary>
        private IEnumerable<string> Tokens
        {
            get { return _tokens; }
            set
            {
                if (SetProperty(ref _tokens, value))
                {
                    ((DelegateCommand)OkCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            set { SetProperty(ref _isLoadingData, value); }
        }

        public string LoadingDataMessage
        {
            get { return _loadingDataMessage; }
            set { SetProperty(ref _loadingDataMessage, value); }
        }

        public bool IsPopulatingFolders
        {
            get { return _isPopulatingFolders; }
            set
            {
                // Also raises a change for IsBusy, which has no setter of its own and mirrors this
                // flag.
                SetProperty(ref _isPopulatingFolders, value, nameof(IsPopulatingFolders),
                    nameof(IsBusy));
            }
        }

        public bool IsBusy
        {
            get { return IsPopulatingFolders; }
        }

        public ObservableCollection<IExportMailboxFolderModel> MailboxFolders
        {
            get { return _mailboxFolders; }
            set
            {
                SetProperty(ref _mailboxFolders, value);
            }
        }

        public string RootFilteredText
        {
            get { return _rootFilteredText; }
            set
            {
                // The old value is read before SetProperty replaces it, so the fast filter
                // receives both the old and the new text.
                var currentFilter = _rootFilteredText;
                if (SetProperty(ref _rootFilteredText, value))
                {
                    ((DelegateCommand)ClearFilterCommand).RaiseCanExecuteChanged();
                    // Runs only when the text actually changes; ClearFilter's enabled state
                    // depends on the same text.
                    FilterFoldersFast(currentFilter, _rootFilteredText);
                }
            }
        }

        public ObservableCollection<IExportMailboxFolderModel> RootFilteredFolders
        {
            get { return _rootFilteredFolders; }
            set
            {
                SetProperty(ref _rootFilteredFolders, value);
            }
        }

        public IExportMailboxFolderModel SelectedFolder
        {
            get { return _selectedFolder; }
            set
            {
                // Picking a folder, including from the filtered list, clears the filter and
                // re-evaluates OK.
                if (SetProperty(ref _selectedFolder, value))
                {
                    RootFilteredText = null;
                    ((DelegateCommand)OkCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public ICommand SetSelectedFolder
        {
            get
            {
                if (_setSelectedFolder == null)
                {
                    // Marks the chosen folder as selected on the model so the view shows the
                    // selection; CanExecute rejects null.
                    _setSelectedFolder = new DelegateCommand<IExportMailboxFolderModel>(folder =>
                    {
                        SelectedFolder = folder;
                        if (SelectedFolder != null)
                        {
                            SelectedFolder.IsSelected = true;
                        }
                    }, folder => folder != null);
                }

                return _setSelectedFolder;
            }
        }

        public ICommand SetSelectedFilteredFolder
        {
            get
            {
                if (_setSelectedFilteredFolder == null)
                {
                    // Behaves the same as SetSelectedFolder and is exposed separately for the
                    // filtered list.
                    _setSelectedFilteredFolder = new DelegateCommand<IExportMailboxFolderModel>(folder =>
                    {
                        SelectedFolder = folder;
                        if (SelectedFolder != null)
                        {
                            SelectedFolder.IsSelected = true;
                        }
                    }, folder => folder != null);
                }

                return _setSelectedFilteredFolder;
            }
        }

        public ICommand ClearFilterCommand
        {
            get
            {
                if (_clearFilterCommand == null)
                {
                    // Enabled only while the filter text is not null or empty; clearing it runs
                    // the filter setter, which empties the filtered list.
                    _clearFilterCommand = new DelegateCommand(() =>
                    {
                        RootFilteredText = null;
                    }, () => String.IsNullOrEmpty(RootFilteredText) == false);
                }

                return _clearFilterCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    // Cancels any folder load that is still running, clears the busy state and
                    // closes the panel; it can always execute.
                    _cancelCommand = new DelegateCommand(() =>
                    {
                        _cancellationTokenSource?.Cancel();
                        IsPopulatingFolders = false;
                        IsOpen = false;
                    }, () => true);
                }

                return _cancelCommand;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    // OK is enabled when there is at least one token and the selected folder is
                    // either a PST or not a root. The panel closes only when ExportMailAsync
                    // returns true; any exception is logged and the panel stays open.
                    _okCommand = new DelegateCommand(async () =>
                    {
                        try
                        {
                            if (Tokens != null)
                            {
                                var result = await ExportMailAsync();

                                if (result)
                                {
                                    IsOpen = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(string.Format("OKCommand - {0}",ex));
                            }
                        }

                    }, () => Tokens != null && Tokens.Any() && SelectedFolder != null &&
                             ((!SelectedFolder.IsRoot && !SelectedFolder.IsPst) || (SelectedFolder.IsPst)));
                }

                return _okCommand;
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                if (_refreshCommand == null)
                {
                    // Drops the folder's loaded children and loads them again, using the token of
                    // the current shared cancellation source; a cancellation is ignored and other
                    // errors are logged at debug level.
                    _refreshCommand = new DelegateCommand<IExportMailboxFolderModel>(async m =>
                    {
                        try
                        {
                            m.ClearSubFolders();

                            await PopulateSubFoldersAsync(m, _cancellationTokenSource.Token);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        catch (Exception ex)
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(string.Format("RefreshCommand - {0}", ex));
                            }
                        }
                    }, m => true);
                }

                return _refreshCommand;
            }
        }

        public IExportManagerService ExportManagerService { get; set; }

        public IBootstrapperService BootstrapperService { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        ///     Export the Emails
        /// </summary>
        /// <returns>True if success, otherwise False</returns>
        protected virtual async Task<bool> ExportMailAsync()
        {
            // Without tokens or a destination nothing starts, and the result is false.
            if (Tokens == null || SelectedFolder == null)
            {
                return false;
            }

            try
            {
                // A failure to start is shown as an error alert with the exception message and
                // gives false, which keeps the panel open for another try.
                await ExportManagerService?.StartExportAsync(Tokens, SelectedFolder.PathItem);
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled) Log.Error("ExportMailAsync() - ", ex);
                AlertService?.CreateErrorAlert(Resources.ExportDestinationSlidingPanel_ExportFailedToStart_Text,
                    string.Format(Resources.ExportDestinationSlidingPanel_ExportFailedToStartError_FormattedText, ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clearing the filter first also empties the filtered list. The tree is kept while a load
        /// is running, because that load is still adding to the same collection.
        /// </summary>
        private void ResetData()
        {
            RootFilteredText = null;
            SelectedFolder = null;
            if (!IsPopulatingFolders && MailboxFolders != null)
            {
                MailboxFolders = null;
            }
        }
        /// <summary>
        /// Does nothing when there is no mail application or a load is already running.
        /// Cancellation is ignored and other exceptions are logged, so the awaiting activation
        /// handler never sees them.
        /// </summary>
        private async Task PopulateFoldersAsync()
        {
            try
            {
                if (ProfileService?.MailApplication != null && !IsPopulatingFolders)
                {
                    IsPopulatingFolders = true;
                    ((DelegateCommand)CancelCommand).RaiseCanExecuteChanged();

                    // Usually reuses the source set by the activation handler; a new one is
                    // created only if none exists yet.
                    _cancellationTokenSource = _cancellationTokenSource ?? new CancellationTokenSource();

                    await PopulateRootFoldersAsync(_cancellationTokenSource.Token);

                    IsPopulatingFolders = false;
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(string.Format("PopulateFolders() - {0}", ex));
                }
            }
        }
        /// <summary>
        /// The collection is created on the calling thread before the background work starts. Each
        /// root is added through the dispatcher because bound collections must change on the UI
        /// thread.
        /// </summary>
        public Task<bool> PopulateRootFoldersAsync(CancellationToken cancellationToken)
        {
            if (MailboxFolders == null)
            {
                MailboxFolders = new ObservableCollection<IExportMailboxFolderModel>();
            }

            return Task.Run(() =>
            {
                try
                {
                    // Cancellation is checked before the roots are read and before each one is
                    // added; a cancelled load returns false and keeps the folders added so far.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }

                    var folders = ProfileService.MailApplication.GetRoots(true);

                    if (folders != null)
                    {
                        foreach (PathItem pathItem in folders)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return false;
                            }

                            // Roots are matched by FolderId, so loading again into a tree that was
                            // not reset adds only missing roots instead of duplicates.
                            if (!MailboxFolders.Any(m => m.FolderId.Equals(pathItem.Id)))
                            {
                                var folder = new ExportMailboxFolderModel(pathItem);
                                folder.FolderSelected += OnFolderSelected;
                                CurrentDispatcher.Invoke(() =>
                                {
                                    MailboxFolders.Add(folder);
                                    SetupFolderForOnDemandLoading(folder, cancellationToken);
                                });
                            }
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // Any error is logged and turned into false, so the returned task does not
                    // fault for errors thrown inside the work.
                    if (Log.IsErrorEnabled) Log.Error("PopulateRootFoldersAsync() Failed: {0}", ex);

                    return false;
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Loads a folder's direct children; a null parent gives a completed false without starting
        /// any work.
        /// </summary>
        public Task<bool> PopulateSubFoldersAsync(IExportMailboxFolderModel parentFolder, CancellationToken cancellationToken)
        {
            if (parentFolder != null)
            {
                return Task.Run(() =>
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }

                    try
                    {
                        IEnumerable<PathItem> subfolders = null;
                        // The folder list is read on the dispatcher at Render priority and copied
                        // into a list there, so the later loop does not go back to the mail
                        // application.
                        CurrentDispatcher.Invoke(() => { subfolders = ProfileService.MailApplication.GetFolders(parentFolder.FolderId).ToList(); },
                            System.Windows.Threading.DispatcherPriority.Render, cancellationToken);

                        if (subfolders != null)
                        {
                            foreach (var subfolder in subfolders)
                            {
                                // Cancellation stops the loop but still returns true, leaving the
                                // children added so far.
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    break;
                                }

                                // Folders named in DataUtils.IgnoredFolderNames are skipped,
                                // compared with the current culture and ignoring case.
                                if (DataUtils.IgnoredFolderNames.Any(s => s.Equals(subfolder.Name, StringComparison.CurrentCultureIgnoreCase)) == false)
                                {
                                        var subFolder = new ExportMailboxFolderModel(subfolder);
                                        subFolder.FolderSelected += OnFolderSelected;
                                        // Each child is added and set up for on-demand loading on
                                        // the UI thread, one dispatcher call per child.
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            parentFolder.AddSubFolder(subFolder);
                                            SetupFolderForOnDemandLoading(subFolder, cancellationToken);
                                        });
                                }
                            }
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged with the parent's path and turned into false.
                        if (Log.IsErrorEnabled) Log.Error($"PopulateSubFoldersAsync({parentFolder.FullPath}) Failed: {ex}");
                        return false;
                    }
                }, cancellationToken);
            }

            // Reached only when parentFolder is null.
            return Task.FromResult(false);
        }

        /// <summary>
        /// Asks the mail application for the child count; only folders with at least one child get
        /// an expansion handler. That handler loads children only when none are loaded yet, so a
        /// later expansion does not load them again.
        /// </summary>
        private void SetupFolderForOnDemandLoading(IExportMailboxFolderModel folder, CancellationToken cancellationToken)
        {
            folder.HasSubFolders = ProfileService.MailApplication.GetFolderCount(folder.FolderId) > 0;
            if (folder.HasSubFolders)
            {
                folder.FolderExpanded += async f =>
                {
                    if (f.HasSubFolders && (f.SubFolders == null || !f.SubFolders.Any()))
                    {
                        // IsBusy stays true while the children load and is reset in finally even
                        // when the load throws.
                        IsPopulatingFolders = true;
                        try
                        {
                            await PopulateSubFoldersAsync(f, cancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        finally
                        {
                            IsPopulatingFolders = false;
                        }
                    }
                };
            }
        }
        
        private void FilterFolders()
        {
            if (RootFilteredFolders == null)
            {
                RootFilteredFolders = new ObservableCollection<IExportMailboxFolderModel>();
            }
            else
            {
                RootFilteredFolders.Clear();
            }

            if (String.IsNullOrWhiteSpace(RootFilteredText) == false || RootFilteredFolders == null)
            {
                _archiveFolderFilterTask.Initialize();
                foreach (var folder in MailboxFolders)
                {
                    // Check the root folder
                    if (folder.Name.IndexOf(RootFilteredText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        _archiveFolderFilterTask.Add(folder);
                    }

                    FilterSubFolders(folder);
                }

                _archiveFolderFilterTask.UpdateAsync(RootFilteredFolders, 40);
            }
        }

        /// <summary>
        /// Updates the filtered list in place rather than rebuilding it. Example: going from "In"
        /// to "Inb" removes "Invoices" and keeps "Inbox"; going back to "In" removes nothing and
        /// the tree walk adds "Invoices" again. Matching is a case-insensitive substring test in
        /// the current culture.
        /// </summary>
        private void FilterFoldersFast(string currentfilter, string newfilter)
        {
            if (RootFilteredFolders == null)
            {
                RootFilteredFolders = new ObservableCollection<IExportMailboxFolderModel>();
            }

            // Blank or whitespace text empties the list and stops the walk.
            if (String.IsNullOrWhiteSpace(RootFilteredText))
            {
                RootFilteredFolders.Clear();
                return;
            }

            RootFilteredFolders.RemoveAll(model => model.Name.IndexOf(RootFilteredText, StringComparison.CurrentCultureIgnoreCase) < 0);

            FilterSubFoldersFast(MailboxFolders, currentfilter, newfilter);
        }
        /// <summary>
        /// Walks the tree depth first, so only folders that have already been loaded by expansion
        /// or refresh can match. The Contains check keeps a folder that is already listed from
        /// being added twice.
        /// </summary>
        private void FilterSubFoldersFast(IEnumerable<IMailboxFolderModel> mailboxFolders, string currentfilter, string newfilter)
        {
            if (mailboxFolders != null && mailboxFolders.Any())
            {
                foreach (var archiveMailboxFolderModel in mailboxFolders)
                {
                    // Check the sub folder
                    if (archiveMailboxFolderModel.Name.IndexOf(RootFilteredText, StringComparison.CurrentCultureIgnoreCase) >= 0 &&
                        !RootFilteredFolders.Contains(archiveMailboxFolderModel))
                    {
                        RootFilteredFolders.Add(archiveMailboxFolderModel as IExportMailboxFolderModel);
                    }

                    FilterSubFoldersFast(archiveMailboxFolderModel.SubFolders, currentfilter, newfilter);
                }
            }
        }

        private void FilterSubFolders(IExportMailboxFolderModel folderModel)
        {
            if (folderModel?.SubFolders != null)
            {
                foreach (var archiveMailboxFolderModel in folderModel.SubFolders)
                {
                    // Check the sub folder
                    if (archiveMailboxFolderModel.Name.IndexOf(RootFilteredText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        _archiveFolderFilterTask.Add(archiveMailboxFolderModel as IExportMailboxFolderModel);
                    }

                    FilterSubFolders(archiveMailboxFolderModel as IExportMailboxFolderModel);
                }
            }
        }

        /// <summary>
        /// Attached to every folder created by the populate methods, so selecting a folder in the
        /// tree sets SelectedFolder.
        /// </summary>
        private void OnFolderSelected(IExportMailboxFolderModel exportMailboxFolderModel)
        {
            SelectedFolder = exportMailboxFolderModel;
        }

        #endregion

        /// <summary>
        /// Removes the alert cancel subscription, cancels any folder load that is running and
        /// disposes the filter collector.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            AlertService.CancelProgress -= OnCancelProgress;

            _cancellationTokenSource?.Cancel();

            _archiveFolderFilterTask.Dispose();
        }
    }
}
