using System;
using System.IO;
using System.ServiceModel;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;
using Evrania.Services.Windows.Model.Update;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Notification class used to push new updates to our users
    /// </summary>
    public class NotificationNewUpdate : NotificationHandler
    {
        /// <summary>
        /// Read in the constructor and on every URL lookup, so it must not be null.
        /// </summary>
        private readonly ConfigMgr _configManager;
        private AutoUpdate _autoUpdate;
        private readonly ILog _log = LogFactory.GetLogger<NotificationNewUpdate>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationNewUpdate" /> class.
        /// </summary>
        /// <param name="notificationHandlerParameters">notification handler parameters</param>
        public NotificationNewUpdate(NotificationHandlerParameters notificationHandlerParameters) :
            base(notificationHandlerParameters)
        {
            _configManager = notificationHandlerParameters.ConfigManager;
            // Runs during construction, once the base has set the callback and session, and before
            // any event can arrive.
            InitializeAutoUpdate();
        }

        /// <summary>
        /// Perform dispose actions.
        /// </summary>
        public override void Dispose()
        {
            if (_autoUpdate == null)
            {
                return;
            }

            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug($"{Constants.LogPrefix.MswService}: " +
                               "NotificationNewUpdate: Stopping AutoUpdate Checker.");
                }

                _autoUpdate.DownloadProgressChanged -= AutoUpdateDownloadProgressChanged;
                _autoUpdate.NewVersionAvailable -= AutoUpdateNewVersionAvailable;
                _autoUpdate.Dispose();
                _autoUpdate = null;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"{Constants.LogPrefix.MswService}: " +
                               "NotificationNewUpdate: Error Disposing AutoUpdate.", ex);
                }
            }
        }

        /// <summary>
        /// Initialize the AutoUpdate
        /// </summary>
        private void InitializeAutoUpdate()
        {
            // With the setting off no checker is started, but the AutoUpdate property still builds
            // an instance on demand for the public calls.
            if (_configManager.Read(KnownSetting.AutoUpdateEnabled))
            {
                // Auto-update is not compatible with Terminal servers.
                if (Utils.IsTerminalServer)
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("NotificationNewUpdate: Terminal Server detected, so AutoUpdate is disabled.");
                    }
                    return;
                }
                
                 // Unsubscribes and drops any existing AutoUpdate, so the AutoUpdate property
                 // below builds a fresh one with its handlers attached once.
                 Dispose();
                
                try
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"{Constants.LogPrefix.MswService}: NotificationNewUpdate: " +
                                   "Starting AutoUpdate Checker for session: {0}", ClientSessionId);
                    }

                    // Setup the AutoUpdate checker.
                    bool fedRampEnabled = _configManager.Read(KnownSetting.FedRampEnabled);
                    if (fedRampEnabled && _log.IsDebugEnabled)
                    {
                        _log.Debug("NotificationNewUpdate: FedRamp is enabled. Using AutoUpdate url for the FedRamp grid.");
                    }
                    // FedRamp always uses the built-in FedRamp URL; the override setting applies
                    // only to the standard URL.
                    AutoUpdate.ToggleAutoChecker(true,
                        _configManager.Read(KnownSetting.AutoUpdatePolling),
                        fedRampEnabled ? AutoUpdateUrlFedRamp : AutoUpdateUrl);
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("NotificationNewUpdate: Unexpected error while initialising the AutoUpdate checker. ", ex);
                    }
                }
            }
            else if (_log.IsDebugEnabled)
            {
                _log.Debug("NotificationNewUpdate: " +
                           $"Option disabled [{KnownSetting.AutoUpdateEnabled.Name}].");
            }
        }

        /// <summary>
        /// AutoUpdate download progress changed handler
        /// </summary>
        /// <param name="percentage">percentile downloaded</param>
        private void AutoUpdateDownloadProgressChanged(int percentage)
        {
            // Only logs at 0, 10, 20 ... 100 percent, but every progress value is still sent to
            // the client.
            if (_log.IsDebugEnabled && percentage%10 == 0)
            {
                _log.Debug("NotificationNewUpdate: " +
                           $"Downloaded {percentage}%.");
            }

            // Runs on the updater's event, so exceptions are caught here to stop a broken client
            // channel reaching the update code.
            try
            {
                var notification = new Notification
                {
                    Type = NotificationType.NewUpdateDownloadProgress,
                    Data = percentage
                };
                OutlookCallback.NotificationEvent(notification);
            }
            catch (Exception ex)
            {
                {
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error("NotificationNewUpdate: " +
                                   "Failed to send download progress notification.",
                            ex);
                    }
                }
            }
        }

        /// <summary>
        /// AutoUpdate new version available handler
        /// </summary>
        /// <param name="update">update details</param>
        private void AutoUpdateNewVersionAvailable(UpdateDetails update)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("NotificationNewUpdate: " +
                           "Notifying client that a new version is available.");
            }

            try
            {
                // The payload joins the update details with the current download state and the
                // body text for the inbox notice.
                var latestVersion = update.ToLatestVersion(AutoUpdate.DownloadProgress,
                    AutoUpdate.DownloadCompleted,
                    AutoUpdate.GetLatestVersionInboxNotificationBody());

                var notification = new Notification
                {
                    Type = NotificationType.NewUpdateAvailable,
                    Data = latestVersion
                };

                OutlookCallback.NotificationEvent(notification);
            }
            catch (CommunicationException ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("NotificationNewUpdate: Unable to notify client ", ex);
                }
            }
            catch (ObjectDisposedException)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("NotificationNewUpdate: Unable to notify client as callback is disposed.");
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("NotificationNewUpdate: Failed to notify new available version.", ex);
                }
            }
        }

        /// <summary>
        /// Gets the latest version.
        /// Note: NotificationList dictionary is case sensitive so we don't have to worry about the duplicate methods 
        /// being just case sensitive.
        /// However, we do need to preserve the parameterless behaviour as that is used by the setup.
        /// HACK: This should be removed once the MSI installed is upgraded to be based on version High Availability
        /// branch.
        /// </summary>
        /// <returns>latest version</returns>
        public LatestVersion GetLatestVersion()
        {
            var update = AutoUpdate.GetLatestVersion(AutoUpdate.InstalledProductKey, AutoUpdateUrl);
            return update?.ToLatestVersion(AutoUpdate.DownloadProgress, AutoUpdate.DownloadCompleted, null);
        }

        /// <summary>
        /// Gets the bytes of a MSI installer.
        /// HACK: This is only for old clients from MSI file system architecture to the new one
        /// and should be removed when the MSI installed is upgraded to be based on version High Availability.
        /// </summary>
        /// <returns>MSI installer as a byte array</returns>
        public byte[] GetMsiInstallerBinary()
        {
            try
            {
                var location = AutoUpdate.GetBinaryLocation(false);
                if(location == null)
                {
                    return null; // Nothing found installed in the catch-all directory
                }

                return File.ReadAllBytes(location);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("NotificationNewUpdate: Failed to get binary MSI installer.", ex);
                }
            }

            return null;
        }

        private string AutoUpdateUrl
        {
            get
            {
                // This setting is a flag: when false the built-in default URL is used and the
                // configured URL value is ignored.
                var autoUpdateOverrideUrl = _configManager.Read(KnownSetting.AutoUpdateOverrideUrl);

                return !autoUpdateOverrideUrl ? KnownSetting.AutoUpdateUrl.DefaultValue : _configManager.Read(KnownSetting.AutoUpdateUrl);
            }
        }

        private string AutoUpdateUrlFedRamp
        {
            get
            {
                return KnownSetting.AutoUpdateUrlFedRamp.DefaultValue;
            }
        }

        /// <summary>
        /// Built lazily with both handlers attached; after Dispose sets the field to null, the next
        /// read builds a new instance.
        /// </summary>
        public AutoUpdate AutoUpdate
        {
            get
            {
                if (_autoUpdate != null)
                {
                    return _autoUpdate;
                }

                _autoUpdate = new AutoUpdate();
                _autoUpdate.DownloadProgressChanged += AutoUpdateDownloadProgressChanged;
                _autoUpdate.NewVersionAvailable += AutoUpdateNewVersionAvailable;

                return _autoUpdate;
            }
        }
    }
}
