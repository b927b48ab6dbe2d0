using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.ArchiveSearch;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.FieldValidators;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.UI.Controls;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;
using ArchiveQuery = Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data.Linq;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    #region ISearchService

    /// <summary>
    /// Specifies the business logic for the Search functionality.
    /// </summary>
    [Export(typeof(ISearchService)), PartCreationPolicy(CreationPolicy.Shared)]
    public class SearchService : BindableBase, ISearchService, IRequireInitialisation
    {
        #region Fields

        /// <summary>
        /// Log instance.
        /// <see cref="SearchService" />
        /// </summary>
        private static readonly Logging.ILog Log = Logging.Log.Default.GetLogger<SearchService>();

        /// <summary>
        /// Maximum search collection size
        /// </summary>
        private const int maximumCollectionSize = 10;

        /// <summary>
        /// Maximum suggestions size
        /// <see cref="SearchService.SetSuggestionsAsync" />
        /// </summary>
        private const int maximumSuggestionsSize = 5;

        /// <summary>
        /// Information about whether service was initialised.
        /// <see cref="SearchService.Initialise" />
        /// </summary>
        private bool _isInitialised;

        /// <summary>
        /// The search view model that manages the presentation of the search data
        /// <see cref="SearchService.ExecuteSuggestionInternal" />
        /// <see cref="SearchService.ExecuteSearch" />
        /// <see cref="SearchService.SetContext" />
        /// </summary>
        private ISearchDataViewModel _searchDataViewModel = null;

        /// <summary>
        /// Constants used as search composer query tokens
        /// <see cref="SearchService.UpdateComposerQueryWithAdvancedOptions" />
        /// </summary>
        private const string EnumPrefix = "Enum_";
        private const string ToPrefix = "to:";
        private const string FromPrefix = "from:";
        private const string SubjectPrefix = "subject:";

        /// <summary>
        /// Export query throttling constants.
        /// <see cref="SearchService.GetTokenListAsync" />
        /// </summary>
        private const long MaximumExportSize = 1000;

        /// <summary>
        /// Composer throttling constants.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private const int ThrottlingDelay = 250;

        /// <summary>
        /// Collection of static smart tags menus.
        /// <see cref="SearchService.LoadSmartTagMenuItemsAsync" />
        /// </summary>
        private ObservableCollection<IMenuItemViewModel> _smartTagMenuItems = new ObservableCollection<IMenuItemViewModel>();

        /// <summary>
        /// Search event throttling constants.
        /// <see cref="SearchService.SearchActionEventManagerLastActionCompleted" />
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The search composer action manager
        /// <see cref="SearchService.QueueAction" />
        /// <see cref="SearchService.SearchActionEventManagerLastActionCompleted" />
        /// </summary>
        private ActionEventManager<SearchSuggestionsRequest> SearchActionEventManager { get; set; }

        /// <summary>
        /// The search composer filter action manager
        /// <see cref="SearchService.FilterActionEventManagerLastActionCompleted" />
        /// </summary>
        private ActionEventManager<string> FilterActionEventManager { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchService"/> class.
        /// </summary>
        [ImportingConstructor]
        public SearchService(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent serviceAgent, IProfileService profileService, IWindowService windowService, IAuthenticationService authenticationService, IConnectivityService connectivityService, IBootstrapperService bootstrapperService, ISettingsService settingsService)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            ServiceAgent = serviceAgent;
            WindowService = windowService;
            ProfileService = profileService;
            AuthenticationService = authenticationService;
            ConnectivityService = connectivityService;
            BootstrapperService = bootstrapperService;
            SettingsService = settingsService;

            // Construct the search data
            SearchData = new SearchDataViewModel();

            // Shell composer
            SearchData.ShellComposer = new SearchComposerDataViewModel();
            SearchData.ShellComposer.PropertyChanged += SearchComposer_PropertyChanged;
            SearchData.ShellComposer.Category = SearchComposerCategoryNames.Shell;
            SearchData.ShellComposer.Suggestions = new SearchSuggestionsDataViewModel();
            SearchData.ShellComposer.Suggestions.Parent = SearchData.ShellComposer;
            SearchData.ShellComposer.Suggestions.PropertyChanged += Suggestions_PropertyChanged;
            SearchData.ShellComposer.ActivePresenter = SearchData.ShellComposer.Suggestions;
            SearchData.ShellComposer.Options = new SearchOptionsDataViewModel();
            SearchData.ShellComposer.Options.Parent = SearchData.ShellComposer;
            SearchData.ShellComposer.Options.PropertyChanged += Options_PropertyChanged;

            // Shell composer 'from' address
            SearchData.ShellComposer.Options.AddressFrom = new ContactComposerDataViewModel();
            SearchData.ShellComposer.Options.AddressFrom.Parent = SearchData.ShellComposer;
            SearchData.ShellComposer.Options.AddressFrom.PropertyChanged += ContactComposer_PropertyChanged;
            SearchData.ShellComposer.Options.AddressFrom.GetSuggestionsCommand = new DelegateCommand<string>(v => ExecuteGetSuggestions(v, SearchData.ShellComposer.Options.AddressFrom), v => CanExecuteGetSuggestions(v, SearchData.ShellComposer.Options.AddressFrom));
            SearchData.ShellComposer.Options.AddressFrom.FocusSuggestionCommand = new DelegateCommand<Key?>(v => ExecuteFocusSuggestion(v, SearchData.ShellComposer.Options.AddressFrom), v => CanExecuteFocusSuggestion(v, SearchData.ShellComposer.Options.AddressFrom));
            SearchData.ShellComposer.Options.AddressFrom.ExecuteCommand = new DelegateCommand<string>(v => ExecuteComposer(v, SearchData.ShellComposer.Options.AddressFrom), v => CanExecuteComposer(v, SearchData.ShellComposer.Options.AddressFrom));
            SearchData.ShellComposer.Options.AddressFrom.ResetCommand = new DelegateCommand(() => ExecuteReset(SearchData.ShellComposer.Options.AddressFrom), () => CanExecuteReset(SearchData.ShellComposer.Options.AddressFrom));
            SearchData.ShellComposer.Options.AddressFrom.RequestCloseCommand = new DelegateCommand(() => ExecuteClose(SearchData.ShellComposer.Options.AddressFrom), () => CanExecuteClose(SearchData.ShellComposer.Options.AddressFrom));
            SearchData.ShellComposer.Options.AddressFrom.Suggestions = new ContactSuggestionsDataViewModel();
            SearchData.ShellComposer.Options.AddressFrom.ActivePresenter = SearchData.ShellComposer.Options.AddressFrom.Suggestions;

            // Shell composer 'to' address
            SearchData.ShellComposer.Options.AddressTo = new ContactComposerDataViewModel();
            SearchData.ShellComposer.Options.AddressTo.Parent = SearchData.ShellComposer;
            SearchData.ShellComposer.Options.AddressTo.PropertyChanged += ContactComposer_PropertyChanged;
            SearchData.ShellComposer.Options.AddressTo.GetSuggestionsCommand = new DelegateCommand<string>(v => ExecuteGetSuggestions(v, SearchData.ShellComposer.Options.AddressTo), v => CanExecuteGetSuggestions(v, SearchData.ShellComposer.Options.AddressTo));
            SearchData.ShellComposer.Options.AddressTo.FocusSuggestionCommand = new DelegateCommand<Key?>(v => ExecuteFocusSuggestion(v, SearchData.ShellComposer.Options.AddressTo), v => CanExecuteFocusSuggestion(v, SearchData.ShellComposer.Options.AddressTo));
            SearchData.ShellComposer.Options.AddressTo.ExecuteCommand = new DelegateCommand<string>(v => ExecuteComposer(v, SearchData.ShellComposer.Options.AddressTo), v => CanExecuteComposer(v, SearchData.ShellComposer.Options.AddressTo));
            SearchData.ShellComposer.Options.AddressTo.ResetCommand = new DelegateCommand(() => ExecuteReset(SearchData.ShellComposer.Options.AddressTo), () => CanExecuteReset(SearchData.ShellComposer.Options.AddressTo));
            SearchData.ShellComposer.Options.AddressTo.RequestCloseCommand = new DelegateCommand(() => ExecuteClose(SearchData.ShellComposer.Options.AddressTo), () => CanExecuteClose(SearchData.ShellComposer.Options.AddressTo));
            SearchData.ShellComposer.Options.AddressTo.Suggestions = new ContactSuggestionsDataViewModel();
            SearchData.ShellComposer.Options.AddressTo.ActivePresenter = SearchData.ShellComposer.Options.AddressTo.Suggestions;

            // Shell composer options commands
            SearchData.ShellComposer.Options.ExecuteCommand = new DelegateCommand<string>(v => ExecuteSearchOptions(SearchData.ShellComposer), v => CanExecuteSearchOptions(SearchData.ShellComposer));
            SearchData.ShellComposer.Options.RequestSaveCommand = new DelegateCommand(() => ExecuteRequestSave(SearchData.ShellComposer), () => CanExecuteRequestSave(SearchData.ShellComposer));
            SearchData.ShellComposer.Options.SaveCommand = new DelegateCommand(() => ExecuteSave(SearchData.ShellComposer), () => CanExecuteSave(SearchData.ShellComposer));
            SearchData.ShellComposer.Options.CancelSaveCommand = new DelegateCommand(() => ExecuteCancelSave(SearchData.ShellComposer), () => CanExecuteCancelSave(SearchData.ShellComposer));

            // Shell composer commands
            SearchData.ShellComposer.ExecuteCommand = new DelegateCommand<string>(v => ExecuteComposer(v, SearchData.ShellComposer), v => CanExecuteComposer(v, SearchData.ShellComposer));
            SearchData.ShellComposer.ResetCommand = new DelegateCommand(() => ExecuteReset(SearchData.ShellComposer), () => CanExecuteReset(SearchData.ShellComposer));
            SearchData.ShellComposer.ToggleOptionsCommand = ((ISearchSuggestionsDataViewModel)SearchData.ShellComposer.Suggestions).ToggleOptionsCommand = new DelegateCommand(() => ExecuteToggleOptions(SearchData.ShellComposer), () => CanExecuteToggleOptions(SearchData.ShellComposer));
            SearchData.ShellComposer.GetSuggestionsCommand = new DelegateCommand<string>(v => ExecuteGetSuggestions(v, SearchData.ShellComposer), v => CanExecuteGetSuggestions(v, SearchData.ShellComposer));
            SearchData.ShellComposer.FocusSuggestionCommand = new DelegateCommand<Key?>(v => ExecuteFocusSuggestion(v, SearchData.ShellComposer), v => CanExecuteFocusSuggestion(v, SearchData.ShellComposer));
            SearchData.ShellComposer.RequestCloseCommand = SearchData.ShellComposer.Options.CloseCommand = new DelegateCommand(() => ExecuteClose(SearchData.ShellComposer), () => CanExecuteClose(SearchData.ShellComposer));

            // Outlook composer
            SearchData.OutlookComposer = new SearchComposerDataViewModel();
            SearchData.OutlookComposer.PropertyChanged += SearchComposer_PropertyChanged;
            SearchData.OutlookComposer.Category = SearchComposerCategoryNames.Outlook;
            SearchData.OutlookComposer.Suggestions = new SearchSuggestionsDataViewModel();
            SearchData.OutlookComposer.Suggestions.Parent = SearchData.OutlookComposer;
            SearchData.OutlookComposer.Suggestions.PropertyChanged += Suggestions_PropertyChanged;
            SearchData.OutlookComposer.ActivePresenter = SearchData.OutlookComposer.Suggestions;
            SearchData.OutlookComposer.Options = new SearchOptionsDataViewModel();
            SearchData.OutlookComposer.Options.Parent = SearchData.OutlookComposer;
            SearchData.OutlookComposer.Options.PropertyChanged += Options_PropertyChanged;

            // Outlook composer 'from' address
            SearchData.OutlookComposer.Options.AddressFrom = new ContactComposerDataViewModel();
            SearchData.OutlookComposer.Options.AddressFrom.Parent = SearchData.OutlookComposer;
            SearchData.OutlookComposer.Options.AddressFrom.PropertyChanged += ContactComposer_PropertyChanged;
            SearchData.OutlookComposer.Options.AddressFrom.GetSuggestionsCommand = new DelegateCommand<string>(v => ExecuteGetSuggestions(v, SearchData.OutlookComposer.Options.AddressFrom), v => CanExecuteGetSuggestions(v, SearchData.OutlookComposer.Options.AddressFrom));
            SearchData.OutlookComposer.Options.AddressFrom.FocusSuggestionCommand = new DelegateCommand<Key?>(v => ExecuteFocusSuggestion(v, SearchData.OutlookComposer.Options.AddressFrom), v => CanExecuteFocusSuggestion(v, SearchData.OutlookComposer.Options.AddressFrom));
            SearchData.OutlookComposer.Options.AddressFrom.ExecuteCommand = new DelegateCommand<string>(v => ExecuteComposer(v, SearchData.OutlookComposer.Options.AddressFrom), v => CanExecuteComposer(v, SearchData.OutlookComposer.Options.AddressFrom));
            SearchData.OutlookComposer.Options.AddressFrom.ResetCommand = new DelegateCommand(() => ExecuteReset(SearchData.OutlookComposer.Options.AddressFrom), () => CanExecuteReset(SearchData.OutlookComposer.Options.AddressFrom));
            SearchData.OutlookComposer.Options.AddressFrom.RequestCloseCommand = new DelegateCommand(() => ExecuteClose(SearchData.OutlookComposer.Options.AddressFrom), () => CanExecuteClose(SearchData.OutlookComposer.Options.AddressFrom));
            SearchData.OutlookComposer.Options.AddressFrom.Suggestions = new ContactSuggestionsDataViewModel();
            SearchData.OutlookComposer.Options.AddressFrom.ActivePresenter = SearchData.OutlookComposer.Options.AddressFrom.Suggestions;

            // Outlook composer 'to' address
            SearchData.OutlookComposer.Options.AddressTo = new ContactComposerDataViewModel();
            SearchData.OutlookComposer.Options.AddressTo.Parent = SearchData.OutlookComposer;
            SearchData.OutlookComposer.Options.AddressTo.PropertyChanged += ContactComposer_PropertyChanged;
            SearchData.OutlookComposer.Options.AddressTo.GetSuggestionsCommand = new DelegateCommand<string>(v => ExecuteGetSuggestions(v, SearchData.OutlookComposer.Options.AddressTo), v => CanExecuteGetSuggestions(v, SearchData.OutlookComposer.Options.AddressTo));
            SearchData.OutlookComposer.Options.AddressTo.FocusSuggestionCommand = new DelegateCommand<Key?>(v => ExecuteFocusSuggestion(v, SearchData.OutlookComposer.Options.AddressTo), v => CanExecuteFocusSuggestion(v, SearchData.OutlookComposer.Options.AddressTo));
            SearchData.OutlookComposer.Options.AddressTo.ExecuteCommand = new DelegateCommand<string>(v => ExecuteComposer(v, SearchData.OutlookComposer.Options.AddressTo), v => CanExecuteComposer(v, SearchData.OutlookComposer.Options.AddressTo));
            SearchData.OutlookComposer.Options.AddressTo.ResetCommand = new DelegateCommand(() => ExecuteReset(SearchData.OutlookComposer.Options.AddressTo), () => CanExecuteReset(SearchData.OutlookComposer.Options.AddressTo));
            SearchData.OutlookComposer.Options.AddressTo.RequestCloseCommand = new DelegateCommand(() => ExecuteClose(SearchData.OutlookComposer.Options.AddressTo), () => CanExecuteClose(SearchData.OutlookComposer.Options.AddressTo));
            SearchData.OutlookComposer.Options.AddressTo.Suggestions = new ContactSuggestionsDataViewModel();
            SearchData.OutlookComposer.Options.AddressTo.ActivePresenter = SearchData.OutlookComposer.Options.AddressTo.Suggestions;

            // Outlook composer options commands
            SearchData.OutlookComposer.Options.ExecuteCommand = new DelegateCommand<string>(v => ExecuteSearchOptions(SearchData.OutlookComposer), v => CanExecuteSearchOptions(SearchData.OutlookComposer));
            SearchData.OutlookComposer.Options.RequestSaveCommand = new DelegateCommand(() => ExecuteRequestSave(SearchData.OutlookComposer), () => CanExecuteRequestSave(SearchData.OutlookComposer));
            SearchData.OutlookComposer.Options.SaveCommand = new DelegateCommand(() => ExecuteSave(SearchData.OutlookComposer), () => CanExecuteSave(SearchData.OutlookComposer));
            SearchData.OutlookComposer.Options.CancelSaveCommand = new DelegateCommand(() => ExecuteCancelSave(SearchData.OutlookComposer), () => CanExecuteCancelSave(SearchData.OutlookComposer));

            // Outlook composer commands
            SearchData.OutlookComposer.ExecuteCommand = new DelegateCommand<string>(v => ExecuteComposer(v, SearchData.OutlookComposer), v => CanExecuteComposer(v, SearchData.OutlookComposer));
            SearchData.OutlookComposer.ResetCommand = new DelegateCommand(() => ExecuteReset(SearchData.OutlookComposer), () => CanExecuteReset(SearchData.OutlookComposer));
            SearchData.OutlookComposer.ToggleOptionsCommand = ((ISearchSuggestionsDataViewModel)SearchData.OutlookComposer.Suggestions).ToggleOptionsCommand = new DelegateCommand(() => ExecuteToggleOptions(SearchData.OutlookComposer), () => CanExecuteToggleOptions(SearchData.OutlookComposer));
            SearchData.OutlookComposer.GetSuggestionsCommand = new DelegateCommand<string>(v => ExecuteGetSuggestions(v, SearchData.OutlookComposer), v => CanExecuteGetSuggestions(v, SearchData.OutlookComposer));
            SearchData.OutlookComposer.FocusSuggestionCommand = new DelegateCommand<Key?>(v => ExecuteFocusSuggestion(v, SearchData.OutlookComposer), v => CanExecuteFocusSuggestion(v, SearchData.OutlookComposer));
            SearchData.OutlookComposer.RequestCloseCommand = SearchData.OutlookComposer.Options.CloseCommand = new DelegateCommand(() => ExecuteClose(SearchData.OutlookComposer), () => CanExecuteClose(SearchData.OutlookComposer));

            // Sorting
            SearchData.SortDirection = ArchiveQuery.SortDirection.Descending;
            SearchData.ToggleSortDirectionCommand = new DelegateCommand(() => ExecuteToggleSortDirection(), () => CanExecuteToggleSortDirection());

            // Throttled action managers
            SearchActionEventManager = new ActionEventManager<SearchSuggestionsRequest>(ThrottlingDelay, UiScheduler.UiTaskScheduler);
            SearchActionEventManager.LastActionCompleted += SearchActionEventManagerLastActionCompleted;
            FilterActionEventManager = new ActionEventManager<string>(ThrottlingDelay, UiScheduler.UiTaskScheduler);
            FilterActionEventManager.LastActionCompleted += FilterActionEventManagerLastActionCompleted;

            // Receive connectivity notifications
            ConnectivityService.CloudConnectionStateChanged += (obj, args) => { SearchData.ShellComposer.IsEnabled = SearchData.OutlookComposer.IsEnabled = GetIsSearchComposerEnabled(); };
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the region manager instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets the service agent instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IServiceAgent ServiceAgent { get; set; }

        /// <summary>
        /// Gets or sets the window service instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IWindowService WindowService { get; set; }

        /// <summary>
        /// Gets or sets the profile service instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IProfileService ProfileService { get; set; }

        /// <summary>
        /// Gets or sets the authentication service instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IAuthenticationService AuthenticationService { get; set; }

        /// <summary>
        /// Gets or sets the connectivity service instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IConnectivityService ConnectivityService { get; set; }

        /// <summary>
        /// Gets or sets the navigation service instance.
        /// <see cref="SearchService.Initialise" />
        /// </summary>
        private INavigationService NavigationService { get; set; }

        /// <summary>
        /// Gets or sets the archive folder instance.
        /// <see cref="SearchService.Initialise" />
        /// </summary>
        private IArchiveFolderService ArchiveFolderService { get; set; }

        /// <summary>
        /// Gets or sets the data container service instance.
        /// <see cref="SearchService.Initialise" />
        /// </summary>
        private IDataContainerService DataContainerService { get; set; }

        /// <summary>
        /// Gets or sets the bootstrapper service instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        private IBootstrapperService BootstrapperService { get; set; }

        /// <summary>
        /// Gets or sets the global settings service instance.
        /// <see cref="SearchService.SearchService" />
        /// </summary>
        public ISettingsService SettingsService { get; set; }

        /// <summary>
        /// Gets or sets the data container context instance.
        /// <see cref="SearchService.SetContext" />
        /// </summary>
        public IContext Context { get; set; }

        /// <summary>
        /// Gets or sets the search data view model instance.
        /// <see cref="SearchService.SearchData" />
        /// <see cref="SearchService.ExecuteSuggestionInternal" />
        /// <see cref="SearchService.ExecuteSearch" />
        /// <see cref="SearchService.SetContext" />
        /// </summary>
        public ISearchDataViewModel SearchData
        {
            get
            {
                return _searchDataViewModel;
            }
            set
            {
                SetProperty(ref _searchDataViewModel, value);
            }
        }

        /// <summary>
        /// Gets or sets the collection of smart tag menus.
        /// <see cref="SearchService.SmartTagMenuItems" />
        /// <see cref="SearchService.LoadSmartTagMenuItemsAsync" />
        /// </summary>
        public ObservableCollection<IMenuItemViewModel> SmartTagMenuItems
        {
            get
            {
                return _smartTagMenuItems;
            }
            set
            {
                SetProperty(ref _smartTagMenuItems, value);
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Gets or sets the recent searches.
        /// </summary>
        private List<IQuery> RecentSearches { get; set; }

        /// <summary>
        /// Gets or sets the saved searches.
        /// </summary>
        private List<IQuery> SavedSearches { get; set; }

        #endregion

        #region Initialisation

        /// <summary>
        /// Initialise dependencies.
        /// <see cref="IRequireInitialisation" />
        /// </summary>
        /// <param name="data">The data.</param>
        public async void Initialise(object data = null)
        {
            // The flag is set only after the await, so a second call made before the saved-search
            // priming finishes runs the initialisation again.
            if (_isInitialised) return;

            // Resolve instances
            ArchiveFolderService = ServiceLocator.Current.GetInstance<IArchiveFolderService>();
            NavigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            DataContainerService = ServiceLocator.Current.GetInstance<IDataContainerService>();

            // Receive service agent notifications
            ServiceAgent.Instance.CapabilitiesChanged += caps => { SearchData.ShellComposer.IsEnabled = SearchData.OutlookComposer.IsEnabled = GetIsSearchComposerEnabled(); };

            // Set the ArchiveQueryToolbar composer
            SearchData.ShellComposer.IsEnabled = SearchData.OutlookComposer.IsEnabled = GetIsSearchComposerEnabled();

            // Prime with some standard searches
            await GetSearchesAsync(ArchiveQuery.RetainType.Saved, RetainFilterType.Primary);

            _isInitialised = true;
        }

        #endregion
        #region Set context

        /// <summary>
        /// Sets the search data view model based upon the context supplied,
        /// and constructs the default <see cref="ISearchDataViewModel"/> if not created.
        /// </summary>
        /// <param name="context">The context.</param>
        public void SetContext(IContext context)
        {
            try
            {
                Context = context;

                // Update search data
                SetSearchData(context);
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error($"SearchService.SetContext - {ex}");
                }
            }
        }

        /// <summary>
        /// Sets SearchDataContext based upon the context supplied.
        /// </summary>
        /// <param name="context">The context.</param>
        private void SetSearchData(IContext context)
        {
            SearchData.Category = context.Category;

            if (context.Category == DataContainerCategoryNames.OnHoldPersonal ||
                context.Category == DataContainerCategoryNames.OnHoldModerated ||
                context.Category == DataContainerCategoryNames.Bounced ||
                context.Category == DataContainerCategoryNames.Rejected)
            {
                // The filter composer is rebuilt on a category change or when no filter is
                // carried. This keeps a user's filter across refreshes of the same list.
                if (SearchData.FilterComposer == null || SearchData.FilterComposer.Category != context.Category || context.Filter == null)
                {
                    SearchData.FilterComposer = new DefaultFilterComposerDataViewModel(context.Category)
                    {
                        FilterCommand = new DelegateCommand<string>(s => ExecuteFilter(s), s => CanExecuteFilter(s)),
                        FilterResetCommand = new DelegateCommand(() => ExecuteFilterReset(), () => CanExecuteFilterReset())
                    };
                }
                
                SearchData.State = SearchData.FilterComposer.HasOptions ? SearchDataStateNames.FilterAndSort : SearchDataStateNames.Filter;
            }
            else if (context.Category == DataContainerCategoryNames.LfsSentItems ||
                context.Category == DataContainerCategoryNames.LfsQueueItems ||
                context.Category == DataContainerCategoryNames.LfsCancelledItems)
            {
                if (SearchData.FilterComposer == null || SearchData.FilterComposer.Category != context.Category || context.Filter == null)
                {
                    SearchData.FilterComposer = new LfsFilterComposerDataViewModel(context.Category)
                    {
                        FilterCommand = new DelegateCommand<string>(s => ExecuteFilter(s), s => CanExecuteFilter(s)),
                        FilterResetCommand = new DelegateCommand(() => ExecuteFilterReset(), () => CanExecuteFilterReset())
                    };
                }

                SearchData.State = SearchData.FilterComposer.HasOptions ? SearchDataStateNames.FilterAndSort : SearchDataStateNames.Filter;
            }
            else if (context.Category == DataContainerCategoryNames.ManagedSendersBlocked ||
                context.Category == DataContainerCategoryNames.ManagedSendersAutoPermitted ||
                context.Category == DataContainerCategoryNames.ManagedSendersPermitted ||
                context.Category == DataContainerCategoryNames.ManagedSendersTrusted)
            {
                if (SearchData.FilterComposer == null || SearchData.FilterComposer.Category != context.Category || context.Filter == null)
                {
                    SearchData.FilterComposer = new ManagedSendersFilterComposerDataViewModel(context.Category)
                    {
                        FilterCommand = new DelegateCommand<string>(s => ExecuteFilter(s), s => CanExecuteFilter(s)),
                        FilterResetCommand = new DelegateCommand(() => ExecuteFilterReset(), () => CanExecuteFilterReset())
                    };
                }
                
                SearchData.State = SearchData.FilterComposer.HasOptions ? SearchDataStateNames.FilterAndSort : SearchDataStateNames.Filter;
            }
            else
            {
                // Results are only present when the Search context carries a query, so only then
                // does the toolbar offer sorting.
                if (context.Category == DataContainerCategoryNames.Search && context.Search?.Query != null)
                {
                    // We are refreshing the results
                    SearchData.State = SearchDataStateNames.SearchAndSort;
                }
                else
                {
                    // No results are being displayed
                    SearchData.State = SearchDataStateNames.Search;
                }
            }

            if (SearchData.ShellComposer != null)
            {
                SearchData.ShellComposer.Query = GetQueryFromContext(context);
                // The toolbar text is restored from the query's TextEdit, or left null when there
                // is no query.
                SearchData.ShellComposer.Context = SearchData.ShellComposer.Query?.TextEdit ?? null;
                SearchData.ShellComposer.Watermark = GetWatermarkFromQuery(SearchData.ShellComposer.Query);
                SearchData.ShellComposer.ActivePresenter = SearchData.ShellComposer.Suggestions;
                SearchData.ShellComposer.PresenterState = PresenterStateNames.Collapsed;

                UpdateComposerAdvancedOptionsWithQuery(SearchData.ShellComposer);
                // The sort toggle reads this value, so it must be synced from the query on every
                // context change.
                SearchData.SortDirection = ((SearchQueryModel)SearchData.ShellComposer.Query).Direction;
            }

            if (SearchData.OutlookComposer != null)
            {
                // The Outlook composer always starts from a blank archive query for the primary
                // mailbox, whatever the context is.
                SearchData.OutlookComposer.Query = new SearchQueryModel(ProfileService.PrimaryPadea.MailboxAddress.Address, QueryType.Archive);
                SearchData.OutlookComposer.Context = null;
                SearchData.OutlookComposer.Watermark = GetWatermarkFromQuery(SearchData.OutlookComposer.Query);
                SearchData.OutlookComposer.ActivePresenter = SearchData.OutlookComposer.Suggestions;
                SearchData.OutlookComposer.PresenterState = PresenterStateNames.Collapsed;

                UpdateComposerAdvancedOptionsWithQuery(SearchData.OutlookComposer);
            }
        }

        #endregion

        #region Search Methods

        /// <summary>
        /// Activates the search tool bar composer, whilst displaying suggestions.
        /// </summary>
        public void ActivateSearchComposer()
        {
            SearchData.ShellComposer?.Focus?.Invoke();

            ExecuteGetSuggestionsInternal(string.Empty, SearchData.ShellComposer);
        }

        /// <summary>
        /// Determines whether the search composer is
        /// in a successful state for searching.
        /// </summary>
        private bool GetIsSearchComposerEnabled()
        {
            if (!ConnectivityService.IsCloudConnectionAvailable)
            {
                return false;
            }
            return QueryCapabilities.Instance.IsArchiveSearchEnabled;
        }

        /// <summary>
        /// Gets the data query token list.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public async Task<IEnumerable<string>> GetTokenListAsync(IQuery query, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                long TotalProcessed = 0;
                List<string> SearchResultIds = new List<string>();
                PageManager pageManger = new PageManager(PagingType.Metadata);
                MuseQueryGenerator QueryGenerator = new MuseQueryGenerator(query, new[] { "id" })
                {
                    // PageNumber holds the count of results already fetched, not a page index.
                    // After a first page of 100 it becomes 100.
                    PageNumber = (int)TotalProcessed,
                    NumberOfResults = pageManger.Size
                };

                // Export stops once at least MaximumExportSize ids are gathered. Whole pages are
                // added, so the total can go above 1000 by up to one page.
                while (TotalProcessed < MaximumExportSize)
                {
                    // Validate
                    if (cancellationToken.IsCancellationRequested)
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug($"GetTokenListAsync('{query.Name}') - Operation was cancelled!");
                        }
                        // A cancelled export returns null, not the ids gathered so far.
                        return null;
                    }

                    var result = ExecuteQuery(query, pageManger, QueryGenerator);

                    // Check and continue
                    if (result != null && result.Results != null && result.Results.Any())
                    {
                        TotalProcessed = TotalProcessed + result.Results.Count();
                        QueryGenerator.PageNumber = (int)TotalProcessed;

                        // Add to list
                        SearchResultIds.AddRange(result.Results.Select(item => item.Token));
                    }

                    // Validate and leave loop as we are on the last page
                    if (result?.NextPageMetadata == null || !result.NextPageMetadata.HasNextPage)
                    {
                        break;
                    }
                }

                return SearchResultIds;

            }, cancellationToken);
        }

        /// <summary>
        /// Executes the specified archive search query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="pageManager">The page manager.</param>
        /// <param name="queryGenerator">The query generator.</param>
        private ArchiveQuery.QueryResult ExecuteQuery(IQuery query, PageManager pageManager = null, MuseQueryGenerator queryGenerator = null)
        {
            // Validate query
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            pageManager = pageManager ?? new PageManager(PagingType.Metadata);
            var QueryGenerator = queryGenerator ?? new MuseQueryGenerator(query, new[] { "id" }) { PageNumber = 0, NumberOfResults = pageManager.Size };

            // Prepare the request
            var Request = new SearchRequest(QueryGenerator.Generate().ToString(), query.Name, false, !string.IsNullOrEmpty(query.FolderId), QueryGenerator.PageNumber == 0);

            // Execute query
            var Result = ServiceAgent.Instance.Search(Request.Query, Request.Name, pageManager.Page == 0 ? null : pageManager.NextPageMetadata, Request.Retain);

            // Set next page data
            pageManager.NextPageMetadata = Result.NextPageMetadata;
            return Result;
        }
 
        /// <summary>
        /// Checks if query has items.
        /// </summary>
        /// <param name="query">The query.</param>
        public Task<bool> QueryHasItemsAsync(IQuery query)
        {
            return Task.Run(() =>
            {
                // Construct the generator
                var Generator = new MuseQueryGenerator(query, new[] { "id" }) { NumberOfResults = 1 };

                // Execute query
                var Result = ExecuteQuery(query, new PageManager(1, 0, 0), Generator);

                // Check values
                if (Result?.Results != null && Result.Results.Any())
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Retrieve saved or recent searches dependent upon type.  Convert the cloud structures to predictive searches.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="filterType">The retain filter type.</param>
        public async Task<List<IQuery>> GetSearchesAsync(ArchiveQuery.RetainType type, RetainFilterType filterType)
        {
            try
            {
                // Get recents searches from cache
                if (type == ArchiveQuery.RetainType.History && RecentSearches != null)
                {
                    return GetFilteredSearches(RecentSearches, filterType);
                }

                // Get saved searches from cache
                if (type == ArchiveQuery.RetainType.Saved && SavedSearches != null)
                {
                    return GetFilteredSearches(SavedSearches, filterType);
                }

                // Get saved or recent searches from service agent
                var Searches = await Task.Run(() => ServiceAgent.Instance.GetRetainedQueries(type));

                // Check and convert values
                if (Searches != null)
                {
                    // Convert to search list
                    var Filtered = ArchiveQueryFactory.ConvertRetainedQueries(Searches, true); // We dont cache if null

                    // Cache the searches by retain type
                    if (type == ArchiveQuery.RetainType.History)
                    {
                        RecentSearches = Filtered;
                    }
                    else
                    {
                        SavedSearches = Filtered;
                    }

                    // Remove mailbox searches that are not for the filtered mailbox
                    return GetFilteredSearches(Filtered, filterType);
                }

                // Return null
                return null;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"SearchService.GetSearchesAsync - {ex}");
                }
                return null;
            }
        }

        /// <summary>
        /// Retrieve a subset of saved or recent searches dependent upon type.  Convert the cloud structures to predictive searches.
        /// </summary>
        /// <param name="list">The search list.</param>
        /// <param name="filterType">Type of the filter.</param>
        private List<IQuery> GetFilteredSearches(List<IQuery> list, RetainFilterType filterType)
        {
            if (list == null)
            {
                return null;
            }

            // Determine the address that should be used to filter with
            string address = null;

            if (ProfileService == null || ProfileService.ActivePadea == null)
            {
                address = ServiceAgent.Instance.PrimaryExchangeAddress;
            }
            else
            {
                // With no active profile, searches are filtered against the primary Exchange
                // address.
                address = filterType == RetainFilterType.Active ? ProfileService.ActivePadea.MailboxAddress.Address : ProfileService.PrimaryPadea.MailboxAddress.Address;
            }

            // Remove mailbox searches that are not for the filter address
            return list.FindAll(q => (address == ServiceAgent.Instance.PrimaryExchangeAddress && q.SmartFolder != null) || q.Mailbox?.Item1 == address);
        }

        #endregion

        #region Smart Tag methods

        /// <summary>
        /// Gets the smart tag triple level menus.
        /// <see cref="SearchService.SmartTagMenuItems" />
        /// </summary>
        /// <param name="parent">The parent menu item.</param>
        /// <param name="action">The action to be executed.</param>
        /// <param name="contextActions">The set of context actions.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public async Task LoadSmartTagMenuItemsAsync(IMenuItemViewModel parent, Action<IMenuItemViewModel> action, List<KeyValuePair<ContextMenuItemNames, Action<IMenuItemViewModel>>> contextActions, CancellationToken cancellationToken)
        {
            try
            {
                // The collection is replaced before loading, so bindings drop old tags at once and
                // the items are added one by one.
                SmartTagMenuItems = new ObservableCollection<IMenuItemViewModel>();
                cancellationToken.ThrowIfCancellationRequested();

                // Get the static smart tags from service agent
                var folders = await Task.Run(() => ServiceAgent.Instance.GetSmartFolders(ProfileService.ActivePadea.MailboxAddress.Address));

                if (folders != null)
                {
                    // Convert queries from the cloud
                    var queries = SearchQueryModel.GetQueries(folders).ToList();

                    if (queries != null)
                    {
                        foreach (var item in queries.Select((value, index) => new { value, index }))
                        {
                            ThirdLevelMenuItemViewModel child = null;
                            child = new ThirdLevelMenuItemViewModel()
                            {
                                Title = item.value.Name,
                                Data = new SearchQueryModel(item.value),
                                Category = MenuCategoryNames.SmartTags,
                                Section = MenuSectionNames.Primary,
                                IsVisible = true,
                                IsEnabled = true,
                                Parent = parent,
                                Command = new DelegateCommand(() => { action?.Invoke(child); })
                            };

                            // Do we have context actions for the menu item
                            if (contextActions != null)
                            {
                                // Capabilities are read once per menu item and then used for every
                                // context action on it.
                                var Capabilities = ServiceAgent.Instance.GetCapabilities();

                                child.ContextMenuItems = new ObservableCollection<ContextMenuItem>();
                                contextActions.ForEach(a =>
                                {
                                    child.ContextMenuItems.Add(new ContextMenuItem()
                                    {
                                        Id = a.Key,
                                        Title = GetContextMenuTitle(a.Key),
                                        Visibility = GetContextMenuCapability(Capabilities, a.Key) ? Visibility.Visible : Visibility.Collapsed,
                                        Command = new DelegateCommand(() => { a.Value?.Invoke(child); }, () => GetContextMenuCapability(null, a.Key))
                                    });
                                });

                                // If no items are visible, hide the collection
                                if (!child.ContextMenuItems.Any(c => c.Visibility == Visibility.Visible))
                                {
                                    child.ContextMenuItems = null;
                                }
                            }
                            
                            // Items are added on the UI thread, because the await above may resume
                            // off it and the collection is bound to the view.
                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, new Action(() =>
                            {
                                SmartTagMenuItems.Add(child);
                            }));
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the context menu title.
        /// <see cref="SearchService.LoadSmartTagMenuItemsAsync" />
        /// </summary>
        /// <param name="id">The context menu action id.</param>
        private string GetContextMenuTitle(ContextMenuItemNames id)
        {
            switch (id)
            {
                case ContextMenuItemNames.Export:
                    return Resources.ContextMenu_SmartTag_Export;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Gets the context menu capability status.
        /// <see cref="SearchService.LoadSmartTagMenuItemsAsync" />
        /// </summary>
        /// <param name="caps">The caps.</param>
        /// <param name="id">The context menu action id.</param>
        private bool GetContextMenuCapability(ExtensionCapabilities caps, ContextMenuItemNames id)
        {
            // Check instance status
            if (!ServiceAgent.IsInstanceInitialised)
            {
                return false;
            }

            if (caps == null)
            {
                caps = ServiceAgent.Instance.GetCapabilities();
            }

            switch (id)
            {
                case ContextMenuItemNames.Export:
                    return caps.IsEnabled("Archive.Search.SmartTags");
                default:
                    break;
            }
            return false;
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Called to perform clean-up.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Called to perform clean-up.
        /// </summary>
        /// <param name="disposeUnmanaged"></param>
        private void Dispose(bool disposeUnmanaged)
        {
            // Validate
            if (disposeUnmanaged && SearchActionEventManager != null && FilterActionEventManager != null)
            {
                // Unsubscribe
                SearchActionEventManager.LastActionCompleted -= SearchActionEventManagerLastActionCompleted;
                SearchActionEventManager.Dispose();
                SearchActionEventManager = null;
                FilterActionEventManager.LastActionCompleted -= FilterActionEventManagerLastActionCompleted;
                FilterActionEventManager.Dispose();
                FilterActionEventManager = null;

                // Clean-up
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
            }
        }

        #endregion
        #region ISearchComposer

        /// <summary>
        /// Executes the SearchComposer command.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteComposer(string value, IComposerDataViewModel composer)
        {
            ExecuteComposerInternal(value, composer);
        }

        /// <summary>
        /// Can execute the SearchComposer command.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="composer">The composer.</param>
        private bool CanExecuteComposer(string value, IComposerDataViewModel composer)
        {
            var parent = composer is ISearchComposerDataViewModel ? composer as ISearchComposerDataViewModel : composer?.Parent as ISearchComposerDataViewModel;
            if(parent == null)
            {
                return false;
            }

            if(composer is ISearchComposerDataViewModel)
            {
                if (parent.ActivePresenter == parent.Suggestions)
                {
                    // A highlighted Search suggestion can always execute. A highlighted contact
                    // suggestion still needs valid typed text, because that is the text it edits.
                    if (parent.Suggestions.ActiveItemIndex != -1 && parent.PresenterState == PresenterStateNames.Expanded)
                    {
                        var item = parent.Suggestions.Items[parent.Suggestions.ActiveItemIndex];
                        if (item?.Category == SuggestionCategoryNames.Search || IsValid(parent.Context))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return IsValid(parent.Context);
                    }
                }
                else if (parent.ActivePresenter == parent.Options)
                {
                    return CanExecuteSearchOptions(parent);
                }
            }
            else
            {
                // A contact composer can execute when its own text is valid or any advanced option
                // of its parent is valid.
                return (IsValid(composer?.Context) || CanExecuteSearchOptions(parent));
            }
            return false;
        }

        /// <summary>
        /// Executes the GetSuggestions command.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteGetSuggestions(string value, IComposerDataViewModel composer)
        {
            ExecuteGetSuggestionsInternal(value, composer);
        }

        /// <summary>
        /// Can execute the GetSuggestions command.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="composer">The composer.</param>
        private bool CanExecuteGetSuggestions(string value, IComposerDataViewModel composer)
        {
            return composer != null;
        }

        /// <summary>
        /// Executes the FocusSuggestion command.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteFocusSuggestion(Key? key, IComposerDataViewModel composer)
        {
            ExecuteFocusSuggestionInternal(key, composer);
        }

        /// <summary>
        /// Can execute the FocusSuggestion command.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="composer">The composer.</param>
        private bool CanExecuteFocusSuggestion(Key? key, IComposerDataViewModel composer)
        {
            return composer != null;
        }

        /// <summary>
        /// Executes the Suggestion command.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteSuggestion(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            ExecuteSuggestionInternal(item, composer);
        }

        /// <summary>
        /// Can execute the Suggestion command.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="composer">The composer.</param>
        private bool CanExecuteSuggestion(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            return composer != null;
        }

        /// <summary>
        /// Executes the Delete command.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="composer">The composer.</param>
        private async void ExecuteDelete(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            await ExecuteDeleteInternalAsync(item, composer);
        }

        /// <summary>
        /// Can execute the Delete command.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="composer">The composer.</param>
        private bool CanExecuteDelete(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            return composer != null;
        }

        /// <summary>
        /// Executes the Reset command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteReset(IComposerDataViewModel composer)
        {
            ExecuteResetInternal(composer);
        }

        /// <summary>
        /// Can execute the Reset command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private bool CanExecuteReset(IComposerDataViewModel composer)
        {
            return true;
        }

        /// <summary>
        /// Executes the close command.
        /// </summary>
        /// <param name="composer">The models.IComposerDataViewModel object.</param>
        private void ExecuteClose(IComposerDataViewModel composer)
        {
            ExecuteCloseInternal(composer);
        }

        /// <summary>
        /// Can execute the Close command.
        /// </summary>
        /// <param name="composer">The models.IComposerDataViewModel object.</param>
        private bool CanExecuteClose(IComposerDataViewModel composer)
        {
            return composer != null;
        }
        
        /// <summary>
        /// Executes the ToggleOptions command.
        /// </summary>
        /// <param name="composer">The models.ISearchComposerDataViewModel object.</param>
        private void ExecuteToggleOptions(ISearchComposerDataViewModel composer)
        {
            ExecuteToggleOptionsInternal(composer);
        }

        /// <summary>
        /// Can execute the ToggleOptions command.
        /// </summary>
        /// <param name="composer">The models.ISearchComposerDataViewModel object.</param>
        private bool CanExecuteToggleOptions(ISearchComposerDataViewModel composer)
        {
            return true;
        }

        #endregion

        #region ISearchOptions

        /// <summary>
        /// Executes the stateful SearchOptions command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteSearchOptions(ISearchComposerDataViewModel composer)
        {
            ExecuteSearchWithAdvancedOptions(composer);
        }

        /// <summary>
        /// Can execute the stateful SearchOptions command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        /// <returns></returns>
        private bool CanExecuteSearchOptions(ISearchComposerDataViewModel composer)
        {
            if (IsValid(composer?.Options?.AddressTo?.Context) ||
                IsValid(composer?.Options?.AddressFrom?.Context) ||
                IsValid(composer?.Options?.Subject) ||
                IsValid(composer?.Options?.Keywords))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes the OptionsSave command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteRequestSave(ISearchComposerDataViewModel composer)
        {
            ExecuteRequestSaveInternal(composer);
        }

        /// <summary>
        /// Can execute the OptionsSave command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        /// <returns></returns>
        private bool CanExecuteRequestSave(ISearchComposerDataViewModel composer)
        {
            return true;
        }

        /// <summary>
        /// Executes the ExecuteSave command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteSave(ISearchComposerDataViewModel composer)
        {
            ExecuteSaveInternal(composer);
        }

        /// <summary>
        /// Can execute the ExecuteSave command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        /// <returns></returns>
        private bool CanExecuteSave(ISearchComposerDataViewModel composer)
        {
            if (!string.IsNullOrEmpty(composer?.Options?.Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Executes the OptionsSave command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteCancelSave(ISearchComposerDataViewModel composer)
        {
            ExecuteCancelSaveInternal(composer);
        }

        /// <summary>
        /// Can execute the CancelSave command.
        /// </summary>
        /// <param name="composer">The composer.</param>
        /// <returns></returns>
        private bool CanExecuteCancelSave(ISearchComposerDataViewModel composer)
        {
            return true;
        }

        private void ExecuteFilter(string filter)
        {
            SearchData.FilterComposer.Filter = filter;

            FilterActionEventManager.QueueAction(filter);
        }

        private bool CanExecuteFilter(string filter)
        {
            return true;
        }

        private void ExecuteFilterReset()
        {
            SearchData.FilterComposer.Filter = null;

            // A null filter makes the composer reset its state for the category.
            FilterActionEventManager.QueueAction(null); // Notifies composer to reset state per category
        }

        private bool CanExecuteFilterReset()
        {
            return true;
        }

        private async void FilterActionEventManagerLastActionCompleted(object sender, string filter, bool cancelled)
        {
            // Cancelled filter actions are ignored, so only the last filter after the throttle
            // delay is applied.
            if (cancelled) return;

            // Set the context..
            Context.Environment.Compose = false;
            Context.Environment.Reset = true;
            Context.Filter = new FilterContext()
            {
                Filter = SearchData.FilterComposer.Filter,
                FilterOption = SearchData.FilterComposer.CurrentFilterOption,
                IsDefaultState = SearchData.FilterComposer.IsDefaultState
            };
            await DataContainerService.SetContextAsync(Context);
        }

        /// <summary>
        /// Executes the ToggleSortDirection command.
        /// </summary>
        private void ExecuteToggleSortDirection()
        {
            if (SearchData?.ShellComposer?.Query == null)
            {
                return;
            }

            // Toggle the sort direction
            ((SearchQueryModel)SearchData.ShellComposer.Query).Direction = SearchData.SortDirection == ArchiveQuery.SortDirection.Ascending ? ArchiveQuery.SortDirection.Descending : ArchiveQuery.SortDirection.Ascending;

            // Update the presentation
            ExecuteSearch(SearchCategoryNames.SmartSearch, SearchData.ShellComposer);
        }

        /// <summary>
        /// Can execute the ToggleSortDirection command.
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteToggleSortDirection()
        {
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the query from the data container context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private SearchQueryModel GetQueryFromContext(IContext context)
        {
            SearchQueryModel query = null;
            string folderId = null;

            // Get the query from the search result bindings
            if (context.Search?.Query != null)
            {
                query = new SearchQueryModel(context.Search.Query, new ArchiveFolderModel(), ProfileService.ActivePadea.MailboxAddress.Address);
            }
            else
            {
                query = new SearchQueryModel(ProfileService.ActivePadea.MailboxAddress.Address, QueryType.Archive);
            }

            // Search context has precedence over the folder id or sent/received
            if (context.Search?.Query?.FolderId != null)
            {
                folderId = context.Search.Query.FolderId;
            }
            if (folderId == null)
            {
                if (context.ArchiveFolder?.Id != null)
                {
                    folderId = context.ArchiveFolder.Id;
                }
            }
            if (folderId != null)
            {
                query.FolderId = folderId;
            }

            // Special case for online sent items.
            if (context.Category == DataContainerCategoryNames.OnlineSentItem)
            {
                // The online sent items view is shown as a search of mail sent to the active
                // mailbox.
                query.SentSelect = SendDirection.ToMe;
                query.SentEdit = ProfileService.ActivePadea.MailboxAddress.Address;
            }

            return query;
        }

        /// <summary>
        /// Gets the composer watermark from query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        private ComposerWatermark GetWatermarkFromQuery(IQuery query)
        {
            if (query == null)
            {
                return null;
            }

            string folderName = null;
            string baseComponentSeparator = " ";
            string contextComponentSeparator = ", ";

            // The watermark names the scope in the same order that saved searches are routed:
            // folder, smart tag, sent, then all mail.
            if (query.FolderId != null)
            {
                folderName = ArchiveFolderService.GetMenuById(query.FolderId)?.Title;
            }
            else if (query.SmartFolder != null)
            {
                folderName = GetSmartTagMenu(query.SmartFolder)?.Title;
            }
            else if (query.SentEdit != null && query.SentSelect == SendDirection.ToMe)
            {
                folderName = Resources.Sent;
            }
            else
            {
                folderName = Resources.Search_AllMail;
            }

            // Get active period
            string period = GetActivePeriodDescription(query.DateSelect);

            // Construct the watermark
            var watermark = new ComposerWatermark()
            {
                Base = Resources.Search,
                BaseSeparator = baseComponentSeparator,
                Context = folderName,
                ContextSeparator = contextComponentSeparator,
                Period = period
            };
            return watermark;
        }

        /// <summary>
        /// Gets the active period description.
        /// </summary>
        /// <param name="period">The period.</param>
        private string GetActivePeriodDescription(QueryTimePeriodType period)
        {
            // The enum name is prefixed with "Enum_" to form the resource key. A missing resource
            // gives a null period.
            var key = period.ToResourceKey(EnumPrefix);
            return Resources.ResourceManager.GetString(key);
        }

        /// <summary>
        /// Executes the GetSuggestions command logic.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteGetSuggestionsInternal(string value, IComposerDataViewModel composer)
        {
            // Clear with space keystroke or backspace from empty
            if (string.IsNullOrEmpty(value) || (value.Length == 1 && composer.Context?.Length > 1) ||
                (value.Length >= 1 && string.IsNullOrEmpty(composer.Context)))
            {
                ExecuteResetInternal(composer);
            }

            composer.Context = value;

            QueueAction(value, composer);
        }

        /// <summary>
        /// Queues the ActionEventManager action.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="composer">The composer.</param>
        private void QueueAction(string value, IComposerDataViewModel composer)
        {
            // Cancel any lower priority operations
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            // Setup the request
            var request = new SearchSuggestionsRequest() { Value = value, Composer = composer };

            // Queue the event with throttling
            SearchActionEventManager.QueueAction(request);
        }

        /// <summary>
        /// Executes the SearchActionEventManager LastActionCompleted command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="request">The search suggestions request.</param>
        /// <param name="cancelled">Whether the operation was cancelled.</param>
        private async void SearchActionEventManagerLastActionCompleted(object sender, SearchSuggestionsRequest request, bool cancelled)
        {
            if (cancelled) return;

            try
            {
                // Check for cancellation requests..
                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    return; // We didn't finish here so don't reset the state
                }

                // We have reached the end of the throttling delay
                // Update the suggestions
                await SetSuggestionsAsync(request, _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // No-op
                return; // We didn't finish here so don't reset the state
            }
            catch (Exception ex)
            {
                // Reset the state.
                request.Composer.ActivityState = ActivityStateNames.Idle;
                request.Composer.PresenterState = PresenterStateNames.Collapsed;

                if (Log.IsErrorEnabled)
                {
                    Log.Error($"SearchService.ActionEventManagerLastActionCompleted - {ex}");
                }
            }
        }

        /// <summary>
        /// Sets the suggestions.
        /// <see cref="SearchService.SearchActionEventManagerLastActionCompleted" />
        /// </summary>
        /// <param name="request">The search suggestions request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        private async Task SetSuggestionsAsync(SearchSuggestionsRequest request, CancellationToken cancellationToken)
        {
            try
            {
                IList<ISuggestionItemViewModel> searches = null;
                var composer = request.Composer;

                // Toggle compositional state
                composer.ActivityState = ActivityStateNames.Active;

                var contacts = await GetContactsSuggestionsAsync(request, cancellationToken);

                // Get remote saved searches if using a search only
                if (composer is ISearchComposerDataViewModel)
                {
                    searches = await GetSavedSearchesSuggestionsAsync(request, cancellationToken);
                }

                // Check for cancellation
                cancellationToken.ThrowIfCancellationRequested();

                // Set the results
                composer.Suggestions.ActiveItemIndex = -1;
                composer.Suggestions.Items.Clear();
                foreach (var contact in contacts)
                {
                    composer.Suggestions.Items.Add(contact);
                }
                if (searches != null)
                {
                    foreach (var search in searches)
                    {
                        composer.Suggestions.Items.Add(search);
                    }
                }

                // Toggle compositional state
                composer.ActivityState = ActivityStateNames.Idle;

                // Toggle presentation state
                composer.ActivePresenter = composer.Suggestions;
                composer.PresenterState = composer.Suggestions.Items.Any() ? PresenterStateNames.Expanded : PresenterStateNames.Collapsed;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the contacts suggestions.
        /// <see cref="SearchService.SetSuggestionsAsync" />
        /// </summary>
        /// <param name="request">The search suggestions request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        private async Task<IList<ISuggestionItemViewModel>> GetContactsSuggestionsAsync(SearchSuggestionsRequest request, CancellationToken cancellationToken)
        {
            // Check for cancellation
            cancellationToken.ThrowIfCancellationRequested();

            // Get remote address book contacts
            var suggestions = new List<ISuggestionItemViewModel>();

            // Contact composers keep both flags true, so they always get the plain address as
            // their suggestion data and never a prefixed token.
            var containsTo = true;
            var containsFrom = true;
            var tokens = TokenHelper.GetTokensFromString(request.Value);
            if (request.Composer is ISearchComposerDataViewModel)
            {
                // These use Contains, not StartsWith, so a "to:" inside another token also counts
                // as present. For example, "cc:bob to:ann" has containsTo set to true.
                containsTo = tokens.FindIndex(d => d.Token.Contains(ToPrefix)) != -1;
                containsFrom = tokens.FindIndex(d => d.Token.Contains(FromPrefix)) != -1;
                // If both a from: and a to: token are already present, there is nothing left for a
                // contact to fill, so the remote contact lookup is skipped.
                if (containsFrom && containsTo)
                {
                    return suggestions; // Nothing to do
                }
            }

            var current = TokenHelper.GetCurrentToken(request.Value, request.Value?.Length ?? 0)?.Trim();
            if (IsValid(current))
            {
                var contacts = await ServiceAgent.Instance.GetContactsAsync(new Windows.Interfaces.Data.ContactQuery(current), cancellationToken);

                // Check for cancellation
                cancellationToken.ThrowIfCancellationRequested();

                // Convert the contacts to suggestions
                foreach (var contact in contacts.Select((value, index) => new { value, index }))
                {
                    // Check if we have reached the maximum..
                    if (contact.index == maximumSuggestionsSize)
                    {
                        break;
                    }

                    if (request.Composer is IContactComposerDataViewModel)
                    {
                        var suggestion = CreateContactSuggestionItem(request.Composer, SuggestionCategoryNames.From, contact.value.DisplayName, contact.value.Address, contact.value.Address);
                        suggestions.Add(suggestion);
                    }
                    else if (request.Composer is ISearchComposerDataViewModel)
                    {
                        // Build the search query. "Perhaps" used to suggest that the input
                        // is looking for a contact to use in this context

                        if (!containsFrom)
                        {
                            // Lower order to occur after a 'possible' search
                            var suggestion = CreateContactSuggestionItem(request.Composer, SuggestionCategoryNames.From, contact.value.DisplayName, contact.value.Address, $"({FromPrefix} {contact.value.Address})");
                            suggestions.Add(suggestion);
                        }

                        if (!containsTo)
                        {
                            // Lower order to occur after a 'possible' search
                            var suggestion = CreateContactSuggestionItem(request.Composer, SuggestionCategoryNames.To, contact.value.DisplayName, contact.value.Address, $"({ToPrefix} {contact.value.Address})");
                            suggestions.Add(suggestion);
                        }
                    }
                }

                // Order the suggestions
                if (suggestions != null)
                {
                    // OrderBy is a stable sort, so items with the same category keep their contact
                    // order. This groups all From items before all To items when the enum orders
                    // them that way.
                    suggestions = suggestions.OrderBy(s => s.Category).ToList();
                }
            }
            return suggestions;
        }

        /// <summary>
        /// Creates the contact search suggestion item.
        /// <see cref="SearchService.GetContactsSuggestionsAsync" />
        /// </summary>
        /// <param name="composer">The composer.</param>
        /// <param name="category">The suggestion category.</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="address">The address.</param>
        /// <param name="data">The data.</param>
        private ISuggestionItemViewModel CreateContactSuggestionItem(IComposerDataViewModel composer, SuggestionCategoryNames category, string displayName, string address, string data)
        {
            // Construct the suggestion
            var item = new ContactSuggestionItemViewModel()
            {
                Category = category,
                Data = data,
                DisplayName = displayName,
                Address = address,
            };
            item.Command = new DelegateCommand(() => { ExecuteSuggestion(item, composer); }, () => CanExecuteSuggestion(item, composer));
            return item;
        }

        /// <summary>
        /// Gets the saved searches suggestions.
        /// <see cref="SearchService.SetSuggestionsAsync" />
        /// </summary>
        /// <param name="request">The search suggestions request.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        private async Task<IList<ISuggestionItemViewModel>> GetSavedSearchesSuggestionsAsync(SearchSuggestionsRequest request, CancellationToken cancellationToken)
        {
            // Check for cancellation
            cancellationToken.ThrowIfCancellationRequested();

            var suggestions = new List<ISuggestionItemViewModel>();

            // Saved handled by the LFS sender management sections
            var filterType = (request.Composer as ISearchComposerDataViewModel)?.Category == SearchComposerCategoryNames.Outlook ? RetainFilterType.Active : RetainFilterType.Primary;
            var savedQueries = await GetSearchesAsync(ArchiveQuery.RetainType.Saved, filterType);

            // Check for cancellation
            cancellationToken.ThrowIfCancellationRequested();

            // Filter and order saved searches 
            var searchToken = TokenHelper.GetCurrentToken(request.Value, request.Value.Length)?.Trim(); // Use the whole value when not tokenising

            if (savedQueries != null)
            {
                // Filter the saved search list to display
                savedQueries = savedQueries.Where(q =>
                                    {
                                        // Validate
                                        if (q == null)
                                        {
                                            return false;
                                        }

                                        // Only return all saved search queries when searchToken is null or empty, require minimum searchToken length if not null (space) or empty
                                        if (searchToken?.Length == 1)
                                        {
                                            return false;
                                        }

                                        // Validate
                                        if (string.IsNullOrEmpty(searchToken))
                                        {
                                            return true;
                                        }

                                        // Check the search alignments..
                                        // Not comparing against the Name as they are cryptic in cases of favourite searches from the CMS
                                        if (!string.IsNullOrEmpty(q.TextEdit) && q.TextEdit.IndexOf(searchToken, 0, StringComparison.InvariantCultureIgnoreCase) != -1)
                                        {
                                            return true;
                                        }

                                        // Name match..
                                        if (!string.IsNullOrEmpty(q.Name) && q.Name.IndexOf(searchToken, 0, StringComparison.InvariantCultureIgnoreCase) != -1)
                                        {
                                            return true;
                                        }
                                        return false;
                                    }
                                 )
                                .OrderBy(q => q.Name)
                                .ToList();

                // Convert queries to suggestions
                foreach (var query in savedQueries.Select((value, index) => new { value, index }))
                {
                    // Check if we have reached the maximum..
                    if (query.index == maximumSuggestionsSize && !string.IsNullOrEmpty(searchToken))
                    {
                        break;
                    }

                    var item = new SearchSuggestionItemViewModel();
                    item.Category = SuggestionCategoryNames.Search;
                    item.Query = query.value;
                    item.Command = new DelegateCommand(() => { ExecuteSuggestion(item, request.Composer); }, () => CanExecuteSuggestion(item, request.Composer));
                    item.DeleteCommand = new DelegateCommand(() => { ExecuteDelete(item, request.Composer); }, () => CanExecuteDelete(item, request.Composer));
                    suggestions.Add(item);
                }
            }
            return suggestions;
        }

        /// <summary>
        /// Executes the FocusSuggestion command logic.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="composer">The models.IComposerDataViewModel object.</param>
        private void ExecuteFocusSuggestionInternal(Key? key, IComposerDataViewModel composer)
        {
            // A null key changes nothing, and keys other than Up and Down leave the index
            // unchanged.
            if (!key.HasValue)
            {
                return;
            }

            // Get the current index
            var index = composer.Suggestions.ActiveItemIndex;
            switch (key)
            {
                case Key.Up:
                    // Up stops at the first item and Down stops at the last. From -1, Up stays at
                    // -1 and Down moves to 0.
                    if (index > 0)
                    {
                        index--;
                    }
                    break;
                case Key.Down:
                    if (index < composer.Suggestions.Items.Count - 1)
                    {
                        index++;
                    }
                    break;
                default:
                    break;
            }

            // Apply the new index value. This will also update the ActiveItem binding.
            composer.Suggestions.ActiveItemIndex = index;
        }

        /// <summary>
        /// Executes the Composer command logic.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteComposerInternal(string value, IComposerDataViewModel composer)
        {
            // Attempt to process any selected suggestion..
            if (composer.Suggestions.ActiveItemIndex != -1 && composer.PresenterState == PresenterStateNames.Expanded)
            {
                var item = composer.Suggestions.Items[composer.Suggestions.ActiveItemIndex];
                if (item != null)
                {
                    ExecuteSuggestionInternal(item, composer);
                }
                return;
            }

            // Lookup parent search composer instead..
            var searchComposer = composer as ISearchComposerDataViewModel ?? composer?.Parent as ISearchComposerDataViewModel;
            if (searchComposer?.Query == null)
            {
                return; // No query generator to use..
            }

            // Handle compositional mode
            if (searchComposer.ActivePresenter == searchComposer.Suggestions)
            {
                // Handles the ExecuteCommand invoked by the SearchComposer.Suggestions presenter
                ExecuteSearchWithBasicOptions(value, searchComposer);
            }
            else if (searchComposer.ActivePresenter == searchComposer.Options)
            {
                // Handles the ExecuteCommand invoked by the SearchComposer.Options presenter
                ExecuteSearchWithAdvancedOptions(searchComposer);
            }
        }

        /// <summary>
        /// Executes a default search. Hits 'Enter' in the UI.
        /// </summary>
        /// <param name="value">The search value.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteSearchWithBasicOptions(string value, ISearchComposerDataViewModel composer)
        {
            // Validate the single search field 
            if (!(new FieldValidator().ValidateField(value, true)))
            {
                return;
            }

            // Update the query with text
            UpdateComposerQueryTextWithValue(composer, value);

            // Update the query with basic options
            UpdateComposerQueryWithBasicOptions(composer);

            // Execute search
            ExecuteSearch(SearchCategoryNames.SmartSearch, composer);
        }

        /// <summary>
        /// Executes a search with advanced options.  Hits 'Search' in the UI.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteSearchWithAdvancedOptions(ISearchComposerDataViewModel composer)
        {
            if (composer?.Query == null)
            {
                return;
            }

            // Update the query with advanced options
            UpdateComposerQueryWithAdvancedOptions(composer);

            // Execute search
            ExecuteSearch(SearchCategoryNames.Advanced, composer);
        }

        /// <summary>
        /// Executes the Suggestion command logic.
        /// </summary>
        /// <param name="item">The suggestion item.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteSuggestionInternal(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            switch (item.Category)
            {
                case SuggestionCategoryNames.To:
                case SuggestionCategoryNames.From:
                    UpdateComposerContextWithSuggestion(item, composer);
                    break;
                case SuggestionCategoryNames.Search:
                    ExecuteSavedSearch(item, composer);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Executes the saved search.
        /// <see cref="SearchService.ExecuteSuggestionInternal" />
        /// </summary>
        /// <param name="item">The suggestion item.</param>
        /// <param name="composer">The composer.</param>
        private void ExecuteSavedSearch(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            if (!(item is SearchSuggestionItemViewModel))
            {
                return;
            }

            // Ensure we are only dealing with a Search composer
            if (!(composer is ISearchComposerDataViewModel))
            {
                return;
            }
            var searchComposer = (ISearchComposerDataViewModel)composer;

            //  Assign the query (copy) as we may need to update it with the TexEdit
            searchComposer.Query = (item as SearchSuggestionItemViewModel).Query is SearchQueryModel ? (item as SearchSuggestionItemViewModel).Query : new SearchQueryModel((item as SearchSuggestionItemViewModel).Query);

            // Execute search
            ExecuteSearch(SearchCategoryNames.Saved, searchComposer);
        }

        /// <summary>
        /// Executes the Search Command
        /// <see cref="SearchService.ExecuteSearchWithBasicOptions" />
        /// <see cref="SearchService.ExecuteSearchWithAdvancedOptions" />
        /// <see cref="SearchService.ExecuteSavedSearch" />
        /// </summary>
        /// <param name="category">The search category.</param>
        /// <param name="composer">The search composer.</param>
        private void ExecuteSearch(SearchCategoryNames category, ISearchComposerDataViewModel composer)
        {
            if (composer == null)
            {
                return;
            }

            // We have a query
            // Cancel any lower priority operations
            _cancellationTokenSource?.Cancel();

            // Get the query
            var query = composer.Query;
            // A smart-folder query needs no mailbox, but any other query must name one. Breaking
            // this rule throws instead of showing a warning, unlike an invalid query, which only
            // warns.
            if (query == null || (query.SmartFolder == null && (query.Mailbox == null || string.IsNullOrWhiteSpace(query.Mailbox.Item1))))
            {
                throw new ArgumentException("Query and Mailbox cannot be null or empty");
            }

            // Validate the query
            if (!query.IsValid)
            {
                // No-op
                WindowService.ShowWarning(Resources.Search, Resources.Search_QueryValidatorAtLeastOneSearchParameterRequired);
                return;
            }

            // Check for outlook composer use
            if (composer.Category == SearchComposerCategoryNames.Outlook)
            {
                // Activate search view
                BootstrapperService.ActivateView(MenuNames.Searches, NavigationEventSource.AddinRequest, composer.Query);

                return;
            }

            // Check the category used..
            if (category == SearchCategoryNames.Saved)
            {
                // Redirect to relevant view
                if (query.FolderId != null)
                {
                    NavigationService.ActivateMenu(MenuNames.ArchiveFolder, query.FolderId);
                }
                else if (query.SmartFolder != null)
                {
                    NavigationService.ActivateMenu(MenuNames.SmartTags, query.SmartFolder);
                }
                else if (query.SentEdit != null && query.SentSelect == SendDirection.ToMe)
                {
                    NavigationService.ActivateMenu(MenuNames.SentItem);
                }
                else
                {
                    NavigationService.ActivateMenu(MenuNames.OnlineInbox);
                }
            }

            // Check current context..
            if (Context.Category == DataContainerCategoryNames.ManagedSendersAutoPermitted ||
                Context.Category == DataContainerCategoryNames.ManagedSendersBlocked ||
                Context.Category == DataContainerCategoryNames.ManagedSendersPermitted ||
                Context.Category == DataContainerCategoryNames.ManagedSendersTrusted ||
                Context.Category == DataContainerCategoryNames.LfsCancelledItems ||
                Context.Category == DataContainerCategoryNames.LfsQueueItems ||
                Context.Category == DataContainerCategoryNames.LfsSentItems ||
                Context.Category == DataContainerCategoryNames.Authentication ||
                Context.Category == DataContainerCategoryNames.LookAndFeel ||
                Context.Category == DataContainerCategoryNames.Proxy ||
                Context.Category == DataContainerCategoryNames.Feedback ||
                Context.Category == DataContainerCategoryNames.About)
            {
                // Request navigation to the MainView
                RegionManager.RequestNavigate("ContentRegion", new Uri(ViewNames.MainView.ToString(), UriKind.Relative));
            }

            // All searches are not created equal!!
            var pastQuery = query is SearchQueryModel ? query : new SearchQueryModel(query);

            // Set the search context..
            Context.Category = DataContainerCategoryNames.Search;
            Context.Breadcrumb = new BreadcrumbContext() { Title = Resources.Menu_Searches };
            Context.Search = new SearchContext() { Category = category, Query = pastQuery };
            Context.Help = new HelpContext() { Id = OnlineHelpAspectId.HELP_ARCHIVE_SEARCH };
            Context.ArchiveFolder = null;
            Context.Environment.Compose = false;
            Context.Environment.Reset = true;

            // Active the search..
            DataContainerService.SetContextAsync(Context);
        }

        /// <summary>
        /// Executes the Close command logic.
        /// </summary>
        /// <param name="composer">The models.IComposerDataViewModel object.</param>
        private void ExecuteCloseInternal(IComposerDataViewModel composer)
        {
            composer.ActivePresenter = composer.Suggestions;
            composer.PresenterState = PresenterStateNames.Collapsed;

            ((composer.ExecuteCommand as DelegateCommand<string>))?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Executes the Reset command logic.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteResetInternal(IComposerDataViewModel composer)
        {
            // Reset the context..
            composer.Context = string.Empty;

            // Ensure we are only dealing with a Search composer
            if (composer is ISearchComposerDataViewModel)
            {
                var searchComposer = (ISearchComposerDataViewModel)composer;
                if (searchComposer.Options != null)
                {
                    // Reset the options
                    searchComposer.Options.ActiveTimePeriod = searchComposer.Query?.SmartFolder == null ? QueryTimePeriodType.LastOneYear : QueryTimePeriodType.AllTime;
                    searchComposer.Options.ActiveAttachment = MuseAttachmentType.SearchAll;
                }

                // Reset to default status
                composer.ActivePresenter = composer.Suggestions;
                // The reset context is empty, so the queued request shows saved searches with no
                // filter.
                QueueAction(composer.Context, composer);
            }
            
            // Ensure state is collapsed
            composer.PresenterState = PresenterStateNames.Collapsed;
        }

        /// <summary>
        /// Executes the ToggleOptions command logic.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void ExecuteToggleOptionsInternal(ISearchComposerDataViewModel composer)
        {
            // Are we in suggestion mode
            if (composer.ActivePresenter == composer.Suggestions)
            {
                // The typed text is stored in the query first, so the options panel can split it
                // into from, to, subject and keywords.
                UpdateComposerQueryTextWithContext(composer);
                UpdateComposerContextualOptionsWithQuery(composer);

                composer.Suggestions.ActiveItemIndex = -1;
                composer.Options.State = SearchOptionsStateNames.Default;
                composer.PresenterState = PresenterStateNames.Expanded;
                composer.ActivePresenter = composer.Options;
            }
            else
            {
                // In options mode this flips expansion and returns to the suggestions view,
                // whichever state it was in.
                composer.PresenterState = composer.PresenterState == PresenterStateNames.Expanded ? PresenterStateNames.Collapsed : PresenterStateNames.Expanded;

                composer.ActivePresenter = composer.Suggestions;
                (composer.ExecuteCommand as DelegateCommand<string>)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Updates the composer context value with a selected suggestion.
        /// </summary>
        /// <param name="item">The suggestion item.</param>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerContextWithSuggestion(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            // Ensure we are only dealing with a Contact Type
            if (!(item is ContactSuggestionItemViewModel))
            {
                return;
            }

            if (composer == null)
            {
                return;
            }

            // Prepare the composer to handle the end token..
            int replaceIndex = 0;
            var finalSearch = new StringBuilder();

            // Ensure we are only dealing with a Search composer
            if (composer is ISearchComposerDataViewModel)
            {
                // Ensure we are only dealing with a Contact Type
                var lastEntry = composer.Context;
                var suggestion = (item as ContactSuggestionItemViewModel)?.Data;
                var museSuggestion = TokenHelper.GetMuseText(suggestion);

                // Generate tokens to operate with
                var tokens = TokenHelper.GetTokensFromString(lastEntry);

                if (tokens.Any())
                {
                    // The suggestion replaces the text from the end of the previous token to the
                    // end of the input. This means only the word being typed is swapped for the
                    // from:/to: token.
                    var lastToken = TokenHelper.GetPreviousToken(lastEntry.Length, tokens);
                    replaceIndex = lastToken.EndIndex;
                }

                // Update the context with the replaced token
                TokenHelper.UpdateToken(replaceIndex, lastEntry.Length, museSuggestion, tokens);

                // Assign final search
                foreach (var token in tokens)
                {
                    finalSearch.Append(token.ToString());
                    finalSearch.Append(" ");
                }
                composer.Context = finalSearch.ToString();
            }
            else if (composer is IContactComposerDataViewModel)
            {
                // Set as the context as we dont replace with suggestions in this 'mode'
                // IsSuggestionMode false, not intented to be appended or tokenized..
                composer.Context = (item as ContactSuggestionItemViewModel).Data;
            }

            // Update compositional state
            composer.PresenterState = PresenterStateNames.Collapsed;
        }

        /// <summary>
        /// Updates the composer query with the search context.
        /// </summary>
        /// <param name="composer">The composer.</param>
        /// <param name="value">The value.</param>
        private void UpdateComposerQueryTextWithValue(ISearchComposerDataViewModel composer, string value)
        {
            // These casts assume a SearchQueryModel. Any other query type gives null, and the
            // assignment throws.
            var query = composer.Query as SearchQueryModel;
            query.TextEdit = value;
        }

        /// <summary>
        /// Updates the composer query with the search context.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerQueryTextWithContext(ISearchComposerDataViewModel composer)
        {
            var query = composer.Query as SearchQueryModel;
            query.TextEdit = composer.Context;
        }

        /// <summary>
        /// Updates the composer query with basic options.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerQueryWithBasicOptions(ISearchComposerDataViewModel composer)
        {
            var query = composer.Query as SearchQueryModel;

            // Prepare basic options
            if (composer?.Options != null)
            {
                query.DateSelect = composer.Options.ActiveTimePeriod;
                if (composer.Options.ActiveTimePeriod == QueryTimePeriodType.CustomRange)
                {
                    // Custom dates are normalized to the whole day: start of day for the first
                    // date and end of day for the last.
                    query.DateFrom = composer.Options.DateFrom.ConvertFromDateTime(DateNormalizationType.StartOfDay);
                    query.DateTo = composer.Options.DateTo.ConvertFromDateTime(DateNormalizationType.EndOfDay);
                }
                else
                {
                    query.DateFrom = null;
                    query.DateTo = null;
                }
                query.DocsSelect = composer.Options.ActiveAttachment;
            }
        }

        /// <summary>
        /// Updates the composer query with advanced options.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerQueryWithAdvancedOptions(ISearchComposerDataViewModel composer)
        {
            // Prepare basic options
            UpdateComposerQueryWithBasicOptions(composer);

            // Prepare advanced options
            var query = composer.Query as SearchQueryModel;
            var finalQuery = new StringBuilder();
            if (composer?.Options != null)
            {
                // Initially recreate the query tokens
                var tokens = new List<TokenData>();
                if (query.TextEdit != null)
                {
                    tokens = TokenHelper.GetTokensFromString(query.TextEdit);
                }

                // Update the query with advanced options
                UpdateTokenWithOption(composer, tokens, FromPrefix, composer.Options.AddressFrom.Context);
                UpdateTokenWithOption(composer, tokens, ToPrefix, composer.Options.AddressTo.Context);
                UpdateTokenWithOption(composer, tokens, SubjectPrefix, composer.Options.Subject);
                
                // Set these last as we dont use identifiers for them..
                tokens.Add(TokenData.CreateToken(composer.Options.Keywords, 0, 0));

                // Concatenate the tokens
                foreach (var token in tokens)
                {
                    finalQuery.Append(token.Token);
                    finalQuery.Append(" ");
                }

                // Update query
                query.TextEdit = finalQuery.ToString().Trim(); // Disable auto trim on Query.TextEdit
            }
        }

        /// <summary>
        /// Updates the composer query basic options with advanced values.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerAdvancedOptionsWithQuery(ISearchComposerDataViewModel composer)
        {
            UpdateComposerBasicOptionsWithQuery(composer);
            UpdateComposerContextualOptionsWithQuery(composer);
        }

        /// <summary>
        /// Updates the composer query contextual options with basic values.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerBasicOptionsWithQuery(ISearchComposerDataViewModel composer)
        {
            if (composer?.Options == null)
            {
                return;
            }

            var query = composer.Query as SearchQueryModel;
            if (query == null)
            {
                return;
            }
            
            // Prepare basic options
            composer.Options.ActiveTimePeriod = query.DateSelect;
            if (query.DateSelect == QueryTimePeriodType.CustomRange)
            {
                // A custom range must hold parseable date strings. A null or malformed DateFrom or
                // DateTo throws here.
                composer.Options.DateFrom = DateTime.SpecifyKind(DateTime.Parse(query.DateFrom), DateTimeKind.Utc);
                composer.Options.DateTo = DateTime.SpecifyKind(DateTime.Parse(query.DateTo), DateTimeKind.Utc);
            }
            else
            {
                composer.Options.DateFrom = DateTime.MinValue;
                composer.Options.DateTo = DateTime.MinValue;
            }
            composer.Options.ActiveAttachment = query.DocsSelect;
        }

        /// <summary>
        /// Updates the composer query basic options with advanced values.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerDatesWithActiveTimePeriod(ISearchComposerDataViewModel composer)
        {
            if (composer?.Options == null)
            {
                return;
            }

            if (composer.Options.ActiveTimePeriod == QueryTimePeriodType.CustomRange)
            {
                composer.Options.DateFrom = DateTime.UtcNow.AddYears(-1);
                composer.Options.DateTo = DateTime.UtcNow;
            }
            else
            {
                composer.Options.DateFrom = DateTime.MinValue;
                composer.Options.DateTo = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Updates the composer query contextual options with basic values.
        /// </summary>
        /// <param name="composer">The composer.</param>
        private void UpdateComposerContextualOptionsWithQuery(ISearchComposerDataViewModel composer)
        {
            if (composer?.Options == null)
            {
                return;
            }

            var query = composer.Query as SearchQueryModel;
            if (query == null)
            {
                return;
            }

            // Prepare contextual options
            composer.Options.AddressFrom.Context = null;
            composer.Options.AddressTo.Context = null;
            composer.Options.Subject = null;
            composer.Options.Keywords = null;
            composer.Options.AddressFrom.PresenterState = composer.Options.AddressTo.PresenterState = PresenterStateNames.Collapsed; // Clear the users suggestion selections as well

            if (query.TextEdit == null)
            {
                return;
            }

            // Recreate the query tokens
            var tokens = TokenHelper.GetTokensFromString(query.TextEdit);
            if (tokens.Any())
            {
                // Assingn any matched tokens to the relevant options..
                foreach (var token in tokens)
                {
                    if (token.Token.Contains(FromPrefix))
                    {
                        composer.Options.AddressFrom.Context = GetDataFromToken(token);
                    }
                    else if (token.Token.Contains(ToPrefix))
                    {
                        composer.Options.AddressTo.Context = GetDataFromToken(token);
                    }
                    else if (token.Token.Contains(SubjectPrefix))
                    {
                        composer.Options.Subject = GetDataFromToken(token);
                    }
                }

                // Set keywords with remaining query after removing tokens
                var tokenQuery = query.TextEdit;
                // Removing every token's text leaves only the free keywords. Any empty "()" pairs
                // left behind are removed until none remain.
                foreach (var token in tokens)
                {
                    tokenQuery = tokenQuery.Replace(token.Token, string.Empty)?.Trim();
                }
                while (tokenQuery.Contains("()"))
                {
                    tokenQuery = tokenQuery.Replace("()", string.Empty)?.Trim();
                }
                if (!string.IsNullOrEmpty(tokenQuery))
                {
                    composer.Options.Keywords = tokenQuery;
                }
            }
            else
            {
                // For pasted or typed advanced queries.
                composer.Options.Keywords = query.TextEdit;
            }
        }

        /// <summary>
        /// Retrieves a value from the muse token.
        /// </summary>
        /// <param name="token">The token.</param>
        private string GetDataFromToken(TokenData token)
        {
            string field;
            string muse = TokenHelper.GetMuseText(token.Token);
            return TokenHelper.RemoveMuseFieldQualifier(muse, out field);
        }

        /// <summary>
        /// Updates the token with specified option.
        /// </summary>
        /// <param name="composer">The composer.</param>
        /// <param name="tokens">The tokens.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="option">The option.</param>
        private void UpdateTokenWithOption(ISearchComposerDataViewModel composer, List<TokenData> tokens, string prefix, string option)
        {
            // Only the first token containing the prefix is updated. Any later duplicates stay in
            // the query unchanged.
            var token = tokens?.Find(t => t.Token.Contains(prefix));// Update the query with to option
            if (token != null && !string.IsNullOrEmpty(option))
            {
                // The option text is wrapped as "(prefix value)". For example, from: with ann@x
                // gives "(from: ann@x)".
                token.Token = $"({prefix} {option})";
            }
            else if (token != null && string.IsNullOrEmpty(option))
            {
                tokens.Remove(token);
            }
            else if (!string.IsNullOrEmpty(option))
            {
                tokens.Add(TokenData.CreateToken($"({prefix} {option})", 0, 0));
            }
        }

        /// <summary>
        /// Gets the smart tag menu.
        /// </summary>
        /// <param name="smartFolder">The smart folder.</param>
        public IMenuItemViewModel GetSmartTagMenu(string smartFolder)
        {
            if (SmartTagMenuItems == null)
            {
                return null;
            }

            foreach (var menu in SmartTagMenuItems)
            {
                var thirdLevelMenu = menu as ThirdLevelMenuItemViewModel;
                var query = thirdLevelMenu?.Data as IQuery;
                if (query?.SmartFolder == smartFolder)
                {
                    return thirdLevelMenu;
                }
            }
            return null;
        }

        /// <summary>
        /// Executes the Request Save logic.
        /// </summary>
        /// <param name="composer">The models.ISearchOptionsDataViewModel object.</param>
        private void ExecuteRequestSaveInternal(ISearchComposerDataViewModel composer)
        {
            // Validate
            if (composer?.Query == null)
            {
                return;
            }
            if (composer?.Options == null)
            {
                return;
            }

            // Prepare query..
            UpdateComposerQueryWithAdvancedOptions(composer);

            // Generate query name
            composer.Options.Name = new MuseQueryDescriber().GenerateName(composer.Query);
            composer.Options.State = SearchOptionsStateNames.Saving;
        }

        /// <summary>
        /// Executes the Save logic.
        /// </summary>
        /// <param name="composer">The models.ISearchOptionsDataViewModel object.</param>
        private async void ExecuteSaveInternal(ISearchComposerDataViewModel composer)
        {
            if (composer?.Options == null)
            {
                return;
            }

            // Prepare query..
            UpdateComposerQueryWithAdvancedOptions(composer);

            // Save the query..
            await ExecuteSaveInternalAsync(composer);
        }

        /// <summary>
        /// Executes the Save logic asynchronously.
        /// </summary>
        /// <param name="composer">The models.ISearchOptionsDataViewModel object.</param>
        private async Task ExecuteSaveInternalAsync(ISearchComposerDataViewModel composer)
        {
            // Validate
            if (composer?.Query == null)
            {
                return;
            }
            if (composer?.Options == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(composer.Options.Name))
            {
                return;
            }

            // Apply the name..
            var query = new SearchQueryModel(composer.Query) { Name = composer.Options.Name, Id = composer.Options.Name };

            // Check if valid
            if (query == null)
            {
                return;
            }
            if (!query.IsValid)
            {
                return;
            }

            // Save the query...
            try
            {
                // Save the retained query
                var results = await Task.Run(() => ServiceAgent.Instance.SaveRetainedQuery(query.Name, new MuseQueryGenerator(query).Generate().ToString(), ArchiveQuery.RetainType.Saved));

                ((SearchQueryModel)composer.Query).Id = results.Id;
                ((SearchQueryModel)composer.Query).Name = query.Name; // Sync the names to track favorites..

                // Add to cache..
                var convertedQuery = ArchiveQueryFactory.ConvertRetainedQuery(results);
                if (convertedQuery == null)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error($"SearchService.ExecuteSaveInternalAsync - ConvertRetainedQuery failed");
                    }
                    return;
                }

                // If the saved list was never loaded, it is null and this Add throws; the
                // exception is caught and logged. The options then stay in the saving state.
                SavedSearches.Add(convertedQuery);

                // Set the state back..
                composer.Options.State = SearchOptionsStateNames.Default;
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error($"SearchService.ExecuteSaveInternalAsync - {ex}");
                }
            }
        }

        /// <summary>
        /// Executes the Cancel Save logic.
        /// </summary>
        /// <param name="composer">The models.ISearchOptionsDataViewModel object.</param>
        private void ExecuteCancelSaveInternal(ISearchComposerDataViewModel composer)
        {
            if (composer?.Options == null)
            {
                return;
            }
            composer.Options.State = SearchOptionsStateNames.Default;
        }

        /// <summary>
        /// Executes the Delete logic.
        /// </summary>
        /// <param name="item">The suggestion item.</param>
        /// <param name="composer">The models.ISearchCompsoer object.</param>
        private async Task ExecuteDeleteInternalAsync(ISuggestionItemViewModel item, IComposerDataViewModel composer)
        {
            if (composer == null)
            {
                return;
            }

            if (!(item is SearchSuggestionItemViewModel))
            {
                return;
            }

            var query = (item as SearchSuggestionItemViewModel).Query;

            if (query == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(query.Id))
            {
                return;
            }

            try
            {
                // The service removal runs before the cache and the UI are updated. A failure is
                // only logged, so nothing is removed locally.
                await Task.Run(() => ServiceAgent.Instance.RemoveRetainedQuery(query.Id));

                // Update the cache and UI
                SavedSearches.Remove(query);
                composer.Suggestions.Items.Remove(item);
                // An empty list would leave an empty open panel, so the list is collapsed.
                if (!composer.Suggestions.Items.Any())
                {
                    composer.PresenterState = PresenterStateNames.Collapsed;
                }
            }
            catch (Exception ex)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error($"SearchService.DeleteQueryAsync - {ex}");
                }
            }
        }

        /// <summary>
        /// Executes the SearchComposer property change logic.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void SearchComposer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Context")
            {
                (((sender as ISearchComposerDataViewModel)?.ExecuteCommand as DelegateCommand<string>))?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Executes the ContactComposer property change logic.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void ContactComposer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Context")
            {                
                // A contact change re-evaluates both the parent Execute command and the options
                // Execute command, since either can depend on the address.
                var parent = (sender as IContactComposerDataViewModel)?.Parent as ISearchComposerDataViewModel;
                (parent?.ExecuteCommand as DelegateCommand<string>)?.RaiseCanExecuteChanged();
                (parent?.Options?.ExecuteCommand as DelegateCommand<string>)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Executes the Suggestions property change logic.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void Suggestions_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActiveItemIndex")
            {
                var parent = (sender as ISearchSuggestionsDataViewModel)?.Parent as ISearchComposerDataViewModel;
                (parent?.ExecuteCommand as DelegateCommand<string>)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Executes the Options property change logic.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void Options_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var options = sender as ISearchOptionsDataViewModel;
            var parent = options?.Parent as ISearchComposerDataViewModel;

            if (e.PropertyName == "Subject" || e.PropertyName == "Keywords")
            {
                (options?.ExecuteCommand as DelegateCommand<string>)?.RaiseCanExecuteChanged();
                (parent?.ExecuteCommand as DelegateCommand<string>)?.RaiseCanExecuteChanged();
            }
            if (e.PropertyName == "Name")
            {
                (options?.SaveCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            }
            // A period change also updates the watermark text and resets the dates. Custom range
            // becomes the last year up to now.
            if (e.PropertyName == "ActiveTimePeriod")
            {
                if (parent?.Watermark != null)
                {
                    // A watermark exists only after the first SetContext call, so it is checked
                    // for null first.
                    parent.Watermark.Period = GetActivePeriodDescription(options.ActiveTimePeriod);
                }

                UpdateComposerDatesWithActiveTimePeriod(parent);
            }
        }
        #endregion

        #region IsValid

        /// <summary>
        /// Determine if the value is valid by removing whitespaces and length checking.
        /// </summary>
        /// <param name="value">The value.</param>
        private bool IsValid(string value)
        {
            // Validate
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Trim always on validate
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            // Whitespace is trimmed before the length check, so " a " is rejected and "ab" is
            // accepted.
            return (value.Trim().Length >= 2);
        }

        #endregion
    }

    #endregion
}
