/*
 * Hosts a WPF UI. It registers MEF catalogs and a region behaviour, resolves the shared services
 * once the base bootstrapper has initialised, and creates the shell window only when it is first
 * needed rather than at startup. ActivateView is the main entry point. It checks the background
 * service agent, initialises the services in a fixed order and shows the shell. It then shows a
 * warning, sends the user to a not-logged-in view, switches to the primary mailbox, or navigates
 * to the requested menu. ShowView and ShowViewDialog open separate windows through the window
 * service, and callers learn the outcome through ViewActivated, ShellActivated and
 * FavouriteListChanged.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Banners;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Forms.Integration;
using Evrania.Services.Outlook.Ttp;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;
using Evrania.Services.Outlook.UI.Modules.Core;
using Evrania.Services.Outlook.UI.Modules.Mailbox;
using Microsoft.Practices.Prism.Regions.Behaviors;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Server;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;
using Evrania.Services.Outlook.SmartCompose;
using Evrania.Services.Outlook.UI.Modules.Policy;
using Evrania.Services.Outlook.UI.Modules.Settings;

namespace Evrania.Services.Outlook.UI.Core
{
    public class Bootstrapper : BaseBootstrapper
    {
        #region Members

        private static readonly ILog Log = global::Evrania.Logging.Log.Default.GetLogger<Bootstrapper>();
        /// <summary>
        /// Set once a shell window has been created and hooked; if Shell later stops being a
        /// Window, InitializeShellInternal treats this flag as stale and builds a new shell.
        /// </summary>
        private bool _isShellInitialized = false;
        /// <summary>
        /// Number of Activated subscriptions held on shell windows: raised by one on each hook and
        /// lowered by one on each unhook, and a value above 1 after hooking is logged as an error.
        /// </summary>
        private int _activateShellCallCounter = 0;
        /// <summary>
        /// The authentication service that the state-change handler is attached to, so the handler
        /// is attached only once per service instance.
        /// </summary>
        private IAuthenticationService _authStateSubscribedService;

        #endregion Members

        #region Events

        /// <summary>
        /// Raised when ActivateView, ShowView or ShowViewDialog finishes, including after the
        /// warnings for a missing service agent or cloud connection, but not when ActivateView
        /// redirects an unauthenticated user.
        /// </summary>
        public event EventHandler<EventArgs> ViewActivated;

        /// <summary>
        /// Forwarded from the shell window's Activated event by Shell_Activated, with this
        /// bootstrapper as sender.
        /// </summary>
        public event EventHandler<EventArgs> ShellActivated;

        /// <summary>
        /// Re-raised from the archive folder service's FavouriteListChanged, keeping that service's
        /// sender and arguments.
        /// </summary>
        public event EventHandler<EventArgs> FavouriteListChanged;

        #endregion Events

        #region Properties

        public IAlertService AlertService { get; private set; }

        public IWindowService WindowService { get; private set; }

        public ISearchService SearchService { get; private set; }

        public IArchiveFolderService ArchiveFolderService { get; private set; }

        public IMailMessageActionService MailMessageActionService { get; private set; }

        public IConnectivityService ConnectivityService { get; private set; }

        public ISettingsService SettingsService { get; private set; }

        public IEventAggregator EventAggregator { get; private set; }

        public IRegionManager RegionManagerService { get; private set; }

        public ITtpService TtpService { get; set; }

        public IBannerService BannerService { get; set; }

        public IAnalyticService AnalyticService { get; private set; }

        #endregion Properties

        #region Protected methods

        /// <summary>
        /// Resolves the shared services from the service locator after base initialisation; the
        /// settings service is initialised before any other service is resolved, and the rest are
        /// only cached here, not initialised.
        /// </summary>
        protected override void OnInitialized()
        {
            SettingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            SettingsService.Initialise();

            AlertService = ServiceLocator.Current.GetInstance<IAlertService>();
            SearchService = ServiceLocator.Current.GetInstance<ISearchService>();
            ArchiveFolderService = ServiceLocator.Current.GetInstance<IArchiveFolderService>();
            MailMessageActionService = ServiceLocator.Current.GetInstance<IMailMessageActionService>();
            WindowService = ServiceLocator.Current.GetInstance<IWindowService>();
            ConnectivityService = ServiceLocator.Current.GetInstance<IConnectivityService>();
            RegionManagerService = ServiceLocator.Current.GetInstance<IRegionManager>();
            EventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            TtpService = ServiceLocator.Current.GetInstance<ITtpService>();
            BannerService = ServiceLocator.Current.GetInstance<IBannerService>();
            AnalyticService = ServiceLocator.Current.GetInstance<IAnalyticService>();
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Initialises the search, archive folder and connectivity services before a dialog is
        /// shown; it relies on OnInitialized having filled these properties.
        /// </summary>
        private void InitialiseServices()
        {
            ((IRequireInitialisation)SearchService)?.Initialise();
            ((IRequireInitialisation)ArchiveFolderService)?.Initialise();
            ((IRequireInitialisation)ConnectivityService)?.Initialise();
        }

        /// <summary>
        /// Creates the shell on first use, or again when the stored Shell is no longer a Window,
        /// and makes it the application main window with Activated hooked; an initialised shell
        /// that is still a Window is left as it is.
        /// </summary>
        private void InitializeShellInternal()
        {
            var window = Shell as Window;

            if (_isShellInitialized && window != null)
            {
                if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.InitializeShellInternal() - Shell already initialized."); }
                return;
            }
            if (_isShellInitialized && window == null)
            {
                if (Log.IsErrorEnabled) { Log.Error("Bootstrapper.InitializeShellInternal() - Shell is in an unstable state and must be re-initialized."); }
                _isShellInitialized = false;
            }

            if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.InitializeShellInternal() - Checking Events reference count.."); }
            // The Activated handler is removed from the old window only while that window is still
            // the application main window; Equals against a null window is false, so nothing is
            // unhooked when Shell has been lost.
            if (Application.Current.MainWindow?.Equals(window) == true)
            {
                if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.InitializeShellInternal() - Checking for previously initialized shell."); }

                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.InitializeShellInternal() - Unhooking Activated event on previous shell."); }
                    mainWindow.Activated -= Shell_Activated;
                    _activateShellCallCounter--;
                }
            }

            if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.InitializeShellInternal() - Creating ShellView."); }
            // ShellView comes from the MEF container, so it must be exported from an assembly
            // added in ConfigureAggregateCatalog; attaching the region manager and updating
            // regions lets the shell's regions be found for navigation.
            Shell = Container.GetExportedValue<ShellView>();
            window = Shell as Window;
            RegionManager.SetRegionManager(window, Container.GetExportedValue<IRegionManager>());
            RegionManager.UpdateRegions();
            var favouriteListChangeObservable = ServiceLocator.Current.GetInstance<IArchiveFolderService>();
            favouriteListChangeObservable.FavouriteListChanged += (obj, args) =>
            {
                FavouriteListChanged?.Invoke(obj, args);
            };

            if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.InitializeShellInternal() - Setting Application MainWindow."); }
            Application.Current.MainWindow = window;

            if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.InitializeShellInternal() - Hooking Activated event."); }
            // Hooked after MainWindow is set, and counted so that the check below logs an error
            // when more than one subscription is outstanding.
            window.Activated += Shell_Activated;
            _activateShellCallCounter++;

            // Lets the WPF window receive keyboard input when it runs modeless alongside a Windows
            // Forms host.
            ElementHost.EnableModelessKeyboardInterop(window);
            _isShellInitialized = true;
            if (_activateShellCallCounter > 1)
            {
                if (Log.IsErrorEnabled) { Log.Error("Bootstrapper.InitializeShellInternal() - Shell Activate event is set more than once."); }
            }
        }

        /// <summary>
        /// Makes sure a shell exists, then brings it forward: a hidden window is shown, a visible
        /// minimised one is restored to normal, and in either case it is then activated.
        /// </summary>
        private void ActivateShell()
        {
            if (Log.IsDebugEnabled) { Log.Debug("Bootstrapper.ActivateShell()"); }

            InitializeShellInternal();

            var window = Shell as Window;
            if (window?.IsVisible == false)
            {
                window?.Show();
            }
            else if (window?.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window?.Activate();
        }

        private void Shell_Activated(object sender, EventArgs e)
        {
            ShellActivated?.Invoke(this, EventArgs.Empty);
        }

        #endregion Private methods

        /// <summary>
        /// Entry point for menu navigation. Because it is async void, callers cannot await it, and
        /// completion is signalled through ViewActivated. Services are initialised on every call,
        /// before the shell is activated.
        /// </summary>
        public async void ActivateView(MenuNames navigationTarget, NavigationEventSource navigationEventSource, params object[] navigationParameters)
        {
            var windowService = ServiceLocator.Current.GetInstance<IWindowService>();

            // Both the static agent instance and its initialisation must be in place; otherwise a
            // warning is shown before any service or the shell is touched.
            if (!ServiceAgent.InstanceInitialised || !ServiceAgent.IsInitialised)
            {
                windowService.ShowWarning(Resources.Evrania, Resources.ItAppearsThatTheMSOServiceIsNotRunningPleaseEnsureTheServiceIsRunning_T);
                ViewActivated?.Invoke(this, EventArgs.Empty);
                return;
            }

            // Parameters are joined with commas for the log, so the parameters 3 and "Inbox"
            // appear as "3,Inbox".
            if (Log.IsDebugEnabled) { Log.Debug($"Bootstrapper.ActivateView({navigationTarget}, {(navigationParameters != null ? string.Join(",", navigationParameters) : null)}"); }

            // Initialise key services
            var settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            settingsService.Initialise();
            
            var connectivityService = ServiceLocator.Current.GetInstance<IConnectivityService>();
            connectivityService.Initialise();

            var analyticService = ServiceLocator.Current.GetInstance<IAnalyticService>();
            var profileService = ServiceLocator.Current.GetInstance<IProfileService>();
            profileService.Initialise();

            var searchService = ServiceLocator.Current.GetInstance<ISearchService>();
            searchService.Initialise();

            var archiveFolderService = ServiceLocator.Current.GetInstance<IArchiveFolderService>();
            archiveFolderService.Initialise();

            var navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            navigationService.Initialise();

            var authenticationService = ServiceLocator.Current.GetInstance<IAuthenticationService>();
            authenticationService.Initialise();

            var messageService = ServiceLocator.Current.GetInstance<IMessageService>();
            messageService.Initialise();

            var helpService = ServiceLocator.Current.GetInstance<IHelpService>();
            helpService.Initialise();

            // The handler is attached once per authentication service instance. The work is
            // marshalled to the UI thread because the theme and settings drive WPF.
            if (!ReferenceEquals(_authStateSubscribedService, authenticationService))
            {
                _authStateSubscribedService = authenticationService;
                authenticationService.AuthenticationStateChanged += (obj, args) =>
                {
                    // A null State, a failed state or a non-Ok global status resets the theme;
                    // only a fully successful state reloads the settings.
                    Application.Current?.Dispatcher?.Invoke(() =>
                    {
                        if (args.State != null && args.State.Succeeded && args.State.GlobalStatus == GlobalAuthStatus.Ok)
                            settingsService.Initialise();
                        else
                            settingsService.ResetTheme();
                    });
                };
            }

            // The shell is shown before connectivity and login are checked, so it is already
            // visible when the checks below end the call early.
            ActivateShell();

            // Unlike the first check, this one reads IsServiceInitialised on the instance; when it
            // fails, the else branch shows the not-running warning under a cloud-connection title.
            if (ServiceAgent.InstanceInitialised && ServiceAgent.Instance.IsServiceInitialised)
            {
                if (!ServiceAgent.Instance.IsCloudConnectionAvailable)
                {
                    windowService.ShowWarning(Resources.CouldNotConnectToTheCloud, Resources.AConnectionToTheEvraniaServiceIsNotCurrentlyAvailableAConnectionIs_T);
                    ViewActivated?.Invoke(this, EventArgs.Empty);
                    return;
                }
                else
                {
                    if (!ServiceAgent.Instance.IsUserAuthenticated)
                    {
                        // Unauthenticated users can still reach AuthExitMenu or Settings; any
                        // other target is replaced by ErrorViewNotLoggedIn, and the navigation
                        // parameters are dropped. The async lambda is passed as an Action, so
                        // Invoke returns at its first await rather than when navigation ends, and
                        // this path returns without raising ViewActivated.
                        Application.Current?.Dispatcher?.Invoke(new Action(async () =>
                        {
                            if (navigationTarget == MenuNames.AuthExitMenu || navigationTarget == MenuNames.Settings) await navigationService.NavigateAsync(navigationTarget, navigationEventSource);
                            else await navigationService.NavigateAsync(MenuNames.ErrorViewNotLoggedIn);
                        }));
                        return;
                    }
                }
            }
            else
            {
                windowService.ShowWarning(Resources.CouldNotConnectToTheCloud, Resources.ItAppearsThatTheMSOServiceIsNotRunningPleaseEnsureTheServiceIsRunning_T);
                ViewActivated?.Invoke(this, EventArgs.Empty);
                return;
            }

            // When the active mailbox is not primary, the target and parameters go to
            // ChangeActiveMailboxToPrimary instead of being navigated to here, and ViewActivated
            // is then raised without awaiting anything.
            if (!profileService.ActivePadea.IsPrimary)
            {
                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    profileService.ChangeActiveMailboxToPrimary(navigationTarget, navigationParameters);
                });
            }
            else
            {
                await navigationService.NavigateAsync(navigationTarget, navigationEventSource, navigationParameters);
            }

            ViewActivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens a separate window whose key is the view name's ToString result; unlike
        /// ShowViewDialog, it does not initialise any services first.
        /// </summary>
        public void ShowView(string title, ViewNames viewName, Microsoft.Practices.Prism.Regions.NavigationParameters navigationParameters, SizeToContent sizeOption = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.CanResize, Action helpRequestedAction = null)
        {
            var windowService = ServiceLocator.Current.GetInstance<IWindowService>();
            windowService.ShowWindow(viewName.ToString(), title, viewName, navigationParameters, helpRequestedAction, sizeOption, resizeMode);
            ViewActivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows a modal dialog and returns its result, with a null parent handle passed as
        /// IntPtr.Zero. The search, archive folder and connectivity services are initialised first,
        /// and ViewActivated is raised only after the dialog returns.
        /// </summary>
        public TResult ShowViewDialog<TResult>(string title, ViewNames viewName, Microsoft.Practices.Prism.Regions.NavigationParameters navigationParameters, IntPtr? parentWindow, SizeToContent sizeOption = SizeToContent.Manual, ResizeMode resizeMode = ResizeMode.CanResize, Action helpRequestedAction = null)
        {
            InitialiseServices();
            var windowService = ServiceLocator.Current.GetInstance<IWindowService>();
            var response = windowService.ShowDialog<TResult>(viewName.ToString(), title, viewName, navigationParameters, helpRequestedAction, sizeOption, resizeMode, parentWindow ?? IntPtr.Zero);
            ViewActivated?.Invoke(this, EventArgs.Empty);
            return response;
        }

        /// <summary>
        /// Each assembly catalog makes that assembly's MEF exports available to Container; parts
        /// such as ShellView and the module views resolve only from assemblies listed here.
        /// </summary>
        protected override void ConfigureAggregateCatalog()
        {
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Bootstrapper).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(RegionNames).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(CoreModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MailboxModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(SettingsModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(PolicyModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(SmartComposeModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Ttp.TtpModule).Assembly));
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ExtensionModule).Assembly));
        }

        protected override IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            IRegionBehaviorFactory factory = base.ConfigureDefaultRegionBehaviors();

            // AddIfMissing keeps any registration already under this key, so the base defaults
            // stay and the auto-populate behaviour is added only when absent.
            factory.AddIfMissing("AutoPopulateExportedViewsBehavior", typeof(AutoPopulateExportedViewsBehavior));

            return factory;
        }
        /// <summary>
        /// Returning null defers shell creation: InitializeShellInternal builds ShellView the first
        /// time ActivateShell runs.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            return null;
        }
    }
}
