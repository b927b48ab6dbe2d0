/*
 * Watches a mailbox for newly arrived items and raises NewMessageReceived or NewMeetingReceived
 * for them. Mail comes from two sources, NewMailEx (Exchange stores only) and ItemAdd on the
 * default Inbox items, and both sources feed one static queue. A background task drains that queue
 * and runs each item's handler on the UI thread through UiScheduler, pausing between items. Inbox
 * meeting items skip the queue and raise their event on the calling thread. The queue, worker
 * task, lock, flag and token source are static, so every instance shares them, and Dispose
 * unsubscribes both sources and cancels the worker.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using AddinExpress.MSO;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Events;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.AddIn.Continuity
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    internal partial class MailboxMonitor : IDisposable
    {
        public event EventHandler<MessageReceivedEventArgs> NewMessageReceived;
        public event EventHandler<MeetingReceivedEventArgs> NewMeetingReceived;

        /// <summary>
        /// Both arguments are required, and setting the two monitor properties at the end
        /// subscribes to both event sources at once.
        /// </summary>
        public MailboxMonitor(OutlookProfile profile, ADXOutlookAppEvents adxEvents)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }
            if (adxEvents == null)
            {
                throw new ArgumentNullException(nameof(adxEvents));
            }

            _profile = profile;
            _adxEvents = adxEvents;

            MonitorNewMailEvent = true;
            MonitorInboxItemAdd = true;
        }

        /// <summary>
        /// SuppressRelease is set before queuing because callers dispose their wrapper when this
        /// returns, and Dispose resets it to false for items still queued. While more than 200
        /// items are pending, each further enqueue raises an interval alert.
        /// </summary>
        private void NewMessage(SafeMailItem item)
        {
            if (_log.IsDebugEnabled) _log.Debug("{0}: MailboxMonitor-NewMessage, Queued MailItem, subject: [{1}]", "CONT", item.Subject);
            item.SuppressRelease = true;
            _mailQueue.Enqueue(item);
            if (_mailQueue.Count > BulkNewMailAlertThreshold)
            {
                BootstrapperFactory.Instance.AlertService.CreateInformationAlert(
                    Resources.EvraniaMailboxMonitor, Resources.MultipleNewEmailsDetected, AlertPersistencyMode.Interval, null, true);
            }

            // Called on every enqueue, and ProcessNewMessageQueue returns at once while a live
            // worker exists.
            ProcessNewMessageQueue();
        }

        /// <summary>
        /// Runs synchronously on the thread that raised ItemAdd. Only COMException is caught, so
        /// other handler errors propagate.
        /// </summary>
        private void NewMeeting(SafeMeetingItem safeMeetingItem)
        {
            if (NewMeetingReceived == null)
            {
                return;
            }

            try
            {
                NewMeetingReceived(this, new MeetingReceivedEventArgs(safeMeetingItem));
            }
            catch (COMException ex)
            {
                if (_log.IsDebugEnabled) _log.Debug("Unable to process new meeting item.", ex);
            }
        }
        /// <summary>
        /// The idle check runs under _queueLock, the same lock the worker holds when it decides to
        /// stop. An item enqueued after the worker's final empty check therefore always starts a
        /// new worker.
        /// </summary>
        private void ProcessNewMessageQueue()
        {
            lock (_queueLock)
            {
                // A worker cancelled before it ran never clears the flag, so its ended task counts as idle.
                if (_workerActive && !_queueTask.IsCompleted)
                {
                    return;
                }

                // The previous token source is cancelled before it is replaced, so a stale worker
                // sees cancellation through the static field.
                if (_cancellationTokenSource != null)
                {
                    Cancel();
                }

                _workerActive = true;
                _cancellationTokenSource = new CancellationTokenSource();
                _queueTask = new Task(NewMessageQueueWorker, _cancellationTokenSource.Token);
                _queueTask.Start();
            }

            if (_log.IsDebugEnabled) _log.Debug("{0}: NewMessageQueue, thread started.", "CONT");
        }
        /// <summary>
        /// Each dequeued item is posted to the UI thread, then the thread sleeps
        /// ContinuityNewMailProcessingDelay. The sleep spaces out UI work, so 10 items take at
        /// least ten delays.
        /// </summary>
        private void NewMessageQueueWorker()
        {
            try
            {
                while (true)
                {
                    while (_mailQueue.TryDequeue(out var mailItem))
                    {
                        if (_cancellationTokenSource != null && _cancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }

                        var processNewMail = CreateNewMessageAction(mailItem);
                        UiScheduler.UiExecute(processNewMail);
                        Thread.Sleep(ApplicationSettings.ContinuityNewMailProcessingDelay);
                    }

                    // Rechecks under the lock. If items arrived during the last delay, the outer
                    // loop drains again instead of leaving them for a worker that
                    // ProcessNewMessageQueue would refuse to start.
                    lock (_queueLock)
                    {
                        if (_mailQueue.IsEmpty ||
                            (_cancellationTokenSource != null && _cancellationTokenSource.IsCancellationRequested))
                        {
                            _workerActive = false;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Clearing the flag before rethrowing lets the next NewMessage start a fresh
                // worker.
                lock (_queueLock)
                {
                    _workerActive = false;
                }
                throw;
            }

            if (_log.IsDebugEnabled) _log.Debug("{0}: MailboxMonitor-NewMessageQueue, processed all messages in queue.", "CONT");
        }

        /// <summary>
        /// The closure captures the item and runs later on the UI thread. COMException is logged
        /// here, while other exceptions are not caught.
        /// </summary>
        private Action CreateNewMessageAction(SafeMailItem item)
        {
            return () =>
            {
                try
                {
                    ShowBulkMailAlert();

                    if (NewMessageReceived != null)
                    {
                        NewMessageReceived(this, new MessageReceivedEventArgs(item));
                    }
                }
                catch (COMException ex)
                {
                    if (_log.IsDebugEnabled) _log.Debug("CreateNewMessageAction, COM exception ", ex);
                }
            };
        }

        /// <summary>
        /// Counts consecutive items handled within NewMailFrequencySeconds of each other. For
        /// example, 201 items each processed under one second after the previous one raise the
        /// count to 201, which exceeds 200, so a session alert fires and the count resets. Any gap
        /// longer than one second resets the count to 0.
        /// </summary>
        private void ShowBulkMailAlert()
        {
            var mailSecond = (DateTime.UtcNow - _lastNewMailProcessed).TotalSeconds;
            if (mailSecond > NewMailFrequencySeconds)
            {
                _bulkNewMailCount = 0;
            }
            else
            {
                _bulkNewMailCount++;

                if (_log.IsDebugEnabled && _bulkNewMailCount % 10 == 0) _log.Debug("{0}: MailboxMonitor-ShowBulkMailAlert [Thread {1}], bulk mail count = {2}",
                    "CONT", Thread.CurrentThread.ManagedThreadId, _bulkNewMailCount);
            }
            _lastNewMailProcessed = DateTime.UtcNow;

            if (_bulkNewMailCount > BulkNewMailAlertThreshold)
            {
                BootstrapperFactory.Instance.AlertService.CreateInformationAlert(
                    Resources.EvraniaMailboxMonitor, Resources.CheckingForDuplicates, AlertPersistencyMode.Session, null, true);
                _bulkNewMailCount = 0;
            }
        }

        #region Mail Item Events

        /// <summary>
        /// _monitoringNewMailEx guards both directions, so setting the same value twice never
        /// double-subscribes or removes a handler that was never added.
        /// </summary>
        private bool MonitorNewMailEvent
        {
            get
            {
                return _monitoringNewMailEx;
            }
            set
            {
                if (value)
                {
                    if (!_monitoringNewMailEx)
                    {
                        _adxEvents.NewMailEx += AdxEventsNewMailEx;
                        _monitoringNewMailEx = true;
                        if (_log.IsDebugEnabled) _log.Debug("{0}: MonitorNewMailEvent, Subscribed to NewMailEx", "CONT");
                    }
                }
                else if (_monitoringNewMailEx)
                {
                    _adxEvents.NewMailEx -= AdxEventsNewMailEx;
                    _monitoringNewMailEx = false;
                    if (_log.IsDebugEnabled) _log.Debug("{0}: MonitorNewMailEvent, Unsubscribed from NewMailEx", "CONT");
                }
            }
        }

        /// <summary>
        /// The event supplies comma-separated entry IDs. For example, "A, B" splits to "A" and "
        /// B", and trimming yields "B". An exception for one ID is logged as a warning and the loop
        /// moves on to the next ID.
        /// </summary>
        private void AdxEventsNewMailEx(object sender, string entryIdCollection)
        {
            if (entryIdCollection == null)
            {
                return;
            }

            var entryIds = entryIdCollection.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var entryId in entryIds)
            {
                // Reads the shared static token source, so cancelling a running worker also stops
                // handling of the remaining IDs.
                if (_cancellationTokenSource != null &&
                    _cancellationTokenSource.IsCancellationRequested)
                {
                    break;
                }

                var parsedID = entryId.Trim();

                if (_log.IsDebugEnabled) _log.Debug("{0}: MailboxMonitor-NewMailEx, entryId: {1}", "CONT", parsedID);

                try
                {
                    using (var mailItem = _profile.OpenMailItem(parsedID))
                    {
                        // IDs that cannot be opened or give an invalid item are skipped.
                        if (null == mailItem || !mailItem.IsValid)
                        {
                            continue;
                        }

                        using (var containerFolder = mailItem.GetContainerFolder())
                        {
                            if (containerFolder.IsValid)
                            {
                                var containerStoreId = containerFolder.StoreId;

                                // Only items whose containing folder is in an Exchange store are
                                // queued, and all others are ignored.
                                if (OutlookProfile.IsExchangeStore(containerStoreId))
                                {
                                    this.NewMessage(mailItem);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Warn("NewMailEx, unexpected exception ", ex);
                }
            }
        }

        #endregion

        #region Folder Events
        /// <summary>
        /// Reports true exactly while an Items reference is held and subscribed.
        /// </summary>
        private bool MonitorInboxItemAdd
        {
            get
            {
                return (_inboxItems != null);
            }
            set
            {
                // Follows ItemAdd of the Inbox's items while true; the items are kept, so the
                // subscription lives as long as the monitor.
                if (value && _inboxItems == null)
                {
                    _inboxItems = _profile.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox).Items;
                    _inboxItems.ItemAdd += InboxItemsItemAdd;
                }
                else if (!value && _inboxItems != null)
                {
                    // The handler is removed before the COM object is released, and the field is
                    // nulled so the getter reports false.
                    _inboxItems.ItemAdd -= InboxItemsItemAdd;
                    global::Evrania.Services.Outlook.Framework.Mapi.ComObj<object>.SafeRelease(_inboxItems, false);
                    _inboxItems = null;
                }
            }
        }

        /// <summary>
        /// Mail items are checked first and always queued. Meeting items are wrapped only when a
        /// NewMeetingReceived handler exists, and any other item type is ignored.
        /// </summary>
        private void InboxItemsItemAdd(object genericItem)
        {
            var mailItem = genericItem as Outlook.MailItem;
            if (mailItem != null)
            {
                using (var containingFolder = new SafeMailItem(AddInApplication.Instance.Profile, mailItem, false))
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: MailboxMonitor-InboxItemsItemAdd, entryId: {1}", "CONT", containingFolder.EntryId ?? "null");
                    NewMessage(containingFolder);
                }
                return;
            }

            if (NewMeetingReceived == null)
            {
                return;
            }

            var meetingItem = genericItem as Outlook.MeetingItem;
            if (meetingItem == null)
            {
                return;
            }

            using (var safeMeetingItem = new SafeMeetingItem(AddInApplication.Instance.Profile, meetingItem, false))
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: MailboxMonitor-InboxItemsItemAdd-MeetingItem, entryId: {1}", "CONT", safeMeetingItem.EntryId ?? "null");
                NewMeeting(safeMeetingItem);
            }
        }

        #endregion

        #region cancel operation

        /// <summary>
        /// Returns early when there is nothing to cancel or cancellation was already requested, so
        /// repeated calls from ProcessNewMessageQueue and Dispose are harmless. Passing false lets
        /// all registered callbacks run before any of their exceptions surface, and any failure is
        /// only logged.
        /// </summary>
        private void Cancel()
        {
            if (_cancellationTokenSource == null || _cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            try
            {
                _cancellationTokenSource.Cancel(false);
            }
            catch (Exception ex)
            {
                if (_log.IsDebugEnabled) _log.Debug("CONT: Failed to cancel mailbox monitor processing queue. " + ex.Message);
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// The queue is static, so this drains items queued through any instance. Each drained item
        /// has SuppressRelease cleared before it is disposed.
        /// </summary>
        public void Dispose()
        {
            while (_mailQueue.TryDequeue(out var item))
            {
                item.SuppressRelease = false;
                item.Dispose();
            }

            // unregister new mail fired event
            MonitorNewMailEvent = false;

            MonitorInboxItemAdd = false;

            // Cancellation comes last, after both event sources stop adding work.
            Cancel();
        }

        #endregion

        #region instance members

        private readonly OutlookProfile _profile;
        private readonly ADXOutlookAppEvents _adxEvents;
        private bool _monitoringNewMailEx;

        /// <summary>
        /// Each instance gets its own logger, unlike the static queue state below it.
        /// </summary>
        private readonly ILog _log = Log.Default.GetLogger(typeof(MailboxMonitor));

        /// <summary>
        /// One queue shared by all instances; ConcurrentQueue lets event threads enqueue while the
        /// worker dequeues.
        /// </summary>
        private static readonly ConcurrentQueue<SafeMailItem> _mailQueue =
            new ConcurrentQueue<SafeMailItem>();

        /// <summary>
        /// Starts a day in the past so the first processed mail is more than one second after it
        /// and begins with a count of 0.
        /// </summary>
        private static DateTime _lastNewMailProcessed = DateTime.UtcNow.AddDays(-1);
        private static Task _queueTask;
        private static readonly object _queueLock = new object();
        /// <summary>
        /// True from worker start until the worker stops under the lock or exits through an
        /// exception.
        /// </summary>
        private static bool _workerActive;
        private static CancellationTokenSource _cancellationTokenSource;
        private static int _bulkNewMailCount;
        /// <summary>
        /// The same 200 limit serves both the pending-queue alert and the consecutive-mail alert.
        /// </summary>
        private const int BulkNewMailAlertThreshold = 200;
        private const int NewMailFrequencySeconds =1;

        /// <summary>
        /// Holding this reference keeps the ItemAdd subscription alive. It is null while ItemAdd is
        /// not monitored.
        /// </summary>
        private Outlook.Items _inboxItems;

        #endregion
    }
}
