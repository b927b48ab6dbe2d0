/*
 * Hosts the add-in's lifecycle inside Outlook: construction, logging and event hookup, a deferred
 * startup on first explorer activation, and shutdown. Startup runs on a background task, which
 * validates the primary account address (padea), creates UI modules and connects the service
 * agent; after that, service-agent events drive most behaviour. Those events cover connection and
 * authentication changes, capability changes, LFS (large file send) notifications and update
 * notifications. `_lifecycleStage` moves from Created through Initialising, Initialised, Starting
 * and Started to ShuttingDown, and several methods check it before acting. Shutdown disposes the
 * instance and can launch a downloaded MSI upgrade as one of its final steps.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.AddIn.Forms.Panels;
using Evrania.Services.Outlook.AddIn.Framework;
using Evrania.Services.Outlook.AddIn.LargeFileSend;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.ArchiveFolders;
using Evrania.Services.Outlook.Extension.ArchiveSearch.Muse;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Encryption;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Outlook.Extension.WinFormsLegacy;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi.FormServer;
using Evrania.Services.Outlook.SmartCompose;
using Evrania.Services.Outlook.Ttp;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Interfaces.Data.Exceptions;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using MailAddress = Evrania.Services.Windows.Interfaces.Data.MailAddress;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.UI.Core;
using Application = System.Windows.Application;

namespace Evrania.Services.Outlook.AddIn
{
    using Evrania.Mapi.Forms;

    using Evrania.Services.Outlook.Framework.Mapi.FormServer;
    using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

    internal partial class AddInApplication : IDisposable, Evrania.Services.Outlook.Extension.Server.Interfaces.IAddinExitInvoker
    {
        #region Properties private consts

        /// <summary>
        /// msiexec arguments: /qb+ runs a basic-UI install of the package at {0} via /i, and /l*v
        /// writes a verbose log named upgrade-msi.log under the folder in {1}. InvokeMsiUpdate
        /// fills {0} with the downloaded installer path and {1} with the temp path.
        /// </summary>
        private const string InvokeUpdateCommandLine = "/qb+ /i \"{0}\" /l*v \"{1}upgrade-msi.log\" REINSTALLMODE=emus AUTO_UPDATE_MSO=\"1\"";

        /// <summary>
        /// Started through Process.Start, so it is resolved as an executable on the system search
        /// path rather than by a full path.
        /// </summary>
        private const string MsiExecProcessName = "msiexec.exe";

        #endregion

        #region Non-readonly properties private

        /// <summary>
        /// Static slot set by every constructor call, so `Instance` returns the most recently
        /// constructed object, not necessarily one that has been initialised.
        /// </summary>
        private static AddInApplication _lastInstance;
        /// <summary>
        /// Supplied by the host module. It is the route back to ribbon status, fatal shutdown, UI
        /// module creation and update notifications.
        /// </summary>
        private readonly IAddInAppUiEvents _uiEvents;

        /// <summary>
        /// Assigned in Initialize(IWorkOfflineHandler), passed to the service agent callback
        /// binding, and disposed and cleared in Dispose.
        /// </summary>
        private IWorkOfflineHandler _workOfflineHandler;
        private readonly ADXAddinModule _adxModule;
        private readonly ADXOutlookAppEvents _adxEvents;

        /// <summary>
        /// Drives the guards in Start, Shutdown and DeterminePadea. It is written from the
        /// UI-facing handlers and from the background startup task.
        /// </summary>
        private LifecycleStage _lifecycleStage;
        /// <summary>
        /// The resolved primary account address. It is null until DeterminePadea succeeds, and
        /// DumpInMemoryLogs uses its address as the log file name.
        /// </summary>
        private MailAddress _validPadea;

        /// <summary>
        /// Full path of a downloaded installer to run when the add-in is disposed. It is set by the
        /// download task or through the IAddinExitInvoker property, and cleared to null if the
        /// download fails.
        /// </summary>
        private string _msiUpdateToInvokeOnExit;

        /// <summary>
        /// Created in Initialize with a factory delegate that produces MapiFormFactory instances,
        /// and disposed in Dispose.
        /// </summary>
        private WmClassFactory<FormFactory, IFormFactory> _wmClassFactory;

        #endregion

        #region Readonly properties private

        private readonly ILog _log = Log.Default.GetLogger<AddInApplication>();

        /// <summary>
        /// Holds the UI modules returned by `_uiEvents.CreateModules()`. It is started, stopped,
        /// notified of authentication and given capability updates as the connection state changes.
        /// </summary>
        private readonly UiModuleManager _modules = new UiModuleManager();

        #endregion

        /// <summary>
        /// `inMemoryLog` is the only argument allowed to be null. Initialize and DumpInMemoryLogs
        /// both check it before use.
        /// </summary>
        public AddInApplication(IAddInAppUiEvents uiEvents, ADXAddinModule adxModule, ADXOutlookAppEvents adxEvents, List<string> inMemoryLog)
        {
            if (uiEvents == null)
            {
                throw new ArgumentNullException("uiEvents");
            }

            if (adxModule == null)
            {
                throw new ArgumentNullException("adxModule");
            }

            if (adxEvents == null)
            {
                throw new ArgumentNullException("adxEvents");
            }

            _uiEvents = uiEvents;
            _adxModule = adxModule;
            _adxEvents = adxEvents;
            _inMemoryLog = inMemoryLog;

            // First of the timestamps whose differences Start logs as the construct, init and
            // start durations.
            _constructedTime = DateTime.UtcNow;
            // Mark this instance as the last one created.
            _lastInstance = this;
            // The UI scheduler stays paused until the background startup task finishes Start and
            // calls UnpauseUiScheduler, so UI marshalling requested before then is held back.
            _lifecycleStage = LifecycleStage.Created;
            // Ensure UI Thread does not attempt to marshal until we're ready
            UiScheduler.Paused = true;
        }

        public ADXOutlookAppEvents AdxOutlookAppEvents => _adxEvents;

        /// <summary>
        /// The panel's Enabled state is taken from CurrentCapabilities at the moment of the call.
        /// CurrentCapabilities stays null until the service agent first reports capabilities.
        /// </summary>
        public void SetSmartSearchPanel(SmartSearchPanel smartSearchPanel)
        {
            _smartSearchPanel = smartSearchPanel;
            // Evaluated once here; later capability changes are not reapplied to the panel by this
            // class.
            _smartSearchPanel.Enabled = AddinModule.IsSmartSearchPanelEnabled(CurrentCapabilities);
        }

        public static AddInApplication Instance => _lastInstance;

        /// <summary>
        /// Null until the first capability change creates the manager on the UI thread.
        /// </summary>
        public TtpAddinManager TtpAddinManager => _ttpAddinManager;

        /// <summary>
        /// Gets the Window Service in use by the WPF User Interface
        /// </summary>
        public IWindowService windowService { get; private set; }

        /// <summary>
        /// Gets a flag to indicate there was exists form server file.
        /// </summary>
        /// <remarks>
        /// If the form server file does not exist, we don't give the advice.
        /// </remarks>
        public bool FormServerFileExists { get; private set; }

        /// <summary>
        /// Gets a value for current capabilities
        /// </summary>
        public ExtensionCapabilities CurrentCapabilities { get; private set; }

        /// <summary>
        /// True from the end of Start onward, whether Start succeeded, failed or returned early,
        /// until Shutdown switches the stage to ShuttingDown.
        /// </summary>
        public bool Started => _lifecycleStage == LifecycleStage.Started;

        public bool ShuttingDown => _lifecycleStage == LifecycleStage.ShuttingDown;

        #region Initialization/Shutdown methods public
        /// <summary>
        /// Initialise Services required for basic functionality of the add-in
        /// </summary>
        public void Initialize(IWorkOfflineHandler workOfflineHandler)
        {
            // Expected to be called once, after construction and before Outlook activates an
            // explorer. The deferred startup only proceeds from the Initialised stage this method
            // sets.
            if (workOfflineHandler == null)
            {
                throw new ArgumentNullException("workOfflineHandler");
            }

            // Marks the start of the init phase. Start later logs the gap between construction,
            // this point and `_initialisedTime`.
            _initialisingTime = DateTime.UtcNow;
            _lifecycleStage = LifecycleStage.Initialising;

            _workOfflineHandler = workOfflineHandler;
            // A single token source shared by the startup task, the policy-loading task and the
            // update download task. Cancelling it in Dispose stops all three from starting if they
            // have not begun.
            _initializationTaskCancellationTokenSource = new CancellationTokenSource();

            try
            {
                // Page configuration is read from app settings before logging is enabled, so a
                // failure here is only logged after the catch block runs.
                PageManager.Initialise(ConfigurationManager.AppSettings);

                InitializeLogging();

                // Messages collected before NLog was enabled are replayed at error level, one
                // entry at a time. This only happens when error logging is on and the list has
                // entries.
                if (_inMemoryLog != null && _inMemoryLog.Any() && _log.IsErrorEnabled)
                {
                    foreach (var item in _inMemoryLog)
                    {
                        _log.Error(item);
                    }
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Initialize: Localisation, culture = {0}, ui culture = {1}.", Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentUICulture);
                    _log.Debug("Initialize: ADX Events hooked, SyncObjects = {0}, Reminders = {1}.", _adxEvents.HandleEvents.SyncObjects, _adxEvents.HandleEvents.Reminders);
                }

                // Failures inside are caught and logged, so a refused priority change never aborts
                // initialisation.
                BoostOutlookProcess();

                // Outlook does not notify when moving folders from the default email store to 'On My Computer/Archive Folders'.   
                _adxEvents.ExplorerActivate += AdxExplorerActivate;

                // Add Outlook.Quit event to handle scenario when in the shutdown event
                // the mail item snapshot is stored too late and the Outlook application is
                // already disposed.
                _adxEvents.Quit += AdxQuit;

                // Both Quit and AddinBeginShutdown route to Shutdown. The stage check and the
                // `_disposed` flag keep the second call from disposing again.
                _adxModule.AddinBeginShutdown += AdxBeginShutdown;

                // The form factory wrapper is created here on the calling thread, separately from
                // the asynchronous startup work.
                _wmClassFactory = new WmClassFactory<FormFactory, IFormFactory>(() => new MapiFormFactory());
                MapiFormFactory.DisplayMessageDialogEvent += MapiFormFactory_DisplayMessageDialogEvent;
                // Network availability changes trigger a login attempt only when the network comes
                // back. Loss of connectivity is just logged.
                NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
            }
            catch (Exception ex)
            {
                _log.Fatal("fatal init failure", ex);
                // The host is told to shut down, but the finally block below still marks the stage
                // Initialised.
                _uiEvents.FatalShutdown(ex);
            }
            finally
            {
                // Runs even after a fatal failure, so Start's stage check alone does not
                // distinguish a failed initialisation from a successful one.
                _initialisedTime = DateTime.UtcNow;
                _lifecycleStage = LifecycleStage.Initialised;
            }
        }

        void MapiFormFactory_DisplayMessageDialogEvent(object sender, MapiFormFactory.DisplayMessageDialogEventArgs e)
        {
            // Forwards dialog requests raised by the MAPI form factory to the WPF window service.
            // Title, message, details and parent window handle are passed unchanged.
            BootstrapperFactory.Instance.WindowService.ShowMessage(e.Title, e.Message, e.Details, e.HwndParent, null);
        }

        void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Network Availability changed = true.");
                }

                // Attempt to login to the Outlook Service.
                Login(ApplicationSettings.MaxNetworkRecoveryAttempts);
            }
            else
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Network Availability changed = false.");
                }
            }
        }

        /// <summary>
        /// Determines whether the auth status is related to network failure
        /// </summary>
        bool IsNetworkConnectionError(AuthState state)
        {
            // A null state is treated as not network related.
            if (state == null)
                return false;

            // Five GlobalAuthStatus values count as network failures, including the cloud auth
            // invalid and SAML variants. Any other status, for example DateTimeSkewed, returns
            // false.
            return state.GlobalStatus == GlobalAuthStatus.CloudUnreachable ||
                state.GlobalStatus == GlobalAuthStatus.MailFlowFailureNetworkError ||
                state.GlobalStatus == GlobalAuthStatus.CloudAuthInvalid ||
                state.GlobalStatus == GlobalAuthStatus.SamlCloudAuthInvalid ||
                state.GlobalStatus == GlobalAuthStatus.ProgressModuleCloudFailure;
        }

        /// <summary>
        /// Outlook does not notify when moving folders from the default email store to 'On My Computer/Archive Folders'.
        /// </summary>
        private void AdxExplorerActivate(object sender, object explorer)
        {
            // After startup has unpaused the UI scheduler, further activations do nothing.
            if (_uiInitialised)
            {
                return;
            }

            // The UI context is captured synchronously on the dispatcher thread before this
            // handler unsubscribes itself, so only the first explorer activation starts the
            // deferred initialisation.
            _uiEvents.UiDispatcher.Invoke(UiScheduler.InitializeUiContext);
            _adxEvents.ExplorerActivate -= AdxExplorerActivate;

            Initialize();
        }

        private void InitializeLfs()
        {
            // Skipped entirely unless the LargeFileSend capability is enabled in the current
            // capability hierarchy. This relies on CurrentCapabilities having been set.
            if (!CurrentCapabilities.IsHeirarchyEnabled("Application.LargeFileSend"))
            {
                return;
            }

            var lfsSettings = LargeFileShareSettings.Current;

            // Synchronises the LFS outbox with Sent Items when either sending or receiving is
            // allowed by the LFS settings.
            if (lfsSettings.AllowSend || lfsSettings.AllowReceive)
            {
                LargeFileMailSender.SynchroniseLfsOutboxWithSentItems(Instance.Profile, ServiceAgent.Instance.OutlookService);
            }
        }

        private void Initialize()
        {
            // Shows the authenticating progress text on the ribbon before any of the slower
            // startup work begins.
            _uiEvents.UpdateRibbonInitializationStatus(true, Resources.RibbonProgressTextAddInAuthenticating);

            if (ApplicationSettings.HookRibbonReplyEvents)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Hooking reply, reply all and forward add-in express events to the ribbon.");
                }

                // The reply/forward hook is only applied when the module also implements
                // IAddInAppUiEvents; otherwise the setting is ignored.
                var asOutlookUiEvents = _adxModule as IAddInAppUiEvents;

                if (asOutlookUiEvents != null)
                {
                    asOutlookUiEvents.HookRibbonReplyEvents();
                }
            }

            // Bootstrapper event handlers and services are attached before the re-entry check
            // below, so `_alertService` is available to the alerts manager created next.
            InitializeBootstrapper();

            if (_initializationTask != null)
            {
                // UI Scheduler pause has been changed so it shouldn't be necessary to call
                // this method more than once. Noting here in case I am wrong.
                return;
            }

            // Created before the background task starts, so LFS notifications handled later always
            // find a manager.
            _lfsAlertManager = new LargeFileAlertsManager(_alertService);

            // initialize the private form factory, not in async task
            InitializeFormServer();

            var cancellationToken = _initializationTaskCancellationTokenSource.Token;

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Initializing MFO Start-up Procedures Asynchronously");
            }

            // Passing the token to Task.Run means the work is skipped if Dispose cancels before
            // the task begins. ThrowIfCancellationRequested covers cancellation between scheduling
            // and the first statement.
            _initializationTask = Task.Run(() =>
            {
                try
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // The delay is in seconds. For example, a setting of 5 sleeps 5000 ms on the
                    // pool thread before Start runs, and a value of 0 or less skips the wait.
                    var delay = ApplicationSettings.AsynchronousInitializationDelay;

                    if (delay > 0)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug(string.Format("Asynchronous Start-up Initialization Delay {0} seconds", delay));
                        }

                        Thread.Sleep(delay * 1000);
                    }

                    // Start swallows its own exceptions, so UnpauseUiScheduler is reached after
                    // both success and failure.
                    Start();
                    UnpauseUiScheduler();
                }
                catch (OperationCanceledException ex)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Asynchronous Initialization Start-up was cancelled", ex);
                    }
                }
            }, _initializationTaskCancellationTokenSource.Token);
        }

        /// <summary>
        /// Subscribes this instance to the WPF bootstrapper and caches its alert, window and
        /// analytics services. Later code such as the alerts manager and shutdown alerts depends on
        /// these cached references.
        /// </summary>
        private void InitializeBootstrapper()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("Initializing WPF boot strapper instance on the UI thread.");
            }

            BootstrapperFactory.Instance.DispatcherUnhandledException += Bootstrapper_DispatcherUnhandledException;
            BootstrapperFactory.Instance.FavouriteListChanged += Boostrapper_FavouriteListChanged;
            BootstrapperFactory.Instance.ViewActivated += Bootstrapper_ViewActivated;
            BootstrapperFactory.Instance.ShellActivated += Bootstrapper_ShellActivated;
            _alertService = BootstrapperFactory.Instance.AlertService;
            windowService = BootstrapperFactory.Instance.WindowService;
            _analyticService = BootstrapperFactory.Instance.AnalyticService;

            if (_log.IsDebugEnabled)
            {
                _log.Debug("WPF boot strapper initialization has been completed.");
            }
        }

        /// <summary>
        /// Acts only when Outlook's preview pane has focus and a message list window handle can be
        /// found; otherwise it returns without changing focus.
        /// </summary>
        private void Bootstrapper_ShellActivated(object sender, EventArgs e)
        {
            if (!Utils.OutlookPreviewHasFocus())
            {
                return;
            }

            var outlookMlHandle = Utils.GetOutlookMessageListHandle();

            if (outlookMlHandle == IntPtr.Zero)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Bootstrapper_ShellActivated: Unable to find an active Outlook message list window.");
                }

                return;
            }

            // The main WPF window is made topmost around the SetFocus call and then reset, so its
            // topmost state ends as false either way.
            System.Windows.Application.Current.MainWindow.Topmost = true;

            Win32.SetFocus(outlookMlHandle);

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Bootstrapper_ShellActivated: Focus set to Outlook Message List.");
            }

            System.Windows.Application.Current.MainWindow.Topmost = false;
        }

        private void Bootstrapper_ViewActivated(object sender, EventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Info(string.Format("AddInApplication.Bootstrapper_ViewActivated(): Thread.CurrentThread.CurrentUICulture = '{0}'", Thread.CurrentThread.CurrentUICulture));
            }
        }

        private void Boostrapper_FavouriteListChanged(object sender, EventArgs e)
        {
            _uiEvents.UpdateArchiveBrowseFavouritesMenu();
        }

        private void Bootstrapper_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (_log.IsErrorEnabled)
            {
                _log.Error("Bootstrapper Dispatcher Unhandled exception. ", e.Exception);
            }

            try
            {
                var errorMessage = string.Empty;

                // Looks for a ServiceAgentException either as the exception itself or as its
                // direct inner exception. Deeper nesting is not searched.
                var exception = e.Exception is ServiceAgentException ? e.Exception as ServiceAgentException : e.Exception.InnerException as ServiceAgentException;

                // The exception's DisplayMessage is preferred when it has visible text; otherwise
                // the raw exception message is shown.
                if (!string.IsNullOrWhiteSpace(exception?.DisplayMessage))
                {
                    errorMessage = exception.DisplayMessage;
                }
                else
                {
                    errorMessage = e.Exception.Message;
                }

                _alertService.CreateErrorAlert(Resources.Evrania, errorMessage, null);
            }
            catch (Exception)
            {
                // If raising the WPF alert fails, a WinForms message box is shown instead,
                // including the stack trace.
                MessageBox.Show(null, e.Exception.Message + "\n\n" + e.Exception.StackTrace, Resources.Evrania, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Marking the exception handled stops the WPF dispatcher's default handling, so the
            // add-in keeps running after any UI exception.
            e.Handled = true;
        }

        private void UnpauseUiScheduler()
        {
            // Setting this flag also makes AdxExplorerActivate return early from now on.
            _uiInitialised = true;
            UiScheduler.Paused = false;

            if (_log.IsDebugEnabled)
            {
                _log.Debug("UI Scheduler has been unpaused");
            }
        }

        private void AdxBeginShutdown(object sender, EventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("AdxBeginShutdown: Start handling Outlook shutdown");
            }

            // Shutdown returns a Task that is not awaited here; its synchronous part runs until
            // the first await.
            Shutdown();
        }

        private void AdxQuit(object sender, EventArgs e)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("AdxQuit: Start handling Outlook shutdown");
            }

            Shutdown();
        }

        /// <summary>
        /// Only proceeds from Initialised, so a second call, or a call after shutdown has begun,
        /// returns immediately.
        /// </summary>
        private void Start()
        {
            if (_lifecycleStage != LifecycleStage.Initialised)
            {
                return;
            }

            _lifecycleStage = LifecycleStage.Starting;
            _startingTime = DateTime.UtcNow;

            try
            {
                // Throws when the primary account is unsupported or its address cannot be found.
                // The catch below turns that into a fatal shutdown unless cancellation was
                // requested.
                DeterminePadea();

                // Shutdown may have started while DeterminePadea was querying the profile; in that
                // case modules and the service agent are never created.
                if (_lifecycleStage == LifecycleStage.ShuttingDown)
                {
                    return;
                }

                //Create these now that we know we're not a user who should be forbidden to run this extension
                CreateUiModules();
                InitialiseServiceAgent();

                //Once service agent is initialized, we can initialize the ArchiveFoldersSortMapping.
                ArchiveFoldersSortMapping.Instance.Load();
            }
            catch (Exception ex)
            {
                // Only report if we have not been trying to cancel the process.
                if (_initializationTaskCancellationTokenSource != null && _initializationTaskCancellationTokenSource.IsCancellationRequested)
                {
                    _log.Error("Startup procedure has been cancelled by the user", ex);
                }
                else
                {
                    _log.Fatal("fatal startup failure", ex);
                    _uiEvents.FatalShutdown(ex);
                }
            }
            finally
            {
                // Runs on every exit from the try, including the early return and the catch, so
                // the stage always ends as Started here.
                _startedTime = DateTime.UtcNow;
                _lifecycleStage = LifecycleStage.Started;

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("construct-init: {0}, init: {1}, init-start: {2}, start: {3}",
                      _initialisingTime - _constructedTime,
                      _initialisedTime - _initialisingTime,
                      _startingTime - _initialisedTime,
                      _startedTime - _startingTime);
                }
            }
        }

        private bool UserHasUnsentLfsMessages()
        {
            // Only checked while the service agent reports a connection; offline, the method
            // returns false without querying uploads.
            if (ServiceAgent.GetServiceAgentStatus().Connected)
            {
                // Disables the LFS message queue before checking uploads. This happens whenever
                // the agent is connected, even if no uploads are found.
                ServiceAgent.Instance.OutlookService.EnableLfsMessageQueue(enable: false);

                var activeLfsUploads = ServiceAgent.Instance.GetLfsActiveUploads();
                // Active, queued and failed uploads are checked in that order. The first non-empty
                // list returns true, and a null list counts as empty.
                if (activeLfsUploads != null && activeLfsUploads.Any())
                {
                    return true;
                }

                var queuedLfsUploads = ServiceAgent.Instance.GetLfsQueuedUploads();
                if (queuedLfsUploads != null && queuedLfsUploads.Any())
                {
                    return true;
                }

                var failedLfsUploads = ServiceAgent.Instance.GetLfsFailedItems();
                if (failedLfsUploads != null && failedLfsUploads.Any())
                {
                    return true;
                }
            }

            return false;
        }

        private async Task Shutdown()
        {
            // With pending LFS items the user gets a timed warning, and the two-second delay
            // defers the rest of shutdown. A caller that does not await gets control back at that
            // point.
            if (UserHasUnsentLfsMessages())
            {
                _alertService.CreateWarningAlert(Resources.LargeFileSend, Resources.UserHasUnsentLfsMessages, AlertPersistencyMode.Timed);
                await Task.Delay(2000);
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Shutdown: Save ArchiveFoldersSortMapping.");
            }

            // Saved on every call, including repeat calls from both Quit and AddinBeginShutdown,
            // before the stage check.
            ArchiveFoldersSortMapping.Instance.Save();

            // Outlook app event not invoked if add-in loaded after a certain amount of time.
            if (_lifecycleStage == LifecycleStage.Started || _lifecycleStage == LifecycleStage.Starting)
            {
                _lifecycleStage = LifecycleStage.ShuttingDown;
                _shuttingDownTime = DateTime.UtcNow;

                try
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Shutdown: Dispose Addin for {0}", _validPadea);
                    }
                    // Dispose exceptions are caught and logged, so shutdown always records its end
                    // time and completion message.
                    Dispose();
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("Shutdown: Failed to Dispose Addin ", ex);
                    }
                }
                finally
                {
                    _shutDownTime = DateTime.UtcNow;
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Shutdown: Completed in {0}", _shutDownTime - _shuttingDownTime);
                }
            }
        }

        /// <summary>
        /// Callback to shutdown in response to unknown fatal exception (unhandled, exists in a forgotten task or event, etc)
        /// </summary>
        public void ShutdownOnError()
        {
            _log.Error("shutting down on fatal exit");
            // Not awaited; see the comments in Shutdown for what runs synchronously.
            Shutdown();
        }
        #endregion

        #region Service agent-related events

        private void ServiceAgentAutoSsoRequested(object sender, AutoSsoRequestEventArgs e)
        {
            // The SAML key is supplied only when SSO authentication is possible for this user;
            // otherwise the event args keep whatever SamlKey they already hold.
            if (SsoAuthenticationManager.CanAuthenticate(OutlookServiceClient.IsDomainUser))
            {
                e.SamlKey = SsoAuthenticationManager.GetSamlKey(e.SsoData, this);
            }
        }
        #endregion

        #region Non-initialization methods public

        private OutlookProfile _profile;
        /// <summary>
        /// Lazily built on first access from the host application, profile name and Office culture.
        /// Dispose disposes it only if it was ever created.
        /// </summary>
        public OutlookProfile Profile => _profile ?? (_profile = new OutlookProfile(_adxModule.HostApplication, _adxModule.OutlookProfileName, OfficeCultureManager.GetOfficeCultureInfo()));

        private AddinModuleUtils _utils;
        /// <summary>
        /// Lazily built on first access. The `_utils` field stays null until something reads this
        /// property.
        /// </summary>
        public AddinModuleUtils Utils => _utils ?? (_utils = new AddinModuleUtils(_adxModule));

        /// <summary>
        /// Null until fetched while the service is functional. Null therefore means "not yet
        /// loaded", and an empty list means "loaded, none found".
        /// </summary>
        private List<Policy> _stationeryPolicies;
        public IEnumerable<Policy> StationeryPolicies => _stationeryPolicies;

        private List<Policy> _documentPolicies;
        public IEnumerable<Policy> DocumentPolicies => _documentPolicies;

        public IEnumerable<SecureMessagePolicy> SecureMessagePolicies { get; private set; }

        /// <summary>
        /// Loads the encryption public key only when the service agent is initialised and
        /// functional. Otherwise the RsaEncryptionManager values are left as they were.
        /// </summary>
        private void InitialiseGPDPublicKey()
        {
            try
            {
                if (ServiceAgent.IsInitialised && ServiceAgent.IsFunctional)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Initializing GPD Public Key.");
                    }

                    var publicKey = ServiceAgent.Instance.GetPublicKeyPem();
                    var publicKeyAlias = ServiceAgent.Instance.GetPublicKeyAlias();

                    // Both the PEM text and its alias must be non-blank. If either is missing the
                    // exception is caught below, and the previous key stays in place.
                    if (string.IsNullOrWhiteSpace(publicKey) || string.IsNullOrWhiteSpace(publicKeyAlias))
                    {
                        throw new InvalidOperationException("GDP Public Key is invalid.");
                    }

                    RsaEncryptionManager.PublicKeyPem = publicKey;
                    RsaEncryptionManager.PublicKeyAlias = publicKeyAlias;
                } 
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("InitialiseGPDPublicKey: Failed to retrieve/set the public key for encryption. ", ex);
                }
            }
        }

        private void InitialiseGatewayPolicies()
        {
            // Starts background loading only while at least one of the three policy collections is
            // still unset. Once all three are loaded, later authentication events do not reload
            // them.
            if (_documentPolicies == null || _stationeryPolicies == null || SecureMessagePolicies == null)
            {
                Task.Run(
                    () =>
                    {
                        try
                        {
                            InitializeStationeryAndDocumentPolicies();
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("InitialiseGatewayPolicies: Failed to initialize Stationery & Document Policies.", ex);
                            }
                        }
                    },
                    _initializationTaskCancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Each collection is fetched independently and only if still null and the service is
        /// functional. For example, if stationery loaded earlier but document policies failed, only
        /// the document policies are requested on the next run.
        /// </summary>
        private void InitializeStationeryAndDocumentPolicies()
        {
            if (_stationeryPolicies == null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Initializing stationery policies");
                }

                if (ServiceAgent.Instance.IsServiceFunctional)
                {
                    // Initialize only when we're connected/authenticated.
                    _stationeryPolicies = new List<Policy>(ServiceAgent.Instance.GetStationaryPolicies());
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to retrieve stationery policies because user is not authenticated.");
                    }
                }
            }

            if (_documentPolicies == null)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Initializing document policies");
                }

                if (ServiceAgent.Instance.IsServiceFunctional)
                {
                    _documentPolicies = new List<Policy>(ServiceAgent.Instance.GetDocumentPolicies());
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to retrieve document policies because user is not authenticated.");
                    }
                }
            }

            if (SecureMessagePolicies == null)
            {
                if (ServiceAgent.Instance.IsServiceFunctional)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Initializing Secure Message policies");
                    }

                    var policies = new List<SecureMessagePolicy>(ServiceAgent.Instance.GetSecureMessagePolicies());

                    SecureMessagePolicies = policies;
                }
                else
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("Unable to retrieve Secure Message policies because user is not authenticated.");
                    }
                }
            }
        }

        /// <summary>
        /// Lets the service side schedule, or clear, the installer path that Dispose runs on exit.
        /// </summary>
        string IAddinExitInvoker.MsiUpdateToInvokeOnExit { get { return _msiUpdateToInvokeOnExit; } set => _msiUpdateToInvokeOnExit = value; }

        /// <summary>
        /// Requires both a recorded path and a file present on disk, so a path to a deleted
        /// installer counts as not scheduled.
        /// </summary>
        private bool HasScheduledMsiUpdate => _msiUpdateToInvokeOnExit != null && File.Exists(_msiUpdateToInvokeOnExit);

        private void HandleNotificationForNewUpdate(LatestVersion version)
        {
            var ssc = ServiceAgent.Instance;
            // Both settings default to "False" when absent. bool.Parse throws for any value other
            // than true or false text, and that exception is not caught in this method.
            var autoUpdateEnabled = bool.Parse(ssc.GetSetting(KnownSetting.AutoUpdateEnabled.Name, bool.FalseString));
            var silentUpdateEnabled = bool.Parse(ssc.GetSetting(KnownSetting.AutoUpdateDownloadAndInstall.Name, bool.FalseString));

            if (_log.IsDebugEnabled)
            {
                _log.Debug("AutoUpdate: New update available. Version: {0}, Notify user: {1}, Download and Install: {2}",
                  version.Version, autoUpdateEnabled, silentUpdateEnabled);
            }

            // Nothing happens unless auto update is enabled and no downloaded installer is already
            // waiting.
            if (autoUpdateEnabled && !HasScheduledMsiUpdate)
            {
                try
                {
                    var lastVersionNotified = GetLastNotifiedMsiUpdateVersion();
                    // Compares against the last version that received an Inbox notification. For
                    // example, last notified "5.1" and incoming "5.2" notifies; a second "5.2"
                    // notification does not.
                    var hasNewUpdateAvailableToNotifyUser = version.Version != lastVersionNotified;

                    if (hasNewUpdateAvailableToNotifyUser)
                    {
                        _uiEvents.NotifyUpdateAvailable(version);
                    }

                    // In silent mode the version is never recorded as notified, so
                    // NotifyUpdateAvailable repeats for each notification until the downloaded
                    // installer exists on disk.
                    if (silentUpdateEnabled)
                    {
                        DownloadUpdateAndMarkForInstallOnExit(version);
                    }
                    else if (hasNewUpdateAvailableToNotifyUser)
                    {
                        // Without silent mode, an Inbox notification is created and the version
                        // recorded, once per new version.
                        SendUserAutoUpdateInboxNotification(version);
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("AutoUpdate: Unexpected error while notifying user of available update ", ex);
                    }
                }
            }
        }

        private void SendUserAutoUpdateInboxNotification(LatestVersion version)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("AutoUpdate: Sending user an Inbox Notification for MSI update version {0}.", version.Version);
            }

            // Writes the UpdateAvailable notification into the profile's Inbox, then stores the
            // version so the same update is not announced again.
            Common.InboxNotifications.CreateInboxNotification(Instance.Profile, Common.InboxNotifications.InboxNotification.UpdateAvailable, version);
            SetLastNotifiedMsiUpdateVersion(version.Version);
        }

        private void DownloadUpdateAndMarkForInstallOnExit(LatestVersion version)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("AutoUpdate: Starting asynchronous download for MSI update, Version: {0}",
                  version.Version);
            }

            // Polling runs on a pool thread under the shared startup token, so Dispose's
            // cancellation only prevents it from starting.
            Task.Run(() =>
            {
                try
                {
                    var sai = ServiceAgent.Instance;

                    // The path is recorded before polling and read again once the download
                    // completes.
                    _msiUpdateToInvokeOnExit = sai.GetDownloadedInstallerUpdatePath();

                    LatestVersion latestVersion;

                    // Polls once per second until the service reports the download finished or
                    // returns no version. For example, progress reported as 40 then 100 logs twice
                    // before the loop ends.
                    while ((latestVersion = sai.GetLatestVersion()) != null &&
                      latestVersion.IsDownloaded == false)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug("AutoUpdate: {0}% downloaded", latestVersion.DownloadProgress);
                        }

                        Thread.Sleep(1000);
                    }

                    _msiUpdateToInvokeOnExit = sai.GetDownloadedInstallerUpdatePath();

                    // The UI is notified a second time only when the service returned an installer
                    // path.
                    if (_msiUpdateToInvokeOnExit != null)
                    {
                        _uiEvents.NotifyUpdateAvailable(version);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure clears the path, so Dispose does not launch an installer.
                    _msiUpdateToInvokeOnExit = null;

                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("AutoUpdate: Failed to download update ", ex);
                    }
                }
            }, _initializationTaskCancellationTokenSource.Token);
        }

        private string GetLastNotifiedMsiUpdateVersion()
        {
            var sai = ServiceAgent.Instance;
            // The last notified version is kept as a service-agent setting, so it is read back
            // after Outlook restarts; null means no version was recorded.
            return sai.GetSetting("AutoUpdateLastNotifiedMsiVersion", null);
        }

        private void SetLastNotifiedMsiUpdateVersion(string version)
        {
            var sai = ServiceAgent.Instance;
            sai.SetSetting("AutoUpdateLastNotifiedMsiVersion", version);
        }

        /// <summary>
        /// Runs only from Dispose, and only when an installer path is recorded and the file exists.
        /// </summary>
        private void InvokeMsiUpdate()
        {
            if (_msiUpdateToInvokeOnExit != null && File.Exists(_msiUpdateToInvokeOnExit))
            {
                try
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("AutoUpdate: Stopping service.");
                    }

                    // The local service is stopped before msiexec starts. A failure to stop is
                    // logged and the installer is still launched.
                    new ServiceDaemonController().StopExecution();
                }
                catch (ServiceAgentServiceNotFoundException ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("AutoUpdate: Unable to stop service. {0}", ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("AutoUpdate: Unable to stop service ", ex.Message);
                    }
                }

                try
                {
                    // For example, with a temp path of C:\Temp\ the log argument becomes the temp
                    // path, an extra separator, and then upgrade-msi.log.
                    var args = string.Format(
                      InvokeUpdateCommandLine,
                      _msiUpdateToInvokeOnExit,
                      Path.GetTempPath() + Path.DirectorySeparatorChar
                    );

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("AutoUpdate: Executing MSI process for upgrade. {0} {1}.",
                          MsiExecProcessName, args);
                    }

                    // Started without waiting, so the install continues as a separate process
                    // while Outlook exits.
                    Process.Start(MsiExecProcessName, args);
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("AutoUpdate: Error executing MSI for update ", ex);
                    }
                }
            }
        }

        private void ServiceAgentConnectionStateChanged(object sender, ConnectionState cs)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("ServiceAgentConnectionStateChanged: State: ", cs.ToString());
            }

            // Event types other than the four handled cases are ignored.
            switch (cs.ConnectionStateEventType)
            {
                case ConnectionStateEventType.RecoveringFromError:
                    ProcessClientDisconnectRestoreEvent(false);
                    break;
                case ConnectionStateEventType.RecoveryComplete:
                    ProcessClientDisconnectRestoreEvent(true);
                    break;
                case ConnectionStateEventType.AuthenticationChange:
                    ProcessAuthenticationChangeEvent(cs);

                    // The alert is only raised for an unauthenticated state that requests user
                    // alerting and carries an AuthState.
                    if (cs.AlertUser && cs.AuthState != null && cs.IsAuthenticated == false)
                    {
                        // Display the alert after the state changes have been
                        // processed.
                        DisplayAuthenticationErrorAlert(cs.AuthState);
                    }
                    break;
                case ConnectionStateEventType.CloudAvailabilityChange:
                    // Updated only when the profile already exists, so this event never creates
                    // the profile.
                    if (_profile != null)
                    {
                        _profile.ExchangeValidation.CloudConnectionStatus = cs.IsCloudOnline;
                    }
                    break;
            }
        }

        private void ProcessClientDisconnectRestoreEvent(bool connected)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: ProcessClientDisconnectRestoreEvent: Connected = {1}.", "AUTH", connected);
            }

            // A completed recovery restarts the modules and tries one login; an error in progress
            // stops the modules.
            if (connected)
            {
                _modules.Start(Profile);

                // Add-in keeps 'not authenticated'.
                //
                // Attempt to login to the Outlook Service. If we're able to, also
                // initialize other services once the login succeeds.
                bool loginSuccessful = Login(maxAttempts: 1);

                // LFS synchronisation and the analytics event happen only after a successful
                // login.
                if (loginSuccessful)
                {
                    InitializeLfs();

                    if (_analyticService != null)
                    {
                        _analyticService.Track(new AnalyticsData(AnalyticEvents.AutoAuthenticationLogIn, "Automatic Authentication"));
                    }
                }
            }
            else
            {
                _modules.Stop();
            }

            // The profile's cloud connection status follows the connected flag in both branches,
            // but only if the profile was already created.
            if (_profile != null)
            {
                _profile.ExchangeValidation.CloudConnectionStatus = connected;
            }

            // Clears the ribbon's initialisation progress state after every recovery event,
            // successful or not.
            _uiEvents.UpdateRibbonInitializationStatus(false);
        }

        private void ProcessAuthenticationChangeEvent(ConnectionState cs)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: ProcessAuthenticationChangeEvent: Authenticated = {1} : AuthState = {2}.", "AUTH", cs.IsAuthenticated, cs.AuthState);
            }

            if (cs.IsAuthenticated)
            {
                // Modules are started only if not already running, then told that authentication
                // happened.
                if (!_modules.Started)
                {
                    _modules.Start(Profile);
                }

                _modules.Authenticated();
                // Policies load in the background and the key loads synchronously, so the key is
                // set before this handler returns and the policies may still be loading.
                InitialiseGatewayPolicies();

                InitialiseGPDPublicKey();
            }
            else if (_modules.Started)
            {
                _modules.Stop();
            }
        }

        private void DisplayAuthenticationErrorAlert(AuthState failedState)
        {
            string alertMessage, details;

            // Message and details come from the service agent exception factory for the failed
            // state. The alert's action opens the authentication settings view.
            ServiceAgentExceptionFactory.GetAuthenticationErrorAlertMessage(failedState, out alertMessage, out details);

            BootstrapperFactory.Instance.AlertService.CreateErrorAlert(alertMessage, details, () => BootstrapperFactory.Instance.ActivateView(MenuNames.Settings_Authentication, NavigationEventSource.AuthenticationErrorAlert));
        }

        private void ServiceAgentCapabilitiesChanged(ExtensionCapabilities caps)
        {
            // Unchanged capabilities are ignored. Only the first report, or a report that differs
            // by Equals, triggers the updates below.
            if (CurrentCapabilities == null || !caps.Equals(CurrentCapabilities))
            {
                CurrentCapabilities = caps;

                // Service Agent refreshes the gateway capabilties for every service call,
                // only initialize if key does not exist or it's a new user.
                InitialiseGPDPublicKey();

                // Invoke a method to update archive folder search capabilities
                QueryCapabilities.Instance.ResolveCapabilities(caps);

                // Initializes the TTP capabilites on every time a new session has been established.
                TtpCapabilities.Instance.ResolveCapabilities(caps);

                // The session's capabilities must be updated inside the TTP add-in manager instance.
                if (_ttpAddinManager == null || !_ttpAddinManager.Initialized)
                {
                    // The TTP manager is constructed on the UI thread. It is created again
                    // whenever none exists yet or the current one reports it is not initialised.
                    UiScheduler.UiExecute(
                      () => _ttpAddinManager = new TtpAddinManager(_adxModule, _adxEvents, Utils, Profile), this);
                }

                _uiEvents.UpdateCapabilities(caps);

                // Modules get the new capabilities along with whether a user is currently
                // authenticated; this is false while the service agent is not initialised.
                _modules.UpdateCaps(caps, ServiceAgent.IsInitialised && ServiceAgent.Instance.IsUserAuthenticated);
            }
        }
        #endregion

        #region Initialization/Shutdown methods private

        private void InitializeLogging()
        {
            // Switches the logging framework to NLog; messages logged before this call go to
            // whatever logger was configured before.
            Log.Configuration.Enable(LogType.NLog);
        }

        private void BoostOutlookProcess()
        {
            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Boosting outlook process");
                }

                var targetProcess = Process.GetCurrentProcess();

                // Lets Windows temporarily raise the Outlook process's priority when its window
                // gains focus.
                targetProcess.PriorityBoostEnabled = true;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to boost process priority", ex);
                }
            }
        }

        private void CreateUiModules()
        {
            // Modules are created only in Start, after padea validation, so an unsupported account
            // never gets UI modules.
            var uiModules = _uiEvents.CreateModules();

            foreach (var module in uiModules)
            {
                _modules.AddModule(module);
            }
        }

        /// <summary>
        /// Initialize form services server.
        /// </summary>
        private void InitializeFormServer()
        {
            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Initializing form server");
                }

                // Records whether the form server file exists, as returned by the installer. On an
                // exception this stays false.
                FormServerFileExists = FormServerInstaller.InstallFormServer(Profile.MapiProfileName);
            }
            catch (Exception ex)
            {
                _log.Error("Form server initialization failed", ex);
            }
        }

        /// <summary>
        /// Resolves `_validPadea`. The ForcedPadea app setting, when non-empty, overrides profile
        /// detection. Otherwise the profile must report a valid Exchange, IMAP or POP3 primary
        /// account with a non-empty address. Failures throw unless shutdown is underway, in which
        /// case false is returned quietly.
        /// </summary>
        private bool DeterminePadea()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: Validating padea...", "PADEA");
            }

            bool primaryAccountIsExchangeImapOrPop3 = false;

            string forcedPadeaString = ConfigurationManager.AppSettings["ForcedPadea"];

            if (string.IsNullOrEmpty(forcedPadeaString))
            {
                // isValid is being short ciruited - if we're shutting down, we don't want to continue
                // and try and determine padea or any initialization must happen.
                if (_lifecycleStage != LifecycleStage.ShuttingDown)
                {
                    primaryAccountIsExchangeImapOrPop3 = Profile.IsPadeaValid;
                }

                // If we're not Exchange, IMAP or POP3 we don't want to continue
                if (!primaryAccountIsExchangeImapOrPop3)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: Padea is not valid, primary account is not exchange store or IMAP or POP3.", "PADEA");
                    }

                    //Don't report if shutdown was requested.
                    if (_lifecycleStage == LifecycleStage.ShuttingDown)
                    {
                        return false;
                    }

                    // Thrown to Start, which reports it as a fatal startup failure.
                    var ex = new ServiceAgentPrimaryAccountNotValidException();
                    throw ex;
                }

                // Locates the active email address (padea)
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Retrieving padea...", "PADEA");
                }

                _validPadea = Profile.Padea;

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Determined as {1}", "PADEA", _validPadea);
                }

                // A null padea and a padea with an empty address are both treated as undetermined.
                if (string.IsNullOrEmpty(_validPadea?.Address))
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("{0}: Padea is not valid, cannot determine padea using the methods available.",
                          "PADEA");
                    }

                    //Don't report if shutdown was requested.
                    if (_lifecycleStage == LifecycleStage.ShuttingDown)
                    {
                        return false;
                    }

                    var ex = new ServiceAgentPrimaryAccountNotDeterminedException();
                    throw ex;
                }
            }
            else
            {
                // The forced address is accepted without the account-type check, and the method
                // reports success.
                _validPadea = Profile.ForcePadea(forcedPadeaString);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Forced padea set to Padea: [{1}]", "PADEA",
                      _validPadea.Address);
                }

                primaryAccountIsExchangeImapOrPop3 = true;
            }
            return primaryAccountIsExchangeImapOrPop3;
        }

        /// <summary>
        /// Initialise the Service Agent
        /// </summary>
        private void InitialiseServiceAgent()
        {
            // Use default instance
            var ssParams = new ServiceAgentParameters(
            Profile.MapiProfileName,
            _validPadea,
            Profile.IsContinuitySupported,
            Profile.DefaultAccountTypeName,
            OfficeCultureManager.GetOfficeCultureInfo());

            // Replaces the default service agent instance with one built for this profile and
            // padea. The callbacks and mail client are attached before connecting.
            var sc = ServiceAgent.SetDefaultInstance(ssParams);

            sc.WireUp(new OutlookCallbackBinding(_workOfflineHandler, Profile, _adxEvents, _utils, _alertService));
            sc.MailApplication = new OutlookMailClient(Profile);

            // Handlers are attached before connecting, so connection, capability and notification
            // events raised during the connect are received.
            SubscribeToServiceAgent();

            try
            {
                // just connect to the default instance
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Connecting to service agent default instance - ping");
                }

                // Connection failure is not fatal: the ribbon leaves its initialising state, and
                // only a missing local service produces a user alert.
                ServiceAgent.ConnectDefaultInstance();

                // The mail item builder's default instance is only set after a successful connect.
                MailItemBuilder.SetDefaultInstance(Profile);
            }
            catch (ServiceAgentServiceNotFoundException ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to connect to the local service.", ex);
                }

                _uiEvents.UpdateRibbonInitializationStatus(false);
                _alertService.CreateErrorAlert(Resources.Evrania, Resources.AConnectionToTheEvraniaServiceIsNotCurrentlyAvailableAConnectionIs_T);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Failed to initialise service agent.", ex);
                }

                _uiEvents.UpdateRibbonInitializationStatus(false);
            }
        }

        /// <summary>
        /// Subscribe to the service agent exposed by the add-in.
        /// </summary>
        private void SubscribeToServiceAgent()
        {
            ServiceAgent.Instance.ConnectionStateChanged += ServiceAgentConnectionStateChanged;
            ServiceAgent.Instance.CapabilitiesChanged += ServiceAgentCapabilitiesChanged;
            ServiceAgent.Instance.AutoSsoRequested += ServiceAgentAutoSsoRequested;
            ServiceAgent.Instance.ExceptionOccurred += ServiceAgentExceptionOccurred;
            ServiceAgent.Instance.Notification += ServiceAgentNotification;
        }

        private void ServiceAgentExceptionOccurred(ServiceExceptionEventArgsBase ex)
        {
            // Only date/time skew errors raise an alert; other reported exceptions are ignored
            // here.
            if (ex.AuthStatus == GlobalAuthStatus.DateTimeSkewed)
            {
                _alertService.CreateErrorAlert(Resources.General_Authentication, Resources.AuthenticationDateTimeSkewedErrorMessage);
            }
        }

        private void ServiceAgentNotification(Notification notification)
        {
            if (notification == null)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("ServiceAgentNotification: Null notification returned from the service.");
                }

                return;
            }

            switch (notification.Type)
            {
                // Both on-hold notification types lead to the same alert handling.
                case NotificationType.HasOnHoldItems:
                case NotificationType.OnHoldItemsChanged:
                    HandleNotificationForOnHoldItems();
                    break;
                case NotificationType.LfsEvent:
                    HandleNotificationForLargeFileSend(notification.Data as LfsEventArgs);
                    break;
                case NotificationType.NewUpdateAvailable:
                    HandleNotificationForNewUpdate(notification.Data as LatestVersion);
                    break;
                case NotificationType.AppVersionsInfo:
                    HandleNotificationForAppVersionInfo(notification.Data as string);
                    break;
            }
        }

        private void HandleNotificationForOnHoldItems()
        {
            // The comparison with false skips the call when the bootstrapper or settings service
            // is null. Initialise is started without waiting for it to finish.
            if (BootstrapperFactory.Instance?.SettingsService?.IsInitialised == false)
            {
                //settings service allows for safe access to HasOnHoldPreference, set it up but don't wait
                BootstrapperFactory.Instance?.SettingsService?.Initialise();
            }

            // An alert is shown only when the settings explicitly allow the on-hold notification
            // to be disabled. The final argument is true unless the user's
            // DisabledOnHoldItemsNotification setting is true.
            if (BootstrapperFactory.Instance?.SettingsService?.SettingsData?.CanDisabledOnHoldItemsNotification == true)
            {
                _alertService.CreateInformationAlert(Resources.OnHoldItemsTitle, Resources.OnHoldItemsNewItemsAvailableTitle, AlertPersistencyMode.ClosedOnNextAlert, () => BootstrapperFactory.Instance.ActivateView(MenuNames.OnHoldItems, NavigationEventSource.OnHoldItemsAlert), BootstrapperFactory.Instance?.SettingsService?.SettingsData?.DisabledOnHoldItemsNotification != true);
            }
        }

        private void HandleNotificationForLargeFileSend(LfsEventArgs lfsEventArgs)
        {
            // A notification whose data is not LfsEventArgs arrives here as null and throws.
            // ServiceAgentNotification does not catch it.
            if (lfsEventArgs == null)
            {
                throw new ArgumentNullException("lfsEventArgs");
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("LFS: HandleNotificationForLargeFileSend, RepositoryId = {0}, MailItemEntryId = {1}, Type = {2}", lfsEventArgs.RepositoryId, lfsEventArgs.MailItemEntryId, lfsEventArgs.Type);
            }

            switch (lfsEventArgs.Type)
            {
                // Deleted items are removed from the LFS outbox, completed uploads move to Sent
                // Items, and failures add an Inbox notification. Other event types only show the
                // alert below.
                case LfsEventType.ItemDeleted:
                    LargeFileMailSender.DeleteLfsOutboxItem(Instance.Profile, lfsEventArgs.MailItemEntryId);
                    break;
                case LfsEventType.UploadComplete:
                    LargeFileMailSender.MoveToSentItems(Instance.Profile, lfsEventArgs.MailItemEntryId);
                    break;
                case LfsEventType.UploadFailed:
                    Common.InboxNotifications.CreateInboxNotification(Instance.Profile, Common.InboxNotifications.InboxNotification.LfsFailedToSend);
                    break;
            }

            // Every LFS event, including types without a mailbox action, is passed to the alerts
            // manager.
            _lfsAlertManager.ShowAlert(lfsEventArgs);
        }

        private void HandleNotificationForAppVersionInfo(string message)
        {
            // Empty or whitespace messages are ignored; anything else becomes a persistent
            // information alert.
            if (string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            _alertService.CreateInformationAlert(Resources.MsoNotifications, message, AlertPersistencyMode.Persistent, null, true);
        }

        /// <summary>
        /// Unsubscribe to the service agent exposed by the add-in.
        /// </summary>
        private void UnsubscribeFromServiceAgent()
        {
            // Skipped when no service agent instance exists, for example when startup never
            // reached InitialiseServiceAgent.
            if (ServiceAgent.IsInitialised)
            {
                ServiceAgent.Instance.ConnectionStateChanged -= ServiceAgentConnectionStateChanged;
                ServiceAgent.Instance.CapabilitiesChanged -= ServiceAgentCapabilitiesChanged;
                ServiceAgent.Instance.AutoSsoRequested -= ServiceAgentAutoSsoRequested;
                ServiceAgent.Instance.ExceptionOccurred -= ServiceAgentExceptionOccurred;
                ServiceAgent.Instance.Notification -= ServiceAgentNotification;
            }
        }

        #endregion

        /// <summary>
        /// May be null; Initialize replays it into the log and Dispose writes it to a file.
        /// </summary>
        private List<string> _inMemoryLog;
        /// <summary>
        /// These seven timestamps bracket the lifecycle stages. Start and Shutdown log their
        /// differences as durations.
        /// </summary>
        private DateTime _constructedTime;
        private DateTime _initialisingTime;
        private DateTime _initialisedTime;
        private DateTime _startingTime;
        private DateTime _startedTime;
        private DateTime _shuttingDownTime;
        private DateTime _shutDownTime;
        private SmartSearchPanel _smartSearchPanel;
        private IAlertService _alertService;
        private IAnalyticService _analyticService;

        private LargeFileAlertsManager _lfsAlertManager;
        private bool _disposed;

        private TtpAddinManager _ttpAddinManager;

        private bool _uiInitialised;

        private static readonly object _loginSync = new object();
        private Task _initializationTask;
        /// <summary>
        /// Cancelled in Dispose; the same token is passed to every background task started here.
        /// </summary>
        private CancellationTokenSource _initializationTaskCancellationTokenSource;

        /// <summary>
        /// Method to dump the in-memory logs to a file.
        /// </summary>
        private void DumpInMemoryLogs()
        {
            try
            {
                // Nothing is written when there are no buffered messages.
                if (_inMemoryLog == null || _inMemoryLog.Count == 0)
                {
                    return;
                }

                // Target is CommonApplicationData\Evrania\logs. Each missing directory level is
                // created before writing.
                string fpath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string dpath = Path.Combine(fpath, "Evrania");

                if (!Directory.Exists(dpath))
                {
                    Directory.CreateDirectory(dpath);
                }

                string path = Path.Combine(dpath, "logs");

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string userId = "currentuser";

                if (_validPadea != null)
                {
                    userId = _validPadea.Address;
                }

                string logFile = Path.Combine(path, userId + "-inmemorylogs.log");

                // Any existing file is replaced, so only the latest session's buffered messages
                // are kept.
                if (File.Exists(logFile))
                {
                    File.Delete(logFile);
                }

                File.WriteAllLines(logFile, _inMemoryLog);
            }
            catch
            {
                // Skip any exceptions
            }
        }

        public void Dispose()
        {
            // The flag is set first, so a re-entrant or repeated call does nothing.
            if (!_disposed)
            {
                _disposed = true;

                BootstrapperFactory.Instance.FavouriteListChanged -= Boostrapper_FavouriteListChanged;
                BootstrapperFactory.Instance.ViewActivated -= Bootstrapper_ViewActivated;
                BootstrapperFactory.Instance.ShellActivated -= Bootstrapper_ShellActivated;
                // The WPF bootstrapper is shut down before the modules and the service agent are
                // torn down.
                BootstrapperFactory.Instance.Shutdown();
                MapiFormFactory.DisplayMessageDialogEvent -= MapiFormFactory_DisplayMessageDialogEvent;
                _wmClassFactory.Dispose();

                _modules.Stop();
                _modules.Dispose();

                if (_ttpAddinManager != null)
                {
                    _ttpAddinManager.Dispose();
                }

                // Handlers are detached before the default instance is destroyed, so the old
                // agent's events no longer reach this object.
                UnsubscribeFromServiceAgent();
                ServiceAgent.DestroyDefaultInstance();
                MailItemBuilder.DestroyDefaultInstance();

                if (_workOfflineHandler != null)
                {
                    _workOfflineHandler.Dispose();
                    _workOfflineHandler = null;
                }

                if (_initializationTaskCancellationTokenSource != null)
                {
                    if (_initializationTaskCancellationTokenSource.Token.CanBeCanceled)
                    {
                        try
                        {
                            // Passing true makes Cancel throw on the first callback exception; it
                            // is caught and logged so disposal continues.
                            _initializationTaskCancellationTokenSource.Cancel(true);
                        }
                        catch (Exception ex)
                        {
                            if (_log.IsErrorEnabled)
                            {
                                _log.Error("Shutdown: Failed to cancel initialization start-up process. " + ex.Message);
                            }
                        }
                    }
                }

                // The UI scheduler stops before the installer launches, and the profile is
                // disposed after it.
                UiScheduler.Shutdown();
                InvokeMsiUpdate();

                _initializationTask = null;

                if (_profile != null)
                {
                    _profile.Dispose();
                }

                // Runs last, after `_validPadea` is final, so the dump file is named with the
                // resolved address.
                DumpInMemoryLogs();
            }
        }
    }
}
