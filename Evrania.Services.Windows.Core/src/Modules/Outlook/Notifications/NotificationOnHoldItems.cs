using System;
using System.Linq;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Checks to see if there are new on hold items
    /// If so, notify the user via outlook plugin
    /// </summary>
    public class NotificationOnHoldItems : NotificationTimerHandler
    {
        /// <summary>
        /// Null until the first successful fetch, so the first item seen always counts as new.
        /// </summary>
        private DateTime? _lastOnHoldMessageDate;
        /// <summary>
        /// Only the newest held item is fetched; this relies on the service returning items newest
        /// first.
        /// </summary>
        private const int OnHoldItemsToFetch = 1;
        private readonly ILog _log = LogFactory.GetLogger<NotificationOnHoldItems>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationOnHoldItems" /> class.
        /// </summary>
        /// <param name="notificationHandlerParameters">notification handler parameters</param>
        public NotificationOnHoldItems(NotificationHandlerParameters notificationHandlerParameters)
            : base(notificationHandlerParameters,
                GetDueInterval(notificationHandlerParameters), GetPingInterval(notificationHandlerParameters))
        {
            // Each instance therefore reports the current newest held item once on its first
            // successful poll.
            _lastOnHoldMessageDate = null;

            if (_log.IsDebugEnabled)
            {
                _log.Debug($"{Constants.LogPrefix.MswService}: NotificationHandlerOnHoldItems: " +
                           $"Starting notification handler every {Interval.Minutes} minutes," +
                           $" for onhold items for session: {ClientSessionId.ClientProcessId}");
            }
        }

        /// <summary>
        /// Timer Callback. Polls service to see if there are new on hold items.
        /// Notifies outlook plugin if there are
        /// </summary>
        /// <param name="state">state</param>
        protected override void TimerCallback(object state)
        {
            // Polling is skipped while offline or not signed in, and the last seen date is left
            // unchanged.
            if (!MsoService.IsOnline || MsoService.AuthState == null || !MsoService.AuthState.Succeeded)
            {
                return;
            }

            try
            {
                using (new MswContext(ClientSessionId))
                {
                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"{Constants.LogPrefix.MswService}: NotificationHandlerOnHoldItems: " +
                                   "Checking for new on hold items for user session: " +
                                   $"{ClientSessionId.ClientProcessId}");
                    }

                    // Get the list of on hold items
                    var onHoldItemsResult = MsoService.GetPersonalOnHoldItems(ClientSessionId.Padea,
                        OnHoldItemsToFetch,
                        null);

                    HoldQueueItem latestOnHoldMessage = null;
                    var hasNewOnHoldMessage = false;

                    // See if we have new on hold items based on the last fetched 
                    // date and the latest on hold item's received date.
                    if (onHoldItemsResult?.Items != null && onHoldItemsResult.Items.Any())
                    {
                        latestOnHoldMessage = onHoldItemsResult.Items.First();
                        var latestOnHoldMessageDate = latestOnHoldMessage.ReceivedDate;

                        // If we have not fetched on hold items before, treat the latest on hold item as new.
                        if (_lastOnHoldMessageDate == null)
                        {
                            hasNewOnHoldMessage = true;
                        }

                        // Check to see if there has been messages received after the latest monitoring check.
                        else
                        {
                            // Strictly later only; an item whose received date equals the stored
                            // one is not reported.
                            var compareResult = DateTime.Compare(latestOnHoldMessageDate, _lastOnHoldMessageDate.Value);
                            if (compareResult > 0)
                            {
                                hasNewOnHoldMessage = true;
                            }
                        }

                        // Record the last message date.
                        _lastOnHoldMessageDate = latestOnHoldMessageDate;
                    }

                    // An empty or missing result also ends here, keeping the previous date.
                    if (!hasNewOnHoldMessage)
                    {
                        return;
                    }

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug($"{Constants.LogPrefix.MswService}: NotificationHandlerOnHoldItems: " +
                                   "Notifying outlook for new on hold items for user session: " +
                                   $"{ClientSessionId.ClientProcessId}");
                    }

                    // inform the client about the new on hold items
                    var onHoldNotification = new Notification
                    {
                        Type = NotificationType.NewOnHoldItems,
                        Data = latestOnHoldMessage
                    };
                    Notify(onHoldNotification);
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"{Constants.LogPrefix.MswService}: " +
                               "NotificationHandlerOnHoldItems: Failed to check for new on hold messages. ", ex);
                }
            }
        }

        /// <summary>
        /// Both intervals read the same setting, so the first poll comes one full period after
        /// construction.
        /// </summary>
        private static TimeSpan GetPingInterval(NotificationHandlerParameters notificationHandlerParameters)
        {
            if (notificationHandlerParameters == null)
                throw new ArgumentNullException(nameof(notificationHandlerParameters));
            if (notificationHandlerParameters.ConfigManager == null)
                throw new ArgumentNullException(nameof(notificationHandlerParameters.ConfigManager));
            return notificationHandlerParameters.ConfigManager.Read(KnownSetting.OnHoldItemsNewItemsFrequency);
        }

        private static TimeSpan GetDueInterval(NotificationHandlerParameters notificationHandlerParameters)
        {
            if (notificationHandlerParameters == null)
                throw new ArgumentNullException(nameof(notificationHandlerParameters));
            if (notificationHandlerParameters.ConfigManager == null)
                throw new ArgumentNullException(nameof(notificationHandlerParameters.ConfigManager));
            return notificationHandlerParameters.ConfigManager.Read(KnownSetting.OnHoldItemsNewItemsFrequency);
        }
    }
}
