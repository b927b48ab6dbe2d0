using System;
using System.ServiceModel;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;


namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Notification class used for Large File Send events.
    /// </summary>
    public class NotificationLargeFileSend : NotificationHandler
    {
        private readonly ILog _log = LogFactory.GetLogger<NotificationLargeFileSend>();

        public NotificationLargeFileSend(NotificationHandlerParameters notificationHandlerParameters) :
            base(notificationHandlerParameters)
        {
            // Checked at construction so a handler with no callback can never be registered and
            // fail on its first transfer event.
            if (OutlookCallback == null)
            {
                throw new ArgumentNullException(nameof(OutlookCallback));
            }
        }

        /// <summary>
        /// Sends an LfsEventArgs notification to the registered outlook callback object.
        /// </summary>
        /// <param name="args"></param>
        public void Send(LfsEventArgs args)
        {
            // The override below filters on Data being LfsEventArgs, so the payload must stay of
            // that type or the event is silently dropped.
            Notify(new Notification
            {
                Type = NotificationType.LargeFileSend,
                Data = args
            });
        }

        /// <summary>
        /// Sends an LargeFileSend notification to the given outlook callback object.
        /// </summary>
        /// <param name="notification">notification to send</param>
        protected override void Notify(Notification notification)
        {
            try
            {
                // Check the dynamic cast is not null, if it is, exit
                if (!(notification.Data is LfsEventArgs eventArgs))
                {
                    return;
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug(
                        $"LFS: NotificationEvent, Event Type = {eventArgs.Type}, " +
                        $"RepositoryId = {eventArgs.RepositoryId}, " +
                        $"EntryId = {eventArgs.MailItemEntryId}");
                }

                // Pending increments the client's upload reporter and each terminal state
                // decrements it once, so every Pending should end in exactly one of Completed,
                // Conflict, Error or Cancelled, or the count drifts.
                switch (eventArgs.Type)
                {
                    // Increment Uploading Reporter when Pending
                    case LfsEventType.Pending:
                        OutlookCallback.ServiceReporterIncrement();
                        break;

                    // Decrement Uploading Reporter when Completed, Conflict, Error or Cancelled
                    case LfsEventType.Completed:
                    case LfsEventType.Conflict:
                    case LfsEventType.Error:
                    case LfsEventType.Cancelled:
                        OutlookCallback.ServiceReporterDecrement();
                        break;

                    // Log Starting event
                    case LfsEventType.Starting:
                        break;

                    // Log Downloading event
                    case LfsEventType.Downloading:
                        break;

                    // Log progress event
                    case LfsEventType.UploadProgress:
                        break;
                }

                // Sent for every event type, including the ones that leave the reporter alone.
                OutlookCallback.NotificationEvent(notification);
            }
            catch (CommunicationException ex)
            {
                // already handled and closed down so swallow here
                if (_log.IsWarnEnabled)
                {
                    _log.Warn("LFS: NotificationEvent", ex);
                }
            }
            catch (ObjectDisposedException ex)
            {
                // already closed down so swallow here
                if (_log.IsWarnEnabled)
                {
                    _log.Warn("LFS: NotificationEvent", ex);
                }
            }
        }

        public override void Dispose()
        {
            // do nothing
        }
    }
}
