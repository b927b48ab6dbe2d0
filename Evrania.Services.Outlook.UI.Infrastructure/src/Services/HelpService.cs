/*
 * Runs an in-panel help container through one shared view model. Its HelpItems list holds both
 * recommended entries and search results, grouped by Category in the collection's default view.
 * Filter text is queued on a throttling ActionEventManager. When the last queued action completes
 * without being cancelled, a search runs through the service agent and replaces the earlier search
 * results. Opening the container resets the filter, creates a new cancellation source and loads
 * recommended items. Both loads share one cancellation source field: filtering, resetting and
 * disposing cancel it, and each load checks the token before adding items, so stale results are
 * discarded. Initialise must run before the feedback command, because it supplies the navigation
 * service.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.Regions;
    using CommonServiceLocator;
    using Evrania.Services.Outlook.Extension;
    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Extension.Help;
    using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Windows.Interfaces;
    using Evrania.Services.Windows.Interfaces.Data;
    using System.Windows.Data;
    using Microsoft.Practices.Prism.PubSubEvents;

    #region Help Service class

    [Export(typeof(IHelpService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HelpService : BindableBase, IHelpService, IDisposable, IRequireInitialisation
    {
        #region Private Properties

        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<HelpService>();

        private IRegionManager RegionManager { get; set; }

        private IEventAggregator EventAggregator { get; set; }

        private IServiceAgent ServiceAgent { get; set; }

        private IWindowService WindowService { get; set; }

        private IProfileService ProfileService { get; set; }

        private INavigationService NavigationService { get; set; }

        /// <summary>
        /// Debounces filter text. It is built with SearchThrottlingDelay and the UI task scheduler,
        /// and its completion event drives the search.
        /// </summary>
        private ActionEventManager<string> ActionEventManager { get; set; }

        private IHelpDataViewModel _helpData;

        private const int SearchThrottlingDelay = 500;

        /// <summary>
        /// Shared by search and recommended loads. ExecuteFilter and ActivateContainerAsync replace
        /// it; ExecuteFilterReset, ExecuteFilter and Dispose cancel it. A load uses whichever
        /// source is current when it reads Token.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        #endregion

        #region Public Properties

        /// <summary>
        /// Set by SetContext; nothing else in this class reads it.
        /// </summary>
        public IHelpContext Context { get; private set; }

        public IHelpDataViewModel HelpData
        {
            get => this._helpData;
            set
            {
                // SetProperty raises a change notification, so bound views pick up a replaced view
                // model.
                SetProperty(ref _helpData, value);
            }
        }

        #endregion

        #region Constructors

        [ImportingConstructor]
        public HelpService(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent serviceAgent, IProfileService profileService, IWindowService windowService)
        {
            this.RegionManager = regionManager;
            this.EventAggregator = eventAggregator;
            this.ServiceAgent = serviceAgent;
            this.WindowService = windowService;
            this.ProfileService = profileService;

            // The subscription made here is removed in Dispose before the manager is disposed.
            ActionEventManager = new ActionEventManager<string>(SearchThrottlingDelay, UiScheduler.UiTaskScheduler);
            ActionEventManager.LastActionCompleted += ActionEventManagerLastActionCompleted;

            // The container starts closed, with no search text.
            HelpData = new HelpDataViewModel();
            HelpData.IsContainerOpen = false;
            HelpData.ContainerState = HelpContainerStateNames.NoSearchText;

            HelpData.FilterCommand = new DelegateCommand(
                () =>
                {
                    ExecuteFilter();
                },
                () =>
                {
                    return CanExecuteFilter();
                });

            HelpData.FilterResetCommand = new DelegateCommand(
                () =>
                {
                    ExecuteFilterReset();
                },
                () =>
                {
                    return CanExecuteFilterReset();
                });

            HelpData.CloseContainerCommand = new DelegateCommand(
                () =>
                {
                    ExecuteCloseContainer();
                },
                () =>
                {
                    return CanExecuteCloseContainer();
                });

            HelpData.SendFeedbackCommand = new DelegateCommand(
                () =>
                {
                    ExecuteSendFeedback();
                },
                () =>
                {
                    return CanExecuteSendFeedback();
                });

            // The grouping below is attached to the default view of this particular collection
            // instance.
            HelpData.HelpItems = new System.Collections.ObjectModel.ObservableCollection<IHelpItemViewModel>();

            ICollectionView defaultView = CollectionViewSource.GetDefaultView(HelpData.HelpItems);
            defaultView.GroupDescriptions.Clear();
            // Grouping by Category shows recommended items and search results as separate groups.
            defaultView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(IHelpItemViewModel.Category)));
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the service by injecting in the dependent services
        /// </summary>
        public void Initialise(object data = null)
        {
            // Repeat calls do nothing, so the locator lookup happens at most once.
            if (_isInitialised)
            {
                return;
            }

            // NavigationService stays null until this runs, and ExecuteSendFeedback depends on it.
            NavigationService = ServiceLocator.Current.GetInstance<INavigationService>();

            _isInitialised = true;
        }

        private bool _isInitialised;

        /// <summary>
        /// Nothing awaits this handler because it is async void, so every exception other than
        /// cancellation must be caught here. It returns immediately when the manager reports the
        /// action as cancelled.
        /// </summary>
        private async void ActionEventManagerLastActionCompleted(object sender, string filter, bool cancelled)
        {
            if(cancelled)
            {
                return;
            }

            try
            {
                // The token is read at this moment, so a later filter or reset that cancels this
                // source stops this search.
                await SetSearchItemsAsync(filter, _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // If the list is missing, a new one is created so the view still has a collection
                // to show next to the failure state.
                if (HelpData.HelpItems == null)
                {
                    HelpData.HelpItems = new System.Collections.ObjectModel.ObservableCollection<IHelpItemViewModel>();
                }

                HelpData.ContainerState = HelpContainerStateNames.NoSearchItemsReturned;

                if (Log.IsErrorEnabled)
                {
                    Log.Error($"{nameof(HelpService)}.{nameof(ActionEventManagerLastActionCompleted)} - {ex}");
                }
            }
        }

        public void SetContext(IHelpContext context)
        {
            Context = context;

            // Changing the context always closes the container.
            ExecuteCloseContainer();
        }

        public OnlineHelpAspectId GetHelpId(DataContainerCategoryNames category)
        {
            // Categories not listed here fall through to GeneralOverview. Several categories share
            // one topic; for example, Bounced and Rejected both map to GetHelpTopics.
            switch(category)
            {
                case DataContainerCategoryNames.OnlineInbox:
                case DataContainerCategoryNames.OnlineSentItem:
                    return OnlineHelpAspectId.OnlineEmailStream;
                case DataContainerCategoryNames.ArchiveFolder:
                    return OnlineHelpAspectId.ArchiveEmailStream;
                case DataContainerCategoryNames.SmartTag:
                    return OnlineHelpAspectId.SmartTagOutlookEmail;
                case DataContainerCategoryNames.Search:
                    return OnlineHelpAspectId.GeneralOverviewArchiveSearch;
                case DataContainerCategoryNames.OnHoldPersonal:
                case DataContainerCategoryNames.OnHoldModerated:
                    return OnlineHelpAspectId.ManageHeldEmailHoldingQueue;
                case DataContainerCategoryNames.Bounced:
                case DataContainerCategoryNames.Rejected:
                    return OnlineHelpAspectId.GetHelpTopics;
                case DataContainerCategoryNames.ManagedSendersBlocked:
                case DataContainerCategoryNames.ManagedSendersPermitted:
                case DataContainerCategoryNames.ManagedSendersAutoPermitted:
                case DataContainerCategoryNames.ManagedSendersTrusted:
                    return OnlineHelpAspectId.ManageHeldEmailMSendExplanatoryMessages;
                case DataContainerCategoryNames.LfsSentItems:
                case DataContainerCategoryNames.LfsQueueItems:
                case DataContainerCategoryNames.LfsCancelledItems:
                    return OnlineHelpAspectId.LargeFileSendSecurely;
                case DataContainerCategoryNames.Authentication:
                    return OnlineHelpAspectId.Authentication;
                case DataContainerCategoryNames.Proxy:
                    return OnlineHelpAspectId.ProxyPageAdd;
                case DataContainerCategoryNames.LookAndFeel:
                    return OnlineHelpAspectId.LookAndFeel;
                case DataContainerCategoryNames.Feedback:
                    return OnlineHelpAspectId.ProvidingFeedback;
                case DataContainerCategoryNames.About:
                    return OnlineHelpAspectId.About;
            }

            return OnlineHelpAspectId.GeneralOverview;
        }

        public void OpenGeneralHelpWindow()
        {
            // This ignores Context and always opens the general overview.
            OnlineHelp.ShowHelp(OnlineHelpAspectId.GeneralOverview);
        }

        #endregion

        #region Private Methods

        #region Opening Container

        // Event handler implementation on feature activation.

        public async Task ActivateContainerAsync()
        {
            if (HelpData == null)
            {
                return;
            }

            try
            {
                // Recommended content is requested with an empty content id.
                string contentId = string.Empty;

                // The reset runs first. It cancels any search running on the old source and
                // removes old search results before the new source is created.
                ExecuteFilterReset();

                // A new source is created after the reset, so the reset's cancellation does not
                // stop the recommended load that follows.
                _cancellationTokenSource = new CancellationTokenSource();

                // The container opens before loading starts, so it shows the Searching state while
                // the request runs.
                HelpData.IsContainerOpen = true;

                await SetRecommendedItemsAsync(contentId, _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                HelpData.ContainerState = HelpContainerStateNames.NoSearchItemsReturned;

                if (Log.IsErrorEnabled)
                {
                    Log.Error($"{nameof(HelpService)}.{nameof(ActivateContainerAsync)} - {ex}");
                }
            }
        }

        #endregion

        #region Private Methods

        private async Task SetSearchItemsAsync(string filter, CancellationToken cancellationToken)
        {
            // If the token is already cancelled, the method returns before changing the state or
            // the list.
            cancellationToken.ThrowIfCancellationRequested();

            HelpData.ContainerState = HelpContainerStateNames.Searching;

            // Only earlier search results are removed; recommended entries remain in the list.
            HelpData?.HelpItems?.RemoveAll(
                (h) =>
                {
                    return h != null && h.Category == HelpItemCategoryNames.SearchResult;
                });
            
            HelpSearchParameters parameters = new HelpSearchParameters   
            {
                Text=filter
            };

            // The agent call starts on a thread-pool thread. This Task.Run overload unwraps the
            // inner task, so the await yields the result itself.
            HelpSearchResult result = await Task.Run(() =>
            {
                return ServiceAgent.Instance.HelpSearchAsync(parameters, cancellationToken);
            });

            if (result != null && result.Items != null && result.Items.Any())
            {
                // Each result becomes a SearchResult item whose Reference is the absolute URL that
                // its activation command opens.
                ObservableCollection<IHelpItemViewModel> items = new ObservableCollection<IHelpItemViewModel>(result.Items
                    .Select(
                        (item) =>
                        {
                        HelpItemViewModel model = new HelpItemViewModel();
                        model.Category = HelpItemCategoryNames.SearchResult;
                        model.Subject = item.Title;
                        model.Description = item.Summary;
                        model.Reference = item.AbsoluteUrl;
                        model.ActivateReferenceCommand = new DelegateCommand(
                            () =>
                            {
                                // The command lambdas capture this item's own model, so each
                                // command acts only on its item.
                                ExecuteActivateReference(model);
                            },
                            () =>
                            {
                                return CanExecuteActivateReference(model);
                            });

                        return model;
                        })
                    );

                // This check comes after the await and the projection, so a search cancelled while
                // in flight adds nothing. Without it, stale results could mix with those of a
                // newer search.
                cancellationToken.ThrowIfCancellationRequested();

                HelpData.HelpItems.AddRange(items);
                HelpData.ContainerState = HelpContainerStateNames.SearchItemsReturned;
            }
            else
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The same check applies when nothing was found, so a cancelled search does not
                // overwrite the state set by a newer call.
                HelpData.ContainerState = HelpContainerStateNames.NoSearchItemsReturned;
            }

            return;
        }

        private async Task SetRecommendedItemsAsync(string contentId, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            HelpData.ContainerState = HelpContainerStateNames.Searching;

            HelpData?.HelpItems?.RemoveAll(
                (h) =>
                {
                    return h != null && h.Category == HelpItemCategoryNames.Recommended;
                });

            HelpSearchResult result = await Task.Run(() =>
            {
                return ServiceAgent.Instance.GetHelpContentAsync(contentId, cancellationToken);
            });

            if (result != null && result.Items != null && result.Items.Any())
            {
                ObservableCollection<IHelpItemViewModel> items = new ObservableCollection<IHelpItemViewModel>(result.Items
                    .Select(
                        (item) =>
                        {
                            HelpItemViewModel model = new HelpItemViewModel();
                            model.Category = HelpItemCategoryNames.Recommended;
                            model.Subject = item.Title;
                            // The summary is cut to its first 50 characters: an 80-character
                            // summary keeps characters 1 to 50, and a null summary becomes empty.
                            model.Description = new string((item.Summary ?? string.Empty).Skip(0).Take(50).ToArray());
                            model.Reference = item.AbsoluteUrl;
                            model.ActivateReferenceCommand = new DelegateCommand(
                                () =>
                                {
                                    ExecuteActivateReference(model);
                                },
                                () =>
                                {
                                    return CanExecuteActivateReference(model);
                                });

                            return model;
                        })
                    );

                cancellationToken.ThrowIfCancellationRequested();
                HelpData.HelpItems.AddRange(items);
                // If search results are already in the list, the state becomes
                // SearchItemsReturned; otherwise it becomes NoSearchText. This way a finished
                // search stays visible after recommendations load.
                HelpData.ContainerState = HelpData?.HelpItems?.Any((r) => r.Category == HelpItemCategoryNames.SearchResult) == true ? HelpContainerStateNames.SearchItemsReturned : HelpContainerStateNames.NoSearchText;
            }
            else
            {
                cancellationToken.ThrowIfCancellationRequested();
                HelpData.ContainerState = HelpContainerStateNames.NoSearchText;
            }

            return;
        }

        #region Disposable Interface

        /// <summary>
        ///     Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Dispose of the service resources being held
        /// </summary>
        /// <param name="disposeUnmanaged">True if dispose unmanaged as well as manage resources, otherwise False</param>
        private void Dispose(bool disposeUnmanaged)
        {
            // The manager is set to null inside this block, so a second Dispose call skips all of
            // it, including the cancel.
            if (disposeUnmanaged && ActionEventManager != null)
            {
                // Unsubscribing first ensures that no late completion reaches the handler after
                // disposal.
                ActionEventManager.LastActionCompleted -= ActionEventManagerLastActionCompleted;
                ActionEventManager.Dispose();
                ActionEventManager = null;

                // Cancelling stops any search or recommended load still in flight.
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
            }
        }
        #endregion

        #endregion

        #region Command Implementations

        private void ExecuteFilter()
        {
            // An empty or null filter does nothing, and the current results stay.
            if (string.IsNullOrEmpty(HelpData?.Filter))
            {
                return;
            }

            // The running search is cancelled, and a new source is created so the search queued
            // next gets an uncancelled token.
            _cancellationTokenSource?.Cancel();

            _cancellationTokenSource = new CancellationTokenSource();

            // The search itself runs only when the throttling manager raises LastActionCompleted
            // for this text.
            ActionEventManager.QueueAction(HelpData.Filter);
        }

        private bool CanExecuteFilter()
        {
            return true;
        }

        private void ExecuteFilterReset()
        {
            if (HelpData == null)
            {
                return;
            }

            // The source is not replaced here; the next ExecuteFilter or ActivateContainerAsync
            // creates a new one.
            _cancellationTokenSource?.Cancel();

            HelpData.ContainerState = HelpContainerStateNames.NoSearchText;
            HelpData.Filter = null;
            // Only search results are removed, so recommended entries survive a reset.
            HelpData.HelpItems.RemoveAll(
                (h) =>
                {
                    return h != null && h.Category == HelpItemCategoryNames.SearchResult;
                });
        }

        private bool CanExecuteFilterReset()
        {
            return true;
        }

        private void ExecuteCloseContainer()
        {
            HelpData.IsContainerOpen = false;
        }

        private bool CanExecuteCloseContainer()
        {
            return true;
        }

        private void ExecuteSendFeedback()
        {
            ExecuteCloseContainer();

            // NavigationService is set only by Initialise. The navigation task is not awaited, so
            // the container closes before navigation finishes.
            NavigationService.NavigateAsync(MenuNames.Feedback);
        }

        private bool CanExecuteSendFeedback()
        {
            return true;
        }

        private void ExecuteActivateReference(IHelpItemViewModel item)
        {
            if(item == null)
            {
                return;
            }

            try
            {
                // The reference is handed to Process.Start to be opened by the system. Failures
                // are logged and not rethrown to the command.
                Process.Start(item.Reference);
            }
            catch (Exception ex)
            {
                if(Log.IsErrorEnabled)
                {
                    Log.Error($"{nameof(HelpService)}.{nameof(ExecuteActivateReference)} {item.Reference} - {ex}");
                }
            }
        }

        private bool CanExecuteActivateReference(IHelpItemViewModel item)
        {
            // Items without a reference have their activation command disabled.
            return !string.IsNullOrEmpty(item.Reference);
        }

        #endregion

        #endregion
    }

    #endregion
}
