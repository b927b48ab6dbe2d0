/*
 * Backs the header bar with visibility and enabled flags for the continuity toggle, refresh and
 * new-mail buttons, the current breadcrumb, and the three commands those buttons bind to. Most
 * flags are computed on each read from the connectivity, navigation and profile services. The
 * constructor therefore subscribes to those services' change events and re-raises property
 * notifications, plus CanExecute changes for the commands whose predicates depend on connectivity.
 * The breadcrumb is the only stored state and arrives through ChangeBreadcrumbEvent. Every command
 * reports its click to the analytics service.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System.ComponentModel.Composition;
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.PubSubEvents;
using Evrania.Services.Outlook.UI.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Modules.Core.Header
{
    [Export(typeof(HeaderViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HeaderViewModel : ViewModelBase
    {
        private string _breadcrumb;
        private readonly IAnalyticService _analyticService;

        /// <summary>
        /// Creates an instance with no services assigned, no event subscriptions and no commands.
        /// </summary>
        protected HeaderViewModel()
        {
        }

        [ImportingConstructor]
        public HeaderViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, IServiceAgent service, IProfileService profileService, IConnectivityService connectivityService, INavigationService navigationService, IDataContainerService dataContainerService, IMessageService messageService, IWindowService windowService, IAnalyticService analyticService)
            : base(regionManager, eventAggregator, service, profileService, windowService)
        {
            ConnectivityService = connectivityService;
            NavigationService = navigationService;
            DataContainerService = dataContainerService;
            MessageService = messageService;
            _analyticService = analyticService;

            // All three visibility flags test ActiveSection against Primary, so a section switch
            // must re-notify each of them; other navigation properties are ignored.
            NavigationService.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName.Equals(nameof(NavigationService.ActiveSection)))
                {
                    OnPropertyChanged(nameof(IsCreateNewMailMessageVisible));
                    OnPropertyChanged(nameof(IsContinuityVisible));
                    OnPropertyChanged(nameof(IsRefreshVisible));
                }
            };

            // The new-mail button also depends on whether the active padea is primary.
            ProfileService.ActivePadeaChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(IsCreateNewMailMessageVisible));
            };

            // Cloud availability feeds IsContinuityEnabled and both the toggle and refresh
            // predicates, so CanExecute is re-raised as well; Invoke runs that synchronously on
            // the dispatcher and is skipped when CurrentDispatcher is null.
            ConnectivityService.CloudConnectionStateChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(IsCloudConnectionAvailable));
                OnPropertyChanged(nameof(IsContinuityEnabled));

                CurrentDispatcher?.Invoke(RaiseCanExecuteChangedEvents);
            };

            ConnectivityService.ServiceAgentBusyStateChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(IsServiceAgentBusy));
            };

            ConnectivityService.ContinuityStateChanged += (obj, args) =>
            {
                OnPropertyChanged(nameof(IsContinuityVisible));
                OnPropertyChanged(nameof(IsContinuityEnabled));
                OnPropertyChanged(nameof(IsContinuityActive));
                // Only the toggle command's predicate reads continuity state, so refresh is not
                // re-queried here.
                CurrentDispatcher?.Invoke(UpdateContinuityToggleButton);
            };

            // The breadcrumb comes from whoever publishes ChangeBreadcrumbEvent, and the refresh
            // analytic reports it.
            EventAggregator.GetEvent<ChangeBreadcrumbEvent>().Subscribe(change =>
            {
                Breadcrumb = change.Breadcrumb;
            });

            ToggleContinuityCommand = new DelegateCommand(() =>
            {
                ConnectivityService.ToggleContinuity();
                // IsContinuityActive is read after ToggleContinuity returns, so the analytic names
                // the session the user switched to.
                if (IsContinuityActive)
                {
                    _analyticService.Track(new AnalyticsData(AnalyticEvents.SwitchToContinuitySession));
                }
                else
                {
                    _analyticService.Track(new AnalyticsData(AnalyticEvents.SwitchToStandardSession));
                }
            }, () => IsContinuityEnabled);

            RefreshViewCommand = new DelegateCommand(() =>
            {
                DataContainerService.NotifyRefresh();
                // The current breadcrumb is sent along with the refresh event.
                _analyticService.Track(new AnalyticsData(AnalyticEvents.RefreshClicked, Breadcrumb));
            }, () => ConnectivityService.IsCloudConnectionAvailable);

            CreateNewMailMessageCommand = new DelegateCommand(() =>
            {
                // A failure is logged when error logging is on and is shown in an error dialog
                // instead of propagating out of the command.
                try
                {
                    MessageService.CreateNewMailMessage();
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Failed to create new outlook mail message. ", ex);
                    }
                    WindowService.ShowError(Resources.ErrorDialogTitle, ex.Message);
                }

                // Tracked after the try/catch, so the click is recorded even when creating the
                // message failed.
                _analyticService.Track(new AnalyticsData(AnalyticEvents.NewMessageClicked));
            }, () => IsCreateNewMailMessageEnabled);
        }

        public IConnectivityService ConnectivityService { get; set; }

        public INavigationService NavigationService { get; set; }

        public IDataContainerService DataContainerService { get; set; }

        public IMessageService MessageService { get; set; }

        public string Breadcrumb
        {
            get => _breadcrumb;
            set => SetProperty(ref _breadcrumb, value);
        }

        public bool IsCloudConnectionAvailable => ConnectivityService.IsCloudConnectionAvailable;

        public bool IsServiceAgentBusy => ConnectivityService.IsServiceAgentBusy;

        /// <summary>
        /// Example: continuity state visible but the active section not Primary gives false, which
        /// hides the toggle.
        /// </summary>
        public bool IsContinuityVisible => ConnectivityService.ContinuityState.IsVisible && NavigationService.ActiveSection == MenuSectionNames.Primary;

        /// <summary>
        /// Continuity can be switched only while the cloud connection is up; this is also the
        /// toggle command's CanExecute.
        /// </summary>
        public bool IsContinuityEnabled => ConnectivityService.ContinuityState.IsEnabled && ConnectivityService.IsCloudConnectionAvailable;

        public bool IsContinuityActive => ConnectivityService.ContinuityState.IsActive;

        public bool IsCreateNewMailMessageVisible => NavigationService.ActiveSection == MenuSectionNames.Primary && ProfileService.ActivePadea.IsPrimary;

        /// <summary>
        /// Constant true, so the new-mail command can always execute.
        /// </summary>
        public bool IsCreateNewMailMessageEnabled => true;

        public bool IsRefreshVisible => NavigationService.ActiveSection == MenuSectionNames.Primary;

        public ICommand ToggleContinuityCommand { get; set; }

        public ICommand RefreshViewCommand { get; set; }

        public ICommand CreateNewMailMessageCommand { get; set; }

        private static readonly ILog _log = Log.Default.GetLogger(typeof(HeaderViewModel));

        /// <summary>
        /// The as-casts return null if a command property was replaced by a non-DelegateCommand,
        /// and ?. then skips it.
        /// </summary>
        private void RaiseCanExecuteChangedEvents()
        {
            (ToggleContinuityCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            (RefreshViewCommand as DelegateCommand)?.RaiseCanExecuteChanged();
        }

        private void UpdateContinuityToggleButton()
        {
            (ToggleContinuityCommand as DelegateCommand)?.RaiseCanExecuteChanged();;
        }
    }
}
