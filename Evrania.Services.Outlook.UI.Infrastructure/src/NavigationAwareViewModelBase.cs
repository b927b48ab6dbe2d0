/*
 * Base view model that links Prism region navigation to its activity and cloud-connection state.
 * Prism calls the explicit INavigationAware members, which set IsActive, align IsCloudConnected
 * with the optional ConnectivityService, and then call the protected virtual hooks that subclasses
 * override. The service's CloudConnectionStateChanged event is subscribed when the view is
 * navigated to and unsubscribed when it is navigated away from, so connection changes are
 * delivered only in between. IsActive raises both PropertyChanged and IsActiveChanged, which
 * serves Prism's IActiveAware contract.
 */
using System;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public abstract class NavigationAwareViewModelBase : ViewModelBase, INavigationAware, IActiveAware
    {
        protected static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<NavigationAwareViewModelBase>();
        private bool _isActive;
        private bool _isCloudConnected;
        protected bool IsNavigatingTo;
        protected bool IsNavigatingFrom;

        /// <summary>
        /// With no connectivity service this reports connected only until the first navigation,
        /// where OnNavigatedTo sets IsCloudConnected to false because ConnectivityService is null.
        /// </summary>
        protected NavigationAwareViewModelBase()
        {
            IsCloudConnected = true;
        }

        /// <summary>
        /// The four shorter overloads forward to the seven-argument constructor, passing null for
        /// each service they omit.
        /// </summary>
        protected NavigationAwareViewModelBase(
        IRegionManager regionManager,
        IEventAggregator eventAggregator,
        IServiceAgent service,
        IProfileService profileService)
        : this(regionManager, eventAggregator, service, profileService, null, null, null)
        {
        }

        protected NavigationAwareViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService windowService)
            : this(regionManager, eventAggregator, service, profileService, windowService, null, null)
        {
        }

        protected NavigationAwareViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService windowService,
            ISettingsService settingsService)
            : this(regionManager, eventAggregator, service, profileService, windowService, null, settingsService)
        {
        }

        protected NavigationAwareViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService windowService,
            IConnectivityService connectivityService)
            : this(regionManager, eventAggregator, service, profileService, windowService, connectivityService, null)
        {
        }

        protected NavigationAwareViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService windowService,
            IConnectivityService connectivityService,
            ISettingsService settingsService)
            : base(regionManager, eventAggregator, service, profileService, windowService, settingsService)
        {
            // May be null; every use in this class checks for that first.
            ConnectivityService = connectivityService;
        }

        public IConnectivityService ConnectivityService { get; private set; }

        public bool IsCloudConnected
        {
            get { return _isCloudConnected; }
            private set { SetProperty(ref _isCloudConnected, value); }
        }

        bool INavigationAware.IsNavigationTarget(NavigationContext navigationContext)
        {
            return IsNavigationTarget(navigationContext);
        }

        void INavigationAware.OnNavigatedFrom(NavigationContext navigationContext)
        {
            // IsActive is cleared before the subclass hook, so an OnNavigatedFrom override already
            // sees the view model as inactive.
            IsActive = false;
            OnNavigatedFrom(navigationContext);
            if (ConnectivityService != null)
            {
                ConnectivityService.CloudConnectionStateChanged -= ConnectivityServiceOnCloudConnectionStateChanged;
            }
        }

        void INavigationAware.OnNavigatedTo(NavigationContext navigationContext)
        {
            // Activity and connection state are set before the hook so overrides read current
            // values; the handler is attached after the hook, so a state change raised while the
            // hook runs does not reach this instance.
            IsActive = true;
            IsCloudConnected = ConnectivityService?.IsCloudConnectionAvailable ?? false;
            OnNavigatedTo(navigationContext);
            if (ConnectivityService != null)
            {
                ConnectivityService.CloudConnectionStateChanged += ConnectivityServiceOnCloudConnectionStateChanged;
            }
        }

        private void ConnectivityServiceOnCloudConnectionStateChanged(object sender, ConnectionStateChangedEventArgs connectionStateChangedEventArgs)
        {
            // The property is updated before the hook, so an OnCloudConnectionStateChanged
            // override sees the new value in IsCloudConnected.
            IsCloudConnected = connectionStateChangedEventArgs.IsConnected;
            OnCloudConnectionStateChanged(sender, connectionStateChangedEventArgs);
        }

        protected virtual void OnCloudConnectionStateChanged(object sender, ConnectionStateChangedEventArgs connectionStateChangedEventArgs)
        {
        }

        /// <summary>
        /// Returning true lets Prism reuse this existing instance for a navigation request;
        /// override to decide from the NavigationContext.
        /// </summary>
        protected virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        protected virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // changed has to be read before SetProperty overwrites the field. IsActiveChanged
                // follows PropertyChanged, and only on a real change.
                var changed = _isActive != value;
                SetProperty(ref _isActive, value);
                if (changed)
                {
                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// IsActive notifies bindings through PropertyChanged and raises this event when its
        /// value changes.
        /// </summary>
        public event EventHandler IsActiveChanged;
    }
}
