/*
 * Base for notification handlers that do their work on a System.Threading.Timer. The constructor
 * records the due time and interval and starts the timer, which calls the derived class's
 * TimerCallback on a pool thread. Dispose stops the timer and can be called more than once.
 */
using System;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    public abstract class NotificationTimerHandler : NotificationHandler
    {
        private readonly ILog _log = LogFactory.GetLogger<NotificationTimerHandler>();

        protected NotificationTimerHandler(NotificationHandlerParameters notificationHandlerParameters, TimeSpan dueTime, TimeSpan interval)
            : base(notificationHandlerParameters)
        {
            Interval = interval;
            DueTime = dueTime;

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"NOTIF: NotificationTimerHandler: Starting Timer Handler with due time {dueTime.Minutes} minutes and interval {Interval.Minutes} minutes for session id: {ClientSessionId.ClientProcessId}");
            }

            // The timer starts inside the base constructor, so with a zero due time the first
            // callback can run before the derived constructor's body has finished.
            Timer = new Timer(TimerCallback, null, dueTime, interval);
        }

        protected Timer Timer { get; private set; }

        /// <summary>
        /// Setting DueTime or Interval after construction only changes the stored values; the
        /// running timer keeps its original schedule.
        /// </summary>
        protected TimeSpan DueTime { get; set; }

        protected TimeSpan Interval { get; set; }

        protected abstract void TimerCallback(object state);

        public override void Dispose()
        {
            // A null Timer means it was already disposed, which makes repeated calls return at
            // once.
            if (Timer == null)
            {
                return;
            }

            try
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("NOTIF: NotificationTimerHandler: Disposing Timer.");
                }

                Timer.Dispose();
                Timer = null;
            }
            catch (Exception e)
            {
                // Errors while disposing are logged and not rethrown.
                if (_log.IsErrorEnabled)
                {
                    _log.Error("NOTIF: NotificationTimerHandler: Error Disposing Notification Timer Handler ", e);
                }
            }
        }
    }
}
