/*
 * Holds the state behind a message list and its details pane as one shared MEF export: the current
 * context, the loaded list items, the selection, the details item and a state value for each pane.
 * SetContextAsync is the entry point. It records the context, optionally cancels pending loads and
 * clears everything, navigates regions to the layout for the category, then pulls pages through
 * SetListItemsAsync. That method picks a MessageService call per category through
 * GetDataItemsAsync, filters locally and sets ListItemsState. Selection changes are queued on an
 * ActionEventManager, whose LastActionCompleted handler fills Details, while connectivity,
 * profile, overlay and service-agent notifications adjust the same shared state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// A <see cref="DataContainerService"/> is an <see cref="Export"/>ed <see cref="Type"/> that encapsulates access to information from the Evrania cloud/server/database,
    /// as well as state and control from the UI.
    /// </summary>
    [Export(typeof(IDataContainerService)), PartCreationPolicy(CreationPolicy.Shared)]
    public class DataContainerService : BindableBase, IDataContainerService
    {
        /// <summary>
        /// Delay handed to the ActionEventManager that turns selection changes into details loads.
        /// </summary>
        private const int MessageDetailsThrottlingDelay = 500;
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<DataContainerService>();

        /// <summary>Initializes a new instance of the <see cref="DataContainerService"/> class.</summary>
        /// <param name="regionManager">A <see cref="Type"/> reference that provides auto-wired access to regions.</param>
        /// <param name="eventAggregator">A <see cref="Type"/> reference that provides auto-wired access to an event aggregator.</param>
        /// <param name="serviceAgent">A <see cref="Type"/> reference that provides access to the Outlook Service Agent.</param>
        /// <param name="profileService">A <see cref="Type"/> reference that provides access to the profile service.</param>
        /// <param name="messageService">A <see cref="Type"/> reference that provides access to the message service.</param>
        /// <param name="archiveFolderService">A <see cref="Type"/> reference that provides access to the archive folder service.</param>
        /// <param name="searchService">A <see cref="Type"/> reference that provides access to the search service.</param>
        /// <param name="connectivityService">A <see cref="Type"/> reference that provides access to the connectivity service.</param>
        /// <param name="helpService">A <see cref="Type"/> reference that provides access to the help service.</param>
        /// <param name="settingsService">A <see cref="Type"/> reference that provides access to the settings service.</param>
        /// <param name="feedbackService">A <see cref="Type"/> reference that provides access to the feedback service.</param>
        /// <param name="analyticService">A <see cref="Type"/> reference that provides access to the analytic service.</param>
        [ImportingConstructor]
        public DataContainerService(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent serviceAgent,
            IProfileService profileService,
            IMessageService messageService,
            IArchiveFolderService archiveFolderService,
            ISearchService searchService,
            IConnectivityService connectivityService,
            IHelpService helpService,
            ISettingsService settingsService,
            IFeedbackService feedbackService,
            IAnalyticService analyticService)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            ServiceAgent = serviceAgent;
            ProfileService = profileService;
            MessageService = messageService;
            ArchiveFolderService = archiveFolderService;
            SearchService = searchService;
            ConnectivityService = connectivityService;
            HelpService = helpService;
            SettingsService = settingsService;
            FeedbackService = feedbackService;
            AnalyticService = analyticService;

            // LastActionCompleted is where details get loaded, so this handler must be attached
            // before anything queues a selection; the manager is given the UI task scheduler
            // because the handler sets bound properties.
            ActionEventManager = new ActionEventManager<IList<IDataItemViewModel>>(MessageDetailsThrottlingDelay, UiScheduler.UiTaskScheduler);
            ActionEventManager.LastActionCompleted += ActionEventManagerLastActionCompleted;

            // SearchData here only forwards SearchService.SearchData, so without re-raising the
            // search service's change, bindings to this service's SearchData would never refresh.
            SearchService.PropertyChanged += (obj, args) =>
            {
                if (args.PropertyName == nameof(SearchData))
                {
                    OnPropertyChanged(nameof(SearchData));
                }
            };

            // Cancels any list or details load for the previous Padea before clearing the panes;
            // the cancelled source is only replaced when SetContextAsync runs with
            // Environment.Reset.
            ProfileService.ActivePadeaChanged += (obj, args) =>
            {
                _cancellationTokenSource?.Cancel();
                ResetEnvironment();
            };

            // Reconnecting only re-enables the command view on message details; losing the
            // connection empties both panes and sets both states to CouldNotConnectToTheCloud,
            // which ActionEventManagerLastActionCompleted then treats as a reason to skip detail
            // loads. ListItems stays null until SetListItemsAsync recreates it.
            ConnectivityService.CloudConnectionStateChanged += (obj, args) =>
            {
                if ((Details is MessageDetailsItemViewModel Message))
                {
                    Message.IsCommandViewEnabled = ConnectivityService.IsCloudConnectionAvailable;
                }

                if (!ConnectivityService.IsCloudConnectionAvailable)
                {
                    ListItems = null;
                    ListItemsState = DataContainerStateNames.CouldNotConnectToTheCloud;
                    Details = null;
                    DetailsState = DataContainerStateNames.CouldNotConnectToTheCloud;
                }
            };

            // The flag is stored as well as pushed to the current details, because SetDetailsAsync
            // applies it again to each details item it loads later.
            EventAggregator.GetEvent<SlidingPanelOverlayVisibilityEvent>().Subscribe(visible =>
            {
                IsSlidingPanelOverlayVisible = visible;
                UpdateDetailsWithOverlayState();
            });

            // Dispose removes this handler, and only when the ActionEventManager is still present.
            ServiceAgent.Instance.Notification += ServiceAgentOnNotification;
        }


        /// <summary>Create LFS notifications</summary>
        /// <param name="notification">A <see cref="Notification">notification from </see></param>
        private void ServiceAgentOnNotification(Notification notification)
        {
            // Only LfsMessage notifications are acted on; a null notification or any other type
            // falls through the switch and is ignored.
            switch (notification?.Type)
            {
                case NotificationType.LfsMessage:
                {
                    HandleLfsNotification(notification);
                    break;
                }
            }
        }

        /// <summary>Handle LFS notifications</summary>
        /// <param name="notification">A <see cref="Notification"></see></param>
        private void HandleLfsNotification(Notification notification)
        {
            // Besides the type, the payload must be LfsEventArgs; a notification whose Data is
            // anything else is dropped without logging.
            if (notification != null && notification.Type == NotificationType.LfsMessage && notification.Data is LfsEventArgs args)
            {
                if (Log.IsDebugEnabled)
                    Log.Debug(
                        $"**** LfsNotification: Context:{Context?.Category}, Type:{args.Type}, Id:{args.MailItemEntryId}, Subject:{args.Subject}, %:{args.PercentageComplete}");

                // Each event refreshes only when the list currently shown is one that event can
                // change. For example, Canceled can move an item between the queue, cancelled and
                // sent lists, so it refreshes on any of the three, while FailedToCancel refreshes
                // only the cancelled list. NotifyRefresh just raises Refreshed; subscribers do the
                // reload.
                switch (args.Type)
                {
                    case LfsEventType.Error:
                    {
                        if (Context?.Category == DataContainerCategoryNames.LfsSentItems
                            || Context?.Category == DataContainerCategoryNames.LfsQueueItems)
                        {
                            NotifyRefresh();
                        }

                        break;
                    }
                    case LfsEventType.Stopped:
                    case LfsEventType.FailedToReadFile:
                    case LfsEventType.FileTooLargeException:
                    case LfsEventType.FileTooSmallException:
                    {
                        if (Context?.Category == DataContainerCategoryNames.LfsQueueItems
                            || Context?.Category == DataContainerCategoryNames.LfsCancelledItems)
                        {
                            NotifyRefresh();
                        }

                        break;
                    }
                    case LfsEventType.FailedToCancel:
                    {
                        if (Context?.Category == DataContainerCategoryNames.LfsCancelledItems)
                        {
                            NotifyRefresh();
                        }

                        break;
                    }
                    case LfsEventType.Canceled:
                    {
                        if (Context?.Category == DataContainerCategoryNames.LfsQueueItems
                            || Context?.Category == DataContainerCategoryNames.LfsCancelledItems
                            || Context?.Category == DataContainerCategoryNames.LfsSentItems)
                        {
                            NotifyRefresh();
                        }

                        break;
                    }
                    // Progress updates the matching queued row in place instead of reloading the
                    // list, so frequent progress events do not refetch data.
                    case LfsEventType.Progress:
                    {
                        if (Context?.Category == DataContainerCategoryNames.LfsQueueItems)
                        {
                            // Rows are matched by Id against the event's MailItemEntryId; when the
                            // row is not loaded, for example on a later page, the event is
                            // ignored.
                            var queuedItem = ListItems?.OfType<LfsQueuedItemDataItemViewModel>()
                                .FirstOrDefault(lfsQueueItem => lfsQueueItem.Id == args.MailItemEntryId);
                            if (queuedItem != null)
                            {
                                // The int cast drops any fraction, so 42.9 percent shows as 42.
                                queuedItem.PercentageComplete = (int)args.PercentageComplete;
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads one page for the context and appends it to ListItems, then sets ListItemsState
        /// from the accumulated list. SetContextAsync may call it several times in a row to fill
        /// the list, and each call continues from PageManager's stored paging state.
        /// </summary>
        private async Task SetListItemsAsync(IContext context, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Search and SmartTag cannot query without criteria, so the state names which one is
            // missing and no request is made.
            if ((context.Category == DataContainerCategoryNames.Search || context.Category == DataContainerCategoryNames.SmartTag) && context.Search == null)
            {
                ListItemsState = context.Category == DataContainerCategoryNames.SmartTag ? DataContainerStateNames.NoSmartTagSelected : DataContainerStateNames.NoSearchCriteria;
                return;
            }

            ListItemsState = context.Category == DataContainerCategoryNames.Search || context.Category == DataContainerCategoryNames.SmartTag ? DataContainerStateNames.LoadingSearchResults : DataContainerStateNames.Loading;
            // A fresh request Id is written on the shared Context before the call; if another load
            // starts meanwhile it writes a newer Id, and the older response is then discarded by
            // the check below. SetContextAsync passes Context itself, so context and Context are
            // the same object here.
            Context.Request.Id = Guid.NewGuid();
            // The paging type follows the category on every load; GetPagingType maps categories,
            // with None for those that do not page.
            PageManager.PagingType = GetPagingType(context.Category);
            var response = await GetDataItemsAsync(context, PageManager, cancellationToken);

            // A null response, as the default branch of GetDataItemsAsync returns, or a response
            // for a superseded request leaves the list and its state untouched.
            if (response == null || response.RequestId != Context.Request.Id)
            {
                return;
            }

            // The continuation metadata is stored for the next call; LastRetrievedCount is only
            // updated when the page has a list.
            PageManager.NextPageMetadata = response.NextPageMetadata;
            if (response.List != null)
            {
                PageManager.LastRetrievedCount = response.List.Count();
            }

            if (ListItems == null)
            {
                ListItems = new ObservableCollection<IDataItemViewModel>();
            }

            // pass the filter from the context so that it is clear that there is a dependency here
            var filterContext = context?.Filter;

            cancellationToken.ThrowIfCancellationRequested();
            // Without a filter the whole page is appended first and body previews are filled
            // afterwards on response.List, which holds the same items just added; with a filter
            // only the matching items are appended, after the previews are set.
            if (response.List?.Any() == true)
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (string.IsNullOrWhiteSpace(filterContext?.Filter))
                {
                    ListItems.AddRange(response.List);
                }

                // Only categories that list messages get body previews; LFS, bounced, rejected and
                // managed-sender items are shown without them.
                switch (context.Category)
                {
                    case DataContainerCategoryNames.Search:
                    case DataContainerCategoryNames.SmartTag:
                    case DataContainerCategoryNames.OnlineInbox:
                    case DataContainerCategoryNames.OnlineSentItem:
                    case DataContainerCategoryNames.ArchiveFolder:
                    case DataContainerCategoryNames.OnHoldPersonal:
                    case DataContainerCategoryNames.OnHoldModerated:
                        await MessageService.SetBodyPreviewsAsync(response.List, cancellationToken);
                        break;
                }

                // FilterContext state was not null and filtering
                if (!string.IsNullOrWhiteSpace(filterContext?.Filter))
                {
                    // The filter text is split on FilterSeparator with empty entries removed, so
                    // "a;;b" with ";" gives two terms. A filter made only of separators yields no
                    // terms, and then nothing from this page is added.
                    var filters = filterContext?.Filter?.Split(new[] { filterContext.FilterSeparator }, StringSplitOptions.RemoveEmptyEntries);

                    if (filters?.Length > 0)
                    {
                        // An item is kept when SafeContains with AnyCaseInsensitive matches its
                        // values from GetFilterSourceValues against the terms; categories for
                        // which that method adds no values, such as the online inbox, keep no
                        // items under a filter.
                        var filteredList = response?.List?.Where(m => GetFilterSourceValues(context.Category, m).SafeContains(filters, ContainsMatch.AnyCaseInsensitive)).ToList();
                        ListItems.AddRange(filteredList);
                    }
                }

            }

            // The count covers every page appended since the last reset, so an empty state means
            // nothing at all is shown, not just that this page was empty.
            if (ListItems.Count <= 0)
            {
                ListItemsState = DataContainerStateNames.NoMessagesToDisplay;

                switch (context.Category)
                {
                    case DataContainerCategoryNames.ArchiveFolder:
                        if (context.ArchiveFolder?.Id == null)
                        {
                            ListItemsState = DataContainerStateNames.NoFolderSelected;
                        }
                        break;
                    case DataContainerCategoryNames.SmartTag:
                        ListItemsState = context.Search == null ? DataContainerStateNames.NoSmartTagSelected : DataContainerStateNames.NoMatchingItemsFound;
                        break;
                    case DataContainerCategoryNames.Search:
                        ListItemsState = context.Search == null ? DataContainerStateNames.NoSearchCriteria : DataContainerStateNames.NoMatchingItemsFound;
                        break;
                    case DataContainerCategoryNames.OnHoldPersonal:
                    case DataContainerCategoryNames.OnHoldModerated:
                    case DataContainerCategoryNames.Bounced:
                    case DataContainerCategoryNames.Rejected:
                    case DataContainerCategoryNames.LfsSentItems:
                    case DataContainerCategoryNames.LfsQueueItems:
                    case DataContainerCategoryNames.LfsCancelledItems:
                        // A non-default filter that leaves the list empty reports NoItemsReturned
                        // instead of NoMessagesToDisplay, so the view can tell filtering apart
                        // from an empty source.
                        if (context.Filter?.IsDefaultState == false)
                        {
                            ListItemsState = DataContainerStateNames.NoItemsReturned;
                        }
                        break;
                }
            }
            else
            {
                // LoadedHasMore tells the view another page can be requested.
                ListItemsState = PageManager.HasNextPage ? DataContainerStateNames.LoadedHasMore : DataContainerStateNames.Loaded;
            }

            // An action passed to NotifyRefresh picks the item to reselect once the reload has
            // produced new item objects; it is cleared so later page loads do not reselect.
            if (RefreshItemAction != null)
            {
                SelectedItem = RefreshItemAction();
                RefreshItemAction = null;
            }

            // Queuing an empty selection for these three managed-sender lists makes
            // LastActionCompleted load an empty details item and select it;
            // ManagedSendersAutoPermitted is not included and keeps an empty pane.
            if (context.Category == DataContainerCategoryNames.ManagedSendersBlocked || context.Category == DataContainerCategoryNames.ManagedSendersPermitted || context.Category == DataContainerCategoryNames.ManagedSendersTrusted)
            {
                ActionEventManager?.QueueAction(
                    new List<IDataItemViewModel>()
                );
            }

            filterContext = null;
        }

        /// <summary>
        /// Gathers the text values that local filtering matches terms against. A null item gives
        /// null, and an item of the wrong type gives an empty list. The online inbox, online sent,
        /// archive folder and search categories add nothing unless they are on-hold categories.
        /// Categories not listed, such as SmartTag, also give an empty list.
        /// </summary>
        private IEnumerable<string> GetFilterSourceValues(DataContainerCategoryNames category, IDataItemViewModel item)
        {
            if (item == null)
            {
                return null;
            }

            var result = new List<string>();

            switch (category)
            {
                case DataContainerCategoryNames.OnlineInbox:
                case DataContainerCategoryNames.OnlineSentItem:
                case DataContainerCategoryNames.ArchiveFolder:
                case DataContainerCategoryNames.OnHoldPersonal:
                case DataContainerCategoryNames.OnHoldModerated:
                case DataContainerCategoryNames.Search:

                    if (!(item is MessageListItemViewModel message))
                    {
                        return result;
                    }

                    // Of the message categories in this case group, only the two on-hold lists
                    // contribute fields.
                    if (category == DataContainerCategoryNames.OnHoldPersonal ||
                        category == DataContainerCategoryNames.OnHoldModerated)
                    {
                        result.Add(message.OnHoldReason);
                        result.Add(message.Subject);
                        result.Add(message.ToAddress);
                        result.Add(message.ToDisplayName);
                        result.Add(message.Name);
                        result.Add(message.BodyPreview.Content);
                    }

                    break;

                case DataContainerCategoryNames.Bounced:
                    if (!(item is BouncedMessageItemViewModel bouncedMessage))
                    {
                        return result;
                    }

                    result.Add(bouncedMessage.From);
                    result.Add(bouncedMessage.Info);
                    result.Add(bouncedMessage.QueueDescription);
                    result.Add(bouncedMessage.RemoteIp);
                    result.Add(bouncedMessage.RemoteName);
                    result.Add(bouncedMessage.Subject);
                    result.Add(bouncedMessage.To);

                    break;

                case DataContainerCategoryNames.Rejected:
                    if (!(item is RejectedMessageItemViewModel rejectedMessage))
                    {
                        return result;
                    }

                    result.Add(rejectedMessage.From);
                    result.Add(rejectedMessage.IP);
                    result.Add(rejectedMessage.Description);
                    result.Add(rejectedMessage.RemoteEhlo);
                    result.Add(rejectedMessage.RemoteName);
                    result.Add(rejectedMessage.To);
                    result.Add(rejectedMessage.Info);

                    break;

                case DataContainerCategoryNames.ManagedSendersBlocked:
                case DataContainerCategoryNames.ManagedSendersPermitted:
                case DataContainerCategoryNames.ManagedSendersAutoPermitted:
                case DataContainerCategoryNames.ManagedSendersTrusted:
                    if (!(item is ManagedSenderDataItemViewModel managedSender))
                    {
                        return result;
                    }

                    result.Add(managedSender.From);
                    break;

                case DataContainerCategoryNames.LfsSentItems:
                    if (!(item is LfsSentItemDataItemViewModel lfsSentItem))
                    {
                        return result;
                    }

                    result.Add(lfsSentItem.Recipients);
                    result.Add(lfsSentItem.Subject);
                    break;

                case DataContainerCategoryNames.LfsQueueItems:
                    if (!(item is LfsQueuedItemDataItemViewModel lfsQueuedItem))
                    {
                        return result;
                    }

                    result.Add(lfsQueuedItem.Recipients);
                    result.Add(lfsQueuedItem.Subject);
                    break;

                case DataContainerCategoryNames.LfsCancelledItems:
                    if (!(item is LfsCancelledItemDataItemViewModel lfsCancelledItem))
                    {
                        return result;
                    }

                    result.Add(lfsCancelledItem.Recipients);
                    result.Add(lfsCancelledItem.Subject);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps the category to its MessageService call and passes the request Id so the response
        /// can be matched to the request. Paging differs by source. The online inbox and sent items
        /// pass the stored metadata. The archive folder passes an offset and size: page 2 with size
        /// 50 asks for 50 items after the first 100. On-hold, bounced and rejected pass size and
        /// the next-page token. LFS and managed-sender lists pass only the filter. Other categories
        /// get a completed task with null.
        /// </summary>
        private Task<DataItemViewModelResponse> GetDataItemsAsync(IContext context, PageManager pageManager, CancellationToken cancellationToken)
        {
            try
            {
                switch (context.Category)
                {
                    case DataContainerCategoryNames.OnlineInbox:
                        return MessageService.GetOnlineInboxItemsAsync(context.Request.Id, pageManager.NextPageMetadata, cancellationToken);
                    case DataContainerCategoryNames.OnlineSentItem:
                        return MessageService.GetOnlineSentItemsAsync(context.Request.Id, pageManager.NextPageMetadata, cancellationToken);
                    case DataContainerCategoryNames.ArchiveFolder:
                        // The list aspect comes from the folder when it has one, otherwise from
                        // the user settings.
                        return MessageService.GetArchiveFolderItemsAsync(context.Request.Id, context.ArchiveFolder?.ListAspect ?? SettingsService.SettingsData.ListAspect, context.ArchiveFolder?.Id, pageManager.Page * pageManager.Size, pageManager.Size, cancellationToken);
                    case DataContainerCategoryNames.Search:
                    case DataContainerCategoryNames.SmartTag:
                        // On a reset the search starts from the first page instead of continuing
                        // from metadata left by an earlier query.
                        return MessageService.GetSearchItemsAsync(context.Request.Id, context.Search.Query, context.Search.Category, context.Environment.Reset ? null : pageManager.NextPageMetadata, cancellationToken);
                    case DataContainerCategoryNames.OnHoldPersonal:
                        return MessageService.GetPersonalOnHoldItemsAsync(context.Request.Id, pageManager.Size, pageManager.NextPageMetadata.NextPageToken, context.Filter, cancellationToken);
                    case DataContainerCategoryNames.OnHoldModerated:
                        return MessageService.GetModeratedOnHoldItemsAsync(context.Request.Id, pageManager.Size, pageManager.NextPageMetadata.NextPageToken, context.Filter, cancellationToken);
                    case DataContainerCategoryNames.Bounced:
                        return MessageService.GetBouncedItemsAsync(context.Request.Id, pageManager.Size, pageManager.NextPageMetadata.NextPageToken, context.Filter, cancellationToken);
                    case DataContainerCategoryNames.Rejected:
                        return MessageService.GetRejectedItemsAsync(context.Request.Id, pageManager.Size, pageManager.NextPageMetadata.NextPageToken, context.Filter, cancellationToken);
                    case DataContainerCategoryNames.LfsSentItems:
                        return MessageService.GetLfsSentItemsAsync(context.Request.Id, context.Filter, cancellationToken);
                    case DataContainerCategoryNames.LfsQueueItems:
                        return MessageService.GetLfsQueuedItemsAsync(context.Request.Id, context.Filter, cancellationToken);
                    case DataContainerCategoryNames.LfsCancelledItems:
                        return MessageService.GetLfsCancelledItemsAsync(context.Request.Id, context.Filter, cancellationToken);
                    case DataContainerCategoryNames.ManagedSendersBlocked:
                    case DataContainerCategoryNames.ManagedSendersPermitted:
                    case DataContainerCategoryNames.ManagedSendersAutoPermitted:
                    case DataContainerCategoryNames.ManagedSendersTrusted:
                        return MessageService.GetManagedSendersAsync(context.Request.Id, context.Category, context.Filter, cancellationToken);
                    default:
                        return Task.FromResult(default(DataItemViewModelResponse));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads details for the current selection; a null or empty list leaves Details unchanged.
        /// A blank HTML placeholder replaces the old details at once, so the pane never shows the
        /// previous message while waiting. With one item the state is Loading until the fetch ends;
        /// with several it is Loaded at once and LoadedMultipleMessageDetails afterwards. The third
        /// argument is true unless the reading pane is vertical.
        /// </summary>
        private async Task SetDetailsAsync(IList<IDataItemViewModel> list, CancellationToken cancellationToken)
        {
            try
            {
                if (list == null || list.Any() != true)
                {
                    return;
                }
                cancellationToken.ThrowIfCancellationRequested();

                Details = new MessageDetailsItemViewModel { Body = new HtmlContext(string.Empty, true, "edge", "UTF-8") };

                if (list.Count == 1)
                {
                    DetailsState = DataContainerStateNames.Loading;
                }
                else
                {
                    DetailsState = DataContainerStateNames.Loaded;
                }

                var details = await MessageService.GetDetailsAsync(list, false, ReadingPanePosition != PanePositionNames.Vertical, cancellationToken);

                // Checked again after the await so a load superseded by a newer selection or a
                // reset never overwrites the newer details.
                cancellationToken.ThrowIfCancellationRequested();

                Details = details;

                UpdateDetailsWithOverlayState();

                if (list.Count == 1)
                {
                    DetailsState = DataContainerStateNames.Loaded;
                }
                else
                {
                    DetailsState = DataContainerStateNames.LoadedMultipleMessageDetails;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Bounced and Rejected share one paging type; SmartTag, LFS and managed-sender categories
        /// get None.
        /// </summary>
        private PagingType GetPagingType(DataContainerCategoryNames category)
        {
            switch (category)
            {
                case DataContainerCategoryNames.OnlineInbox:
                    return PagingType.OnlineInbox;

                case DataContainerCategoryNames.OnlineSentItem:
                    return PagingType.OnlineSentItems;

                case DataContainerCategoryNames.ArchiveFolder:
                    return PagingType.ArchiveFolder;

                case DataContainerCategoryNames.Search:
                    return PagingType.Search;

                case DataContainerCategoryNames.OnHoldPersonal:
                    return PagingType.OnHoldPersonal;

                case DataContainerCategoryNames.OnHoldModerated:
                    return PagingType.OnHoldModerated;

                case DataContainerCategoryNames.Bounced:
                case DataContainerCategoryNames.Rejected:
                    return PagingType.MessageInformation;

                default:
                    return PagingType.None;
            }
        }

        /// <summary>
        /// Runs synchronously on the UI dispatcher at DataBind priority because it replaces bound
        /// collections; Dispatcher.Invoke blocks the caller until it finishes. PageManager is reset
        /// last so the next SetContextAsync starts from the first page.
        /// </summary>
        private void ResetEnvironment()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, new Action(() =>
            {
                EventAggregator?.GetEvent<SlidingPanelOverlayVisibilityEvent>().Publish(false);

                // The old collections are cleared before being replaced so that views still
                // holding the old instances also show nothing.
                ListItems?.Clear();
                ListItems = new ObservableCollection<IDataItemViewModel>();

                SelectedListItems?.Clear();
                SelectedListItems = new ObservableCollection<IDataItemViewModel>();
                // This handler is how selection reaches the details pane: every add or remove
                // queues the whole current selection. Only collections created here carry it, so
                // the collection from the field initializer queues nothing before the first reset.
                SelectedListItems.CollectionChanged += (obj, args) =>
                {
                    ActionEventManager?.QueueAction(obj as ObservableCollection<IDataItemViewModel>);
                };

                SelectedItem = null;
                Details = null;

                ListItemsState = DataContainerStateNames.Loaded;
                DetailsState = DataContainerStateNames.NoMessageSelected;

                PageManager?.Reset();
            }));
        }

        /// <summary>Pop Out a new message window with the selected messages</summary>
        /// <param name="category">A <see cref="DataContainerCategoryNames"/> information about the event</param>
        /// <param name="list">A <see cref="List"/> of <see cref="IDataItemViewModel"/> items pass in to Mime Message</param>
        public void PopOut(DataContainerCategoryNames category, List<IDataItemViewModel> list)
        {
            MessageService.PopOut(category, list);
        }

        /// <summary>
        /// The active mailbox's managed senders of one list (a ManagedSource *_SOURCE name: its sender type), with
        /// the trusted senders when includeTrusted; trusted gives the trusted senders alone.
        /// </summary>
        public IEnumerable<ManagedSource> GetManagedSenders(string source, bool includeTrusted = false, bool trusted = false)
        {
            // Needs an active Padea. With trusted false it returns the senders of the parsed
            // source type, plus the trusted senders when includeTrusted is true; with trusted true
            // it returns only the trusted senders. A null result from either call is treated as
            // empty, and the range 0 to int.MaxValue asks for every trusted sender.
            var mailbox = ProfileService.ActivePadea.MailboxAddress.Address;
            var senders = new List<ManagedSource>();
            if (!trusted)
            {
                senders.AddRange(ServiceAgent.Instance.OutlookService.GetAllWhiteList(mailbox, new[] { ManagedSource.ParseType(source) }) ?? new ManagedSource[0]);
            }

            if (trusted || includeTrusted)
            {
                senders.AddRange(ServiceAgent.Instance.GetTrustedSenders(mailbox, 0, int.MaxValue) ?? Enumerable.Empty<ManagedSource>());
            }

            return senders;
        }

        /// <summary>Notified the UI to refresh</summary>
        /// <param name="refreshItemAction">(Optional) sets the item to be selected on refresh</param>
        public void NotifyRefresh(Func<IDataItemViewModel> refreshItemAction = null)
        {
            // The action is stored before Refreshed is raised so that the reload triggered by
            // subscribers finds it in SetListItemsAsync.
            RefreshItemAction = refreshItemAction;
            Refreshed?.Invoke(this, new RefreshEventArgs(typeof(DataContainerService)));
        }

        /// <summary>
        /// Chooses the reading pane position for the category and navigates the container regions
        /// to the matching layout; categories not listed leave the layout as it is. The inner
        /// checks read Context while the switch reads the argument, which agree because
        /// SetContextAsync assigns Context first. With no reading pane the single-column view is
        /// used and the search bar goes into the column region; otherwise the duplex view is used
        /// and it goes into the stack region.
        /// </summary>
        private void ComposeEnvironment(IContext context)
        {
            switch (context.Category)
            {
                case DataContainerCategoryNames.OnlineInbox:
                case DataContainerCategoryNames.OnlineSentItem:
                case DataContainerCategoryNames.ArchiveFolder:
                case DataContainerCategoryNames.SmartTag:
                case DataContainerCategoryNames.Search:
                case DataContainerCategoryNames.OnHoldPersonal:
                case DataContainerCategoryNames.OnHoldModerated:
                case DataContainerCategoryNames.Bounced:
                case DataContainerCategoryNames.Rejected:
                case DataContainerCategoryNames.LfsSentItems:
                case DataContainerCategoryNames.LfsQueueItems:
                case DataContainerCategoryNames.LfsCancelledItems:
                case DataContainerCategoryNames.ManagedSendersAutoPermitted:
                case DataContainerCategoryNames.ManagedSendersBlocked:
                case DataContainerCategoryNames.ManagedSendersPermitted:
                case DataContainerCategoryNames.ManagedSendersTrusted:
                    // Bounced and rejected lists never show a reading pane, managed-sender lists
                    // always use a vertical one, and every other list follows the user setting.
                    if (Context.Category == DataContainerCategoryNames.Bounced || Context.Category == DataContainerCategoryNames.Rejected)
                    {
                        ReadingPanePosition = PanePositionNames.None;
                    }
                    else if (Context.Category == DataContainerCategoryNames.ManagedSendersAutoPermitted || Context.Category == DataContainerCategoryNames.ManagedSendersBlocked || Context.Category == DataContainerCategoryNames.ManagedSendersPermitted || context.Category == DataContainerCategoryNames.ManagedSendersTrusted)
                    {
                        ReadingPanePosition = PanePositionNames.Vertical;
                    }
                    else
                    {
                        ReadingPanePosition = SettingsService.SettingsData.ReadingPanePosition;
                    }

                    if (ReadingPanePosition == PanePositionNames.None)
                    {
                        RegionManager.RequestNavigate("DataContainerRegion", new Uri(ViewNames.MessageContainerView.ToString(), UriKind.Relative));
                        RegionManager.RequestNavigate("MessageContainerColumnSearchDataRegion", new Uri(ViewNames.SearchDataView.ToString(), UriKind.Relative));
                    }
                    else
                    {
                        RegionManager.RequestNavigate("DataContainerRegion", new Uri(ViewNames.MessageContainerDuplexView.ToString(), UriKind.Relative));
                        RegionManager.RequestNavigate("MessageContainerStackSearchDataRegion", new Uri(ViewNames.SearchDataView.ToString(), UriKind.Relative));
                    }

                    break;
            }
        }

        private Evrania.Services.Outlook.UI.Infrastructure.Models.IDataItemViewModel _selectedItem;

        public IDataItemViewModel SelectedItem
        {
            get { return _selectedItem;}
            set { SetProperty(ref _selectedItem, value); }
        }

        /// <summary>
        /// Set by NotifyRefresh and consumed once by the next completed list load.
        /// </summary>
        private Func<Evrania.Services.Outlook.UI.Infrastructure.Models.IDataItemViewModel> _refreshItemAction;

        public Func<IDataItemViewModel> RefreshItemAction
        {
            get { return _refreshItemAction; }
            set { SetProperty(ref _refreshItemAction, value); }
        }

        private Evrania.Services.Outlook.UI.Infrastructure.Models.IDataItemViewModel _details;
        public IDataItemViewModel Details
        {
            get { return _details;}
            set { SetProperty(ref _details, value); }
        }

        /// <summary>
        /// Drives the list pane's loading, empty and error messages; the connectivity handler and
        /// the details handler also read it to decide whether to load details.
        /// </summary>
        private Evrania.Services.Outlook.UI.Infrastructure.Models.DataContainerStateNames _listState;

        public DataContainerStateNames ListItemsState
        {
            get { return _listState; }
            set { SetProperty(ref _listState, value); }
        }

        private Evrania.Services.Outlook.UI.Infrastructure.Models.DataContainerStateNames _detailsState;

        public DataContainerStateNames DetailsState
        {
            get { return _detailsState; }
            set { SetProperty(ref _detailsState, value); }
        }

        private Evrania.Services.Outlook.Extension.Help.OnlineHelpAspectId _help;
        private Evrania.Services.Outlook.UI.Infrastructure.Models.IContext _context;

        public IContext Context
        {
            get { return _context; }
            set { SetProperty(ref _context, value); }
        }
        /// <summary>
        /// Shared by every load; SetContextAsync reads Page and HasNextPage to decide whether
        /// another page may be fetched, and ResetEnvironment resets it.
        /// </summary>
        public PageManager PageManager { get; set; } = new PageManager(PagingType.None);

        public ISearchDataViewModel SearchData => SearchService.SearchData;
        private PanePositionNames _readingPanePosition;

        /// <summary>Reading Pane Position (None, Vertical or Horizontal).</summary>
        public PanePositionNames ReadingPanePosition {
            get => _readingPanePosition;
            set => SetProperty(ref _readingPanePosition, value);
        }

        private IRegionManager RegionManager { get; set; }
        private IEventAggregator EventAggregator { get; set; }

        private IServiceAgent ServiceAgent { get; set; }
        private IProfileService ProfileService { get; set; }
        private IMessageService MessageService { get; set; }
        private IArchiveFolderService ArchiveFolderService { get; set; }

        private ISearchService SearchService { get; set; }
        private IConnectivityService ConnectivityService { get; set; }
        private IHelpService HelpService { get; set; }

        private IFeedbackService FeedbackService { get; set; }
        public ISettingsService SettingsService { get; set; }
        public IAnalyticService AnalyticService { get; set; }
        private ActionEventManager<IList<IDataItemViewModel>> ActionEventManager { get; set; }
        public ObservableCollection<IDataItemViewModel> ListItems
        {
            get { return _listItems; }
            set { SetProperty(ref _listItems, value); }
        }
        public ObservableCollection<IDataItemViewModel> SelectedListItems
        {
            get { return _selectedListItems; }
            set { SetProperty(ref _selectedListItems, value); }
        }

        public event EventHandler<RefreshEventArgs> Refreshed;
        private ObservableCollection<IDataItemViewModel> _listItems = new ObservableCollection<IDataItemViewModel>();
        private ObservableCollection<IDataItemViewModel> _selectedListItems = new ObservableCollection<IDataItemViewModel>();
        /// <summary>
        /// Cancels list loads; SetContextAsync replaces it on each reset, and each details token
        /// source is linked to it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Replaced for every details load so a newer selection cancels the older fetch.
        /// </summary>
        private CancellationTokenSource _detailsCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// The minimum number of list items SetContextAsync tries to reach before stopping when a
        /// filter context first applies.
        /// </summary>
        private int FilterPageSize { get; set; } = 25;
        private bool IsSlidingPanelOverlayVisible { get; set; }

        /// <summary>Set the context for the data container service, including state information that helps the service understand the context (Category) of the data requested</summary>
        /// <param name="context">A <see cref="IContext"/> information about the context of the data</param>
        public async Task SetContextAsync(IContext context)
        {
            try
            {
                Context = context;

                if (context.Analytics != null)
                {
                    AnalyticService.Track(context.Analytics);
                }

                HelpService.SetContext(context.Help);
                FeedbackService.SetContext();

                if (context.Environment.Reset)
                {
                    _cancellationTokenSource?.Cancel();
                    _cancellationTokenSource = new CancellationTokenSource();
                    ResetEnvironment();
                }

                if (context.Environment.Compose)
                {
                    ComposeEnvironment(context);
                    // The layout is in place for this context: its paging, refresh and filtering load into it.
                    context.Environment.Compose = false;
                }

                if (context.Breadcrumb != null)
                {
                    EventAggregator.GetEvent<ChangeBreadcrumbEvent>()?.Publish(new ChangeBreadcrumb { Breadcrumb = context.Breadcrumb.Title });
                }

                SearchService.SetContext(context);

                if ((PageManager != null) &&
                    ((PageManager.Page == 0) || PageManager.HasNextPage))
                {
                    // When a filter context is present but has no text yet, or the view was just
                    // reset, pages are loaded until at least FilterPageSize items are listed or no
                    // page remains. With 10 matching items per page this makes three loads,
                    // reaching 30, and stops.
                    if ((context.Filter != null) && ((context.Filter.Filter == null) || context.Environment.Reset))
                    {
                        // ensure enough data is initially loaded
                        while (ListItems.Count < FilterPageSize)
                        {
                            await SetListItemsAsync(Context, _cancellationTokenSource.Token);

                            if (!PageManager.HasNextPage)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        await SetListItemsAsync(Context, _cancellationTokenSource.Token);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
            catch (ServiceAgentException exception) when (exception is ServiceAgentNoNetworkException || exception is ServiceAgentCloudConnectionFailedException || exception is ServiceAgentCloudCallFailedException || exception is ServiceAgentCloudCommunicationException)
            {
                ListItemsState = DataContainerStateNames.CouldNotConnectToTheCloud;
                DetailsState = DataContainerStateNames.CouldNotConnectToTheCloud;
                if (Log.IsErrorEnabled) Log.Error("DataContainerService.SetContextAsync - " + exception.DisplayMessage);
            }
            catch (Exception exception)
            {
                ListItemsState = DataContainerStateNames.CommunicationError;
                if (Log.IsErrorEnabled) Log.Error($"DataContainerService.SetContextAsync - {exception}");
            }
        }

        /// <summary>
        /// Runs when the ActionEventManager completes a queued selection; as an async void handler
        /// it must catch everything itself, which the catch blocks do. When both panes are offline
        /// the selection is ignored. An empty selection loads an empty details item before the
        /// cancelled flag is checked; for the permitted, blocked and trusted lists that item is
        /// also selected, so the pane shows its empty view as loaded.
        /// </summary>
        private async void ActionEventManagerLastActionCompleted(object sender, IList<IDataItemViewModel> list, bool cancelled)
        {
            if (ListItemsState == DataContainerStateNames.CouldNotConnectToTheCloud && DetailsState == DataContainerStateNames.CouldNotConnectToTheCloud)
            {
                // Item selected when connection to cloud is offline.
                return;
            }

            if (DetailsState != DataContainerStateNames.CouldNotConnectToTheCloud && ListItemsState != DataContainerStateNames.CouldNotConnectToTheCloud)
            {
                if (list == null || !list.Any())
                {
                    Details = await MessageService.GetEmptyDetailsItemAsync(Context.Request.Id, Context.Category);

                    if (Context.Category == DataContainerCategoryNames.ManagedSendersPermitted || Context.Category == DataContainerCategoryNames.ManagedSendersBlocked || Context.Category == DataContainerCategoryNames.ManagedSendersTrusted)
                    {
                        DetailsState = DataContainerStateNames.Loaded;
                        SelectedItem = Details;
                    }
                    else
                    {
                        DetailsState = DataContainerStateNames.NoMessageSelected;
                    }

                    return;
                }
            }

            if (cancelled)
            {
                return;
            }

            try
            {
                // In these categories the list item itself carries everything the details pane
                // shows, so the first selected item is used directly and nothing is fetched.
                if (Context.Category == DataContainerCategoryNames.Bounced ||
                    Context.Category == DataContainerCategoryNames.Rejected ||
                    Context.Category == DataContainerCategoryNames.LfsSentItems ||
                    Context.Category == DataContainerCategoryNames.LfsQueueItems ||
                    Context.Category == DataContainerCategoryNames.LfsCancelledItems ||
                    Context.Category == DataContainerCategoryNames.ManagedSendersAutoPermitted ||
                    Context.Category == DataContainerCategoryNames.ManagedSendersPermitted ||
                    Context.Category == DataContainerCategoryNames.ManagedSendersBlocked ||
                    Context.Category == DataContainerCategoryNames.ManagedSendersTrusted)
                {
                    Details = list.FirstOrDefault();
                    DetailsState = DataContainerStateNames.Loaded;
                    return;
                }

                // The previous details fetch is cancelled, and the new source is linked to the
                // list source so a reset or a Padea change also cancels the details load.
                _detailsCancellationTokenSource?.Cancel();
                _detailsCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token);

                await SetDetailsAsync(list, _detailsCancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
            catch (ServiceAgentDataNotFoundException exception)
            {
                // A missing or expired message clears the pane and shows a state naming the
                // reason, while the list stays as it is.
                Details = null;
                DetailsState = DataContainerStateNames.MessageNotFoundInArchive;
                if (Log.IsErrorEnabled) Log.Error("DataContainerService.ActionEventManagerLastActionCompleted - " + exception.DisplayMessage);
            }
            catch (ServiceAgentDataExpiredException exception)
            {
                Details = null;
                DetailsState = DataContainerStateNames.MessageExpired;
                if (Log.IsErrorEnabled) Log.Error("DataContainerService.ActionEventManagerLastActionCompleted - " + exception.DisplayMessage);
            }
            catch (ServiceAgentException exception) when (exception is ServiceAgentNoNetworkException || exception is ServiceAgentCloudConnectionFailedException || exception is ServiceAgentCloudCallFailedException || exception is ServiceAgentServiceNotConnectedException)
            {
                // Unlike the two cases above, losing the connection also empties the list, so the
                // next selection is ignored until a reload succeeds.
                Details = null;
                DetailsState = DataContainerStateNames.CouldNotConnectToTheCloud;
                ListItems = null;
                ListItemsState = DataContainerStateNames.CouldNotConnectToTheCloud;
                if (Log.IsErrorEnabled) Log.Error("DataContainerService.ActionEventManagerLastActionCompleted - " + exception.DisplayMessage);
            }
            catch (Exception exception)
            {
                Details = null;
                DetailsState = DataContainerStateNames.CommunicationError;
                if (Log.IsErrorEnabled) Log.Error($"DataContainerService.ActionEventManagerLastActionCompleted - {exception}");
            }
        }

        /// <summary>
        /// Only message details show the sliding panel overlay; other details items are left alone.
        /// </summary>
        private void UpdateDetailsWithOverlayState()
        {
            if (Details is MessageDetailsItemViewModel detailsItemViewModel)
            {
                detailsItemViewModel.IsSlidingPanelOverlayVisible = IsSlidingPanelOverlayVisible;
            }
        }

        /// <summary>Dispose.</summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Work is guarded by ActionEventManager being non-null and it is set to null, so a second
        /// call does nothing. The handler is detached before the manager is disposed so a final
        /// completion cannot reach this service, and the list token source is cancelled before
        /// disposal so running loads end.
        /// </summary>
        private void Dispose(bool disposeUnmanaged)
        {
            if (disposeUnmanaged)
            {
                if (ActionEventManager != null)
                {
                    ActionEventManager.LastActionCompleted -= ActionEventManagerLastActionCompleted;
                    ActionEventManager.Dispose();
                    ActionEventManager = null;

                    _cancellationTokenSource?.Cancel();
                    _cancellationTokenSource?.Dispose();

                    ServiceAgent.Instance.Notification -= ServiceAgentOnNotification;
                }
            }
        }
    }
}
