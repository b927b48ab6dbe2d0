/*
 * Keeps the application's alert list and presents it through a system-tray icon. The create
 * methods build StandardAlert or ProgressAlert objects and add them to Alerts. They then either
 * queue the alert on an AlertQueueManager for a balloon or just switch the tray icon to its active
 * image. Every public create or clear call re-enters itself on the tray icon's dispatcher thread
 * when called from another thread, so Alerts and the icon are changed there. The icon and queue
 * manager are created lazily, and the queue manager is built around the icon. Connectivity events
 * drive when the icon appears and how the continuity menu item looks, and standard alerts are
 * filtered by a "NotificationLevel" option read from the service agent's user environment.
 */
#pragma warning disable 618
#pragma warning disable CA1416
namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;

    using Evrania.Logging;
    using Evrania.Services.Outlook.Assets;
    using Evrania.Services.Outlook.Extension;
    using Evrania.Services.Outlook.UI.Controls;
    using Evrania.Services.Outlook.UI.Infrastructure.Events;
    using Evrania.Services.Outlook.UI.Infrastructure.Extensions;
    using Evrania.Services.Outlook.UI.Infrastructure.Models;
    using Evrania.Services.Outlook.UI.Modules.Core.Alert;
    using Hardcodet.Wpf.TaskbarNotification;

    using IUserEnvironment = Evrania.Services.Windows.Interfaces.Data.UserEnvironment;

    /// <summary>
    /// Shared creation policy makes MEF hand the same instance to every importer of IAlertService
    /// in a container.
    /// </summary>
    [Export(typeof(IAlertService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AlertService : AlertServiceBase
    {
        private readonly ILog _log = Log.Default.GetLogger<AlertService>();

        /// <summary>
        /// Separate locks for the icon and the queue manager; the only nesting is queue lock then
        /// icon lock (QueueManager reads TaskbarIcon), never the reverse.
        /// </summary>
        private readonly object _taskbarIconSync = new();

        private readonly object _queueManagerSync = new();

        /// <summary>
        /// Null until the TaskbarIcon property first runs, which in practice is inside the
        /// constructor.
        /// </summary>
        private TaskbarIcon _taskbarIcon;

        private AlertQueueManager _queueManager;

        /// <summary>
        /// Pack URIs to icons embedded in this assembly; the IsSystemTrayActive setter loads one of
        /// them each time it is set.
        /// </summary>
        private const string inactiveUrl = @"pack://application:,,,/Evrania.Services.Outlook.UI.Modules.Core;component/Assets/system_tray_16px_inactive.ico";

        private const string activeUrl = @"pack://application:,,,/Evrania.Services.Outlook.UI.Modules.Core;component/Assets/system_tray_16px_active.ico";

        /// <summary>
        /// Tag that marks the continuity menu item, so the ContinuityStateChanged handler can find
        /// it among the menu items without relying on its position.
        /// </summary>
        private const string continuityId = "ContextMenu_Continuity";

        /// <summary>
        /// Raised only by OnCancelProgress, and never with a null alert.
        /// </summary>
        public override event Action<ProgressAlert> CancelProgress;

        /// <summary>
        /// Starts empty; the create and clear methods change it only on the icon's dispatcher
        /// thread.
        /// </summary>
        public override ObservableCollection<AlertBase> Alerts { get; } = [];

        [ImportingConstructor]
        public AlertService(IBootstrapperService bootstrapperService, IConnectivityService connectivityService)
            : base()
        {
            BootstrapperService = bootstrapperService;
            ConnectivityService = connectivityService;
            // Menu items are WPF elements, so the update is marshalled onto the application
            // dispatcher at Background priority before any item is touched.
            ConnectivityService.ContinuityStateChanged += (obj, args) => Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                // Returns quietly if the context menu or its items do not exist yet.
                if (TaskbarIcon.ContextMenu?.Items == null) return;
                var menu = TaskbarIcon.ContextMenu.Items.OfType<MenuItem>().FirstOrDefault(m => (m.Tag?.ToString() == continuityId));
                if (menu == null) return;
                menu.Visibility = args.ContinuityState.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                menu.Header = args.ContinuityState.IsActive ? Resources.Continuity_Deactivate : Resources.Continuity_Activate;
                menu.IsEnabled = args.ContinuityState.IsEnabled;
                // A new command is built on every state change; its CanExecute reads the current
                // ContinuityState with a null-forgiving operator, relying on the state being set
                // by the time this event fires.
                menu.Command = new DelegateCommand(() => ConnectivityService.ToggleContinuity(), () => ConnectivityService.ContinuityState!.IsEnabled);
            }));
            // The icon is shown only once the connectivity service reports its service agent as
            // initialised.
            ConnectivityService.ServiceAgentInitialized += serviceAgent => ShowTrayIcon();
            // Starts the tray with the inactive image.
            IsSystemTrayActive = false;
            TaskbarIcon.ToolTipText = Resources.WindowMainTitle;
            TaskbarIcon.TrayPopup = new AlertContainerView();
            // Left-click acts as acknowledgement: it resets the image, empties the balloon queue
            // and closes any balloon, but leaves Alerts unchanged.
            TaskbarIcon.LeftClickCommand = new DelegateCommand(() =>
            {
                IsSystemTrayActive = false;
                QueueManager.Clear();
                TaskbarIcon.CloseBalloon();
            });
            // Builds the context menu last, after the continuity handler is wired.
            CreateContextMenus();
        }

        /// <summary>
        /// True when the caller is on a thread other than the icon's dispatcher; this is what makes
        /// the public methods re-enter themselves via Invoke.
        /// </summary>
        private bool RequiresInvoke => !TaskbarIcon.Dispatcher.CheckAccess();

        private TaskbarIcon TaskbarIcon
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the icon exists, and
                // the inner check stops a second creation by a thread that waited on the lock.
                if (_taskbarIcon == null)
                {
                    lock (_taskbarIconSync)
                    {
                        if (_taskbarIcon == null)
                        {
                            // The icon is created on the application's UI thread so that its
                            // Dispatcher is that thread; other threads block on a synchronous
                            // Invoke until it exists.
                            if (Application.Current.Dispatcher.CheckAccess())
                            {
                                _taskbarIcon = new TaskbarIcon(false);
                            }
                            else
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    _taskbarIcon = new TaskbarIcon(false);
                                });
                            }
                        }
                    }
                }
                return _taskbarIcon;
            }
        }

        /// <summary>
        /// Created on first use with this service and the icon; the ??= inside the lock keeps it to
        /// one instance.
        /// </summary>
        private AlertQueueManager QueueManager
        {
            get
            {
                if (_queueManager == null)
                {
                    lock (_queueManagerSync)
                    {
                        _queueManager ??= new AlertQueueManager(this, TaskbarIcon);
                    }
                }

                return _queueManager;
            }
        }

        /// <summary>
        /// Write-only; true shows the active image and false the inactive one.
        /// </summary>
        public override bool IsSystemTrayActive
        {
            set
            {
                if (RequiresInvoke)
                {
                    // Re-enters the setter on the dispatcher, where RequiresInvoke is false and
                    // the image is swapped.
                    Invoke(() => IsSystemTrayActive = value);
                }
                else
                {
                    TaskbarIcon.Icon = new Icon(Application.GetResourceStream(new Uri(value ? activeUrl : inactiveUrl, UriKind.Absolute)).Stream);
                }
            }
        }

        /// <summary>
        /// Resolved from the service locator on the first call to CanCreateStandardAlert and cached
        /// after that.
        /// </summary>
        private IServiceAgent ServiceAgent { get; set; }

        private void ShowTrayIcon()
        {
            if (TaskbarIcon == null) return;
            if (RequiresInvoke)
                Invoke(() => TaskbarIcon.ShowTaskBarIcon());
            else
                TaskbarIcon.ShowTaskBarIcon();
        }

        private IBootstrapperService BootstrapperService { get; }

        private IConnectivityService ConnectivityService { get; }

        /// <summary>
        /// A null alert is logged but not forwarded to CancelProgress handlers.
        /// </summary>
        public override void OnCancelProgress(ProgressAlert progressAlert)
        {
            if (_log.IsDebugEnabled) _log.Debug($"OnCancelProgress({progressAlert?.ID}, '{progressAlert?.Title}')");

            if (progressAlert != null) CancelProgress?.Invoke(progressAlert);
        }

        /// <summary>
        /// Error alerts are always persistent; the other three kinds take the caller's persistency.
        /// </summary>
        public override StandardAlert CreateErrorAlert(string title, string message, Action response = null) =>
            CreateStandardAlert(title, message, StandardAlertType.Error, AlertPersistencyMode.Persistent, response);

        public override StandardAlert CreateWarningAlert(string title, string message, AlertPersistencyMode persistency, Action response = null) =>
            CreateStandardAlert(title, message, StandardAlertType.Warning, persistency, response);

        public override StandardAlert CreateInformationAlert(string title, string message, AlertPersistencyMode persistency, Action response = null, bool showToast = true) =>
            CreateStandardAlert(title, message, StandardAlertType.Information, persistency, response, showToast);

        public override StandardAlert CreateSuccessAlert(string title, string message, AlertPersistencyMode persistency, Action response = null) =>
            CreateStandardAlert(title, message, StandardAlertType.Success, persistency, response);

        /// <summary>
        /// Filters first, then marshals to the dispatcher. When called off-thread, the
        /// notification-level check therefore runs twice: once here and once in the re-entered
        /// call.
        /// </summary>
        private StandardAlert CreateStandardAlert(string title, string message, StandardAlertType type, AlertPersistencyMode persistency, Action response = null, bool showToast = true)
        {
            // Returns null when the notification level suppresses this type, so callers must
            // handle a null alert.
            if (!CanCreateStandardAlert(type))
                return null;

            if (RequiresInvoke)
            {
                // Invoke<T> blocks until the dispatcher has built the alert and returns it to the
                // calling thread.
                return Invoke(() => CreateStandardAlert(title, message, type, persistency, response, showToast));
            }

            if (_log.IsDebugEnabled)
                _log.Debug($"CreateStandardAlert('{title}', '{message}', {type}, {persistency})");

            var alert = new StandardAlert
            {
                ApplicationName = Resources.WindowMainTitle,
                Timestamp = DateTime.Now,
                Title = title,
                Message = message,
                Type = type,
                Response = response,
                Persistency = persistency,
                Priority = (int)type + 10,
                Category = Resources.Notifications,
                ShowToast = showToast,
            };

            // The alert is added to the list even when no balloon is queued below.
            Alerts.Add(alert);

            // With the tray popup already open, nothing is queued and the icon image is left as it
            // is.
            if (!TaskbarIcon.TrayPopupResolved.IsOpen)
            {
                // The queue key is the negated Priority; the clear methods pass the same negated
                // value to Remove, so Priority must stay unchanged after sending.
                if (alert.ShowToast)
                    QueueManager.Send(-alert.Priority, alert);
                else
                    IsSystemTrayActive = true;
            }

            return alert;
        }

        /// <summary>
        /// Progress alerts skip the notification-level filter, use a priority offset of 50
        /// (standard alerts use 10), and have no toast option.
        /// </summary>
        public override ProgressAlert CreateProgressAlert(string title, string subject, string message, double value, ProgressAlertType type)
        {
            if (RequiresInvoke)
            {
                return Invoke(() => CreateProgressAlert(title, subject, message, value, type));
            }

            if (_log.IsDebugEnabled)
                _log.Debug($"CreateProgressAlert('{title}', '{message}', {value}, {type})");

            var alert = new ProgressAlert
            {
                ApplicationName = Resources.WindowMainTitle,
                Timestamp = DateTime.Now,
                ID = Guid.NewGuid(),
                Title = title,
                Subject = subject,
                Message = message,
                Value = value,
                Type = type,
                Priority = (int)type + 50,
                Category = Resources.Progress
            };

            Alerts.Add(alert);

            // Queued whenever the tray popup is closed, with the same negated-priority key that
            // ClearProgressAlert removes.
            if (!TaskbarIcon.TrayPopupResolved.IsOpen)
                QueueManager.Send(-alert.Priority, alert);

            return alert;
        }

        /// <summary>
        /// Removes the alert from the list and the queue and closes any balloon; the icon reverts
        /// to inactive only when Alerts is empty.
        /// </summary>
        public override void ClearStandardAlert(StandardAlert alert)
        {
            if (RequiresInvoke)
            {
                Invoke(() => ClearStandardAlert(alert));
                return;
            }

            if (_log.IsDebugEnabled)
                _log.Debug($"ClearStandardAlert('{alert?.Title}')");

            Alerts.Remove(alert);

            QueueManager.Remove(-alert.Priority, alert);
            TaskbarIcon.CloseBalloon();
            // Count includes progress alerts, so a running progress alert keeps the icon active.
            if (Alerts.Count == 0)
            {
                IsSystemTrayActive = false;
            }
        }

        /// <summary>
        /// Unlike ClearStandardAlert, this never resets the icon image.
        /// </summary>
        public override void ClearProgressAlert(ProgressAlert progress)
        {
            if (RequiresInvoke)
            {
                Invoke(() => ClearProgressAlert(progress));
                return;
            }

            if (_log.IsDebugEnabled)
                _log.Debug($"ClearProgressAlert('{progress?.Title}')");

            Alerts.Remove(progress);

            QueueManager.Remove(-progress.Priority, progress);
            TaskbarIcon.CloseBalloon();
        }

        /// <summary>
        /// Only standard alerts leave Alerts, but the whole queue is cleared, so queued progress
        /// balloons are dropped too. The icon image is not reset here.
        /// </summary>
        public override void ClearAllStandardAlerts()
        {
            if (RequiresInvoke)
            {
                Invoke(() => ClearAllStandardAlerts());
                return;
            }

            if (_log.IsDebugEnabled)
                _log.Debug($"ClearAllStandardAlerts(): Removing {Alerts?.Count(a => a is StandardAlert)} alerts...");

            Alerts.RemoveAll(x => x is StandardAlert);

            QueueManager.Clear();
            TaskbarIcon.CloseBalloon();
        }

        /// <summary>
        /// Defaults to allowing the alert; any exception, such as a failed lookup or a non-numeric
        /// level, is logged at debug level and leaves the result true.
        /// </summary>
        private bool CanCreateStandardAlert(StandardAlertType type)
        {
            var result = true;
            try
            {
                ServiceAgent ??= ServiceLocator.Current.GetInstance<IServiceAgent>();
                // Until the agent instance is initialised, every type passes.
                if (!ServiceAgent.IsInstanceInitialised) return true;

                var userEnvironment = ServiceAgent?.Instance?.Environment;
                if (userEnvironment != null)
                {
                    // A missing or blank option means no filtering.
                    var notificationLevel = userEnvironment.RawOptions?["NotificationLevel"];
                    if (string.IsNullOrWhiteSpace(notificationLevel)) return true;

                    // Convert.ToInt16 throws on non-numeric or out-of-range text, which the catch
                    // turns into "allow". For example, with level "2" Information and Success are
                    // blocked while Warning and Error pass; with "0" all four are blocked.
                    var typedLevel = Convert.ToInt16(notificationLevel);
                    switch (type)
                    {
                        case StandardAlertType.Information:
                        case StandardAlertType.Success:
                            result = typedLevel >= 3;
                            break;
                        case StandardAlertType.Warning:
                            result = typedLevel >= 2;
                            break;
                        case StandardAlertType.Error:
                            result = typedLevel >= 1;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("CanCreateStandardAlert(): " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Synchronous: the caller waits until the action has run on the icon's thread. A null
        /// action is ignored.
        /// </summary>
        private void Invoke(Action action)
        {
            if (action != null) TaskbarIcon.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// A null func returns default(T), which is null for the alert types.
        /// </summary>
        private T Invoke<T>(Func<T> func)
        {
            return func != null ? TaskbarIcon.Dispatcher.Invoke(func) : default;
        }

        /// <summary>
        /// The continuity item starts disabled and without a command; it only becomes usable after
        /// the first ContinuityStateChanged event sets its header, state and command.
        /// </summary>
        private void CreateContextMenus()
        {
            TaskbarIcon.ContextMenu = new ContextMenu();

            TaskbarIcon.ContextMenu.Items.Add(new MenuItem
            {
                Header = Resources.OpenEvraniaForOutlook,
                Command = new DelegateCommand(() => BootstrapperService.ActivateView(MenuNames.ClientView, NavigationEventSource.TaskTrayContextMenu)),
            });

            TaskbarIcon.ContextMenu.Items.Add(new MenuItem
            {
                Tag = continuityId,
                Header = Resources.Appbar_ContinuityTooltip,
                IsEnabled = false
            });

            TaskbarIcon.ContextMenu.Items.Add(new MenuItem
            {
                Header = Resources.Settings_AuthTitle,
                Command = new DelegateCommand(() => BootstrapperService.ActivateView(MenuNames.SettingsMailAccountView, NavigationEventSource.TaskTrayContextMenu))
            });
        }

        /// <summary>
        /// Only the tray icon is disposed, and the IsDisposed guard makes a second Dispose call
        /// skip it.
        /// </summary>
        public override void Dispose()
        {
            if (_log.IsDebugEnabled)
                _log.Debug($"Dispose()");

            if (!TaskbarIcon.IsDisposed)
                TaskbarIcon.Dispose();
        }
    }
}
#pragma warning restore CA1416
#pragma warning restore 618
