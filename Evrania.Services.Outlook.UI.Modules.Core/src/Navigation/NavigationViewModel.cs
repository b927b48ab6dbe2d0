/*
 * Backs the navigation pane by passing through the menu item collections, container state and
 * active section from the navigation service. It also offers commands to collapse or expand the
 * container and to switch between menu sections. The constructor wires change events from the
 * navigation, profile, authentication and connectivity services to property notifications and to
 * re-querying the section command, whose predicate needs both authentication and a loaded
 * hierarchy.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Evrania.Services.Outlook.UI.Modules.Core.Navigation
{
    [Export(typeof(NavigationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NavigationViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public NavigationViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, INavigationService navigationService, ISearchService searchService, IAuthenticationService authenticationService, IConnectivityService connectivityService, IAnalyticService analyticService) : base(regionManager, eventAggregator, service, profileService)
        {
            NavigationService = navigationService;
            AuthenticationService = authenticationService;
            ConnectivityService = connectivityService;
            SearchService = searchService;

            // Each watched navigation property maps to the view-model members derived from it:
            // ContainerState and ActiveSection are re-notified, while IsHierarchyLoaded only
            // affects ChangeSectionCommand's CanExecute.
            NavigationService.PropertyChanged += (obj, args) =>
            {
                if (args.PropertyName == nameof(NavigationService.ContainerState))
                {
                    OnPropertyChanged(nameof(ContainerState));
                }
                else if (args.PropertyName == nameof(NavigationService.IsHierarchyLoaded))
                {
                    (ChangeSectionCommand as DelegateCommand)?.RaiseCanExecuteChanged();
                }
                else if (args.PropertyName == nameof(NavigationService.ActiveSection))
                {
                    OnPropertyChanged(nameof(ActiveSection));
                    OnPropertyChanged(nameof(IsProfileViewEnabled));
                }
            };

            ProfileService.ActivePadeaChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(IsActivePadeaPrimary));
            };

            AuthenticationService.AuthenticationStateChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(IsActivePadeaPrimary));
                // The CanExecute re-query is queued with BeginInvoke at Background priority on the
                // application dispatcher, so it runs on the UI thread after this handler returns,
                // whichever thread raised the event.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(() => (ChangeSectionCommand as DelegateCommand)?.RaiseCanExecuteChanged()));
            };

            // IsProfileViewEnabled also depends on cloud availability.
            ConnectivityService.CloudConnectionStateChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(IsProfileViewEnabled));
            };

            ChangeSizeCommand = new DelegateCommand(() =>
            {
                // The state is captured before ChangeContainerState alters it: collapsed
                // beforehand means this click expanded the pane, so ExpandedNavigation is tracked.
                var containerIsCollapsed = NavigationService.ContainerState == NavigationContainerStateNames.Collapsed;
                NavigationService.ChangeContainerState();
                if (containerIsCollapsed)
                {
                    // analyticService is the constructor parameter captured by the lambda; ?.
                    // skips tracking when it was null.
                    analyticService?.Track(new AnalyticsData(AnalyticEvents.ExpandedNavigation));
                }
                else
                {
                    analyticService?.Track(new AnalyticsData(AnalyticEvents.CollapsedNavigation));
                }
            });

            // Runs only when the user is authenticated and the hierarchy is loaded; the handlers
            // above re-query both inputs.
            ChangeSectionCommand = new DelegateCommand(() =>
            {
                NavigationService.ChangeActiveSection();
                // When the user performs an action that requires focus on the outlook view container,
                // the outlook view container must be open so they can see the content behind the mask.
                NavigationService.EnsureThatContainerIsExpanded();
            }, () => AuthenticationService.IsAuthenticated && NavigationService.IsHierarchyLoaded);
        }

        /// <summary>
        /// Notified on both active padea and authentication changes.
        /// </summary>
        public bool IsActivePadeaPrimary => ProfileService.ActivePadea.IsPrimary;

        public ObservableCollection<IMenuItemViewModel> PrimaryMenuItems => NavigationService.PrimarySectionMenuItems;

        public ObservableCollection<IMenuItemViewModel> SecondaryMenuItems => NavigationService.SecondarySectionMenuItems;

        /// <summary>
        /// ContainerState and ActiveSection are read from the service on each access and refreshed
        /// through the PropertyChanged relay in the constructor.
        /// </summary>
        public NavigationContainerStateNames ContainerState => NavigationService.ContainerState;

        public MenuSectionNames ActiveSection => NavigationService.ActiveSection;

        public ICommand ChangeSizeCommand { get; set; }

        public ICommand ChangeSectionCommand { get; set; }

        /// <summary>
        /// Example: the Primary section with the cloud connection down gives false.
        /// </summary>
        public bool IsProfileViewEnabled => NavigationService.ActiveSection == MenuSectionNames.Primary &&
                                            ConnectivityService.IsCloudConnectionAvailable;

        private INavigationService NavigationService { get; }

        private IAuthenticationService AuthenticationService { get; }

        private ISearchService SearchService { get; }

        private IConnectivityService ConnectivityService { get; }
    }
}
