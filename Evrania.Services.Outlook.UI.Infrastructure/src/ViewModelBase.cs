using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Threading;
using System.Windows.Threading;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// Base class for all ViewModel classes in the application, it provides support for
    /// property change notifications implemented on <b> ObservableBase </b> base class implementation.
    /// By  inheriting  from <b> ObservableBase</b>,
    /// this class also provides an implementation of the <see cref="INotifyPropertyChanged"/>.
    /// </summary>
    public abstract class ViewModelBase : ObservableBase, IDisposable
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ViewModelBase>();

        /// <summary>
        /// Holds the value for Breadcrumb.
        /// </summary>
        private string _breadCrump;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of <see cref="ViewModelBase"/>.
        /// </summary>
        protected ViewModelBase()
        {
            // Captures the dispatcher of the constructing thread. RunOnUiThread only reaches the
            // UI thread if the view model is built there.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ViewModelBase"/>.
        /// </summary>
        /// <param name="regionManager"><see cref="IRegionManager"/> instance.</param>
        /// <param name="eventAggregator">Event aggregator instance.</param>
        /// <param name="service">Evrania on premise service instance.</param>
        /// <param name="profileService">Profile service instance.</param>
        protected ViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService)
            : this(regionManager, eventAggregator, service, profileService, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ViewModelBase"/>.
        /// </summary>
        /// <param name="regionManager"><see cref="IRegionManager"/> instance.</param>
        /// <param name="eventAggregator">Event aggregator instance.</param>
        /// <param name="service">Evrania on premise service instance.</param>
        /// <param name="profileService">Profile service instance.</param>
        /// <param name="settingsService">Settings service instance.</param>
        protected ViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            ISettingsService settingsService)
            : this(regionManager, eventAggregator, service, profileService, null, settingsService)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ViewModelBase"/>.
        /// </summary>
        /// <param name="regionManager"><see cref="IRegionManager"/> instance.</param>
        /// <param name="eventAggregator">Event aggregator instance.</param>
        /// <param name="service">Evrania on premise service instance.</param>
        /// <param name="profileService">Profile service instance.</param>
        /// <param name="windowService">Window service instance.</param>
        protected ViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService windowService)
            : this(regionManager, eventAggregator, service, profileService, windowService, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ViewModelBase"/>.
        /// </summary>
        /// <param name="regionManager"><see cref="IRegionManager"/> instance.</param>
        /// <param name="eventAggregator">Event aggregator instance.</param>
        /// <param name="service">Evrania on premise service instance.</param>
        /// <param name="profileService">Profile service instance.</param>
        /// <param name="windowService">Window service instance.</param>
        /// <param name="settingsService">Settings service instance.</param>
        protected ViewModelBase(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent service,
            IProfileService profileService,
            IWindowService windowService,
            ISettingsService settingsService)
        {
            // The window and settings services may be null. The other four services are required.
            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            if (profileService == null)
            {
                throw new ArgumentNullException("profileService");
            }

            // Captures the dispatcher of the constructing thread, as the parameterless constructor
            // does.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            Service = service;
            ProfileService = profileService;
            WindowService = windowService;
            SettingsService = settingsService;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the current UI culture.
        /// </summary>
        /// <value>Current UI culture.</value>
        public CultureInfo CurrentThreadUICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>
        /// Gets a value that indicates the <see cref="Dispatcher"/> associsated the current thread.
        /// </summary>
        public Dispatcher CurrentDispatcher { get; private set; }

        /// <summary>
        /// Gets access to <see cref="IRegionManager"/> instance.
        /// </summary>
        /// <value><see cref="IRegionManager"/> instance.</value>
        public IRegionManager RegionManager { get; private set; }

        /// <summary>
        /// Gets access to <see cref="IEventAggregator"/> instance.
        /// </summary>
        /// <value><see cref="IEventAggregator"/> instance.</value>
        public IEventAggregator EventAggregator { get; protected set; }

        /// <summary>
        /// Gets access to the service agent instance.
        /// </summary>
        /// <value>The service agent instance.</value>
        public IServiceAgent Service { get; private set; }

        /// <summary>
        /// Gets access to the profile service instance.
        /// </summary>
        /// <value>The profile service instance.</value>
        public IProfileService ProfileService { get; private set; }

        /// <summary>
        /// Gets access to the window service instance.
        /// </summary>
        /// <value>Window service instance.</value>
        public IWindowService WindowService { get; private set; }

        /// <summary>
        /// Gets access to the settings service.
        /// </summary>
        /// <value>The settings service.</value>
        public ISettingsService SettingsService { get; private set; }

        /// <summary>
        /// Gets or sets the breadcrumb definition.
        /// </summary>
        public string Breadcrumb
        {
            get
            {
                return _breadCrump;
            }
            set
            {
                // The event is published on every set, even when SetProperty finds the value
                // unchanged. EventAggregator must be set, so the parameterless constructor cannot
                // use this setter.
                SetProperty(ref _breadCrump, value);
                EventAggregator.GetEvent<ChangeBreadcrumbEvent>().Publish(
                    new ChangeBreadcrumb
                                            {
                                                Breadcrumb = Breadcrumb
                                            });
            }
        }
        #endregion

        /// <summary>
        /// Checks if the exception was resulted by a failure to connect to the Evrania cloud, both on prem and online.
        /// </summary>
        /// <param name="ex">Exception instance.</param>
        /// <returns><b>True</b> when the exception was caused by a failure to connect to the cloud, both on prem and online.; otherwise <b>False</b>.</returns>
        public bool IsCloudConnectionError(Exception ex)
        {
            // Only these service agent exception types count as cloud connection errors. Derived
            // or wrapped exceptions are judged only by their own type.
            return ex is ServiceAgentNoNetworkException ||
                   ex is ServiceAgentCloudConnectionFailedException ||
                   ex is ServiceAgentCloudCallFailedException ||
                   ex is ServiceAgentCloudCommunicationException ||
                   ex is ServiceAgentServiceNotConnectedException;
        }

        /// <summary>
        /// Invokes the specified action on the Ui thread, so it can be accessed.
        /// </summary>
        /// <param name="action">The action to be invoked on the Ui thread.</param>
        public void RunOnUiThread(Action action)
        {
            // Invoke blocks until the action has run on the dispatcher thread. A null action is
            // ignored.
            if (action != null)
                CurrentDispatcher.Invoke(action);
        }

        /// <summary>
        /// Releases the resources held by this instance.
        /// </summary>
        /// <param name="disposing">
        /// Indicates whether the Dispose method was called.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Dispose()
        {
            // The debug check avoids building the log string when debug logging is off.
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Dispose() - " + GetType().Name);
            }

            this.Dispose(true);
        }
    }
}
