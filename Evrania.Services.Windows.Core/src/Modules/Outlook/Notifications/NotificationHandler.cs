using System;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Base notification class. This should be inherited by all notification classes
    /// and should contain the generic functionality that all notifiers should use.
    /// e.g. Notify()
    /// </summary>
    public abstract class NotificationHandler
    {
        /// <summary>
        /// Set once from the parameters object; derived handlers read these members instead of
        /// keeping their own copies.
        /// </summary>
        protected IOutlookCallback OutlookCallback { get; }
        protected ClientSessionId ClientSessionId { get; }
        protected IMsoService MsoService { get; }
        protected IMailRepository MailRepository { get; }

        /// <summary>
        /// Copies whatever the parameters hold, nulls included. Each handler checks only the
        /// members it uses, so a missing repository or service fails later, at first use.
        /// </summary>
        protected NotificationHandler(NotificationHandlerParameters notificationHandlerParameters)
        {
            OutlookCallback = notificationHandlerParameters.OutlookCallback;
            MsoService = notificationHandlerParameters.MsoService;
            ClientSessionId = notificationHandlerParameters.ClientSessionId;
            MailRepository = notificationHandlerParameters.MailRepository;
        }

        public abstract void Dispose();

        /// <summary>
        /// Posts a notification via the session callback
        /// </summary>
        /// <param name="notification">notification to send</param>
        protected virtual void Notify(Notification notification)
        {
            if (notification == null)
            {
                throw new ArgumentNullException(nameof(notification));
            }
            // The constructor accepts a null callback, so the check is made here at send time
            // instead.
            if (OutlookCallback == null)
            {
                throw new ArgumentNullException(nameof(OutlookCallback));
            }
            OutlookCallback.NotificationEvent(notification);
        }
    }
}
