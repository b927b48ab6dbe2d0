/*
 * Holds the add-in side of the continuity feature, which the service drives through
 * IOutlookCallbackBinding. UiModuleManager fans lifecycle and capability calls out to named UI
 * modules. OutlookCallbackBinding starts mailbox smash collection on a background task, creates
 * messages on the UI thread, and switches the exchange status, outbox and mailbox-deduplication
 * monitors on and off. Its constructor subscribes to the service agent's connection state and to
 * the work-offline handler; when the service reports Unavailable, the binding disposes itself and
 * unsubscribes. The cancellation source is shared by smash collection, going online and Dispose,
 * and continuity settings are fetched once and cached.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using AddinExpress.MSO;
using Microsoft.Win32;
using Evrania.Logging;
using Evrania.Mapi.Forms;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.AddIn.Continuity;
using Evrania.Services.Outlook.AddIn.Framework;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Encryption;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Events;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.AddIn
{
    /// <summary>
    /// Modules are keyed by Name, so adding a second module with an existing name replaces the
    /// first; each call visits modules in dictionary enumeration order.
    /// </summary>
    internal class UiModuleManager
    {
        private readonly Dictionary<string, IMsoUiModule> _modules = new Dictionary<string, IMsoUiModule>();
        /// <summary>
        /// True after Start completes and false after Stop or Dispose; the methods here do not
        /// consult it before acting.
        /// </summary>
        public bool Started { get;  private set; }

        public void AddModule(IMsoUiModule module)
        {
            _modules[module.Name] = module;
        }

        /// <summary>
        /// Passes the same capabilities and authentication flag to every registered module.
        /// </summary>
        public void UpdateCaps(ExtensionCapabilities caps, bool authenticated)
        {
            foreach (var module in _modules)
                module.Value.UpdateCaps(caps, authenticated);
        }

        /// <summary>
        /// If a module's Start throws, later modules are not started and Started stays false
        /// because the exception propagates.
        /// </summary>
        public void Start(OutlookProfile profile)
        {
            foreach (var module in _modules)
                module.Value.Start(profile);

            Started = true;
        }

        public void Stop()
        {
            foreach (var module in _modules)
                module.Value.Stop();

            Started = false;
        }

        /// <summary>
        /// Disposes each module without calling Stop first; the modules stay in the dictionary
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            foreach (var module in _modules)
                module.Value.Dispose();

            Started = false;
        }
        
        /// <summary>
        /// Tells each module that authentication has happened.
        /// </summary>
        public void Authenticated()
        {
            foreach (var module in _modules)
                module.Value.Authenticated();
        }
    }

    internal partial class OutlookCallbackBinding : IOutlookCallbackBinding, IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger<OutlookCallbackBinding>();
        private readonly IWorkOfflineHandler _workOfflineHandler;
        private readonly OutlookProfile _op;
        private readonly ADXOutlookAppEvents _adxEvents;
        /// <summary>
        /// Created by ToggleDurableExchangeMonitor on the first enable; null whenever monitoring is
        /// off or after Dispose.
        /// </summary>
        private ExchangeStatusMonitor _softMonitor;
        private OutboxMonitor _outboxMonitor;
        private MailboxMonitor _mailboxMonitor;
        private readonly Notifications _continuityNotifications;
        /// <summary>
        /// Backing cache for the ContinuitySettings property; null until first read.
        /// </summary>
        private ContinuitySettings _continuitySettings;
        private readonly AddinModuleUtils _addinUtils;
        /// <summary>
        /// Fixed at construction: true only for Outlook 2013 or later, and passed to
        /// MailItemBuilder when creating messages.
        /// </summary>
        private readonly bool _scanForCalendarAttachments;
        /// <summary>
        /// Serializes calls to SetOnlineStatus so concurrent toggles reach the work-offline handler
        /// one at a time.
        /// </summary>
        private readonly object buttonLock = new object();
        /// <summary>
        /// Source for the most recently started smash collection; replaced on each
        /// InitiateSmashCollection and cancelled by Cancel.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Only workOfflineHandler, op and adxEvents are null-checked; utils is used later when an
        /// error dialog is parented. The IsOnlineChanged subscription made here is not removed in
        /// Dispose.
        /// </summary>
        public OutlookCallbackBinding(IWorkOfflineHandler workOfflineHandler, OutlookProfile op, ADXOutlookAppEvents adxEvents, AddinModuleUtils utils, IAlertService alertService)
        {
            if (workOfflineHandler == null) 
                throw new ArgumentNullException("workOfflineHandler");

            if (op == null) 
                throw new ArgumentNullException("op");

            if (adxEvents == null) 
                throw new ArgumentNullException("adxEvents");

            _workOfflineHandler = workOfflineHandler;
            _op = op;
            _continuityNotifications = new Notifications(op, alertService);
            _adxEvents = adxEvents;
            _addinUtils = utils;
            ServiceAgent.Instance.ConnectionStateChanged += ConnectionStateChanged;
            workOfflineHandler.IsOnlineChanged += IsOnlineChanged;

            if (op.OutlookVersion >= OutlookVersion.Outlook2013)
                _scanForCalendarAttachments = true;
        }

        /// <summary>
        /// Forwards Outlook's work-offline change to the service only while the service agent is
        /// functional; any failure is logged at debug level and not rethrown to the handler.
        /// </summary>
        private void IsOnlineChanged(bool online)
        {
            try
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: WorkOffline change, online: {1}", LogTag.Continuity, !online);

                if (ServiceAgent.IsFunctional) 
                    ServiceAgent.Instance.OutlookService.WorkOfflineChanged(online);
                else
                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: Cannot send WorkOffline status change, service agent is not initialised.", LogTag.Continuity);
            }
            catch (Exception ex)
            {
                if (_log.IsDebugEnabled) 
                    _log.Debug("failed to send WorkOffline status change", ex);
            }
        }

        /// <summary>
        /// Only the Unavailable event type matters: the binding disposes its monitors, cancels
        /// collection and detaches from this event, so later connection events no longer reach it.
        /// </summary>
        private void ConnectionStateChanged(object sender, ConnectionState cs)
        {
            if (cs.ConnectionStateEventType == ConnectionStateEventType.Unavailable)
            {
                Dispose();
                ServiceAgent.Instance.ConnectionStateChanged -= ConnectionStateChanged;
                _log.Debug("{0}: Service Disconnected for {1}", LogTag.Host, ServiceAgent.Instance.PrimaryExchangeAddress);
            }
        }

        /// <summary>
        /// The HandleProcessCorruptedStateExceptions attribute is what lets the
        /// AccessViolationException catch below run on .NET Framework. Each path tries to call
        /// NotifySmashCollectionComplete: with the smashes on success, or with null after any
        /// failure, including a failure of the first notification itself.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void InitiateSmashCollectionImpl(DateTime backTrackDate, int maxStepIn)
        {
            try
            {
                if (_log.IsDebugEnabled) 
                    _log.Debug("{0}: Collecting mailbox smashes from {1} stepping in {2} item(s) max", LogTag.Continuity, backTrackDate, maxStepIn);

                var startTime = DateTime.UtcNow;
                // The token is read from the field when the task runs; with no source it falls
                // back to CancellationToken.None and the collection cannot be cancelled.
                var smashes = new SmashCollector(_op).GetSmashesFromDate(
                    backTrackDate, maxStepIn,
                    _cancellationTokenSource?.Token ?? CancellationToken.None);
                var elapse = DateTime.UtcNow - startTime;

                if (_log.IsDebugEnabled) 
                    _log.Debug("{0}: Found {1} unique smash(es) in {2}", LogTag.Continuity, smashes?.Length ?? 0, elapse);

                ServiceAgent.Instance.OutlookService.NotifySmashCollectionComplete(smashes);
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (AccessViolationException ae)
            {
                // After an access violation the service is told collection finished with null,
                // then an error dialog is shown, parented to the current explorer window or to no
                // window (IntPtr.Zero) when none is found.
                if (_log.IsErrorEnabled)
                    _log.Error("Access Violation: ", ae);

                try
                {
                    ServiceAgent.Instance.OutlookService.NotifySmashCollectionComplete(null);
                }
                catch (Exception x)
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Failed to notify smash collection completion.", x);
                }

                BootstrapperFactory.Instance.WindowService.ShowError(
                   Resources.LargeFileSend,
                   Resources.UnableToAddAttachmentUnexpectedFileSize,
                   _addinUtils.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero,
                   null, ConfirmationButtons.OK, null);
            }
            catch (Exception ex)
            {
                // Cancellation surfaces here as an exception; when the current source was
                // cancelled, it is logged at debug level and a failure of the follow-up
                // notification is not logged at all.
                var cancelled = _cancellationTokenSource != null && _cancellationTokenSource.IsCancellationRequested;

                if (cancelled)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("Continuity smash collection was cancelled.");
                }
                else
                {
                    if (_log.IsErrorEnabled)
                        _log.Error("Unexpected error getting smashes", ex);
                }

                // just in case
                try
                {
                    ServiceAgent.Instance.OutlookService.NotifySmashCollectionComplete(null);
                }
                catch (Exception x)
                {
                    if (!cancelled && _log.IsErrorEnabled) 
                        _log.Error("Failed to get smashes in second attempt.", x);
                }
            }
#pragma warning restore CA1031 // Do not catch general exception types
        }

        /// <summary>
        /// Returns at once; results reach the service only through NotifySmashCollectionComplete
        /// from the background task. Two calls in a row cancel the first source before the second
        /// task is queued, and the first task stops only if the collector observes its token.
        /// </summary>
        public void InitiateSmashCollection(DateTime backTrackDate, int maxStepIn)
        {
            // 1) cancel any collection thread already collecting
            Cancel();

            // 2) create a new cancellation handle for the new collection thread
            _cancellationTokenSource = new CancellationTokenSource();

            // 3) fire off the collection thread
            Task.Run(() => InitiateSmashCollectionImpl(backTrackDate, maxStepIn), _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Runs synchronously on the UI thread through UiExecuteSync, so the caller blocks until
        /// the item is built, moved and announced. The item always goes to the Inbox; targetFolder
        /// appears only in log text. Any exception is logged and yields null instead of the legacy
        /// smash.
        /// </summary>
        public string CreateMailMessage(FolderType targetFolder, MailMessage fullMessage, bool createAsRead)
        {
#pragma warning disable CA1031 // Do not catch general exception types
            try
            {
                // Assigned inside the UI callback and read after UiExecuteSync returns, so the
                // value is only set once the callback has run.
                var legacySmash = default(string);
                UiScheduler.UiExecuteSync(() =>
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: About to create new mail message", LogTag.Continuity);

                    using (var mailItem = MailItemBuilder.Instance.CreateSentMailMessage(fullMessage, createAsRead,
                        AttachmentType.File, false, _scanForCalendarAttachments))
                    {
                        legacySmash = mailItem.LegacySmash;
                        // Marking the item as saved keeps the deduplication handler from deleting
                        // it even when the service already knows its smash.
                        mailItem.SavedSmash = true;
                        mailItem.Move(_op.GetKnownFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderInbox));

                        if (_log.IsDebugEnabled)
                            _log.Debug("{0}: Moved item from drafts to {1}", LogTag.Continuity, targetFolder.ToString());

                        // Uses the entry id, sender and subject while the item is still open
                        // inside the using block.
                        if (_continuityNotifications != null)
                            _continuityNotifications.NotifyMessageReceived(mailItem.EntryId,
                                mailItem.Sender.DisplayName,
                                mailItem.Subject);
                    }
                });

                return legacySmash;
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                    _log.Error(string.Format("Unable to create new mail message in folder {0}. {1}", targetFolder, e.Message));
            }
#pragma warning restore CA1031 // Do not catch general exception types

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Returning null from CreateMailMessage", LogTag.Continuity);

            return null;
        }

        /// <summary>
        /// Creates a new decryptor for each call and returns its result unchanged.
        /// </summary>
        public byte[] DecryptEnvelopedCms(byte[] encryptedMailMessageContent)
        {
            var decryptor = new EnvelopedCmsDecryptor();
            return decryptor.DecryptEnvelopedCms(encryptedMailMessageContent);
        }

        /// <summary>
        /// All four durations are ticks (10,000,000 per second), so onlineDuration 600,000,000
        /// means 60 seconds. The first enable creates the monitor with all four values; later
        /// enables update only the two wait periods, so pingInterval and pingStart changes are
        /// ignored. Disabling tears the monitor down, and any exception is logged, not rethrown.
        /// </summary>
        public void ToggleDurableExchangeMonitor(bool monitor,
            long onlineDuration, long offlineDuration, long pingInterval, long pingStart)
        {
            try
            {
                if (monitor)
                {
                    if (_softMonitor == null)
                    {
                        if (_log.IsDebugEnabled)
                            _log.Debug(
                                "{0}: Creating new durable exchange connection monitor (onlineDuration: {1} ({2}), offlineDuration: {3} ({4}), pingInterval: {5} ({6}), pingStart: {7} ({8}))",
                                LogTag.Continuity,
                                TimeSpan.FromTicks(onlineDuration), onlineDuration,
                                TimeSpan.FromTicks(offlineDuration), offlineDuration,
                                TimeSpan.FromTicks(pingInterval), pingInterval,
                                TimeSpan.FromTicks(pingStart), pingStart);

                        _softMonitor = new ExchangeStatusMonitor(_op,
                            onlineDuration, offlineDuration, pingInterval, pingStart);
                        _softMonitor.Changed += SoftMonitorChanged;

                        // subscribe to handle suspend and resume events which we can use to pause/resume status checks
                        SystemEvents.PowerModeChanged += SystemEventsPowerModeChanged;

                        if (_log.IsDebugEnabled)
                            _log.Debug("{0}: Exchange monitor created", LogTag.Continuity);
                    }
                    else
                    {
                        // Only the wait periods change here; the existing monitor and its
                        // subscriptions stay in place.
                        _softMonitor.TransientWaitPeriod = TimeSpan.FromTicks(onlineDuration);
                        _softMonitor.TransientOfflineWaitPeriod = TimeSpan.FromTicks(offlineDuration);
                    }
                }
                else if (_softMonitor != null)
                {
                    _softMonitor.Changed -= SoftMonitorChanged;
                    SystemEvents.PowerModeChanged -= SystemEventsPowerModeChanged;
                    _softMonitor.Dispose();
                    _softMonitor = null;
                }
            }
            catch (Exception ex)
            {
                _log.Error(
                    "unexpected error trying to toggle durable exchange connection monitor, " +
                    "monitor: " + monitor + ", " +
                    "onlineDuration: " + onlineDuration, ex);
            }
        }
        
        /// <summary>
        /// Records the new power mode on the monitor; SoftMonitorChanged later reads it from the
        /// event arguments and clears it.
        /// </summary>
        private void SystemEventsPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (_softMonitor != null)
            {
                _softMonitor.SetPowerModeStatus(e.Mode);
                if (_log.IsDebugEnabled)
                    _log.Debug("System power event mode changed. The system is about to {0}", e.Mode.ToString());
            }
        }

        /// <summary>
        /// The first enable creates the monitor with the allowed outgoing MAPI classes, which may
        /// fetch the continuity settings from the service; repeated enables do nothing.
        /// </summary>
        public void ToggleOutboxMonitor(bool monitor)
        {
            try
            {
                if (monitor)
                {
                    if (_outboxMonitor == null)
                    {
                        _outboxMonitor = new OutboxMonitor(_op, ContinuitySettings.AllowedOutgoingMapiClasses, false);
                        if (_log.IsDebugEnabled)
                            _log.Debug("{0}: Started outbox monitor", LogTag.Continuity);
                    }
                }
                else if(_outboxMonitor != null)
                {
                    _outboxMonitor.Dispose();
                    _outboxMonitor = null;
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: Stopped outbox monitor", LogTag.Continuity);
                }
            }
            catch (Exception ex)
            {
                _log.Error("unexpected error trying to toggle outbox monitor, monitor: " + monitor, ex);
            }
        }

        public void ToggleOutlookIsOnline(bool online)
        {
            try
            {
                // To mute the hard sync, we need to intervene and cancel the smash collection
                // timer, then toggle. The reason for toggling is to avoid the exchange monitor
                // picking up the offline state and triggering the hard sync event, which triggers
                // the hard sync indicator dialogue

                if (online)
                    Cancel();

                // The lock covers only the handler call; the cancellation above runs outside it.
                lock (buttonLock)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: Setting online status to {1}", LogTag.Continuity, online);

                    _workOfflineHandler.SetOnlineStatus(online);
                }
            }
            catch (Exception ex)
            {
                _log.Error("unexpected error changing Outlook WorkOffline status, online: " + online, ex);
            }
        }

        /// <summary>
        /// Repeated enables keep the existing monitor; on disable both handlers are detached before
        /// the monitor is disposed, so no event reaches a discarded monitor.
        /// </summary>
        public void ToggleMailboxDeduplicator(bool enable)
        {
            try
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: Toggling Mailbox Deduplicator, Enable: {1}", LogTag.Continuity, enable);

                if (enable)
                {
                    if (_mailboxMonitor == null)
                    {
                        _mailboxMonitor = new MailboxMonitor(_op, _adxEvents);
                        _mailboxMonitor.NewMessageReceived += MailboxMonitorNewMessageReceived;
                        _mailboxMonitor.NewMeetingReceived += MailboxMonitorNewMeetingReceived;
                    }
                }
                else if (_mailboxMonitor != null)
                {
                    _mailboxMonitor.NewMessageReceived -= MailboxMonitorNewMessageReceived;
                    _mailboxMonitor.NewMeetingReceived -= MailboxMonitorNewMeetingReceived;
                    _mailboxMonitor.Dispose();
                    _mailboxMonitor = null;
                }
            }
            catch (Exception ex)
            {
                _log.Error("unexpected error toggling mailbox deduplicator", ex);
            }
        }
        
        /// <summary>
        /// Fetched from the service on first access and cached for the binding's lifetime, so later
        /// setting changes are not seen. If the fetch throws, nothing is cached and the next access
        /// tries again.
        /// </summary>
        private ContinuitySettings ContinuitySettings
        {
            get { return _continuitySettings ?? (_continuitySettings = ServiceAgent.Instance.OutlookService.GetContinuitySettings()); }
        }
        
        /// <summary>
        /// Items without a legacy smash and continuity messages are only logged. Otherwise the
        /// service is asked about the smash: a message whose smash the service already knows and
        /// that was not created by CreateMailMessage counts as a duplicate and is deleted, hard or
        /// normally according to DeleteHard.
        /// </summary>
        private void MailboxMonitorNewMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                var legacySmash = e.MailItem.LegacySmash;
                if (legacySmash == null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: New message, no legacy smash, subject: [{1}], received: {2}", LogTag.Continuity,
                            e.MailItem.Subject ?? "",
                            e.MailItem.ReceivedTime);
                }
                else if (e.MailItem.IsContinuityMessage)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: New message, Continuity message skipped - smash: {1}, subject: [{2}], received: {3}, internet id: {4}",
                            LogTag.Continuity, legacySmash,
                            e.MailItem.Subject ?? "",
                            e.MailItem.ReceivedTime,
                            e.MailItem.InternetMessageId);
                }
                else
                {
                    var smashInfo = ServiceAgent.Instance.OutlookService.GetSmashInfo(legacySmash);
                    if (smashInfo.Exists && !e.MailItem.SavedSmash)
                    {
                        if (ContinuitySettings.DeleteHard)
                        {
                            if (_log.IsDebugEnabled)
                                _log.Debug("{0}: New message, Duplicate, Hard delete", LogTag.Continuity);
                            e.MailItem.HardDelete(_op);
                        }
                        else
                        {
                            if (_log.IsDebugEnabled)
                                _log.Debug("{0}: New message, Duplicate, Normal delete", LogTag.Continuity);
                            e.MailItem.Delete();
                        }
                    }
                    else
                    {
                        if (_log.IsDebugEnabled)
                            _log.Debug("{0}: New message, Not a duplicate - smash: {1}, subject: [{2}], received: {3}, internet id: {4}", LogTag.Continuity, legacySmash, e.MailItem.Subject, e.MailItem.ReceivedTime, e.MailItem.InternetMessageId);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("New message, failed to process. ", ex);
            }

            // orphan the safe item
            e.MailItem.SuppressRelease = false;
        }

        /// <summary>
        /// Null items, user responses and meetings not already in the calendar are left alone.
        /// Every other meeting is deleted normally; DeleteHard changes only the log message.
        /// </summary>
        private void MailboxMonitorNewMeetingReceived(object sender, MeetingReceivedEventArgs e)
        {
            if (e.MeetingItem == null)
                return;

            try
            {
                if (e.MeetingItem.IsUserResponse)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: New meeting response item, Ignoring de-duplication.", LogTag.Continuity);
                    return;
                }

                if (!e.MeetingItem.ExistsInOutloolkCalendar)
                    return;

                if (ContinuitySettings.DeleteHard)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: New meeting item, Duplicate, Moving to bin. Hard delete continuity setting ignored.", LogTag.Continuity);
                    e.MeetingItem.Delete();
                }
                else
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: New meeting item, Duplicate, Normal delete.", LogTag.Continuity);
                    e.MeetingItem.Delete();
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error("New meeting, failed to process. ", ex);
            }
        }
        
        /// <summary>
        /// Forwards the stage, event time and comment to the continuity notifications.
        /// </summary>
        public void ContinuityStateChanged(ContinuityStateChangedEventArgs args)
        {
            if (_continuityNotifications != null)
                _continuityNotifications.NotifyContinuityStateChanged(args.Stage, args.EventTime, args.Comment);
        }

        /// <summary>
        /// Forwards the monitor's online state to the service unless the event carries a suspend or
        /// resume power mode, in which case it is dropped. Failures are logged and not rethrown.
        /// </summary>
        private void SoftMonitorChanged(object sender, OnlineStatusEventArgs e)
        {
            // passes exchange monitor status back to the service
            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Exchange online mode changed to {1}, notifying service", LogTag.Continuity, e.IsOnline);

            try
            {
                // although we have passed the power change notification off to the service to handle we have no control over the threading
                // or execution order of those two events so we need to check here what the current state of the power mode is - if it's 
                // due to switch to hibernate/suspend mode then just discard the service notification otherwise we may end up marking the
                // service agent as unavailable prematurely and leave the client unable to communicate with the service
                if (e.PowerMode == PowerModes.Suspend || e.PowerMode == PowerModes.Resume)
                {
                    // Clears the recorded power mode after the change has been discarded.
                    _softMonitor.SetPowerModeStatus(null);

                    if (_log.IsDebugEnabled)
                    {
                        _log.Debug("{0}: System is about to enter mode: {1}. " +
                            "The continuity SoftMonitorChanged event was discarded", LogTag.Continuity, e.PowerMode.ToString());
                    }
                    return;
                }

                ServiceAgent.Instance.OutlookService.ToggleExchangeOnline(e.IsOnline);
            }
            catch (Exception ex)
            {
                _log.Error("unexpected error notifying service about exchange status change, exchange online: " + e.IsOnline, ex);
            }
        }

        /// <summary>
        /// Does nothing when no collection was started or cancellation was already requested.
        /// Cancel(false) runs every registered callback even if one throws. The source is neither
        /// disposed nor nulled, so later calls return early.
        /// </summary>
        private void Cancel()
        {
            if (_cancellationTokenSource == null || _cancellationTokenSource.IsCancellationRequested)
                return;

            try
            {
                _cancellationTokenSource.Cancel(false);
            }
            catch (Exception ex)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("Failed to cancel smash collection task. " + ex.Message);
            }
        }
        
        /// <summary>
        /// Cancels any collection and disposes the three monitors, nulling each so the Toggle
        /// methods can create fresh ones. It runs from ConnectionStateChanged as well as from
        /// external callers.
        /// </summary>
        public void Dispose()
        {
            Cancel();
            
            if (_softMonitor != null)
            {
                _softMonitor.Changed -= SoftMonitorChanged;
                _softMonitor.Dispose();
                _softMonitor = null;
            }

            if (_mailboxMonitor != null)
            {
                _mailboxMonitor.Dispose();
                _mailboxMonitor = null;
            }
            
            if (_outboxMonitor != null)
            {
                _outboxMonitor.Dispose();
                _outboxMonitor = null;
            }
        }
    }
}
