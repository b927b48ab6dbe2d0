/*
 * Schedules a recurring check for app version messages and turns a result that asks to be shown
 * into a message notification. Two static helpers read the due time and repeat interval from
 * configuration while the base constructor's arguments are built. NotificationTimerHandler then
 * creates the timer that calls TimerCallback. Each callback runs inside an MswContext for the
 * handler's client session, and any failure is logged rather than raised.
 */
using System;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Discovery;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    public class NotificationAppVersionInfo : NotificationTimerHandler
    {
        private readonly ILog _log = LogFactory.GetLogger<NotificationAppVersionInfo>();

        /// <summary>
        /// Any ArgumentNullException from the helpers is thrown before the base constructor runs,
        /// so no timer is created for invalid parameters.
        /// </summary>
        public NotificationAppVersionInfo(NotificationHandlerParameters notificationHandlerParameters)
            : base(notificationHandlerParameters, GetDueInterval(notificationHandlerParameters),
                GetPingInterval(notificationHandlerParameters))
        {
        }

        protected override void TimerCallback(object state)
        {
            try
            {
                using (new MswContext(ClientSessionId))
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("NOTIF: NotificationAppVersionInfo: Checking for new app version notifications.");
                    }

                    // No filter arguments are passed to the version lookup.
                    var notificationResult = AppVersionInfo.GetVersionInfo(null, null);

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"NOTIF: NotificationAppVersionInfo: Result: {notificationResult}");
                    }

                    // A notification is raised only when the lookup succeeded, asked for the
                    // message to be shown and returned a message; otherwise the tick does nothing.
                    if (notificationResult.Success && notificationResult.ShowMessage && notificationResult.Message != null)
                    {
                        var notification = new Notification { Type = NotificationType.Message, Data = notificationResult.Message };
                        Notify(notification);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are caught here so a failed lookup ends only this tick and the timer
                // keeps its schedule.
                if (_log.IsErrorEnabled)
                {
                    _log.Error("NOTIF: NotificationHandlerOnHoldItems: Failed to check for new app version notifications. ", e);
                }
            }
        }

        private static TimeSpan GetPingInterval(NotificationHandlerParameters notificationHandlerParameters)
        {
            if (notificationHandlerParameters == null)
            {
                throw new ArgumentNullException(nameof(notificationHandlerParameters));
            }

            if (notificationHandlerParameters.ConfigManager == null)
            {
                throw new ArgumentNullException(nameof(notificationHandlerParameters.ConfigManager));
            }

            var timeSpan = notificationHandlerParameters.ConfigManager.Read<TimeSpan>(KnownSetting.AppVersionInfoPingFrequency);
            // A zero or negative setting becomes minus one millisecond, the System.Threading.Timer
            // value for infinite, so the check runs once after the due time and does not repeat.
            if (timeSpan <= TimeSpan.Zero)
            {
                timeSpan = TimeSpan.FromMilliseconds(-1);
            }

            return timeSpan;
        }

        private static TimeSpan GetDueInterval(NotificationHandlerParameters notificationHandlerParameters)
        {
            if (notificationHandlerParameters == null)
            {
                throw new ArgumentNullException(nameof(notificationHandlerParameters));
            }

            if (notificationHandlerParameters.ConfigManager == null)
            {
                throw new ArgumentNullException(nameof(notificationHandlerParameters.ConfigManager));
            }

            var timeSpan = notificationHandlerParameters.ConfigManager.Read<TimeSpan>(KnownSetting.AppVersionInfoDueFrequency);

            // The same mapping here means a zero or negative due time keeps the timer from ever
            // firing, whatever the interval.
            if (timeSpan <= TimeSpan.Zero)
            {
                timeSpan = TimeSpan.FromMilliseconds(-1);
            }

            return timeSpan;
        }
    }
}
