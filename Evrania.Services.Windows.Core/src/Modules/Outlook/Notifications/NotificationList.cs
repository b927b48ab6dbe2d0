using System;
using System.Collections.Concurrent;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Manages all the different notifier objects for a user.
    /// </summary>
    public class NotificationList : IDisposable
    {
        /// <summary>
        /// Keyed by the handler's runtime type, so each user holds at most one handler of each
        /// concrete class.
        /// </summary>
        private readonly ConcurrentDictionary<Type, NotificationHandler> _notifications;
        private readonly ILog _log = LogFactory.GetLogger<NotificationList>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationList"/> class.
        /// </summary>
        public NotificationList()
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug(
                    $"{Constants.LogPrefix.MswService}: NotificationList: Creating new notification list for " +
                    $"user: {TlsContext<MswContext>.Current.SessionId}");
            }

            // The debug line above reads the session id from the thread's MswContext, so with
            // debug logging on this must be built inside such a context.
            _notifications = new ConcurrentDictionary<Type, NotificationHandler>();
        }

        /// <summary>
        /// Auto wiring doesn't play well with IEnumerable
        /// </summary>
        /// <param name="notificationHandler"></param>
        public void Add(NotificationHandler notificationHandler)
        {
            // A null handler is ignored rather than treated as an error.
            if (notificationHandler == null)
            {
                return;
            }

            var notificationType = notificationHandler.GetType();

            // Notification of the same type already exists
            if (_notifications.ContainsKey(notificationType))
            {
                throw new ArgumentException("A  notification handler with the same type already exists.");
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(
                    $"{Constants.LogPrefix.MswService}: NotificationList: " +
                    $"Adding new  notification handler {notificationType} " +
                    $"for user: {TlsContext<MswContext>.Current.SessionId}");
            }

            _notifications.TryAdd(notificationType, notificationHandler);
        }

        /// <summary>
        /// Retrieves and returns the specified notification handler.
        /// </summary>
        /// <typeparam name="T">The type of notification handler to return</typeparam>
        /// <returns>The notification handler, null if not found</returns>
        public T Get<T>() where T : NotificationHandler
        {
            _notifications.TryGetValue(typeof(T), out NotificationHandler notification);
            // Returns null when no handler is registered under exactly T; a handler is registered
            // under its own class, not its base classes.
            return (T)notification;
        }

        /// <summary>
        /// Retrieves and returns the specified notification handler.
        /// </summary>
        /// <param name="notificationHandlerType">The type of notification handler to return</param>
        /// <returns>The notification handler, null if not found</returns>
        public NotificationHandler Get(Type notificationHandlerType)
        {
            if (notificationHandlerType == null || !_notifications.ContainsKey(notificationHandlerType))
            {
                return null;
            }

            _notifications.TryGetValue(notificationHandlerType, out var notification);
            return notification;
        }

        public void Remove(Type notificationHandlerType)
        {
            if (notificationHandlerType == null || !_notifications.ContainsKey(notificationHandlerType))
            {
                return;
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug(
                    $"{Constants.LogPrefix.MswService}: NotificationList: " +
                    $"Removing notification handler {notificationHandlerType} " +
                    $"for user: {TlsContext<MswContext>.Current.SessionId}");
            }

            // Only the caller whose TryRemove succeeds disposes, so two concurrent removals
            // dispose the handler at most once.
            if (_notifications.TryRemove(notificationHandlerType, out var notification))
            {
                notification.Dispose();
            }
        }

        #region IDisposable

        /// <summary>
        /// Dispose of class
        /// </summary>
        public void Dispose()
        {
            // The first handler that throws stops the loop, so the rest are not disposed and the
            // list is not cleared; the error is only logged.
            try
            {
                if (_notifications.Count == 0)
                {
                    return;
                }

                foreach (var notification in _notifications)
                {
                    notification.Value.Dispose();
                }

                _notifications.Clear();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"{Constants.LogPrefix.MswService}: " +
                               "NotificationList: Failed to dispose notification handler. ",
                        ex);
                }
            }
        }

        #endregion IDisposable
    }
}
