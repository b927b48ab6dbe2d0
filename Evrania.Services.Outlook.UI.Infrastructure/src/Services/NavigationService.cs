namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Evrania.Services.Outlook.Extension.Archive;
    using Evrania.Services.Outlook.Extension.ArchiveSearch;
    using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
    using Evrania.Services.Outlook.Extension.Capabilities;
    using Evrania.Services.Outlook.Extension.Common;
    using Evrania.Services.Outlook.Extension.Help;
    using Evrania.Services.Outlook.UI.Controls;
    using Evrania.Services.Outlook.UI.Infrastructure.Events;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Windows.Interfaces.Data;
    using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.Commands;
    using Evrania.Services.Outlook.Extension;
    using Evrania.Services.Outlook.Extension.Server;
    using Evrania.Services.Windows.Interfaces;
    using Log = Evrania.Logging.Log;

    /// <summary>
    /// Provides th navigation service for the application.
    /// </summary>
    [Export(typeof(INavigationService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NavigationService : BindableBase, INavigationService
    {
        /// <summary>
        /// Reference to the application log.
        /// </summary>
        private static readonly Evrania.Logging.ILog Log = Evrania.Logging.Log.Default.GetLogger<NavigationService>();

        /// <summary>
        /// Tracks the container state of the navigation service.
        /// </summary>
        private NavigationContainerStateNames _containerState;

        /// <summary>
        /// Tracks the active section of the navigation service.
        /// </summary>
        private MenuSectionNames _activeSection;

        /// <summary>
        /// Tracks whether the menu state should be maintained during activation.
        /// </summary>
        private bool _maintainMenuState = false;

        /// <summary>
        /// Tracks whether the menu expanded state should be maintained during activation.
        /// </summary>
        private bool _maintainMenuExpanded = false;

        /// <summary>
        /// Tracks whether the menu expanded state should be maintained during a hierarchy traversal.
        /// </summary>
        private bool _maintainMenuExpandedDuringTraverse = false;

        /// <summary>
        /// Tracks whether recursive child ativation should be prevented.
        /// </summary>
        private bool _preventRecursiveChildActivation = false;

        /// <summary>
        /// Tracks whether the active child should be cleared before attempting any activation.
        /// </summary>
        private bool _clearActiveChild;

        /// <summary>
        /// Tracks whether the entire hierarchy is loaded.
        /// </summary>
        private bool _isHierarchyLoaded;

        /// <summary>
        /// Tracks whether the component is initialising.
        /// </summary>
        private bool _isInitialising;

        /// <summary>
        /// Tracks whether the component has been initialised.
        /// </summary>
        private bool _isInitialised;

        /// <summary>
        /// Tracks the activity of this component.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Tracks the items in the primary section.
        /// </summary>
        private ObservableCollection<IMenuItemViewModel> _primarySectionMenuItems = new ObservableCollection<IMenuItemViewModel>();

        /// <summary>
        /// Tracks the items in the secondary section.
        /// </summary>
        private ObservableCollection<IMenuItemViewModel> _secondarySectionMenuItems = new ObservableCollection<IMenuItemViewModel>();

        /// <summary>
        /// Provides a mapping of the active menu item for each section.
        /// </summary>
        private Dictionary<MenuSectionNames, IMenuItemViewModel> ActiveMenuForSection { get; set; } = new Dictionary<MenuSectionNames, IMenuItemViewModel>();

        /// <summary>
        /// Provides a mapping of the active menu item for each menu item.
        /// </summary>
        private Dictionary<IMenuItemViewModel, IMenuItemViewModel> ActiveMenuForMenu { get; set; } = new Dictionary<IMenuItemViewModel, IMenuItemViewModel>();

        /// <summary>
        /// Tracks the search task used for archive folder filters.
        /// </summary>
        private readonly CollectionGroupTask<IMenuItemViewModel> _archiveFolderFilterTask = new CollectionGroupTask<IMenuItemViewModel>();

        /// <summary>
        /// Configure and create the container.
        /// </summary>
        /// <param name="regionManager">An instance of the region manager.</param>
        /// <param name="eventAggregator">An instance of the event aggregator.</param>
        /// <param name="serviceAgent">An instance  of the service agent.</param>
        /// <param name="windowService">An instance of the window service.</param>
        /// <param name="searchService">An instance of the search service.</param>
        /// <param name="archiveFolderService">An instance of the archive folder service.</param>
        /// <param name="profileService">An instance of the profile service.</param>
        /// <param name="authenticationService">An instance of the authentication service.</param>
        /// <param name="connectivityService">An instance of the connectivity service.</param>
        /// <param name="dataContainerService">An instance of the data container service.</param>
        /// <param name="messageService">An instance of the message service.</param>
        /// <param name="settingsService">An instance of the settings service.</param>
        /// <param name="analyticService">An instance of the analytic service.</param>
        [ImportingConstructor]
        public NavigationService(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent serviceAgent,
            IWindowService windowService,
            ISearchService searchService,
            IArchiveFolderService archiveFolderService,
            IProfileService profileService,
            IAuthenticationService authenticationService,
            IConnectivityService connectivityService,
            IDataContainerService dataContainerService,
            IMessageService messageService,
            ISettingsService settingsService,
            IAnalyticService analyticService)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            ServiceAgent = serviceAgent;
            WindowService = windowService;
            SearchService = searchService;
            ArchiveFolderService = archiveFolderService;
            ProfileService = profileService;
            AuthenticationService = authenticationService;
            ConnectivityService = connectivityService;
            DataContainerService = dataContainerService;
            MessageService = messageService;
            SettingsService = settingsService;
            AnalyticService = analyticService;

            // Attach to the events.
            ProfileService.ActivePadeaChanged += async (obj, args) =>
            {
                await UpdateHierarchyAsync();
                UpdateHierarchyCapabilities(ServiceAgent.Instance.GetCapabilities());
                ResetArchiveFolderFilter();

                // Maintain the menu expanded state.
                _maintainMenuExpanded = true;

                // Force a navigation to the passed target.
                await NavigateAsync(args.NavigationTarget, NavigationEventSource.Execute, args.NavigationParameters);
            };

            // A successful sign-in loads the hierarchy only once. Later successes keep the loaded
            // tree.
            AuthenticationService.AuthenticationStateChanged += async (obj, args) =>
            {
                if (args.State.Succeeded)
                {
                    // Update the hierarchy.
                    if (!IsHierarchyLoaded)
                    {
                        await UpdateHierarchyAsync();
                    }
                }
                else if (!profileService.ActivePadea.IsPrimary)
                {
                    // Clear the primary section.
                    ActiveMenuForSection.Remove(MenuSectionNames.Primary);

                    // Authentication did not succeed but a secondary account is active so force the change back to the primary account.
                    profileService.ChangeActiveMailboxToPrimary(MenuNames.Authentication);
                }
                else
                {
                    // Authentication did not succeed, so fall back to authentication.
                    await NavigateAsync(MenuNames.Authentication, NavigationEventSource.Execute);
                }

                // Update the enabled capabilities.
                UpdateHierarchyCapabilities(ServiceAgent.IsInstanceInitialised ? ServiceAgent.Instance.GetCapabilities() : null);
            };

            ConnectivityService.CloudConnectionStateChanged += async (obj, args) =>
            {
                Log.Debug($"CloudConnectionStateChanged: IsConnected={args.IsConnected}, IsAuthenticated={AuthenticationService.IsAuthenticated}");
                // Losing the connection drops filter results built from the remote folder tree.
                if (!args.IsConnected)
                {
                    ResetArchiveFolderFilter();
                }

                // Update the enabled capabilities.
                UpdateHierarchyCapabilities(ServiceAgent.Instance.GetCapabilities());

                // The active view is re-run so it reflects the new enabled state. A disabled
                // active menu is replaced by the first enabled one.
                await ExecuteActiveMenuAsync(ActiveSection, NavigationEventSource.Execute);
            };

            MessageService.OnHoldItemsCountChanged += (obj, args) =>
            {
                // On-hold counts are pushed from the message service. The matching third-level
                // item's summary text is updated only if that item exists.
                if (GetMenu(args.Type == OnHoldType.Personal ? MenuNames.OnHoldPersonal : MenuNames.OnHoldModerated) is ThirdLevelMenuItemViewModel menu)
                {
                    menu.Summary = $"{args.Count}";
                }
            };
        }

        /// <summary>
        /// Gets or sets the items in the primary section.
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> PrimarySectionMenuItems
        {
            get => _primarySectionMenuItems;
            set => SetProperty(ref _primarySectionMenuItems, value);
        }

        /// <summary>
        /// Gets or sets the items in the secondary section.
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> SecondarySectionMenuItems
        {
            get => _secondarySectionMenuItems;
            set => SetProperty(ref _secondarySectionMenuItems, value);
        }

        /// <summary>
        /// Gets or sets the active section. This should be used to determine the main <see cref="NavigationContainer"/> section to activate.
        /// </summary>
        public MenuSectionNames ActiveSection
        {
            get => _activeSection;
            set => SetProperty(ref _activeSection, value);
        }

        /// <summary>
        /// Gets or sets the size of the <see cref="NavigationContainer"/>.
        /// </summary>
        public NavigationContainerStateNames ContainerState
        {
            get => _containerState;
            set => SetProperty(ref _containerState, value);
        }

        /// <summary>
        /// Gets or sets the region manager.
        /// </summary>
        private IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets the service agent.
        /// </summary>
        private IServiceAgent ServiceAgent { get; set; }

        /// <summary>
        /// Gets or sets the window service.
        /// </summary>
        private IWindowService WindowService { get; set; }

        /// <summary>
        /// Gets or sets the search service.
        /// </summary>
        private ISearchService SearchService { get; set; }

        /// <summary>
        /// Gets or sets the archive folder service.
        /// </summary>
        private IArchiveFolderService ArchiveFolderService { get; set; }

        /// <summary>
        /// Gets or sets the active profile service.
        /// </summary>
        private IProfileService ProfileService { get; set; }

        /// <summary>
        /// Gets or sets the authentication service.
        /// </summary>
        private IAuthenticationService AuthenticationService { get; set; }

        /// <summary>
        /// Gets or sets the connectivity service.
        /// </summary>
        private IConnectivityService ConnectivityService { get; set; }

        /// <summary>
        /// Gets or sets the data container service.
        /// </summary>
        private IDataContainerService DataContainerService { get; set; }

        /// <summary>
        /// Gets or sets the message service.
        /// </summary>
        private IMessageService MessageService { get; set; }

        /// <summary>
        /// Gets or sets the settings service.
        /// </summary>
        public ISettingsService SettingsService { get; set; }

        /// <summary>
        /// Gets or sets the active analytic service.
        /// </summary>
        private IAnalyticService AnalyticService { get; set; }

        /// <summary>
        /// Gets or sets whether the hierarchy has been loaded.
        /// </summary>
        public bool IsHierarchyLoaded
        {
            get => _isHierarchyLoaded;
            set
            {
                // Check a dispatcher invocation is required.
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(() => IsHierarchyLoaded = value);
                    return;
                }

                // Top-level commands include IsHierarchyLoaded in CanExecute, so they are
                // re-queried only when the value actually changes.
                if (SetProperty(ref _isHierarchyLoaded, value))
                {
                    foreach (var menu in PrimarySectionMenuItems)
                    {
                        ((DelegateCommandBase)menu.Command).RaiseCanExecuteChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Initialises the component.
        /// </summary>
        /// <param name="data">The optional initialisation data.</param>
        public virtual void Initialise(object data = null)
        {
            // Check if already initialised or initialising.
            if (_isInitialised || _isInitialising)
            {
                return;
            }

            _isInitialising = true;

            // Generate the hierarchy.
            CreateHierarchy();

            // Monitor capability changes for the connected service.
            ServiceAgent.Instance.CapabilitiesChanged += async capabilities =>
            {
                // Update the enabled capabilities.
                UpdateHierarchyCapabilities(capabilities);

                // Refresh the active menu.
                await ExecuteActiveMenuAsync(ActiveSection, NavigationEventSource.Execute);
            };

            _isInitialised = true;
            _isInitialising = false;
        }

        /// <summary>
        /// Executes the active menu for the passed section.
        /// </summary>
        /// <param name="section">A menu section.</param>
        /// <param name="navigationEventSource">The navigation event source that initiated the request.</param>
        public async Task ExecuteActiveMenuAsync(MenuSectionNames section, NavigationEventSource navigationEventSource)
        {
            // Identify the related menu items.
            var sectionMenuItems = (section == MenuSectionNames.Primary) ? PrimarySectionMenuItems : SecondarySectionMenuItems;

            // Retrieve the active menu or the first available for the section.
            var menu = GetActiveMenuForSection(section);
            if (menu == null || !menu.IsEnabled)
            {
                // Select the first enabled menu.
                foreach (var item in sectionMenuItems)
                {
                    if (item == null || !item.IsEnabled)
                    {
                        continue;
                    }

                    menu = item;
                    break;
                }
            }

            // Check whether a menu was identified.
            if (menu != null)
            {
                // Retrieve the same menu item from the category.
                var tm = sectionMenuItems.FirstOrDefault(m => m.Category == menu.Category);

                // Check a higher item was previously expanded.
                if (tm is { IsEnabled: false } && !ReferenceEquals(tm, menu))
                {
                    // Collapse the previously expanded menu.
                    tm.State = MenuItemStateNames.Collapsed;
                }
                else
                {
                    // Activate the menu.
                    menu.EventSource = navigationEventSource;
                    // The command is queued at Background priority so it runs after pending layout
                    // and binding work. Awaiting the operation means the container is expanded
                    // only after the command has run.
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ExecuteMenuCommand(menu);
                    }));
                    EnsureThatContainerIsExpanded();
                }
            }
        }

        /// <summary>
        /// Updates the cability status of the hierarchy menu items.
        /// </summary>
        /// <param name="caps">The extension capabilities.</param>
        private void UpdateHierarchyCapabilities(ExtensionCapabilities caps)
        {
            // Process all items at first and second level.
            PrimarySectionMenuItems.Union(SecondarySectionMenuItems).ToList().ForEach(m =>
            {
                // Retrieve the child menu items for the menu.
                var menus = FlatMenuItemsHierarchy(m)
                    .Where(item =>
                        (item.Parent == null ||
                         item.Parent is FirstLevelMenuItemViewModel ||
                         item.Parent is SecondLevelMenuItemViewModel) &&
                        !(item is FolderLevelMenuItemViewModel) &&
                        (!(item is ThirdLevelMenuItemViewModel) ||
                         item.Id != MenuNames.UnSet ||
                         !(item.Parent is SecondLevelMenuItemViewModel) && !(item.Parent is FirstLevelMenuItemViewModel)))
                    .ToList();

                // Iterate the child menus.
                menus.ForEach(menu =>
                {
                    // Initialise he fixed capabilities.
                    menu.IsVisible = menu.IsEnabled = GetMenuCapability(caps, menu.Id);

                    // Retrieve the same menu item from the category.
                    var tm = menus.FirstOrDefault(tm => tm.Category == menu.Category);

                    // Check a higher item was previously expanded.
                    if (tm is { IsEnabled: false } && !ReferenceEquals(tm, menu) && tm.State == MenuItemStateNames.Expanded)
                    {
                        // Collapse the higher menu.
                        tm.State = MenuItemStateNames.Collapsed;
                    }

                    // Deselect as navigation is unsupported.
                    if (!menu.IsEnabled)
                    {
                        menu.IsSelected = false;
                        if (menu.State == MenuItemStateNames.Expanded)
                        {
                            menu.State = MenuItemStateNames.Collapsed;
                        }
                    }

                    // Update on the main thread.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                    {
                        // Update the menu.
                        ((DelegateCommand)menu.Command)?.RaiseCanExecuteChanged();
                    }));

                    // Process specific cases.
                    if (menu.Id == MenuNames.ArchiveFolder)
                    {
                        // Update all archive folder menu items.
                        var archiveFolderAllMenu = GetMenu(MenuNames.ArchiveFolderAll);
                        if (archiveFolderAllMenu == null)
                        {
                            // Inside ForEach this return only skips the remaining archive folder
                            // work for this item. Other menus are still processed.
                            return;
                        }

                        var archiveFolderItems = FlatMenuItemsHierarchy(archiveFolderAllMenu);
                        foreach (var item in archiveFolderItems)
                        {
                            if (item is HierarchyFolderLevelMenuItemViewModel tlm)
                            {
                                var contextMenuItems = tlm.ContextMenuItems;
                                foreach (var contextMenuItem in contextMenuItems)
                                {
                                    // Update on the main thread.
                                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                                    {
                                        // Update the context menu.
                                        ((DelegateCommand)contextMenuItem.Command)?.RaiseCanExecuteChanged();
                                    }));
                                }
                            }
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Returns whether the passed menu is capable based on the passed capabilities.
        /// </summary>
        /// <param name="caps">The extension capabilities.</param>
        /// <param name="id">The menu identiier to consider.</param>
        /// <returns>Whether the menu is capable or not.</returns>
        private bool GetMenuCapability(ExtensionCapabilities caps, MenuNames id)
        {
            // Retrieve the capabilities reference if not provided.
            if (caps == null)
            {
                caps = ServiceAgent.Instance.GetCapabilities();
            }

            // Ensure a connection is available.
            if (!ConnectivityService.IsCloudConnectionAvailable)
            {
                return false;
            }

            // Ensure authentication is in place.
            if (caps == null || (!AuthenticationService.IsAuthenticated &&
                id != MenuNames.Authentication &&
                id != MenuNames.Proxy &&
                id != MenuNames.About))
            {
                return false;
            }

            // Return the result for the passed menu.
            switch (id)
            {
                case MenuNames.OnlineInbox:
                    return caps.IsEnabled("Continuity.Mailbox.ReceivedItems");
                case MenuNames.SentItem:
                    return caps.IsEnabled("Continuity.Mailbox.SentItems");
                case MenuNames.ArchiveFolder:
                    return caps.IsEnabled("Archive.Folders");
                case MenuNames.ArchiveFolderFilter:
                    return caps.IsEnabled("Archive.Folders");
                case MenuNames.ArchiveFolderFavourite:
                    return caps.IsEnabled("Archive.Folders");
                case MenuNames.ArchiveFolderAll:
                    return caps.IsEnabled("Archive.Folders");
                // Smart tags and large file send are limited to the primary mailbox. Switching to
                // a secondary account disables them on the next capability update.
                case MenuNames.SmartTags:
                    return ProfileService.ActivePadea.IsPrimary && caps.IsEnabled("Archive.Search.SmartTags");
                case MenuNames.Searches:
                    return caps.IsEnabled("Archive.Search.Recent") || caps.IsEnabled("Archive.Search.Favourite");
                case MenuNames.OnHold:
                    return caps.IsEnabled("Gateway.OnHoldItems.Personal") || caps.IsEnabled("Gateway.OnHoldItems.Moderated");
                case MenuNames.OnHoldPersonal:
                    return caps.IsEnabled("Gateway.OnHoldItems.Personal");
                case MenuNames.OnHoldModerated:
                    return caps.IsEnabled("Gateway.OnHoldItems.Moderated");
                case MenuNames.ManagedSenders:
                    return caps.IsEnabled("Gateway.Block.ManagedSenders");
                case MenuNames.ManagedSendersBlocked:
                    return caps.IsEnabled("Gateway.Block.ManagedSenders");
                case MenuNames.ManagedSendersPermitted:
                    return caps.IsEnabled("Gateway.Block.ManagedSenders");
                case MenuNames.ManagedSendersAutoPermitted:
                    return caps.IsEnabled("Gateway.Block.ManagedSenders");
                case MenuNames.ManagedSendersTrusted:
                    return caps.IsEnabled("Gateway.AttachmentTrust");
                case MenuNames.BouncedRejected:
                    return caps.IsEnabled("Gateway.Transfer.BounceView") || caps.IsEnabled("Gateway.Transfer.RejectionView");
                case MenuNames.Bounced:
                    return caps.IsEnabled("Gateway.Transfer.BounceView");
                case MenuNames.Rejected:
                    return caps.IsEnabled("Gateway.Transfer.RejectionView");
                case MenuNames.Lfs:
                case MenuNames.LfsSentItemsView:
                case MenuNames.LfsQueueItemsView:
                case MenuNames.LfsCancelledItemsView:
                    // This requires both the large file send capability hierarchy and at least one
                    // of send or receive to be allowed locally. All four large file menus share
                    // this rule, so they appear and disappear together.
                    return ProfileService.ActivePadea.IsPrimary && caps.IsHeirarchyEnabled("Application.LargeFileSend") && (LargeFileShareSettings.Current.AllowSend || LargeFileShareSettings.Current.AllowReceive);
                case MenuNames.Authentication:
                    return caps.IsEnabled("Common.Options.Credentials");
                case MenuNames.Proxy:
                    // Proxy settings are hidden on terminal servers even when the capability is
                    // enabled.
                    return caps.IsEnabled("Common.Options.Network.Update") && !OutlookHelper.IsTerminalServer;
                case MenuNames.Feedback:
                    return caps.IsEnabled("AllowFeedback");
                case MenuNames.LookAndFeel:
                case MenuNames.PreFeedbackSeparator:
                case MenuNames.About:
                    return true;
                // The Messages root is a fallback search entry. It shows only when archive search
                // is on and none of received items, sent items or archive folders are enabled, so
                // there is always a single search entry point.
                case MenuNames.Messages:
                    // Disabled if outbound, inbound and/or outbound is enabled.
                    return !caps.IsEnabled("Continuity.Mailbox.ReceivedItems") &&
                           !caps.IsEnabled("Continuity.Mailbox.SentItems") &&
                           !caps.IsEnabled("Archive.Folders") &&
                           caps.IsEnabled("Archive.Search");
            }

            // Ids without a case, such as ArchiveFolderFilter's siblings added later, default to
            // disabled. A new menu id needs a case here before it can ever be enabled.
            return false;
        }

        /// <summary>
        /// Activates the navigation service in the active section.
        /// </summary>
        public async void ChangeActiveSection()
        {
            // This toggles between the two sections and forces the target's remembered menu to
            // expand rather than toggle.
            ActiveSection = (ActiveSection == MenuSectionNames.Primary) ? MenuSectionNames.Secondary : MenuSectionNames.Primary;
            _maintainMenuExpanded = true;
            await ExecuteActiveMenuAsync(ActiveSection, NavigationEventSource.Execute);
            // Only switches into the secondary section are tracked.
            if (ActiveSection == MenuSectionNames.Secondary)
            {
                // Analytics.
                await AnalyticService.TrackAsync(new AnalyticsData(AnalyticEvents.SecondaryMenusView));
            }
        }

        /// <summary>
        /// Toggles the size of the <see cref="NavigationContainer"/>.
        /// </summary>
        public void ChangeContainerState()
        {
            ContainerState = ContainerState == NavigationContainerStateNames.Expanded ? NavigationContainerStateNames.Compacted : NavigationContainerStateNames.Expanded;
            if (ContainerState == NavigationContainerStateNames.Compacted)
            {
                // Compacted mode puts every top-level item into the Compacted state. Expanding
                // resets them all to Collapsed, then re-activates the remembered menu so its
                // branch opens again.
                PrimarySectionMenuItems.ToList().ForEach(m => m.State = MenuItemStateNames.Compacted);
                SecondarySectionMenuItems.ToList().ForEach(m => m.State = MenuItemStateNames.Compacted);
            }
            else
            {
                PrimarySectionMenuItems.ToList().ForEach(m => m.State = MenuItemStateNames.Collapsed);
                SecondarySectionMenuItems.ToList().ForEach(m => m.State = MenuItemStateNames.Collapsed);
                var activeMenu = GetActiveMenuForSection(ActiveSection);
                if (activeMenu != null)
                {
                    ActivateMenu(activeMenu);
                }
            }
        }

        /// <summary>
        /// Ensures that the navigation container is expanded.
        /// This has no effect if the navigation container is already in the expanded state.
        /// </summary>
        public void EnsureThatContainerIsExpanded()
        {
            // This is idempotent. It calls ChangeContainerState only from Compacted, because that
            // method toggles.
            if (ContainerState == NavigationContainerStateNames.Expanded)
            {
                return;
            }

            ChangeContainerState();
        }

        /// <summary>
        /// Trigger a navigation action for the passed menu target.
        /// </summary>
        /// <param name="navigationTarget">The target menu to trigger.</param>
        /// <param name="navigationEventSource">The navigation event source that initiated the request.</param>
        /// <param name="navigationParameters">The optional navigations parameters to consider for the passed menu.</param>
        /// <returns></returns>
        public async Task NavigateAsync(MenuNames navigationTarget, NavigationEventSource navigationEventSource = NavigationEventSource.Ui, params object[] navigationParameters)
        {
            // Validate authentication.
            if (!AuthenticationService.IsAuthenticated &&
                navigationTarget != MenuNames.Authentication &&
                navigationTarget != MenuNames.Proxy &&
                navigationTarget != MenuNames.About)
            {
                return;
            }

            // Ensure that the secondary section is active for the following menus.
            if (navigationTarget == MenuNames.Authentication ||
                navigationTarget == MenuNames.Proxy ||
                navigationTarget== MenuNames.Feedback ||
                navigationTarget== MenuNames.About)
            {
                ActiveSection = MenuSectionNames.Secondary;
            }

            // Ensure the menu hierarchy is loaded.
            if (!IsHierarchyLoaded && AuthenticationService.IsAuthenticated)
            {
                await UpdateHierarchyAsync();
            }

            // Some menus require special handling.
            if (navigationTarget == MenuNames.Searches)
            {
                // Search is available via the inbox or sent item or archive folder.
                var searchMenu = GetMenu(MenuNames.OnlineInbox);
                if (searchMenu == null || !searchMenu.IsEnabled)
                {
                    searchMenu = GetNextEnabledMenu(MenuNames.OnlineInbox);
                }

                if (searchMenu == null)
                {
                    return;
                }

                searchMenu.EventSource = NavigationEventSource.Search;
                // With no query, the search host menu is opened with its remembered child cleared
                // and the composer is shown. With a query, the matching container is selected and
                // the results view is opened directly.
                if (navigationParameters.Length == 0)
                {
                    _maintainMenuExpanded = true;
                    _clearActiveChild = true;
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ExecuteMenuCommand(searchMenu);
                    }));
                    EnsureThatContainerIsExpanded();
                    // The composer opens only for menus whose view hosts archive search results.
                    if (QueryCapabilities.Instance.IsArchiveSearchEnabled &&
                        (searchMenu.Id == MenuNames.OnlineInbox ||
                        searchMenu.Id == MenuNames.SentItem ||
                        searchMenu.Id == MenuNames.ArchiveFolder ||
                        searchMenu.Id == MenuNames.SmartTags ||
                        searchMenu.Id == MenuNames.Messages))
                    {
                        // Activate the search composer.
                        SearchService.ActivateSearchComposer();
                    }
                }
                else
                {
                    // Check for an archive folder or smart tag first.
                    if (navigationParameters[0] is not IQuery query)
                    {
                        return;
                    }

                    // Selection follows the query's scope: a folder, then a smart tag, then
                    // outbound sent items, otherwise the inbox. Only the selection changes; the
                    // results view below is the same for all cases.
                    if (query.FolderId != null)
                    {
                        ActivateMenu(MenuNames.ArchiveFolder, query.FolderId);
                    }
                    else if (query.SmartFolder != null)
                    {
                        ActivateMenu(MenuNames.SmartTags, query.SmartFolder);
                    }
                    else if (query.SentEdit != null && query.SentSelect == SendDirection.Outbound)
                    {
                        // Defer to the first match.
                        ActivateMenu(MenuNames.SentItem);
                    }
                    else
                    {
                        // Defer to the first match.
                        ActivateMenu(MenuNames.OnlineInbox);
                    }

                    // Region navigation and context are queued after the selection work. The view
                    // then loads with the selected menu in place.
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(async () =>
                    {
                        // Navigate to the search results.
                        RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.ArchiveSearchListView.ToString(), UriKind.Relative));

                        // Set the context.
                        var context = new Context
                        {
                            Category = DataContainerCategoryNames.Search,
                            Breadcrumb = new BreadcrumbContext { Title = Assets.Resources.Menu_Searches },
                            Search = new SearchContext { Query = query, Category = SearchCategoryNames.Quick },
                            Help = new HelpContext { Id = OnlineHelpAspectId.SearchResults }
                        };
                        await DataContainerService.SetContextAsync(context);
                    }));
                }

                return;
            }

            // Retrieve the parent menu.
            var parentMenu = GetMenu(navigationTarget);
            if (parentMenu == null)
            {
                return;
            }

            // Signal the command to simulate the navigation event source.
            parentMenu.EventSource = navigationEventSource;
            if (parentMenu.Id == MenuNames.ArchiveFolder)
            {
                var archiveFolderFavouritesMenu = GetMenu(MenuNames.ArchiveFolderFavourite);
                var archiveFolderAllMenu = GetMenu(MenuNames.ArchiveFolderAll);
                if (archiveFolderFavouritesMenu == null || archiveFolderAllMenu == null)
                {
                    return;
                }

                // The first parameter is treated as a folder path. When the path resolves, the
                // folder itself is executed with the tree state kept and ancestors expanded. When
                // it does not, the Archive Folder root is executed expanded and the user is told
                // the folder was not found.
                if (navigationParameters.Length != 0)
                {
                    // Generate a hash traversal reference for the menu.
                    var path = navigationParameters[0].ToString();
                    var menu = ArchiveFolderService.GetMenuByPath(path);

                    // Update state for the traversal.
                    _maintainMenuState = (menu != null);
                    _maintainMenuExpandedDuringTraverse = (menu != null);
                    _maintainMenuExpanded = (menu == null);

                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ExecuteMenuCommand(menu ?? parentMenu);
                    }));
                    EnsureThatContainerIsExpanded();

                    // Check the menu was resolved.
                    if (menu == null)
                    {
                        WindowService.ShowInformation(Assets.Resources.ArchiveFoldersFavourites_FolderNotFoundTitle, Assets.Resources.ArchiveFoldersFavourites_FolderNotFoundContent);
                    }
                }
                else
                {
                    // Manually execute the parent menu, if no tree traversal is required.
                    _maintainMenuExpanded = true;
                    await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        ExecuteMenuCommand(parentMenu);
                    }));
                    EnsureThatContainerIsExpanded();
                }

                return;
            }

            // Ensure the parent menu is enabled.
            if (parentMenu.Id == MenuNames.OnlineInbox && !parentMenu.IsEnabled)
            {
                parentMenu = GetNextEnabledMenu(MenuNames.OnlineInbox);
            }

            // Manually execute the parent menu.
            if (parentMenu != null)
            {
                await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    ExecuteMenuCommand(parentMenu);
                }));
            }

            EnsureThatContainerIsExpanded();
        }

        /// <summary>
        /// Activates the menu with the target menu ID with the passed parameters.
        /// </summary>
        /// <param name="activationTarget">The target menu to activate.</param>
        /// <param name="activationParameters">The activation parametes to consider.</param>
        public void ActivateMenu(MenuNames activationTarget, params object[] activationParameters)
        {
            var menu = GetMenu(activationTarget);
            if (menu == null)
            {
                return;
            }

            // The first parameter is a lookup key. For archive folders it is resolved by id; for
            // smart tags it goes to the smart tag lookup. An unresolved key falls back to
            // activating the root menu.
            if ((menu.Id == MenuNames.ArchiveFolder || menu.Id == MenuNames.SmartTags) && activationParameters != null && activationParameters.Length != 0)
            {
                var hash = activationParameters[0].ToString();
                if (menu.Id == MenuNames.ArchiveFolder)
                {
                    var archiveFolderMenu = ArchiveFolderService.GetMenuById(hash);

                    // Update state for the traversal.
                    _maintainMenuState = archiveFolderMenu != null;
                    _maintainMenuExpandedDuringTraverse = archiveFolderMenu != null;
                    _maintainMenuExpanded = archiveFolderMenu == null;
                    _clearActiveChild = true;

                    ActivateMenu(archiveFolderMenu ?? menu);
                }
                else if (menu.Id == MenuNames.SmartTags)
                {
                    var smartTagsMenu = SearchService.GetSmartTagMenu(hash);

                    // Activate the item.
                    _maintainMenuExpanded = true;
                    _clearActiveChild = true;
                    ActivateMenu(smartTagsMenu ?? menu);
                }
            }
            else
            {
                // Activate the menu.
                _maintainMenuExpanded = true;
                _clearActiveChild = true;
                ActivateMenu(menu);
            }

            EnsureThatContainerIsExpanded();
        }

        /// <summary>
        /// Retrieves the associated menu for the passed type.
        /// </summary>
        /// <param name="id">The type of menu to resolve.</param>
        /// <returns>The resolved menu characteristics or null if the menu was not found.</returns>
        private IMenuItemViewModel GetMenu(MenuNames id)
        {
            IMenuItemViewModel menu = null;

            // Retrieve all the menu items at first and second level.
            var menus = PrimarySectionMenuItems.Union(SecondarySectionMenuItems).ToList();

            // Explore the tree for the target menu.
            foreach (var m in menus)
            {
                // Menu ids are assumed unique across both sections. The first match in section
                // order wins, searching primary roots before secondary roots and each subtree
                // depth-first.
                var mm = FlatMenuItemsHierarchy(m).FirstOrDefault(m => m.Id == id);
                if (mm != null)
                {
                    return mm;
                }
            }

            return menu;
        }

        /// <summary>
        /// Retrieves the next enabled associated menu for the passed type.
        /// </summary>
        /// <param name="id">The type of menu to resolve.</param>
        /// <returns>The resolved menu characteristics or null if the menu was not found.</returns>
        private IMenuItemViewModel GetNextEnabledMenu(MenuNames id)
        {
            // Retrieve all the menu items at first and second level.
            var menus = PrimarySectionMenuItems.Union(SecondarySectionMenuItems).ToList();

            // Explore the tree for the active child of the menu.
            var index = menus.FindIndex(m => m.Id == id) + 1;
            foreach (var m in menus.Skip(index))
            {
                if (m.IsEnabled)
                {
                    return m;
                }
            }

            return null;
        }

        /// <summary>
        /// Loads archive folder menu items.
        /// </summary>
        /// <param name="archiveFolderFavouritesMenu">The primary menu item for the favourites.</param>
        /// <param name="archiveFolderAllMenu">The primary menu item for the all.</param>
        /// <param name="aspect">The aspect to apply to the menu hierarchy.</param>
        private async Task LoadArchiveFoldersAsync(
            IMenuItemViewModel archiveFolderFavouritesMenu,
            IMenuItemViewModel archiveFolderAllMenu,
            ArchiveFolderAspectNames aspect)
        {
            try
            {
                await ArchiveFolderService.CreateMenuHierarchyAsync(
                    archiveFolderFavouritesMenu,
                    archiveFolderAllMenu,
                    menu => ArchiveFolderFavouriteMenuCommand(menu as FolderLevelMenuItemViewModel),
                    menu => ArchiveFolderMenuCommand(menu as HierarchyFolderLevelMenuItemViewModel, Assets.Resources.Menu_ArchiveFolder),
                    menu => ArchiveFolderToggleExpansionMenuCommand(menu as HierarchyFolderLevelMenuItemViewModel, Assets.Resources.Menu_ArchiveFolder),
                    menu => ArchiveFolderToggleFavouriteMenuCommand(menu as FolderLevelMenuItemViewModel, Assets.Resources.Menu_ArchiveFolder),
                    menu => ArchiveFolderToggleAspectMenuCommand(menu as AspectFolderLevelMenuItemViewModel),
                    new List<KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>>
                    {
                        new KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>(ContextMenuItemNames.ExportToJson, menu => ArchiveFolderExportContextMenuCommand(menu as HierarchyFolderLevelMenuItemViewModel)),
                        new KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>(ContextMenuItemNames.AddFavourite, menu => ArchiveFolderToggleFavouriteMenuCommand(menu as FolderLevelMenuItemViewModel, Assets.Resources.Menu_ArchiveFolder)),
                    },
                    aspect,
                    _cancellationTokenSource.Token);

                // Update the menu collections.
                SetMenuItemsForMenu(archiveFolderAllMenu, ArchiveFolderService.MenuItems);
                SetMenuItemsForMenu(archiveFolderFavouritesMenu, ArchiveFolderService.FavouriteFoldersMenuItems);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"NavigationService.LoadArchiveFoldersAsync - {ex}");
                }
            }
        }

        /// <summary>
        /// Loads smart tags menu items.
        /// </summary>
        /// <param name="smartTagsMenu">The primary menu item for the smart tags.</param>
        private async Task LoadSmartTagsAsync(IMenuItemViewModel smartTagsMenu)
        {
            try
            {
                // Create the cache and UI the hierarchy.
                await SearchService.LoadSmartTagMenuItemsAsync(
                    smartTagsMenu,
                    menu => SmartTagMenuCommand(menu as ThirdLevelMenuItemViewModel, Assets.Resources.Menu_SmartTags),
                    new List<KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>>
                    {
                        new KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>(ContextMenuItemNames.SmartTagExport, menu => SmartTagExportContextMenuCommand(menu as ThirdLevelMenuItemViewModel)),
                    },
                    _cancellationTokenSource.Token);

                // Update the menu collection.
                SetMenuItemsForMenu(smartTagsMenu, SearchService.SmartTagMenuItems);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"NavigationService.LoadSmartTagsAsync - {ex}");
                }
            }
        }

        /// <summary>
        /// Load on hold summaries task.
        /// </summary>
        /// <param name="type">Type of on hold items to update.</param>
        /// <param name="onHoldMenu">Menu to update with updated counts.</param>
        private async Task LoadOnHoldSummariesAsync(OnHoldType type, ThirdLevelMenuItemViewModel onHoldMenu)
        {
            try
            {
                // Get and set count.
                var onHoldCount = await MessageService.GetOnHoldItemsCountAsync(type, _cancellationTokenSource.Token);
                onHoldMenu.Summary = $"{onHoldCount}";
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"NavigationService.LoadOnHoldSummariesAsync - {ex}");
                }
            }
        }

        /// <summary>
        /// Adds the passed menu items to the passed section collection.
        /// </summary>
        /// <param name="sectionMenuItems">The collection to add the menu items to.</param>
        /// <param name="menuItems">The menu items to add the section collection.</param>
        private void AddMenuToSectionMenuItems(ObservableCollection<IMenuItemViewModel> sectionMenuItems, ObservableCollection<IMenuItemViewModel> menuItems)
        {
            // Add the collection for the section.
            sectionMenuItems.AddRange(menuItems);

            // Mark the position of the items, flagging a single item or the first and last items.
            if (sectionMenuItems.Count == 1)
            {
                sectionMenuItems.First().Position = MenuItemPositionNames.Single;
            }
            else if (sectionMenuItems.Any())
            {
                sectionMenuItems.ToList().ForEach(m => m.Position = MenuItemPositionNames.Other);
                sectionMenuItems.First().Position = MenuItemPositionNames.First;
                sectionMenuItems.Last().Position = MenuItemPositionNames.Last;
            }
        }

        /// <summary>
        /// Adds the passed menu items to the passed menu item parent collection.
        /// </summary>
        /// <param name="menu">The parent menu item to add the collection to.</param>
        /// <param name="menuItems">The menu items to add the section collection.</param>
        private void SetMenuItemsForMenu(IMenuItemViewModel menu, ObservableCollection<IMenuItemViewModel> menuItems)
        {
            // Add the collection.
            menu.MenuItems = menuItems;
            foreach (var item in menuItems)
            {
                item.Parent = menu;
            }

            // Mark the position of the items, flagging a single item or the first and last items.
            if (menu.MenuItems.Count == 1)
            {
                menu.MenuItems.First().Position = MenuItemPositionNames.Single;
            }
            else if (menu.MenuItems.Any())
            {
                menu.MenuItems.ToList().ForEach(m => m.Position = MenuItemPositionNames.Other);
                menu.MenuItems.First().Position = MenuItemPositionNames.First;
                menu.MenuItems.Last().Position = MenuItemPositionNames.Last;
            }
        }

        /// <summary>
        /// Resets the archive folder filter.
        /// </summary>
        private void ResetArchiveFolderFilter()
        {
            var archiveFolderFilterMenu = GetMenu(MenuNames.ArchiveFolderFilter) as FilterLevelMenuItemViewModel;
            if (archiveFolderFilterMenu == null)
            {
                return;
            }

            // This clears both the text and the result list. Stale matches from another account or
            // a lost connection are never shown.
            archiveFolderFilterMenu.Filter = null;
            archiveFolderFilterMenu.MenuItems = new ObservableCollection<IMenuItemViewModel>();
        }

        /// <summary>
        /// Executes the container command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        private async void ContainerMenuCommand(IMenuItemViewModel menu)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Generate an analytic.
            AnalyticsData analyticsData = null;

            // Generate a title for the related container.
            var title = menu.Title;

            // Orientate on the event source and menu for manual user interactions.
            // Do not consider expand calls.
            if (menu.EventSource == NavigationEventSource.Primary ||
                menu.EventSource == NavigationEventSource.Secondary)
            {
                switch (menu.Id)
                {
                    case MenuNames.OnlineInbox:
                        analyticsData = new AnalyticsData(menu.EventSource == NavigationEventSource.Primary ? AnalyticEvents.SidePanelContainerExpandInbox : AnalyticEvents.InboxView, title);
                        break;
                    case MenuNames.SentItem:
                        analyticsData = new AnalyticsData(menu.EventSource == NavigationEventSource.Primary ? AnalyticEvents.SidePanelContainerExpandSentItems : AnalyticEvents.SentItemsView, title);
                        break;
                    case MenuNames.OnHold:
                        analyticsData = new AnalyticsData(menu.EventSource == NavigationEventSource.Primary ? AnalyticEvents.SidePanelContainerExpandOnHoldItems : AnalyticEvents.OnHoldItemsView, title);
                        break;
                    case MenuNames.ManagedSenders:
                        analyticsData = new AnalyticsData(menu.EventSource == NavigationEventSource.Primary ? AnalyticEvents.SidePanelContainerExpandManagedSenders : AnalyticEvents.ManagedSendersView, title);
                        break;
                    case MenuNames.BouncedRejected:
                        analyticsData = new AnalyticsData(AnalyticEvents.BouncedRejectedView, title);
                        break;
                    case MenuNames.Lfs:
                        analyticsData = new AnalyticsData(menu.EventSource == NavigationEventSource.Primary ? AnalyticEvents.SidePanelContainerExpandLargeFileSend : AnalyticEvents.LargeFileSendView, title);
                        break;
                }
            }

            // Make the analytic request.
            if (analyticsData != null)
            {
                // Analytics.
                await AnalyticService.TrackAsync(analyticsData);
            }

            // Select the row.
            ActivateMenu(menu);

            // Ensure the command applies only to folder, smart tag and messages.
            if (menu.Id == MenuNames.ArchiveFolder ||
                menu.Id == MenuNames.SmartTags ||
                menu.Id == MenuNames.Messages)
            {
                // Activate the search context when the parent menu (no children) is clicked or the expander is toggled.
                if (!menu.IsChildSelected && menu.State != MenuItemStateNames.Collapsed)
                {
                    // Initialise for context activation.
                    var category = DataContainerCategoryNames.OnlineInbox;
                    var searchCategory = SearchCategoryNames.Recent;
                    var helpCategory = OnlineHelpAspectId.Default;

                    switch (menu.Id)
                    {
                        // Retrieve the link to the archive folder menu.
                        case MenuNames.ArchiveFolder:
                            category = DataContainerCategoryNames.ArchiveFolder;
                            helpCategory = OnlineHelpAspectId.SearchArchiveFolderOrSmartTag;
                            analyticsData = new AnalyticsData(menu.EventSource == NavigationEventSource.Primary ? AnalyticEvents.SidePanelContainerExpandArchiveFolder : AnalyticEvents.ArchiveFolderView, title);
                            break;
                        // Retrieve the link to the smart tag menu.
                        case MenuNames.SmartTags:
                            category = DataContainerCategoryNames.SmartTag;
                            searchCategory = SearchCategoryNames.SmartTag;
                            helpCategory = OnlineHelpAspectId.SmartTagsSearchResults;
                            analyticsData = new AnalyticsData(AnalyticEvents.SmartTagsView, title);
                            break;
                        // Retrieve the link to the search searches menu.
                        case MenuNames.Searches:
                            category = DataContainerCategoryNames.Search;
                            searchCategory = SearchCategoryNames.SmartSearch;
                            helpCategory = OnlineHelpAspectId.SearchResults;
                            break;
                        // Retrieve the link to the search messages menu.
                        case MenuNames.Messages:
                            category = DataContainerCategoryNames.Search;
                            searchCategory = SearchCategoryNames.SmartSearch;
                            helpCategory = OnlineHelpAspectId.SearchResults;
                            break;
                    }

                    // Navigate to the active container.
                    RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.ArchiveSearchListView.ToString(), UriKind.Relative));

                    // Set the context.
                    var activeContext = new Context
                    {
                        Category = category,
                        Search = new SearchContext(),
                        Help = new HelpContext { Id = helpCategory },
                        Analytics = analyticsData
                    };

                    // Archive folder contexts leave the search category unset and are identified
                    // by the folder context instead.
                    if (menu.Id != MenuNames.ArchiveFolder)
                    {
                        activeContext.Search.Category = searchCategory;
                    }

                    // The root's own title is used as the breadcrumb only when it has no
                    // remembered child. Otherwise the child's view owns the breadcrumb.
                    if (!ActiveMenuForMenu.ContainsKey(menu))
                    {
                        activeContext.Breadcrumb = new BreadcrumbContext { Title = menu.Title };
                    }

                    await DataContainerService.SetContextAsync(activeContext);
                }
            }
        }

        /// <summary>
        /// Executes the default command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        /// <param name="viewName">The view name to activate.</param>
        /// <param name="context">The context to share with the views.</param>
        private async void DefaultMenuCommand(IMenuItemViewModel menu, string viewName, Context context)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Select the row.
            menu.EventSource = NavigationEventSource.Secondary;
            ActivateMenu(menu);

            // Update the DataContext in the container.
            RegionManager.RequestNavigate("ContentRegion", new Uri(viewName, UriKind.Relative));

            // Set the context.
            await DataContainerService.SetContextAsync(context);
        }

        /// <summary>
        /// Executes the smart tag command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        /// <param name="baseBreadcrumb">The base breadcrumb to use.</param>
        private async void SmartTagMenuCommand(ThirdLevelMenuItemViewModel menu, string baseBreadcrumb)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Activate the item.
            ActivateMenu(menu);

            // Update the DataContext in the central container area.
            var query = (IQuery)menu.Data;
            // An unnamed smart tag gets a generated description so the breadcrumb is never blank.
            var name = !string.IsNullOrWhiteSpace(query.Name)
                ? query.Name
                : new MuseQueryDescriber().GenerateName(query);

            // Update the DataContext in the container.
            RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.ArchiveSearchListView.ToString(), UriKind.Relative));

            // Set the context.
            var context = new Context
            {
                Category = DataContainerCategoryNames.SmartTag,
                Breadcrumb = new BreadcrumbContext { Title = $"{baseBreadcrumb} > {name}" },
                Search = new SearchContext { Category = SearchCategoryNames.SmartTag, Query = query },
                Help = new HelpContext { Id = OnlineHelpAspectId.SmartTagsSearchResults }
            };
            await DataContainerService.SetContextAsync(context);
        }

        /// <summary>
        /// Execute a smart tag context menu command.
        /// </summary>
        private async void SmartTagExportContextMenuCommand(ThirdLevelMenuItemViewModel menu)
        {
            try
            {
                // Validate
                if (menu == null)
                {
                    return;
                }

                // Ensure there is something to export.
                var query = (IQuery)menu.Data;
                if (!await SearchService.QueryHasItemsAsync(query))
                {
                    WindowService.ShowWarning(Assets.Resources.ContextMenu_SmartTag_Export, Assets.Resources.ContextMenu_SmartTag_NoItemsToExport);
                    return;
                }

                // Each export gets its own token source, handed to the panel, so closing the panel
                // cancels just this fetch.
                var cancellationTokenSource = new CancellationTokenSource();
                var tokenFetchTask = SearchService.GetTokenListAsync(query, cancellationTokenSource.Token);
                await ExportSlidingPanelUpdateData(tokenFetchTask, cancellationTokenSource);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"NavigationService.SmartTagExportContextMenuCommand - {ex}");
                }
            }
        }

        /// <summary>
        /// Executes the archive folder command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        /// <param name="baseBreadcrumb">The base breadcrumb to use.</param>
        private async void ArchiveFolderMenuCommand(HierarchyFolderLevelMenuItemViewModel menu, string baseBreadcrumb)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Update state for the traversal.
            _maintainMenuState = true;

            // Force re-activation.
            ActivateMenu(menu);

            // Update the DataContext in the central container area.
            var archiveFolder = (ArchiveFoldersFolder)menu.Data;

            // Update the DataContext in the container.
            RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.ArchiveSearchListView.ToString(), UriKind.Relative));

            // Set the context.
            var context = new Context
            {
                Category = DataContainerCategoryNames.ArchiveFolder,
                Breadcrumb = new BreadcrumbContext { Title = $"{baseBreadcrumb} > {menu.Path.Replace(">", " > ")}" },
                ArchiveFolder = new ArchiveFolderContext { Id = archiveFolder.Id, ListAspect = SettingsService.SettingsData.ListAspect },
                Help = new HelpContext { Id = OnlineHelpAspectId.SearchArchiveFolderOrSmartTag }
            };
            await DataContainerService.SetContextAsync(context);
        }

        /// <summary>
        /// Executes the archive folder command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        /// <param name="filter">The filter value to consider.</param>
        private async void ArchiveFolderFilterMenuCommand(FilterLevelMenuItemViewModel menu, string filter)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Setup the bound items.
            menu.State = MenuItemStateNames.Expanded;
            menu.MenuItems = new ObservableCollection<IMenuItemViewModel>();
            if (string.IsNullOrWhiteSpace(filter))
            {
                return;
            }

            // Setup the target filter menu.
            var archiveFolderFilterMenu = GetMenu(MenuNames.ArchiveFolderAll);
            if (archiveFolderFilterMenu == null)
            {
                return;
            }

            // Initialise the task.
            _archiveFolderFilterTask.Initialize();

            // Generate the matching flattened hierarchy.
            var flattenedHierarchy = FlatMenuItemsHierarchy(archiveFolderFilterMenu)
                .Where(m => m is HierarchyFolderLevelMenuItemViewModel && m.Title.ToLower().Contains(filter.ToLower()))
                .ToList();

            // Update all the items in the collection asynchronously.
            flattenedHierarchy.ForEach(item =>
            {
                // Filter the item.
                var folder = item as HierarchyFolderLevelMenuItemViewModel;
                // The variable is declared before the initializer because the commands capture it.
                // The lambdas see the finished item when they run.
                FilterFolderLevelMenuItemViewModel filterItem = null;
                filterItem = new FilterFolderLevelMenuItemViewModel
                {
                    Id = MenuNames.UnSet,
                    Title = folder.Title,
                    IsFavourite = folder.IsFavourite,
                    Data = folder.Data,
                    Category = MenuCategoryNames.ArchiveFolder,
                    Section = MenuSectionNames.Primary,
                    IsVisible = true,
                    IsEnabled = true,
                    Parent = menu,
                    Path = folder.Path,
                    Command = new DelegateCommand(() => ArchiveFolderFavouriteMenuCommand(filterItem)),
                    SecondaryCommand = new DelegateCommand(() => ArchiveFolderToggleFavouriteMenuCommand(filterItem, Assets.Resources.Menu_ArchiveFolder))
                };

                // Add the item.
                _archiveFolderFilterTask.Add(filterItem);
            });

            // Matches are pushed into the bound collection in batches of 40, so large trees do not
            // add every item in one UI update.
            await _archiveFolderFilterTask.UpdateAsync(menu.MenuItems, 40);
        }

        /// <summary>
        /// Executes the archive folder favourite command for the passed menu.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        private void ArchiveFolderFavouriteMenuCommand(FolderLevelMenuItemViewModel menu)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Retrieve the target menu.
            var targetMenu = ArchiveFolderService.GetMenuByPath(menu.Path);
            if (targetMenu == null)
            {
                WindowService.ShowInformation(Assets.Resources.ArchiveFoldersFavourites_FolderNotFoundTitle, Assets.Resources.ArchiveFoldersFavourites_FolderNotFoundContent);
                return;
            }

            // Update state for the traversal.
            _maintainMenuState = true;
            _maintainMenuExpandedDuringTraverse = true;
            _preventRecursiveChildActivation = true;

            // Activate the folder menu instead.
            ExecuteMenuCommand(targetMenu);
        }

        /// <summary>
        /// Executes the archive folder aspect command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        private async void ArchiveFolderToggleAspectMenuCommand(AspectFolderLevelMenuItemViewModel menu)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            try
            {
                // Update the setting.
                SettingsService.ToggleAspect(ArchiveFolderAspectContainerNames.Tree);
                await SettingsService.SavePreferencesAsync(_cancellationTokenSource.Token);

                // Update the menu.
                menu.Aspect = SettingsService.SettingsData.TreeAspect;

                // Refresh the folders with the aspect.
                var archiveFolderFavouritesMenu = GetMenu(MenuNames.ArchiveFolderFavourite);
                var archiveFolderAllMenu = GetMenu(MenuNames.ArchiveFolderAll);
                await LoadArchiveFoldersAsync(archiveFolderFavouritesMenu, archiveFolderAllMenu, SettingsService.SettingsData.TreeAspect);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"NavigationService.ArchiveFolderToggleAspectMenuCommand - {ex}");
                }
            }
        }

        /// <summary>
        /// Executes the archive folder toggle expand/collapse command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        /// <param name="baseBreadcrumb">The base breadcrumb to use.</param>
        private void ArchiveFolderToggleExpansionMenuCommand(HierarchyFolderLevelMenuItemViewModel menu, string baseBreadcrumb)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            menu.State = menu.State == MenuItemStateNames.Expanded ? MenuItemStateNames.Collapsed : MenuItemStateNames.Expanded;

            // Activate the folder when it is collapsed.
            if (menu.State == MenuItemStateNames.Collapsed)
            {
                // Refresh the menu command.
                ArchiveFolderMenuCommand(menu, baseBreadcrumb);
            }
        }

        /// <summary>
        /// Executes the archive folder toggle favourite command for the passed menu for the online items.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        /// <param name="baseBreadcrumb">The base breadcrumb to use.</param>
        private void ArchiveFolderToggleFavouriteMenuCommand(FolderLevelMenuItemViewModel menu, string baseBreadcrumb)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Toggle and persist the folder in the favourites.
            var archiveFolderFavouritesMenu = GetMenu(MenuNames.ArchiveFolderFavourite);
            ArchiveFolderService.ToggleFavoriteFolderMenuItem(
                menu,
                archiveFolderFavouritesMenu,
                m => ArchiveFolderFavouriteMenuCommand(m as FolderLevelMenuItemViewModel),
                m => ArchiveFolderToggleFavouriteMenuCommand(m as FolderLevelMenuItemViewModel, Assets.Resources.Menu_ArchiveFolder));
        }

        /// <summary>
        /// Executes the archive folder command for the passed menu.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        private async void ArchiveFolderExportContextMenuCommand(HierarchyFolderLevelMenuItemViewModel menu)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            try
            {
                // Ensure there is something to export.
                var folderId = ((ArchiveFoldersFolder)menu.Data).Id;
                if (!await ArchiveFolderService.FolderHasItemsAsync(folderId, ArchiveFolderAspectNames.Full))
                {
                    WindowService.ShowWarning(Assets.Resources.ContextMenu_ArchiveFolder_Export, Assets.Resources.ContextMenu_ArchiveFolder_NoItemsToExport);
                    return;
                }

                var cancellationTokenSource = new CancellationTokenSource();
                var tokenFetchTask = ArchiveFolderService.GetTokenListAsync(folderId, ArchiveFolderAspectNames.Full, cancellationTokenSource.Token);
                await ExportSlidingPanelUpdateData(tokenFetchTask, cancellationTokenSource);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"NavigationService.ArchiveFolderExportContextMenuCommand - {ex}");
                }
            }
        }

        /// <summary>
        /// Triggers the export sliding panel and updates it.
        /// </summary>
        /// <param name="tokenFetchTask">The task to fetch the tokens.</param>
        /// <param name="cancellationTokenSource">The cancellation token source.</param>
        private async Task ExportSlidingPanelUpdateData(Task<IEnumerable<string>> tokenFetchTask, CancellationTokenSource cancellationTokenSource)
        {
            // Activate an indeterminate progress bar and form.
            var activateRequest = new ActivateSlidingPanel<IEnumerable<string>>
            {
                ViewName = ViewNames.ExportView,
                IsExpanded = true,
                IsDataLoading = true,
                LoadingDataMessage = Assets.Resources.BusyIndicatorTooltip,
                ExternalCancellationTokenSource = cancellationTokenSource
            };
            EventAggregator.GetEvent<ActivateSlidingPanelEvent<IEnumerable<string>>>().Publish(activateRequest);

            // Retrieve the token list.
            var tokens = await tokenFetchTask;
            // If the user cancelled while tokens were loading, the panel is not updated with data.
            if (!cancellationTokenSource.IsCancellationRequested)
            {
                // Change the status of the export panel.
                activateRequest.IsDataLoading = false;
                // ResetContent is false so the second publish updates the open panel instead of
                // rebuilding it.
                activateRequest.ResetContent = false;

                // Provide the updated view model.
                activateRequest.Data = tokens;
                EventAggregator.GetEvent<ActivateSlidingPanelEvent<IEnumerable<string>>>().Publish(activateRequest);
            }
        }

        /// <summary>
        /// Attempts to execute the command for the passed menu.
        /// If the command cannot be executed, no exeption is thrown.
        /// </summary>
        /// <param name="menu">The menu to consider.</param>
        private void ExecuteMenuCommand(IMenuItemViewModel menu)
        {
            // Validate
            if (menu == null)
            {
                // Callers must pass a menu. Navigation paths check for null before reaching this.
                throw new ArgumentNullException(nameof(menu), @"The menu cannot be null.");
            }

            // Invalidate any commands.
            CommandManager.InvalidateRequerySuggested();

            // Attempt to execute the command.
            if (menu.Command?.CanExecute(menu.CommandParameter) == true)
            {
                menu.Command?.Execute(menu.CommandParameter);
            }
        }

        /// <summary>
        /// Retrieves the active menu for the passed section.
        /// </summary>
        /// <param name="section">A menu section.</param>
        /// <returns>The active menu item for the section or null if no menu is active for the given section.</returns>
        private IMenuItemViewModel GetActiveMenuForSection(MenuSectionNames section)
        {
            if (ActiveMenuForSection == null || !ActiveMenuForSection.ContainsKey(section))
            {
                return null;
            }

            return ActiveMenuForSection[section];
        }

       /// <summary>
       /// Retrieves the active child menu for the passed menu.
       /// </summary>
       /// <param name="menu">A menu to consider.</param>
       /// <returns>The active child menu item for the section or null if no menu is active for the given section.</returns>
        private IMenuItemViewModel GetActiveMenuForMenu(IMenuItemViewModel menu)
        {
            if (ActiveMenuForMenu == null || !ActiveMenuForMenu.ContainsKey(menu))
            {
                return null;
            }

            return ActiveMenuForMenu[menu];
        }

        /// <summary>
        /// Updates the hierarchy tracking and selects the default item.
        /// </summary>
        /// <param name="menu">The menu to activate.</param>
        private void ActivateMenu(IMenuItemViewModel menu)
        {
            // Validate
            if (menu == null)
            {
                throw new ArgumentNullException(nameof(menu), @"The menu cannot be null.");
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("ActivateMenu(" + menu.Title + @")...");
            }

            // Check whether the child should be cleared.
            var activeChild = GetActiveMenuForMenu(menu);
            // The active child is read before the flag is checked. This lets normal activation
            // re-execute the child that was selected when the parent was last used.
            if (_clearActiveChild)
            {
                ActiveMenuForMenu.Remove(menu);
                // Clearing the flag only affects this activation. Dropping the remembered child
                // here means the parent will not replay its last selected child below. It falls
                // back to the first enabled child, or to nothing for archive folder, search and
                // smart tag menus.
                activeChild = null;
            }

            // Identify the related menu items.
            var sectionMenuItems = (menu.Section == MenuSectionNames.Primary) ? PrimarySectionMenuItems : SecondarySectionMenuItems;

            // Reset the active hierarchy in the main section regardless.
            foreach (var m in sectionMenuItems)
            {
                m.IsSelected = false;
                m.IsChildSelected = false;

                // Fix the state of the children.
                FlatMenuItemsHierarchy(m).ToList().ForEach(m =>
                {
                    m.IsSelected = false;
                    m.IsChildSelected = false;
                });
            }

            // Activate the new menu.
            menu.IsSelected = true;
            ActiveSection = menu.Section;
            // This keeps exactly one active menu per section. ExecuteActiveMenuAsync and
            // ChangeContainerState use this entry to restore the user's place.
            if (GetActiveMenuForSection(menu.Section) == null)
            {
                ActiveMenuForSection.Add(menu.Section, menu);
            }
            else
            {
                ActiveMenuForSection[menu.Section] = menu;
            }

            // Traverse the hierarchy from parent to child to reconstruct the active edge. 
            // Do not expand as this is calculated in the next if statement.
            if (menu.Parent != null)
            {
                // For child menus, the active edge is recorded first without expanding. Whether
                // the parents expand is decided by the branch further down, depending on the
                // menu's own state and the traversal flags.
                TraverseHierarchy(menu, false);
            }

            // Parent menu.
            if (menu.Parent == null)
            {
                // Toggle the expanded status of the menu control.
                if (ContainerState == NavigationContainerStateNames.Compacted)
                {
                    // Check if there are children menu items.
                    if (menu.MenuItems != null && menu.MenuItems.Count > 0)
                    {
                        // Activate the menu.
                        ChangeContainerState();
                        menu.State = MenuItemStateNames.Expanded;

                        // Honour children activation.
                        _maintainMenuExpanded = true;
                        if (activeChild != null)
                        {
                            // Manually execute it now.
                            activeChild.EventSource = NavigationEventSource.Execute;
                            ExecuteMenuCommand(activeChild);
                        }
                        else if (menu.Id != MenuNames.ArchiveFolder && menu.Id != MenuNames.Searches && menu.Id != MenuNames.SmartTags)
                        {
                            // Find the first enabled item to non-ArchiveFolder menus.
                            menu.EventSource = NavigationEventSource.Execute;
                            var firstMenuItem = menu.MenuItems.FirstOrDefault(m => m.IsEnabled && m.IsVisible);
                            firstMenuItem.EventSource = NavigationEventSource.Execute;
                            ExecuteMenuCommand(firstMenuItem);
                        }
                    }
                }
                else
                {
                    // _maintainMenuExpanded turns a toggle into a forced expand. Programmatic
                    // navigation sets it so that repeating a navigation never collapses the
                    // target.
                    if (_maintainMenuExpanded)
                    {
                        menu.State = MenuItemStateNames.Expanded;
                    }
                    else
                    {
                        menu.State = menu.State == MenuItemStateNames.Expanded ? MenuItemStateNames.Collapsed : MenuItemStateNames.Expanded;
                    }

                    // Protect against menu hierarchy traversal.
                    _maintainMenuExpanded = true;
                    if (menu.State == MenuItemStateNames.Expanded && menu.MenuItems != null && menu.MenuItems.Count > 0)
                    {
                        // Honour active children when expanding the parent.
                        if (activeChild != null)
                        {
                            // Manually execute it now.
                            activeChild.EventSource = NavigationEventSource.Execute;
                            ExecuteMenuCommand(activeChild);
                        }
                        else if (menu.Id != MenuNames.ArchiveFolder && menu.Id != MenuNames.Searches && menu.Id != MenuNames.SmartTags)
                        {
                            // Find the first enabled item to non-ArchiveFolder menus.
                            menu.EventSource = NavigationEventSource.Execute;
                            var firstMenuItem = menu.MenuItems.FirstOrDefault(m => m.IsEnabled && m.IsVisible);
                            firstMenuItem.EventSource = NavigationEventSource.Execute;
                            ExecuteMenuCommand(firstMenuItem);
                        }
                    }
                }
            }
            // Child menu.
            else
            {
                if (menu.MenuItems != null && menu.MenuItems.Count > 0)
                {
                    if (_maintainMenuExpanded)
                    {
                        menu.State = MenuItemStateNames.Expanded;
                    }
                    else if (!_maintainMenuState)
                    {
                        menu.State = menu.State == MenuItemStateNames.Expanded ? MenuItemStateNames.Collapsed : MenuItemStateNames.Expanded;
                    }

                    if (menu.State == MenuItemStateNames.Expanded)
                    {
                        // Check this is not a folder item as these items do not recursively activate distinct items.
                        if (menu is FolderLevelMenuItemViewModel)
                        {
                            // Folder menus do not keep a remembered child of their own. The entry
                            // is removed before and after expansion so that only the explicit
                            // traversal below records the selection path.
                            ActiveMenuForMenu.Remove(menu);

                            // Do not execute the active child if recursive activation is signaled inappropiately.
                            if (!_preventRecursiveChildActivation && !_maintainMenuState && activeChild != null)
                            {
                                // Manually execute it now.
                                var activeChildMenu = GetActiveMenuForMenu(activeChild);
                                if (activeChildMenu == null)
                                {
                                    // Leaf folder menus are re-executed with the state preserved
                                    // rather than toggled. This keeps their current expand state
                                    // while the selection moves to them.
                                    _maintainMenuExpanded = false;
                                    _maintainMenuState = true;
                                    ExecuteMenuCommand(activeChild);
                                }
                                else
                                {
                                    // The active child has its own remembered descendant.
                                    // Activating it directly, instead of running its command, lets
                                    // the recursion continue down to that descendant without
                                    // re-running view navigation at each level.
                                    ActivateMenu(activeChild);
                                }
                            }
                        }
                        else
                        {
                            // Honour children activation.
                            _maintainMenuExpanded = true;
                            if (activeChild != null)
                            {
                                // Favourites and All Folders can hold deep folder trees. When the
                                // remembered child has its own active descendant, activation
                                // recurses so the full path is restored. Otherwise the child's
                                // command runs.
                                if (menu.Id == MenuNames.ArchiveFolderFavourite || menu.Id == MenuNames.ArchiveFolderAll)
                                {
                                    // Allow Outlook folders to be routed.
                                    var activeChildMenu = GetActiveMenuForMenu(activeChild);
                                    if (activeChildMenu == null)
                                    {
                                        ExecuteMenuCommand(activeChild);
                                    }
                                    else
                                    {
                                        ActivateMenu(activeChild);
                                    }
                                }
                                else
                                {
                                    // Manually execute it now.
                                    ExecuteMenuCommand(activeChild);
                                }
                            }
                            else if (menu.Id != MenuNames.ArchiveFolderFavourite && menu.Id != MenuNames.ArchiveFolderAll)
                            {
                                // Find the first enabled item.
                                var firstMenuItem = menu.MenuItems.FirstOrDefault(m => m.IsEnabled && m.IsVisible);
                                ExecuteMenuCommand(firstMenuItem);
                            }
                        }

                        // This walks up from an expanded child to every ancestor, marking each as
                        // IsChildSelected and recording this menu as the ancestor's active child.
                        // This is what later lets ExecuteActiveMenuAsync and ActivateMenu replay
                        // the path.
                        TraverseHierarchy(menu, true);
                    }
                    else
                    {
                        // Check this is not a folder item as these items do not recursively activate distinct items.
                        if (menu is FolderLevelMenuItemViewModel)
                        {
                            ActiveMenuForMenu.Remove(menu);
                        }

                        // For a collapsed child, parents are expanded only when a caller
                        // explicitly requested it through _maintainMenuExpandedDuringTraverse, for
                        // example when navigating to a folder by path. An ordinary collapse click
                        // leaves the ancestors as they are.
                        TraverseHierarchy(menu, _maintainMenuExpandedDuringTraverse);
                    }
                }
                else
                {
                    // Check this is not a folder item as these items do not recursively activate distinct items.
                    if (menu is FolderLevelMenuItemViewModel)
                    {
                        ActiveMenuForMenu.Remove(menu);
                    }

                    // Leaf items always expand their ancestors, so a selected leaf is never hidden
                    // inside a collapsed parent.
                    TraverseHierarchy(menu, true);
                }
            }

            // Reset the menu expanded state.
            _maintainMenuExpanded = false;

            // Reset the menu state.
            _maintainMenuState = false;

            // Reset the menu expanded state.
            _maintainMenuExpandedDuringTraverse = false;

            // Reset recursive child ativation.
            _preventRecursiveChildActivation = false;

            // Reset the clear of active children.
            _clearActiveChild = false;

            // Collapse the other menu item and it's children.
            var tm = sectionMenuItems.FirstOrDefault(m => !object.Equals(m.Category, menu.Category) && m.State == MenuItemStateNames.Expanded);
            if (tm != null)
            {
                tm.State = MenuItemStateNames.Collapsed;
            }
        }

        /// <summary>
        /// Returns a flattened hierarchy of the current menu including any children.
        /// </summary>
        /// <param name="menu">The reference menu item to consider for flattening.</param>
        /// <returns>A flattened hierarchy of the current menu including any children.</returns>
        protected IEnumerable<IMenuItemViewModel> FlatMenuItemsHierarchy(IMenuItemViewModel menu)
        {
            if (menu == null)
            {
                yield break;
            }


            yield return menu;
            if (menu.MenuItems == null)
            {
                yield break;
            }

            foreach (var innerItem in menu.MenuItems.ToList())
            {
                foreach (var flatChild in FlatMenuItemsHierarchy(innerItem))
                {
                    yield return flatChild;
                }
            }
        }

        /// <summary>
        /// Traverses the hierarchy from the current menu to the root parent to reconstruct the hierarchy.
        /// </summary>
        /// <param name="menu">The current menu being activated.</param>
        /// <param name="expand">Whether parent menu items should be updated to the expanded state.</param>
        private void TraverseHierarchy(IMenuItemViewModel menu, bool expand)
        {
            // Validate
            if (menu == null)
            {
                return;
            }

            // Go to the parent node.
            if (menu.Parent != null)
            {
                // Update  the current menu.
                if (expand)
                {
                    menu.Parent.State = MenuItemStateNames.Expanded;
                }

                menu.Parent.IsChildSelected = true;
                // Add is used on the first visit and the indexer afterwards. Either way the parent
                // ends up with exactly one remembered child, the most recent one.
                if (GetActiveMenuForMenu(menu.Parent) == null)
                {
                    ActiveMenuForMenu.Add(menu.Parent, menu);
                }
                else
                {
                    // Update the active menu for the parent node.
                    ActiveMenuForMenu[menu.Parent] = menu;
                }

                TraverseHierarchy(menu.Parent, expand);
            }
        }

        /// <summary>
        /// Updates the hierarchy menu items.
        /// </summary>
        private async Task UpdateHierarchyAsync()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("UpdateHierarchyAsync()");
            }

            // Set a start time for performance monitoring.
            var startTime = DateTime.Now;

            // Reset.
            IsHierarchyLoaded = false;

            // Initialise the relevant menu items.
            var archiveFolderFavouritesMenu = GetMenu(MenuNames.ArchiveFolderFavourite);
            var archiveFolderAllMenu = GetMenu(MenuNames.ArchiveFolderAll);
            var smartTagsMenu = GetMenu(MenuNames.SmartTags);
            var onHoldPersonalMenu = GetMenu(MenuNames.OnHoldPersonal);
            var onHoldModeratedMenu = GetMenu(MenuNames.OnHoldModerated);
            // If any container is missing, the hierarchy has not been created and nothing is
            // loaded.
            if (archiveFolderFavouritesMenu == null ||
                archiveFolderAllMenu == null ||
                smartTagsMenu == null ||
                onHoldPersonalMenu == null ||
                onHoldModeratedMenu == null)
            {
                return;
            }

            // To avoid triggering container commands.
            onHoldPersonalMenu.EventSource = NavigationEventSource.Secondary;
            onHoldModeratedMenu.EventSource = NavigationEventSource.Secondary;

            // Unset the active item for the container menu types.
            ActiveMenuForMenu
                .Where(m =>
                    m.Key.Category == MenuCategoryNames.ArchiveFolder ||
                    m.Key.Category == MenuCategoryNames.Searches ||
                    m.Key.Category == MenuCategoryNames.SmartTags)
                .ToList()
                    .ForEach(a => ActiveMenuForMenu.Remove(a.Key));

            // Authentication is mandatory except for information hierarchies
            if (!AuthenticationService.IsAuthenticated)
            {
                return;
            }

            // Load items into the menu components.
            try
            {
                // The four loads run concurrently. Each loader catches its own failures, so one
                // failing loader does not stop the others, and the hierarchy is still marked as
                // loaded.
                await Task.WhenAll(
                    LoadArchiveFoldersAsync(archiveFolderFavouritesMenu, archiveFolderAllMenu, SettingsService.SettingsData.TreeAspect),
                    LoadSmartTagsAsync(smartTagsMenu),
                    LoadOnHoldSummariesAsync(OnHoldType.Personal, onHoldPersonalMenu as ThirdLevelMenuItemViewModel),
                    LoadOnHoldSummariesAsync(OnHoldType.Moderated, onHoldModeratedMenu  as ThirdLevelMenuItemViewModel));

                // Update the hierarchy.
                IsHierarchyLoaded = true;
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"Failed to update the menu hierarchy - {ex}");
                }

                // Update the hierarchy.
                IsHierarchyLoaded = false;
            }

            // Compute the duration of this method.
            var duration = DateTime.Now - startTime;
            if (Log.IsDebugEnabled)
            {
                // Log the duration in the log file.
                Log.Debug("{0}: UpdateHierarchyAsync: completed in {1} ms.", "PERF", duration.TotalMilliseconds);
            }
        }

        /// <summary>
        /// Dispose of the task and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose of managed and unmanaged resources.
            Dispose(true);
        }

        /// <summary>
        /// Dispose of the managed and unmanaged resources.
        /// </summary>
        /// <param name="disposeUnmanaged">Any unmanaged resources.</param>
        private void Dispose(bool disposeUnmanaged)
        {
            // Attempt to cancel any outstanding operations.
            _cancellationTokenSource.Cancel();

            // Dispose of managed resources.
            _archiveFolderFilterTask.Dispose();
        }

        /// <summary>
        /// Creates the hierarchy.
        /// </summary>
        public void CreateHierarchy()
        {
            var caps = Evrania.Services.Outlook.Extension.Server.ServiceAgent.Instance.GetCapabilities();

            // Reset the active menus.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                PrimarySectionMenuItems.Clear();
                SecondarySectionMenuItems.Clear();
            }));

            // Messages.
            FirstLevelMenuItemViewModel messageMenu = null;
            messageMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.Messages,
                Title = Assets.Resources.Menu_Messages,
                ToolTip = Assets.Resources.Menu_Messages_Tooltip,
                Image = Application.Current.FindResource("MenuInboxPathData").ToString(),
                Category = MenuCategoryNames.Messages,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.Messages),
                IsEnabled = GetMenuCapability(caps, MenuNames.Messages),
                Command = new DelegateCommand(() =>
                {
                    ContainerMenuCommand(messageMenu);
                }, () => messageMenu.IsEnabled && IsHierarchyLoaded),
            };

            // Online Items.
            FirstLevelMenuItemViewModel onlineItemsMenu = null;
            onlineItemsMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.OnlineInbox,
                Title = Assets.Resources.Menu_OnlineInbox,
                ToolTip = Assets.Resources.Menu_OnlineInbox_Tooltip,
                Image = Application.Current.FindResource("MenuInboxPathData").ToString(),
                Category = MenuCategoryNames.OnlineInbox,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.OnlineInbox),
                IsEnabled = GetMenuCapability(caps, MenuNames.OnlineInbox),
                Command = new DelegateCommand(() =>
                {
                    // Update the related container.
                    ContainerMenuCommand(onlineItemsMenu);
                    DefaultMenuCommand(onlineItemsMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.OnlineInbox, Breadcrumb = new BreadcrumbContext { Title = onlineItemsMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.OnlineInboxesAndBrowsedArchiveFolders } });
                }, () => onlineItemsMenu.IsEnabled && IsHierarchyLoaded),
            };

            // Sent Items
            FirstLevelMenuItemViewModel sentItemsMenu = null;
            sentItemsMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.SentItem,
                Title = Assets.Resources.Menu_OnlineSentItems,
                ToolTip = Assets.Resources.Menu_OnlineSentItems_Tooltip,
                Image = Application.Current.FindResource("MenuSentitemsPathData").ToString(),
                Category = MenuCategoryNames.OnlineSentItem,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.SentItem),
                IsEnabled = GetMenuCapability(caps, MenuNames.SentItem),
                Command = new DelegateCommand(() =>
                {
                    // Update the command and then the related container.
                    ContainerMenuCommand(sentItemsMenu);
                    DefaultMenuCommand(sentItemsMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.OnlineSentItem, Breadcrumb = new BreadcrumbContext { Title = sentItemsMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.OnlineInboxesAndBrowsedArchiveFolders } });
                }, () => sentItemsMenu.IsEnabled && IsHierarchyLoaded),
            };

            // Archive Folder Filter Menu
            FilterLevelMenuItemViewModel archiveFolderFilterMenu = null;
            archiveFolderFilterMenu = new FilterLevelMenuItemViewModel
            {
                Id = MenuNames.ArchiveFolderFilter,
                Category = MenuCategoryNames.ArchiveFolder,
                Section = MenuSectionNames.Primary,
                State = MenuItemStateNames.Expanded,
                IsVisible = GetMenuCapability(caps, MenuNames.ArchiveFolderFilter),
                IsEnabled = GetMenuCapability(caps, MenuNames.ArchiveFolderFilter),
                ExecuteFilterCommand = new DelegateCommand<string>(filter => ArchiveFolderFilterMenuCommand(archiveFolderFilterMenu, filter),
                    filter => archiveFolderFilterMenu.IsEnabled),
                ClearFilterCommand = new DelegateCommand(() => archiveFolderFilterMenu.Filter = null,
                    () => archiveFolderFilterMenu.IsEnabled),
            };

            // Archive Folders Favourites Menu
            SecondLevelMenuItemViewModel archiveFolderFavouritesMenu = null;
            archiveFolderFavouritesMenu = new SecondLevelMenuItemViewModel
            {
                Id = MenuNames.ArchiveFolderFavourite,
                Title = Assets.Resources.Menu_Favourites,
                ToolTip = Assets.Resources.Menu_Favourites_Tooltip,
                Category = MenuCategoryNames.ArchiveFolder,
                Section = MenuSectionNames.Primary,
                State = MenuItemStateNames.Expanded,
                IsVisible = GetMenuCapability(caps, MenuNames.ArchiveFolderFavourite),
                IsEnabled = GetMenuCapability(caps, MenuNames.ArchiveFolderFavourite),
                Command = new DelegateCommand(() =>
                {
                    // Update the command and then the related container.
                    ContainerMenuCommand(archiveFolderFavouritesMenu);
                }, () => archiveFolderFavouritesMenu.IsEnabled),
            };

            // Archive Folders All Menu
            SecondLevelMenuItemViewModel archiveFolderAllMenu = null;
            archiveFolderAllMenu = new SecondLevelMenuItemViewModel
            {
                Id = MenuNames.ArchiveFolderAll,
                Title = Assets.Resources.Menu_AllFolders,
                ToolTip = Assets.Resources.Menu_AllFolders_Tooltip,
                Category = MenuCategoryNames.ArchiveFolder,
                Section = MenuSectionNames.Primary,
                State = MenuItemStateNames.Expanded,
                IsVisible = GetMenuCapability(caps, MenuNames.ArchiveFolderAll),
                IsEnabled = GetMenuCapability(caps, MenuNames.ArchiveFolderAll),
                Command = new DelegateCommand(() => ContainerMenuCommand(archiveFolderAllMenu), () => archiveFolderFavouritesMenu.IsEnabled),
            };

            // Archive Folder
            FirstLevelMenuItemViewModel archiveFolderMenu = null;
            archiveFolderMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.ArchiveFolder,
                Title = Assets.Resources.Menu_ArchiveFolder,
                ToolTip = Assets.Resources.Menu_ArchiveFolder_Tooltip,
                Image = Application.Current.FindResource("ArchiveFoldersPathData").ToString(),
                Category = MenuCategoryNames.ArchiveFolder,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.ArchiveFolder),
                IsEnabled = GetMenuCapability(caps, MenuNames.ArchiveFolder),
                Command = new DelegateCommand(() =>
                {
                    ContainerMenuCommand(archiveFolderMenu);
                }, () => archiveFolderMenu.IsEnabled && IsHierarchyLoaded),
            };

            // Parents are assigned here as well as in SetMenuItemsForMenu, so they are already set
            // for any logic that runs before the call.
            archiveFolderFilterMenu.Parent = archiveFolderFavouritesMenu.Parent = archiveFolderAllMenu.Parent = archiveFolderMenu;
            SetMenuItemsForMenu(archiveFolderMenu, new ObservableCollection<IMenuItemViewModel>
            {
                archiveFolderFilterMenu,
                archiveFolderFavouritesMenu,
                archiveFolderAllMenu,
            });

            // Smart Tags
            FirstLevelMenuItemViewModel smartTagsMenu = null;
            smartTagsMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.SmartTags,
                Title = Assets.Resources.Menu_SmartTags,
                ToolTip = Assets.Resources.Menu_SmartTags_Tooltip,
                Image = Application.Current.FindResource("MenuSmartTagPathData").ToString(),
                Category = MenuCategoryNames.SmartTags,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.SmartTags),
                IsEnabled = GetMenuCapability(caps, MenuNames.SmartTags),
                Command = new DelegateCommand(() =>
                {
                    ContainerMenuCommand(smartTagsMenu);
                }, () => smartTagsMenu.IsEnabled && IsHierarchyLoaded),
            };

            // On Hold Items
            ThirdLevelMenuItemViewModel onHoldPersonalMenu = null;
            onHoldPersonalMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.OnHoldPersonal,
                Title = Assets.Resources.Menu_OnHoldItems_Personal,
                ToolTip = Assets.Resources.Menu_OnHoldItems_Personal_Tooltip,
                Category = MenuCategoryNames.OnHold,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.OnHoldPersonal),
                IsEnabled = GetMenuCapability(caps, MenuNames.OnHoldPersonal),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (onHoldPersonalMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.OnHoldItemsViewPersonal, onHoldPersonalMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(onHoldPersonalMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.OnHoldPersonal, Breadcrumb = new BreadcrumbContext { Title = onHoldPersonalMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.OnHoldItems }, Analytics = analyticsData });
                }, () => onHoldPersonalMenu.IsEnabled),
            };

            ThirdLevelMenuItemViewModel onHoldModeratedMenu = null;
            onHoldModeratedMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.OnHoldModerated,
                Title = Assets.Resources.Menu_OnHoldItems_Moderated,
                ToolTip = Assets.Resources.Menu_OnHoldItems_Moderated_Tooltip,
                Category = MenuCategoryNames.OnHold,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.OnHoldModerated),
                IsEnabled = GetMenuCapability(caps, MenuNames.OnHoldModerated),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (onHoldModeratedMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.OnHoldItemsViewModerated, onHoldModeratedMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(onHoldModeratedMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.OnHoldModerated, Breadcrumb = new BreadcrumbContext { Title = onHoldModeratedMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.OnHoldItems }, Analytics = analyticsData });
                }, () => onHoldModeratedMenu.IsEnabled),
            };

            FirstLevelMenuItemViewModel onHoldMenu = null;
            onHoldMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.OnHold,
                Title = Assets.Resources.Menu_OnHoldItems,
                ToolTip = Assets.Resources.Menu_OnHoldItems_Tooltip,
                Image = Application.Current.FindResource("MenuOnHoldItemsPathData").ToString(),
                Category = MenuCategoryNames.OnHold,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.OnHold),
                IsEnabled = GetMenuCapability(caps, MenuNames.OnHold),
                Command = new DelegateCommand(() =>
                {
                    // Container roots set their source to Secondary before running, so clicks on
                    // the top-level item are tracked as views.
                    onHoldMenu.EventSource = NavigationEventSource.Secondary;
                    ContainerMenuCommand(onHoldMenu);
                }, () => onHoldMenu.IsEnabled && IsHierarchyLoaded),
            };

            onHoldPersonalMenu.Parent = onHoldModeratedMenu.Parent = onHoldMenu;
            SetMenuItemsForMenu(onHoldMenu, new ObservableCollection<IMenuItemViewModel> { onHoldPersonalMenu, onHoldModeratedMenu});

            // Bounced and Rejected
            ThirdLevelMenuItemViewModel bounceAndRejectBouncesMenu = null;
            bounceAndRejectBouncesMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.Bounced,
                Title = Assets.Resources.Menu_BounceAndReject_Bounces,
                ToolTip = Assets.Resources.Menu_BounceAndReject_Bounces_Tooltip,
                Category = MenuCategoryNames.BouncedRejected,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.Bounced),
                IsEnabled = GetMenuCapability(caps, MenuNames.Bounced),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (bounceAndRejectBouncesMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.BouncedRejectedViewBounced, bounceAndRejectBouncesMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(bounceAndRejectBouncesMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.Bounced, Breadcrumb = new BreadcrumbContext { Title = bounceAndRejectBouncesMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.TransferViewBounces }, Analytics = analyticsData });
                }, () => bounceAndRejectBouncesMenu.IsEnabled),
            };

            ThirdLevelMenuItemViewModel bounceAndRejectRejectionMenu = null;
            bounceAndRejectRejectionMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.Rejected,
                Title = Assets.Resources.Menu_BounceAndReject_Rejections,
                ToolTip = Assets.Resources.Menu_BounceAndReject_Rejections_Tooltip,
                Category = MenuCategoryNames.BouncedRejected,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.Rejected),
                IsEnabled = GetMenuCapability(caps, MenuNames.Rejected),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (bounceAndRejectRejectionMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.BouncedRejectedViewRejected, bounceAndRejectRejectionMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(bounceAndRejectRejectionMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.Rejected, Breadcrumb = new BreadcrumbContext { Title = bounceAndRejectRejectionMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.TransferViewBounces }, Analytics = analyticsData });
                }, () => bounceAndRejectRejectionMenu.IsEnabled),
            };

            FirstLevelMenuItemViewModel bounceAndRejectMenu = null;
            bounceAndRejectMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.BouncedRejected,
                Title = Assets.Resources.Menu_BounceAndReject,
                ToolTip = Assets.Resources.Menu_BounceAndReject_Tooltip,
                Image = Application.Current.FindResource("MenuBounceAndRejectPathData").ToString(),
                Category = MenuCategoryNames.BouncedRejected,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.BouncedRejected),
                IsEnabled = GetMenuCapability(caps, MenuNames.BouncedRejected),
                Command = new DelegateCommand(() =>
                {
                    bounceAndRejectMenu.EventSource = NavigationEventSource.Secondary;
                    ContainerMenuCommand(bounceAndRejectMenu);
                }, () => bounceAndRejectMenu.IsEnabled && IsHierarchyLoaded),
            };

            bounceAndRejectBouncesMenu.Parent = bounceAndRejectRejectionMenu.Parent = bounceAndRejectMenu;
            SetMenuItemsForMenu(bounceAndRejectMenu, new ObservableCollection<IMenuItemViewModel> { bounceAndRejectBouncesMenu, bounceAndRejectRejectionMenu });

            // Managed Senders
            ThirdLevelMenuItemViewModel managedSendersBlockMenu = null;
            managedSendersBlockMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.ManagedSendersBlocked,
                Title = Assets.Resources.Menu_ManagedSenders_Blocked,
                ToolTip = Assets.Resources.Menu_ManagedSenders_Blocked_Tooltip,
                Category = MenuCategoryNames.ManagedSenders,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.ManagedSendersBlocked),
                IsEnabled = GetMenuCapability(caps, MenuNames.ManagedSendersBlocked),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (managedSendersBlockMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.ManagedSendersViewBlock, managedSendersBlockMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(managedSendersBlockMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.ManagedSendersBlocked, Breadcrumb = new BreadcrumbContext { Title = $"{Assets.Resources.Menu_ManagedSenders} > {managedSendersBlockMenu.Title}" }, Help = new HelpContext { Id = OnlineHelpAspectId.ManagedSenders }, Analytics = analyticsData });
                }, () => managedSendersBlockMenu.IsEnabled),
            };

            ThirdLevelMenuItemViewModel managedSendersPermittedMenu = null;
            managedSendersPermittedMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.ManagedSendersPermitted,
                Title = Assets.Resources.Menu_ManagedSenders_Permitted,
                ToolTip = Assets.Resources.Menu_ManagedSenders_Permitted_Tooltip,
                Category = MenuCategoryNames.ManagedSenders,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.ManagedSendersPermitted),
                IsEnabled = GetMenuCapability(caps, MenuNames.ManagedSendersPermitted),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (managedSendersPermittedMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.ManagedSendersViewPermitted, managedSendersPermittedMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(managedSendersPermittedMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.ManagedSendersPermitted, Breadcrumb = new BreadcrumbContext { Title = $"{Assets.Resources.Menu_ManagedSenders} > {managedSendersPermittedMenu.Title}" }, Help = new HelpContext { Id = OnlineHelpAspectId.ManagedSenders }, Analytics = analyticsData });
                }, () => managedSendersPermittedMenu.IsEnabled),
            };

            ThirdLevelMenuItemViewModel managedSendersAutoMenu = null;
            managedSendersAutoMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.ManagedSendersAutoPermitted,
                Title = Assets.Resources.Menu_ManagedSenders_AutoPermitted,
                ToolTip = Assets.Resources.Menu_ManagedSenders_AutoPermitted_Tooltip,
                Category = MenuCategoryNames.ManagedSenders,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.ManagedSendersAutoPermitted),
                IsEnabled = GetMenuCapability(caps, MenuNames.ManagedSendersAutoPermitted),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (managedSendersAutoMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.ManagedSendersViewAutoPermitted, managedSendersAutoMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(managedSendersAutoMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.ManagedSendersAutoPermitted, Breadcrumb = new BreadcrumbContext { Title = $"{Assets.Resources.Menu_ManagedSenders} > {managedSendersAutoMenu.Title}" }, Help = new HelpContext { Id = OnlineHelpAspectId.ManagedSenders }, Analytics = analyticsData });
                }, () => managedSendersAutoMenu.IsEnabled),
            };

            ThirdLevelMenuItemViewModel managedSendersTrustedMenu = null;
            managedSendersTrustedMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.ManagedSendersTrusted,
                Title = Assets.Resources.Menu_ManagedSenders_Trusted,
                ToolTip = Assets.Resources.Menu_ManagedSenders_Trusted_Tooltip,
                Category = MenuCategoryNames.ManagedSenders,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.ManagedSendersTrusted),
                IsEnabled = GetMenuCapability(caps, MenuNames.ManagedSendersTrusted),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (managedSendersTrustedMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.ManagedSendersViewTrusted, managedSendersTrustedMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(managedSendersTrustedMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.ManagedSendersTrusted, Breadcrumb = new BreadcrumbContext { Title = $"{Assets.Resources.Menu_ManagedSenders} > {managedSendersTrustedMenu.Title}" }, Help = new HelpContext { Id = OnlineHelpAspectId.ManagedSenders }, Analytics = analyticsData });
                }, () => managedSendersTrustedMenu.IsEnabled),
            };

            FirstLevelMenuItemViewModel managedSendersMenu = null;
            managedSendersMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.ManagedSenders,
                Title = Assets.Resources.Menu_ManagedSenders,
                ToolTip = Assets.Resources.Menu_ManagedSenders_Tooltip,
                Image = Application.Current.FindResource("MenuManagedSendersPathData").ToString(),
                Category = MenuCategoryNames.ManagedSenders,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.ManagedSenders),
                IsEnabled = GetMenuCapability(caps, MenuNames.ManagedSenders),
                Command = new DelegateCommand(() =>
                {
                    managedSendersMenu.EventSource = NavigationEventSource.Secondary;
                    ContainerMenuCommand(managedSendersMenu);
                }, () => managedSendersMenu.IsEnabled && IsHierarchyLoaded),
            };

            managedSendersAutoMenu.Parent = managedSendersBlockMenu.Parent = managedSendersPermittedMenu.Parent = managedSendersTrustedMenu.Parent = managedSendersMenu;
            SetMenuItemsForMenu(managedSendersMenu, new ObservableCollection<IMenuItemViewModel> { managedSendersBlockMenu, managedSendersPermittedMenu, managedSendersAutoMenu, managedSendersTrustedMenu });

            // Large File Send
            ThirdLevelMenuItemViewModel lfsSentMenu = null;
            lfsSentMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.LfsSentItemsView,
                Title = Assets.Resources.Menu_Lfs_SentItems,
                ToolTip = Assets.Resources.Menu_Lfs_SentItems_Tooltip,
                Category = MenuCategoryNames.Lfs,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.LfsSentItemsView),
                IsEnabled = GetMenuCapability(caps, MenuNames.LfsSentItemsView),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (lfsSentMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.LargeFileSendViewSent, lfsSentMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(lfsSentMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.LfsSentItems, Breadcrumb = new BreadcrumbContext { Title = $"{Assets.Resources.Menu_Lfs} > {lfsSentMenu.Title}" }, Help = new HelpContext { Id = OnlineHelpAspectId.LargeFileSend }, Analytics = analyticsData });
                }, () => lfsSentMenu.IsEnabled),
            };

            ThirdLevelMenuItemViewModel lfsQueuedMenu = null;
            lfsQueuedMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.LfsQueueItemsView,
                Title = Assets.Resources.Menu_Lfs_Queue,
                ToolTip = Assets.Resources.Menu_Lfs_Queue_Tooltip,
                Category = MenuCategoryNames.Lfs,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.LfsQueueItemsView),
                IsEnabled = GetMenuCapability(caps, MenuNames.LfsQueueItemsView),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (lfsQueuedMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.LargeFileSendViewQueue, lfsQueuedMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(lfsQueuedMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.LfsQueueItems, Breadcrumb = new BreadcrumbContext { Title = $"{Assets.Resources.Menu_Lfs} > {lfsQueuedMenu.Title}" }, Help = new HelpContext { Id = OnlineHelpAspectId.LargeFileSend }, Analytics = analyticsData });
                }, () => lfsQueuedMenu.IsEnabled),
            };

            ThirdLevelMenuItemViewModel lfsCancelledMenu = null;
            lfsCancelledMenu = new ThirdLevelMenuItemViewModel
            {
                Id = MenuNames.LfsCancelledItemsView,
                Title = Assets.Resources.Menu_Lfs_Cancelled,
                ToolTip = Assets.Resources.Menu_Lfs_Cancelled_Tooltip,
                Category = MenuCategoryNames.Lfs,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.LfsCancelledItemsView),
                IsEnabled = GetMenuCapability(caps, MenuNames.LfsCancelledItemsView),
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (lfsCancelledMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.LargeFileSendViewCancelled, lfsCancelledMenu.Title);
                    }

                    // Update the command.
                    DefaultMenuCommand(lfsCancelledMenu, ViewNames.ArchiveSearchListView.ToString(), new Context { Category = DataContainerCategoryNames.LfsCancelledItems, Breadcrumb = new BreadcrumbContext { Title = $"{Assets.Resources.Menu_Lfs} > {lfsCancelledMenu.Title}" }, Help = new HelpContext { Id = OnlineHelpAspectId.LargeFileSend }, Analytics = analyticsData });
                }, () => lfsCancelledMenu.IsEnabled),
            };

            FirstLevelMenuItemViewModel lfsMenu = null;
            lfsMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.Lfs,
                Title = Assets.Resources.Menu_Lfs,
                ToolTip = Assets.Resources.Menu_Lfs_Tooltip,
                Image = Application.Current.FindResource("MenuLargeFilePathData").ToString(),
                Category = MenuCategoryNames.Lfs,
                Section = MenuSectionNames.Primary,
                IsVisible = GetMenuCapability(caps, MenuNames.Lfs),
                IsEnabled = GetMenuCapability(caps, MenuNames.Lfs),
                Command = new DelegateCommand(() =>
                {
                    lfsMenu.EventSource = NavigationEventSource.Secondary;
                    ContainerMenuCommand(lfsMenu);
                }, () => lfsMenu.IsEnabled && IsHierarchyLoaded),
            };

            lfsCancelledMenu.Parent = lfsQueuedMenu.Parent = lfsSentMenu.Parent = lfsMenu;
            SetMenuItemsForMenu(lfsMenu, new ObservableCollection<IMenuItemViewModel> { lfsSentMenu, lfsQueuedMenu, lfsCancelledMenu });

            // Order here is the display order. The inbox comes before Messages, and both come
            // before sent items, which GetNextEnabledMenu relies on when stepping from the inbox.
            AddMenuToSectionMenuItems(PrimarySectionMenuItems, new ObservableCollection<IMenuItemViewModel>
            {
                onlineItemsMenu,
                messageMenu,
                sentItemsMenu,
                archiveFolderMenu,
                smartTagsMenu,
                onHoldMenu,
                bounceAndRejectMenu,
                managedSendersMenu,
                lfsMenu,
            });

            // Authentication
            FirstLevelMenuItemViewModel authenticationMenu = null;
            authenticationMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.Authentication,
                Title = Assets.Resources.Settings_AuthTitle,
                ToolTip = Assets.Resources.Settings_AuthTooltip,
                Image = Application.Current.FindResource("SettingAuthenticationPathData").ToString(),
                Category = MenuCategoryNames.Settings,
                Section = MenuSectionNames.Secondary,
                IsSelected = true,
                IsVisible = GetMenuCapability(caps, MenuNames.Authentication),
                IsEnabled = GetMenuCapability(caps, MenuNames.Authentication),
                Command =  new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (authenticationMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.AuthenticationView, authenticationMenu.Title);
                    }

                    DefaultMenuCommand(authenticationMenu, ViewNames.AuthenticationView.ToString(), new Context { Category = DataContainerCategoryNames.Authentication, Breadcrumb = new BreadcrumbContext { Title = authenticationMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.AuthenticationOrProxyConfiguration }, Analytics = analyticsData });
                }, () => authenticationMenu.IsEnabled),
            };

            FirstLevelMenuItemViewModel proxyMenu = null;
            proxyMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.Proxy,
                Title = Assets.Resources.Settings_ProxyTitle,
                ToolTip = Assets.Resources.Settings_ProxyTooltip,
                Image = Application.Current.FindResource("ProxyPathData").ToString(),
                Category = MenuCategoryNames.Settings,
                Section = MenuSectionNames.Secondary,
                IsVisible = GetMenuCapability(caps, MenuNames.Proxy),
                IsEnabled = GetMenuCapability(caps, MenuNames.Proxy),
                Command =  new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (proxyMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.ProxyView, proxyMenu.Title);
                    }

                    DefaultMenuCommand(proxyMenu, ViewNames.ProxyView.ToString(), new Context { Category = DataContainerCategoryNames.Proxy, Breadcrumb = new BreadcrumbContext { Title = proxyMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.ProxyConfigurationMenu }, Analytics = analyticsData });
                }, () => proxyMenu.IsEnabled),
            };

            // Feedback.
            var preFeedbackSeparator = new FirstLevelSeparatorItemViewModel
            {
                Id = MenuNames.PreFeedbackSeparator,
                Category = MenuCategoryNames.Settings,
                Section = MenuSectionNames.Secondary,
                IsVisible = true,
                IsEnabled = true,
            };

            FirstLevelMenuItemViewModel feedbackMenu = null;
            feedbackMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.Feedback,
                Title = Assets.Resources.Settings_FeedbackTitle,
                ToolTip = Assets.Resources.Settings_FeedbackTooltip,
                Image = Application.Current.FindResource("FeedbackPathData").ToString(),
                Category = MenuCategoryNames.Settings,
                Section = MenuSectionNames.Secondary,
                IsVisible = GetMenuCapability(caps, MenuNames.Feedback),
                IsEnabled = GetMenuCapability(caps, MenuNames.Feedback),
                Command =  new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (feedbackMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.FeedbackView, feedbackMenu.Title);
                    }

                    DefaultMenuCommand(feedbackMenu, ViewNames.FeedbackView.ToString(), new Context { Category = DataContainerCategoryNames.Feedback, Breadcrumb = new BreadcrumbContext { Title = feedbackMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.FeedbackMenu }, Analytics = analyticsData });
                }, () => feedbackMenu.IsEnabled),
            };

            // Look and Feel.
            FirstLevelMenuItemViewModel lookAndFeelMenu = null;
            lookAndFeelMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.LookAndFeel,
                Title = Assets.Resources.Menu_LookAndFeel,
                ToolTip = Assets.Resources.Menu_LookAndFeel_Tooltip,
                Image = Application.Current.FindResource("LookAndFeelPathData").ToString(),
                Category = MenuCategoryNames.Settings,
                Section = MenuSectionNames.Secondary,
                IsVisible = GetMenuCapability(caps, MenuNames.LookAndFeel),
                IsEnabled = GetMenuCapability(caps, MenuNames.LookAndFeel),
                Command =  new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (lookAndFeelMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.LookAndFeelView, lookAndFeelMenu.Title);
                    }

                    DefaultMenuCommand(lookAndFeelMenu, ViewNames.LookAndFeelView.ToString(), new Context { Category = DataContainerCategoryNames.LookAndFeel, Breadcrumb = new BreadcrumbContext { Title = lookAndFeelMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.LookAndFeelMenu }, Analytics = analyticsData });
                }, () => lookAndFeelMenu.IsEnabled),
            };

            // About.
            FirstLevelMenuItemViewModel aboutMenu = null;
            aboutMenu = new FirstLevelMenuItemViewModel
            {
                Id = MenuNames.About,
                Title = Assets.Resources.Settings_AboutTitle,
                ToolTip = Assets.Resources.Settings_AboutTooltip,
                Image = Application.Current.FindResource("SettingAboutPathData").ToString(),
                Category = MenuCategoryNames.Settings,
                Section = MenuSectionNames.Secondary,
                IsVisible = true,
                IsEnabled = true,
                Command = new DelegateCommand(() =>
                {
                    AnalyticsData analyticsData = null;
                    if (aboutMenu.EventSource == NavigationEventSource.Secondary)
                    {
                        analyticsData = new AnalyticsData(AnalyticEvents.AboutView, aboutMenu.Title);
                    }

                    DefaultMenuCommand(aboutMenu, ViewNames.AboutView.ToString(), new Context { Category = DataContainerCategoryNames.About, Breadcrumb = new BreadcrumbContext { Title = aboutMenu.Title }, Help = new HelpContext { Id = OnlineHelpAspectId.AboutMenu }, Analytics = analyticsData });
                }, () => aboutMenu.IsEnabled),
            };

            AddMenuToSectionMenuItems(SecondarySectionMenuItems, new ObservableCollection<IMenuItemViewModel>
            {
                authenticationMenu,
                lookAndFeelMenu,
                proxyMenu,
                preFeedbackSeparator,
                feedbackMenu,
                aboutMenu,
            });

            // Set the active menu for the secondary section.
            ActiveMenuForSection[MenuSectionNames.Secondary] = authenticationMenu;
        }
    }
}
