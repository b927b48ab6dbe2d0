using System;
using System.Collections.Concurrent;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    /// <summary>
    /// Keeps one progress alert for each large file send and swaps it for a result alert when the
    /// send ends.
    /// </summary>
    internal class LargeFileAlertsManager
    {
        private IAlertService _alertService;

        /// <summary>
        /// Large file alerts currently in progress.
        /// </summary>
        /// <remarks>
        /// Mapping of LfsEventArgs.RepositoryId to alert.
        /// </remarks>
        private ConcurrentDictionary<string, ProgressAlert> _lfsAlerts = new ConcurrentDictionary<string, ProgressAlert>();
        
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<LargeFileAlertsManager>();

        /// <summary>
        /// Object to lock on when adding/removing alerts.
        /// </summary>
        private object _updateLock = new object();

        public LargeFileAlertsManager(IAlertService alertService)
        {
            if (alertService == null)
            {
                // The text is passed as the parameter name argument, not as the message.
                throw new ArgumentNullException("Alert Service is not initialised");
            }

            _alertService = alertService;
        }

        /// <summary>
        /// Show an approrpiate alert for the LargeFileSend event type
        /// </summary>
        /// <param name="args">The event from the service to be visualised</param>
        public void ShowAlert(LfsEventArgs args)
        {
            // The lock makes each check-then-create on the cache one step, so two events for the
            // same send cannot both create a progress alert.
            lock(_updateLock)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"ShowAlert({args.Type}): RepId:{args.RepositoryId}...");
                }

                switch (args.Type)
                {
                    case LfsEventType.LargeFileSendDeleted:
                        ShowDeletedAlert(args);
                        break;
                    case LfsEventType.Completed:
                        ShowCompletedAlert(args);
                        break;
                    case LfsEventType.Failed:
                        ShowFailedAlert(args);
                        break;
                    case LfsEventType.Sending:
                        ShowProgressAlert(args);
                        break;
                    case LfsEventType.Progress:
                        // A Progress event for a send with no alert yet creates one, so a missed
                        // Sending event still shows progress.
                        UpdateProgressAlert(args, args.PercentageComplete);
                        break;
                    case LfsEventType.Cancelled:
                        ShowCancelledAlert(args);
                        break;
                    default:
                        break;
                }
            }
        }

        private static string GetUniqueId(LfsEventArgs args)
        {
            return args.RepositoryId.ToString();
        }

        private static string GetProgressString(long progressPercentage)
        {
            // Zero is shown as a preparing message, not as 0 percent.
            if (progressPercentage == 0)
            {
                return Resources.LfsPreparingToSend;
            }
            else
            {
                return string.Format(Resources.LfsSending_FS, progressPercentage);
            }
        }

        /// <summary>
        /// Shows appropriate alert for Completed event and removes any progress rings for same event.
        /// </summary>
        /// <param name="args">The event from the service to be visualised</param>
        private void ShowCompletedAlert(LfsEventArgs args)
        {
            // The progress alert is removed before the result is shown, so a finished send never
            // leaves a progress ring behind.
            ClearProgressAlert(args);
            _alertService.CreateSuccessAlert(Resources.LFSMessageSent, args.Subject);
        }

        /// <summary>
        /// Shows appropriate alert for Cancelled event and removes any progress rings for same event.
        /// </summary>
        /// <param name="args">The event from the service to be visualised</param>
        private void ShowCancelledAlert(LfsEventArgs args)
        {
            ClearProgressAlert(args);
            _alertService.CreateErrorAlert(Resources.LFSSendCancelled, args.Subject);
        }

        /// <summary>
        /// Shows appropriate alert for Failed event and removes any progress rings for same event.
        /// </summary>
        /// <param name="args">The event from the service to be visualised</param>
        private void ShowFailedAlert(LfsEventArgs args)
        {
            ClearProgressAlert(args);
            _alertService.CreateErrorAlert(Resources.LFSUnableToSend, args.Subject);
        }

        /// <summary>
        /// Shows appropriate alert for Item Deleted event and removes any progress rings for same event.
        /// </summary>
        /// <param name="args">The event from the service to be visualised</param>
        private void ShowDeletedAlert(LfsEventArgs args)
        {
            ClearProgressAlert(args);
            _alertService.CreateSuccessAlert(Resources.LFSMessageDeleted, args.Subject);
        }

        /// <summary>
        /// Create a progress alert showing progress of a large file send. Progress 0 - 100 percent.
        /// </summary>
        /// <param name="args">The event from the service, its repository Id identifies the alert</param>
        /// <param name="progressPercentage">percentage complete 0 - 100</param>
        private void ShowProgressAlert(LfsEventArgs args, long progressPercentage = 0)
        {
            var alert = GetProgressAlert(args);

            // A repeated Sending event for a send that already has an alert does nothing.
            if (alert == null)
            {
                string message = GetProgressString(progressPercentage);

                alert = _alertService.CreateProgressAlert(Resources.LargeFileSend, args.Subject, message, progressPercentage, ProgressAlertType.LargeFileSend);
                _lfsAlerts[GetUniqueId(args)] = alert;
            }
        }

        /// <summary>
        /// Return a ProgressAlert stored in a cache with the same unique id.
        /// If a ProgressAlert doesn't exist then null is returned.
        /// </summary>
        /// <param name="args">The event from the service, its repository Id identifies the alert</param>
        /// <returns>ProgressAlert stored in the cache or null</returns>
        private ProgressAlert GetProgressAlert(LfsEventArgs args)
        {
            ProgressAlert progressAlert;

            if (_lfsAlerts.TryGetValue(GetUniqueId(args), out progressAlert))
            {
                return progressAlert;
            }

            return null;
        }

        /// <summary>
        /// Update an existing ProgressAlert.
        /// If no ProgressAlert exists then one is created.
        /// The repository Id is used to cache the stored ProgressAlerts.
        /// </summary>
        /// <param name="args">The event from the service, its repository Id identifies the alert</param>
        /// <param name="progressPercentage">The progress value between 0 and 100</param>
        private void UpdateProgressAlert(LfsEventArgs args, long progressPercentage)
        {
            var alert = GetProgressAlert(args);

            if (alert != null)
            {
                alert.Value = progressPercentage;
                alert.Message = GetProgressString(progressPercentage);
            }
            else
            {
                ShowProgressAlert(args, progressPercentage);
            }
        }

        /// <summary>
        /// Remove the progress alert for the event's repository Id
        /// </summary>
        /// <param name="args">The event from the service, its repository Id identifies the alert</param>
        private void ClearProgressAlert(LfsEventArgs args)
        {
            ProgressAlert progressAlert;

            // TryRemove makes clearing a send with no alert a no-op, so end events that arrive
            // without progress are handled.
            if (_lfsAlerts.TryRemove(GetUniqueId(args), out progressAlert))
            {
                _alertService.ClearProgressAlert(progressAlert);
            }
        }
    }
}
