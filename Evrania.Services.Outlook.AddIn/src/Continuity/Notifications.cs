/*
 * Queues new-message notices and turns them into Outlook alerts on a timer, and raises warning
 * alerts when the continuity stage changes. NotifyMessageReceived only enqueues. The timer
 * callback drains the queue into either one alert per tick for a single message, or one summary
 * alert for several. NotifyContinuityStateChanged starts that timer for the WaitingForService and
 * HasService stages and stops it for any other stage, so queued messages wait until the timer runs
 * again. Dispose stops the timer.
 */
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Help;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Interfaces.Data;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using OlDefaultFolders = Microsoft.Office.Interop.Outlook.OlDefaultFolders;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.Framework.OOM;

namespace Evrania.Services.Outlook.AddIn.Continuity
{
    internal sealed partial class Notifications : IDisposable
    {
        private readonly IAlertService _alertService;
        private readonly OutlookProfile _profile;
        /// <summary>
        /// Written by NotifyMessageReceived on any thread and drained by the timer callback on a
        /// pool thread, so a concurrent queue lets both run at once.
        /// </summary>
        private readonly ConcurrentQueue<NewMessageTag> _newMessages;
        /// <summary>
        /// Null while notifications are off; it is created and disposed only through
        /// NotificationTimerEnabled.
        /// </summary>
        private System.Threading.Timer _notifTick;
        private readonly ILog _log;
        private const string helpPage =
            "https://help.example/continuity";

        /// <summary>
        /// Details captured when a message arrives, so a later alert can show its subject and open
        /// it by entry ID.
        /// </summary>
        private struct NewMessageTag
        {
            public readonly string EntryId;
            public string Sender;
            public readonly string Subject;

            public NewMessageTag(string entryId, string sender, string subject)
            {
                EntryId = entryId;
                Sender = sender;
                Subject = subject;
            }
        }

        public Notifications(OutlookProfile profile, IAlertService alertService)
        {
            _newMessages = new ConcurrentQueue<NewMessageTag>();
            _log = Log.Default.GetLogger<Notifications>();
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (alertService == null)
                throw new ArgumentNullException("alertService");

            _profile = profile;
            _alertService = alertService;
        }

        /// <summary>
        /// Write-only switch. True creates the timer once, with the first tick after 1 s and then
        /// every 5 s; a repeated true keeps the running timer. False disposes and clears it, so
        /// setting false twice is harmless.
        /// </summary>
        private bool NotificationTimerEnabled
        {
            set
            {
                if (value)
                {
                    if (_notifTick == null)
                    {
                        _notifTick = new System.Threading.Timer(NotificationsTick, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5));
                    }
                }
                else
                {
                    if (_notifTick != null)
                    {
                        _notifTick.Dispose();
                        _notifTick = null;
                    }
                }
            }
        }

        /// <summary>
        /// For example, with 1 queued message it alerts that message's subject; with 3 it shows one
        /// alert reporting 3 and empties the queue. An empty queue does nothing.
        /// </summary>
        private void NotificationsTick(object state)
        {

            if (_newMessages.Count == 1)
            {
                NewMessageTag tag;
                _newMessages.TryDequeue(out tag);
                // The callback runs on a pool thread, so the culture is set here so that resource
                // strings and formatting follow Outlook's language.
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = _profile.OfficeCultureInfo;
                // The click action captures this message's entry ID, so clicking the alert later
                // opens that item.
                _alertService.CreateInformationAlert(Resources.Continuity, string.Format(Resources._FS, tag.Subject),
                    AlertPersistencyMode.TimeoutId, () => NavigateToItemByEntryId(tag.EntryId), true);
            }
            else if (_newMessages.Count > 1)
            {
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = _profile.OfficeCultureInfo;
                _alertService.CreateInformationAlert(Resources.Continuity, string.Format(Resources.NewMessagesReceived_FS, _newMessages.Count), 
                    AlertPersistencyMode.TimeoutId, null, true);
                NewMessageTag tag;
                // The body is empty on purpose: dequeuing alone discards the messages the count
                // alert has just summarised.
                while (_newMessages.TryDequeue(out tag))
                {
                }
            }
        }

        /// <summary>
        /// Called from an alert click. It looks the entry ID up with the Inbox as the folder and
        /// opens the item's window if one is found. Any failure is only logged as a warning.
        /// </summary>
        private void NavigateToItemByEntryId(string entryId)
        {
            try
            {
                var inboxFolder = _profile.GetKnownFolder(OlDefaultFolders.olFolderInbox);
                using (var item = _profile.FindByEntryId(inboxFolder, entryId))
                {
                    if (item != null)
                        item.OpenItemWindow();
                }
            }
            catch (Exception e)
            {
                _log.Warn("could not get to item", e);
            }
        }

        /// <summary>
        /// The alert appears on a later tick, and only while the timer is enabled.
        /// </summary>
        public void NotifyMessageReceived(string entryId, string sender, string subject)
        {
            _newMessages.Enqueue(new NewMessageTag(entryId, sender, subject));
        }

        /// <summary>
        /// HasService gives the entered-mode text with TimeoutId persistence. WaitingForService
        /// gives the left-mode text plus the online-check warning with InfoId persistence. A
        /// non-blank comment follows after a blank line. Any other stage only stops the timer and
        /// shows no alert.
        /// </summary>
        public void NotifyContinuityStateChanged(ContinuityStage stage, DateTime eventTime, string comment)
        {
            if (stage == ContinuityStage.WaitingForService || 
                stage == ContinuityStage.HasService)
            {
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = _profile.OfficeCultureInfo;
                NotificationTimerEnabled = true;
                StringBuilder bldr = new StringBuilder();
                AlertPersistencyMode persistenceType = AlertPersistencyMode.TimeoutId;
                bldr.Append(stage == ContinuityStage.HasService ? Resources.OutlookEnteredContinuityMode : Resources.OutlookLeftContinuityMode);
                if (!string.IsNullOrWhiteSpace(comment))
                {
                    bldr.Append(Environment.NewLine);
                    bldr.Append(Environment.NewLine);
                    bldr.Append(comment);
                }
                // Only WaitingForService reaches this branch, because of the outer check.
                if (stage != ContinuityStage.HasService)
                {
                    bldr.Append(Environment.NewLine);
                    bldr.Append(Resources.OutlookLeftContinuityModeCheckOnlineWarning);
                    persistenceType = AlertPersistencyMode.InfoId;
                }
                // AccessHelpPage is passed as the alert's action, which opens the help page.
                _alertService.CreateWarningAlert(Resources.Continuity, bldr.ToString(), persistenceType, AccessHelpPage);
            }
            else
            {
                NotificationTimerEnabled = false;
            }
        }

        /// <summary>
        /// Starts the shell handler for the help URL. A failure is logged with only its message,
        /// not rethrown.
        /// </summary>
        public void AccessHelpPage()
        {
            try
            {
                Process.Start(helpPage);
            }
            catch (Exception ex)
            {
                _log.Warn("Failed to launch web browser for the help page. " + ex.Message);
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Stops and releases the timer; any messages still queued stay in the queue.
        /// </summary>
        public void Dispose()
        {
            NotificationTimerEnabled = false;
        }

        #endregion
    }
}
