/*
 * Exposes the data container service to the list and details view as bindable properties and
 * commands. The constructor relays the service's change notifications under this class's property
 * names. When the service signals a refresh, an active instance reloads its current context with
 * Reset set. Requesting the next page reloads the same context with Reset cleared.
 */
using Evrania.Logging;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;

namespace Evrania.Services.Outlook.UI.Modules.Core.DataContainer
{
	[Export(typeof(DataContainerViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class DataContainerViewModel : NavigationAwareViewModelBase, IDataContainerViewModel
	{
		/// <summary>
		/// These getters keep no state of their own and read the service on every access. Bindings
		/// therefore see current values whenever a change notification is raised.
		/// </summary>
		public IContext Context => DataContainerService.Context;
		public DataContainerCategoryNames Category => Context.Category;
		public ISearchDataViewModel SearchData => DataContainerService.SearchData;
		public ObservableCollection<IDataItemViewModel> ListItems => DataContainerService.ListItems;
		public ObservableCollection<IDataItemViewModel> SelectedListItems => DataContainerService.SelectedListItems;
		public IDataItemViewModel SelectedItem => DataContainerService.SelectedItem;
		public IDataItemViewModel Details => DataContainerService.Details;
		public DataContainerStateNames ListItemsState => DataContainerService.ListItemsState;
		public DataContainerStateNames DetailsState => DataContainerService.DetailsState;
		public PanePositionNames ReadingPanePosition => DataContainerService.ReadingPanePosition;

		public ICommand RequestNextPageCommand { get; set; }
		public ICommand PopOutCommand { get; set; }

		private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<DataContainerViewModel>();
		private IDataContainerService DataContainerService { get; }
		private INavigationService NavigationService { get; }
		private ISearchService SearchService { get; }

		[ImportingConstructor]
		public DataContainerViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service,
			IProfileService profileService, IDataContainerService dataContainerService, INavigationService navigationService,
			ISearchService searchService, IConnectivityService connectivityService, ISettingsService settingsService)
			: base(regionManager, eventAggregator, service, profileService, windowService: null, connectivityService: connectivityService, settingsService: settingsService)
		{
			DataContainerService = dataContainerService;
			NavigationService = navigationService;
			SearchService = searchService;

			// Maps each service property name to the matching name here. The getters raise nothing
			// themselves, so without this relay the view would not update.
			DataContainerService.PropertyChanged += delegate (object obj, PropertyChangedEventArgs args) {
				if (args.PropertyName == nameof(DataContainerService.ListItems)) OnPropertyChanged(nameof(ListItems));
				if (args.PropertyName == nameof(DataContainerService.SelectedListItems)) OnPropertyChanged(nameof(SelectedListItems));
				if (args.PropertyName == nameof(DataContainerService.SelectedItem)) OnPropertyChanged(nameof(SelectedItem));
				if (args.PropertyName == nameof(DataContainerService.Details)) OnPropertyChanged(nameof(Details));
				if (args.PropertyName == nameof(DataContainerService.ListItemsState)) OnPropertyChanged(nameof(ListItemsState));
				if (args.PropertyName == nameof(DataContainerService.DetailsState)) OnPropertyChanged(nameof(DetailsState));
				if (args.PropertyName == nameof(DataContainerService.ReadingPanePosition)) OnPropertyChanged(nameof(ReadingPanePosition));
				// Category is read through Context, so a new context must notify both.
				if (args.PropertyName == nameof(DataContainerService.Context)) { OnPropertyChanged(nameof(Context)); OnPropertyChanged(nameof(Category)); }
			};

			// The work is marshalled onto CurrentDispatcher at DataBind priority before Context is
			// touched or reloaded.
			DataContainerService.Refreshed += async delegate (object obj, RefreshEventArgs args) {
				await CurrentDispatcher.InvokeAsync(async () =>
				{
					// When IsActive is false the refresh is dropped, so only active instances
					// reload.
					if (!IsActive) return;
					// Setting Reset to true here, and to false in RequestNextPageCommand, is the
					// only difference between a refresh and a next-page request sent to
					// SetContextAsync.
					Context.Environment.Reset = true;
					await DataContainerService.SetContextAsync(Context);
				}, DispatcherPriority.DataBind);
			};

			RequestNextPageCommand = new DelegateCommand(async () =>
			{
				// With no context there is nothing to page, so the command does nothing.
				if (Context != null)
				{
					Context.Environment.Reset = false;
					await DataContainerService.SetContextAsync(Context);
				}
			});

			PopOutCommand = new DelegateCommand(() =>
			{
				// ToList passes a new list copied from the current selection, so later selection
				// changes do not alter what the service receives.
				DataContainerService.PopOut(Context.Category, SelectedListItems.ToList());
			});
		}
	}
}
