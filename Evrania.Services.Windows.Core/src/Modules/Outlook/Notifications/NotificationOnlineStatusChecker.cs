using System;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Class checks to see if we are online
    /// </summary>
    public class NotificationOnlineStatusChecker : NotificationTimerHandler
    {
        /// <summary>
        /// Used for the first delay, the repeat period, and how long the service must be idle
        /// before a check.
        /// </summary>
        private static readonly TimeSpan OfflineCheckInterval = TimeSpan.FromSeconds(10);
        private readonly ILog _log = LogFactory.GetLogger<NotificationOnlineStatusChecker>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationOnlineStatusChecker" /> class.
        /// </summary>
        /// <param name="notificationHandlerParameters">notification handler parameters</param>
        public NotificationOnlineStatusChecker(NotificationHandlerParameters notificationHandlerParameters)
            : base(notificationHandlerParameters,
                OfflineCheckInterval, OfflineCheckInterval)
        {
            if (_log.IsDebugEnabled)
            {
                // The interval prints as a TimeSpan, such as 00:00:10, despite the word minutes.
                _log.Debug($"{Constants.LogPrefix.MswService}: NotificationOnlineStatusChecker: " +
                           $"Starting online checker handler every {OfflineCheckInterval} minutes for session: {ClientSessionId.ClientProcessId}");
            }
        }

        /// <summary>
        /// Timer Callback. Checks whether the service is back online.
        /// Notifies outlook plugin of the connection state
        /// </summary>
        /// <param name="state">state</param>
        protected override void TimerCallback(object state)
        {
            // don't bother checking if we are not offline.
            var timeSinceLastCall = DateTime.UtcNow - MsoService.LastCallTimeUtc;
            // Skipped while the service was called within the last 10 seconds, since that call
            // already shows the connection state.
            if (timeSinceLastCall <= OfflineCheckInterval)
            {
                return;
            }

            // Checks only when signed in and currently marked offline.
            if (MsoService.AuthState == null || !MsoService.AuthState.Succeeded || MsoService.IsOnline)
            {
                return;
            }

            // Stamped before the check so other work sees a recent call, and a failing check still
            // waits 10 seconds before the next try.
            MsoService.LastCallTimeUtc = DateTime.UtcNow;

            try
            {
                using (new MswContext(ClientSessionId))
                {
                    MsoService.CheckServiceOnline(false);

                    // Sent after every check with the new online flag, whether or not it changed.
                    OutlookCallback.NotifyConnectionStateChanged(new ConnectionState(ConnectionStateEventType.ServiceStatus,
                        MsoService.AuthState, MsoService.IsOnline, false));
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"{Constants.LogPrefix.MswService}: Failed to check if the service is online. {ex.Message}");
                }
            }
        }
    }
}
