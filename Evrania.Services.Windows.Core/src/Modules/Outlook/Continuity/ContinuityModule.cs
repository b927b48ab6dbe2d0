/*
 * Runs the continuity process for one client session by owning a `BoundMachine` and carrying out
 * what the machine asks for, through its overrides, against the Outlook callback, the MSO service
 * and persistence. The constructor validates its inputs, builds the machine with monitors off,
 * subscribes to stage changes, starts it unless suspended, and then resumes any continuity or
 * post-duplication that persisted user options record as interrupted. Each high-level stage change
 * is reported to Outlook and written back to those two options. When the machine enables the
 * deduplicator, smash collection starts on a long-running task. `FinishSmashCollection` stores the
 * collected smashes and releases the online inbox monitor. That monitor then raises messages,
 * which are deduplicated by smash and created in the Outlook inbox. The admin timer, the inbox
 * monitor and the machine share this module's fields and are torn down together in `Dispose`.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Core.Application;
using Evrania.Services.Windows.Core.Modules.Outlook.Notifications;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Model;
using Ninject;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Continuity
{
    /// <summary>
    /// Module that manages the continuity process from MSO's perspective.
    ///     Manages the lifecycle of a <see cref="ContinuityMachine"/> and 
    ///     triggers actions based on bound machine state.
    /// </summary>
    internal class ContinuityModule : IDisposable
    {
        private static readonly ILog log = LogFactory.GetLogger<ContinuityModule>();

        //# Machine inner class
        #region ContinuityMachine
        private class BoundMachine : ContinuityMachine
        {
            private readonly ILog _log = LogFactory.GetLogger<BoundMachine>();
            /// <summary>
            /// Back-reference through which every override reads and replaces the module's private
            /// fields, such as `_inboxMonitor`, `_outlook` and `_settings`.
            /// </summary>
            private readonly ContinuityModule _parent;

            /// <summary>
            /// The module always passes `false` for `startMonitors`, so monitors only start once
            /// the machine itself is started.
            /// </summary>
            public BoundMachine(ContinuitySettings settings, ContinuityModule parent, bool startMonitors)
                : base(settings, startMonitors)
            {
                _parent = parent;
            }

            //# Overrides
            #region ContinuityMachine Abstract Members Overrides

            protected override void TriggerOutboxMonitor(bool enable)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Triggering outbox monitor, Enabled: {1}", "CONT", enable);
                
                // Only `CommunicationObjectAbortedException` from a faulted proxy is swallowed
                // here; any other exception propagates back into the machine.
                try
                {
                    _parent._outlook.ToggleOutboxMonitor(enable);
                }
                catch (CommunicationObjectAbortedException) { /*ignored*/ } //faulted proxy. ignore
            }

            protected override void TriggerOutlookOnlineStatus(bool online)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Triggering Outlook online status, online: {1}", "CONT", online);

                try
                {
                    _parent._outlook.ToggleOutlookOnlineStatus(online);
                }
                catch (CommunicationObjectAbortedException) { /*ignored*/ } //faulted proxy. ignore
            }

            /// <summary>
            /// Keeps at most one inbox monitor per module: enabling while one exists, or while the
            /// machine has no `EventStart`, returns without action. A later enable call can then
            /// still create the monitor.
            /// </summary>
            protected override void TriggerOnlineInboxMonitor(bool monitor)
            {
                if (_log.IsDebugEnabled) _log.Debug("{0}: Triggering online inbox monitor, Enabled: {1}", "CONT", monitor);

                if (monitor)
                {
                    if (_parent._inboxMonitor != null) return;
                    if (_parent._machine.EventStart == null) return;

                    var prms = new NotificationHandlerParameters(
                        _parent._outlook, _parent._msoService, _parent._sessionId, _parent._mailRepository, null
                    );

                    // The monitor starts looking back from the event start minus the backtrack
                    // period; for example, an `EventStart` of 10:00 with a 15 minute
                    // `OnlineInboxBacktrackPeriod` gives 09:45.
                    _parent._inboxMonitor = new NotificationOnlineInboxMonitor(
                        prms,
                        (DateTime)_parent._machine.EventStart - _parent.Settings.OnlineInboxBacktrackPeriod,
                        _parent._settings, 
                        true
                    );
                    // The handler is attached after construction and detached before the field is
                    // cleared, so a replaced monitor never keeps delivering to this module.
                    _parent._inboxMonitor.NewMessageReceived += _parent.NewOnlineInboxMessageReceived;
                }
                else
                {
                    if (_parent._inboxMonitor == null) return;
                    _parent._inboxMonitor.Dispose();
                    _parent._inboxMonitor.NewMessageReceived -= _parent.NewOnlineInboxMessageReceived;
                    // Clearing the field lets the next enable call build a fresh monitor instead
                    // of returning early.
                    _parent._inboxMonitor = null;
                }
            }

            /// <summary>
            /// Failures are logged and swallowed, so a stopped Outlook or a broken proxy never
            /// reaches the machine from this toggle.
            /// </summary>
            protected override void TriggerPostduplication(bool enable)
            {
                try
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: Toggling Outlook's mailbox deduplicator, Enabled: {1}", "CONT", enable);
                    _parent._outlook.ToggleMailboxDeduplicator(enable);
                }
                catch (ObjectDisposedException)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("{0}: Outlook is not running anymore for this continuity session.", "CONT");
                }
                catch (Exception ex)
                {
                    if (_log.IsErrorEnabled) _log.Error("{0}: Failed to toggle Outlook deduplicator. {1}", "CONT", ex);
                }
            }

            protected override void TriggerMonitor(ContinuityKind monitorType, bool enable)
            {
                _parent.TriggerMonitor(monitorType, enable);
            }

            /// <summary>
            /// Reports online only when the MSO service answers and the internet connection has
            /// been up for more than one minute. For example, if the last offline time was 30
            /// seconds ago, the result is false even though the service replied.
            /// </summary>
            protected override bool MachineIsOnline()
            {
                bool online;

                try
                {
                    // The service check runs inside an `MswContext` for this session; any
                    // exception it throws counts as offline.
                    using (new MswContext(_parent._sessionId))
                    {
                        _parent._msoService.CheckServiceOnline(false);
                    }
                    online = true;
                }
                catch (Exception ex)
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: Service layer is offline. {1}", "CONT", ex.Message);
                    online = false;
                }

                if (_log.IsDebugEnabled) _log.Debug("{0}: Ack: {1}", "CONT", online);

                if (online)
                {
                    if (_log.IsDebugEnabled) _log.Debug("{0}: Last seen offline: {1}", "CONT", InternetConnectionMonitor.LastSeenOfflineUtcDate);
                    // Uses UTC on both sides, so the difference is not skewed by local time zone
                    // changes.
                    var onlineFor = DateTime.UtcNow - InternetConnectionMonitor.LastSeenOfflineUtcDate;

                    // minutes
                    var result = onlineFor > TimeSpan.FromMinutes(1);

                    if (_log.IsDebugEnabled) _log.Debug("{0} Online for {1}, decision (is online): {2}", "CONT", onlineFor, result);

                    return result;
                }

                return false;
            }

            protected override bool PostDuplicationRequired
            {
                get { return _parent.PostDuplicationRequired; }
            }

            /// <summary>
            /// `InternetConnectionMonitor` exposes a static event, so while subscribed it holds a
            /// reference to this module until the disable call removes the handler.
            /// </summary>
            protected override void TriggerMachineOnlineMonitor(bool enable)
            {
                if (enable)
                {
                    InternetConnectionMonitor.InternetConnectionChanged += _parent.InternetConnectionMonitorInternetConnectionChanged;
                }
                else
                {
                    InternetConnectionMonitor.InternetConnectionChanged -= _parent.InternetConnectionMonitorInternetConnectionChanged;
                }
            }

            /// <summary>
            /// Only the enable case acts. Collection runs on a `LongRunning` task so the machine's
            /// caller is not blocked while Outlook walks its items, and a null `backTrackDate` is
            /// passed through as is.
            /// </summary>
            protected override void TriggerDeduplicator(bool enable, DateTime? backTrackDate)
            {
                // disable is not needed since its being taken care by the deduplicator itself.
                if (enable)
                {
                    Task.Factory.StartNew(() => _parent.InitialiseSmashCache(backTrackDate), TaskCreationOptions.LongRunning);
                }
            }

            #endregion
        }
        #endregion

        //# Constants
        #region Private Fields

        private const string InContinuityConfigKey = "Continuity.Running";
        /// <summary>
        /// User-option keys under which the two restart flags are persisted per session.
        /// </summary>
        private const string DeduplicationRequiredConfigKey = "Continuity.Deduplication";
        private readonly ClientSessionId _sessionId;
        private readonly ContinuitySettings _settings;
        /// <summary>
        /// Created once in the constructor and disposed last in `Dispose`.
        /// </summary>
        private readonly BoundMachine _machine;
        private readonly IOutlookCallback _outlook;
        private readonly IMsoService _msoService;
        private readonly IPersistence _persistence;
        private readonly IMailRepository _mailRepository;
        /// <summary>
        /// May be null; `FinishSmashCollectionImpl` then falls back to the shared `_persistence`
        /// instance.
        /// </summary>
        private readonly IKernel _kernel;

        //# Timers
        private Timer _adminModeTimer;

        //# Worker fields
        private NotificationOnlineInboxMonitor _inboxMonitor;

        // # Machine Admin Event Entries
        private readonly HashSet<string> _enteredAdminEvents = new HashSet<string>();
        #endregion

        #region Constructor

        /// <summary>
        /// `msoService` and `kernel` are not null-checked. With `createSuspended` true the machine
        /// is not started, but `RestoreStatus` still runs and can fire `PostduplicationStart` on
        /// it.
        /// </summary>
        public ContinuityModule(
            ClientSessionId sessionId, 
            ContinuitySettings settings,
            IOutlookCallback outlook,
            IMsoService msoService,
            IPersistence persistence,
            IMailRepository mailRepository,
            IKernel kernel,
            bool createSuspended = false
        )
        {
            if (sessionId == null) throw new ArgumentNullException("sessionId");
            if (settings == null) throw new ArgumentNullException("settings");
            if (outlook == null) throw new ArgumentNullException("outlook");
            if (persistence == null) throw new ArgumentNullException("persistence");
            if (mailRepository == null)
                throw new ArgumentNullException("mailRepository");

            if (log.IsDebugEnabled) log.Debug("{0}: Creating new continuity module for session: {1}", "CONT", sessionId.ClientProcessId);
            _sessionId = sessionId;
            _settings = settings;
            _outlook = outlook;
            _msoService = msoService;
            _persistence = persistence;
            _mailRepository = mailRepository;
            _kernel = kernel;

            _machine = new BoundMachine(settings, this, false);
            // Subscribing before `Start` ensures the first stage change raised by starting is
            // already observed and persisted.
            _machine.HighLevelStageChanged += MachineHighLevelStageChanged;

            if (!createSuspended) _machine.Start();

            // Runs after the machine is started, so a replayed `PostduplicationStart` trigger
            // reaches a running machine unless the module was created suspended.
            RestoreStatus();
        }

        /// <summary>
        /// Reads the two flags written by `MachineHighLevelStageChanged` to detect a restart that
        /// happened mid-continuity or mid-post-duplication.
        /// </summary>
        private void RestoreStatus()
        {
            // did we just come back from a restart while in a continuity?
            if (InContinuityFlag)
            {
                if (log.IsDebugEnabled) log.Debug("{0}: Continuity was interrupted, bringing outlook back online.", "CONT");
                // Outlook is switched back online directly, without going through the machine.
                _outlook.ToggleOutlookOnlineStatus(true);
            }

            // did we just come back from a restart while in a post duplication?
            if (PostDuplicationRequired)
            {
                if (log.IsDebugEnabled) log.Debug("{0}: Post duplication process was interrupted. Re-starting post duplication process.", "CONT");

                _machine.FireMachine(ContinuityMachine.Trigger.PostduplicationStart);
            }
        }

        #region Flags

        /// <summary>
        /// A missing or unparseable option makes `TryParse` leave `res` false, so the default is
        /// not in continuity.
        /// </summary>
        private bool InContinuityFlag
        {
            get 
            { 
                var fromConfig = _persistence.GetUserOption(_sessionId, InContinuityConfigKey); 
                
                bool res;
                bool.TryParse(fromConfig, out res);

                return res;
            }

            set { _persistence.SetUserOption(_sessionId, InContinuityConfigKey, value.ToString()); }
        }

        public bool PostDuplicationRequired
        {
            get
            {
                string fromConfig = _persistence.GetUserOption(_sessionId, DeduplicationRequiredConfigKey);
                // Empty or whitespace values return false early; `TryParse` on any other
                // non-boolean text also yields false.
                if (string.IsNullOrWhiteSpace(fromConfig)) return false;

                bool res;
                bool.TryParse(fromConfig, out res);

                return res;
            }

            set
            {
                if (log.IsDebugEnabled) log.Debug("{0}: Post duplication Flag Set: {1}", "CONT", value);
                _persistence.SetUserOption(_sessionId, DeduplicationRequiredConfigKey, value.ToString());
            }
        } 
        #endregion

        #region Event subscriptions
        /// <summary>
        /// Persists flags derived from the stage. `Continuity` sets InContinuity true and
        /// PostDuplicationRequired true. `PostDuplication` sets false and true. `None` sets both
        /// false. Exceptions are logged and swallowed so the machine's event raising is not
        /// interrupted.
        /// </summary>
        private void MachineHighLevelStageChanged(ContinuityStage stage, ContinuityKind kind, string comment)
        {
            try
            {
                // Outlook gets a display period only for the post-duplication stage; every other
                // stage sends zero.
                var displayPeriod = stage == ContinuityStage.PostDuplication ? _settings.PostduplicationPeriod : TimeSpan.Zero;
                _outlook.NotifyContinuityChanged(stage, kind, DateTime.Now, comment, displayPeriod);

                // save flag for restart-re-initialisation
                InContinuityFlag = stage == ContinuityStage.Continuity;
                PostDuplicationRequired = (stage != ContinuityStage.None);
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.Error("{0}: Unable to process machine state. {1}", "CONT", ex);
            }
        } 

        #endregion

        #endregion

        #region Public Properties and Methods
        public ContinuitySettings Settings { get { return _settings; } }

        /// <summary>
        /// The getter reflects the machine's state. The setter fires `UserActivate` or
        /// `UserDeactivate`, and only when the machine accepts that trigger are the stored admin
        /// comments cleared.
        /// </summary>
        public bool Active 
        { 
            get { return _machine.IsInContinuity; }
            set
            {
                 if (_machine.FireMachine(value ? ContinuityMachine.Trigger.UserActivate : ContinuityMachine.Trigger.UserDeactivate, DateTime.Now))
                 {
                     _enterComment = _exitComment = null;
                 }
            }
        }
        #endregion

        #region Machine Triggerers

        /// <summary>
        /// Set from an admin event when it is first seen, and cleared whenever a user or admin
        /// deactivation is accepted by the machine.
        /// </summary>
        private string _enterComment;
        private string _exitComment;
        #endregion

        #region Online Inbox Management and smash collection

        /// <summary>
        /// Runs on a background task started by `TriggerDeduplicator`, and a null backtrack date
        /// means no backtracking. On success, the inbox monitor is released later by
        /// `FinishSmashCollectionImpl`. On failure it is released here, so it continues without a
        /// smash check.
        /// </summary>
        private void InitialiseSmashCache(DateTime? backTrackDate)
        {
            try
            {
                // ensure the backtrack date, if no value, set it to current time (no backtracking)
                var backTo = backTrackDate ?? DateTime.Now;

                if (log.IsDebugEnabled) log.Debug("{0}: InitialiseSmashCache, Initialising preduplication cache. Backtrack: {1}, maxStepIn: {2}", "CONT", backTo, _settings.MaxStepIn);

                _outlook.InitiateSmashCollection(backTo, _settings.MaxStepIn);

                if (log.IsDebugEnabled) log.Debug("{0}: InitialiseSmashCache, Preduplication Cache Completed.", "CONT");
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.Error("{0}: InitialiseSmashCache, Failed to initialize preduplication cache ", "CONT", ex);
                
                // need to let inbox monitor know that the smash collection failed so it will proceed without smash check
                if (_inboxMonitor != null)
                {
                    _inboxMonitor.Proceed();
                }
            }
        }

        /// <summary>
        /// Only a drop to offline fires `InternetOffline`; notifications that the connection is
        /// back are ignored here, and the result of the trigger changes nothing further.
        /// </summary>
        private void InternetConnectionMonitorInternetConnectionChanged(bool isOnline)
        {
            // because the future and current continuity checkers use its own backgorund thread,
            // we can assume we're OK to run this piece of code here without forking to a separate thread

            // if this isn't going into continuity then there's no problem
            if (isOnline) return;

            var fireSuccess = _machine.FireMachine(ContinuityMachine.Trigger.InternetOffline);
            if (!fireSuccess) return;

            // we're entering continuity... since this method was called through event delegates there is not much more we can do here...            
        }

        /// <summary>
        /// Dispatches by kind. `Admin` starts or stops the polling timer. `Soft` toggles Outlook's
        /// Exchange monitor with the configured periods. `User` needs no monitor, so it does
        /// nothing.
        /// </summary>
        private void TriggerMonitor(ContinuityKind monitorType, bool enable)
        {
            if (log.IsDebugEnabled) log.Debug("{0}: Triggering Monitor {1}, Enable: {2}", "CONT", monitorType, enable);

            if (monitorType == ContinuityKind.Admin)
            {
                AdminMonitored = enable;
            }
            else if (monitorType == ContinuityKind.Soft)
            {
                try
                {
                    if (enable)
                    {
                        // Periods are sent as `TimeSpan.Ticks`, which are 100-nanosecond units, so
                        // one second is sent as 10,000,000.
                        _outlook.ToggleExchangeMonitor(true, _settings.SoftStartPeriod.Ticks, _settings.SoftEndPeriod.Ticks, _settings.SoftPingPeriod.Ticks, _settings.SoftPingPeriodStart.Ticks);
                    }
                    else
                    {
                        _outlook.ToggleExchangeMonitor(false, 0, 0, 0, 0);
                    }
                }
                catch (CommunicationObjectAbortedException)
                {
                    //ignored faulted proxy
                }
                catch (ObjectDisposedException)
                {
                    //ignored faulted proxy
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled) log.Error("{0}: TriggerMonitor, could not toggle outlook's monitor ", "CONT", ex);
                }
            }
            else // user
            {
                // do nothing apart from fire the machine.
            }
        }

        #region Administrative Timer for admin mode event detection and user trigger

        /// <summary>
        /// Setter-only and idempotent: a timer is created only if none exists and disposed only if
        /// one does, so repeated enables or disables are harmless.
        /// </summary>
        private bool AdminMonitored
        {
            set
            {
                if (value && _adminModeTimer == null)
                {
                    // The due time and the period are both `HardMonitorPingFrequency`, so the
                    // first poll happens one full interval after enabling, not immediately.
                    _adminModeTimer = new Timer(AdminModeTickCallback, null, _settings.HardMonitorPingFrequency, _settings.HardMonitorPingFrequency);
                    if (log.IsDebugEnabled) log.Debug("{0}: AdminMonitored, Hard mode monitor STARTED", "CONT");
                }
                else if (!value && _adminModeTimer != null)
                {
                    _adminModeTimer.Dispose();
                    _adminModeTimer = null;
                    if (log.IsDebugEnabled) log.Debug("{0}: AdminMonitored, Hard mode monitor STOPPED", "CONT");

                    // when stopping, we don't terminate the machine as it may be in soft or user mode
                }
            }
        }


        /// <summary>
        /// Runs on a timer thread each interval. A new admin event fires `AdminActivate` once per
        /// `EventId`, and the ID is remembered only if the machine accepts it, so a rejected
        /// activation is retried on the next tick. When no event is current, `AdminDeactivate` is
        /// fired on every tick with the saved exit comment. Exceptions are logged so the timer
        /// keeps running.
        /// </summary>
        private void AdminModeTickCallback(object state)
        {
            try
            {
                ContinuityEvent curr = null;
                using (new MswContext(_sessionId))
                {
                    curr = _msoService.GetCurrentContinuityEvent();
                }

                if (curr != null)
                {
                    // An event that is still current on later ticks is only logged, not fired
                    // again.
                    if (_enteredAdminEvents.Contains(curr.EventId))
                    {
                        log.Info("{0}: AdminModeTickCallback, Admin event {1} ({2} - {3}) was already entered", "CONT", curr.EventId, curr.StartTime, curr.EndTime);
                    }
                    else
                    {
                        // save comments;
                        _enterComment = curr.StartMessage;
                        _exitComment = curr.EndMessage;

                        if (log.IsDebugEnabled) log.Debug("{0}: AdminModeTickCallback, Admin Event: {1}", "CONT", curr);
                        var activated = _machine.FireMachine(ContinuityMachine.Trigger.AdminActivate, curr.StartTime, curr.StartMessage);
                        if (activated) _enteredAdminEvents.Add(curr.EventId);
                    }
                }
                else
                {
                    if (log.IsDebugEnabled) log.Debug("{0}: AdminModeTickCallback, No Admin events", "CONT");
                    // Comments are cleared only when the machine accepts the deactivation, so the
                    // exit comment survives ticks on which the trigger is rejected.
                    if (_machine.FireMachine(ContinuityMachine.Trigger.AdminDeactivate, DateTime.Now, _exitComment)) 
                    {
                        // sent exit comment and reset.
                        _enterComment = _exitComment = null;
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.Error("{0}: AdminModeTickCallback, failed to check admin event status: {1}", "CONT", ex.Message);
            }
        }
        #endregion
        
        /// <summary>
        /// Event handler for new online inbox messages received.
        /// the online inbox monitor will check if the message is a duplicate and fire this event
        /// in case it wasn't a duplicate
        /// </summary>                
        private void NewOnlineInboxMessageReceived(ContinuityToken continuityToken)
        {
            // A smash already in persistence means the message is skipped. Otherwise the full
            // message is fetched by token, marked, and its smash saved before Outlook creates it.
            // If creation throws, the smash is deleted and the exception rethrown, so the message
            // is not treated as a duplicate later.
            var smash = continuityToken.Smash;

            if (!IsDuplicate(smash))
            {
                MailMessage msg = null;
                using (new MswContext(_sessionId))
                {
                    msg = _mailRepository.GetMessageDetailByMToken(_sessionId, null, continuityToken.Token.ToString());
                }
                // With a prefix such as `"[C]"` and subject `"Hello"`, the created subject becomes
                // `"[C] Hello"`; an empty or null prefix leaves the subject unchanged.
                if (!String.IsNullOrEmpty(_settings.NewMessagePrefix))
                {
                    msg.Subject = _settings.NewMessagePrefix + " " + msg.Subject;
                }
                msg.Headers["x-mc-mso-continuity"] = "yes";
                // The subject and the header dictionary were changed, so the raw header text is
                // rebuilt before the message is sent to Outlook.
                msg.RebuildRawHeaders();
                
                // save the smash in the database
                _persistence.SaveSmashes(_sessionId, true, new []{smash});

                // let outlook handle if it already exists or not. Guess it can be handled more efficiently (no round trips)
                if (log.IsDebugEnabled) log.Debug("{0}: NewOnlineInboxMessageReceived, Creating message [{1}], smash: {2}, received: {3}, internet id: {4} in Outlook...", "CONT", msg.Subject, smash, msg.ReceivedDate, msg.InternetMessageId);
                try
                {
                    var createdSmash = _outlook.CreateMailMessage(FolderType.Inbox, msg, false);

                    // A mismatch between the repository's smash and the one Outlook returns is
                    // only logged; the message stays created and the smash stays saved.
                    if (msg.LegacySmash != createdSmash)
                    {
                        log.Error("{0}: NewOnlineInboxMessageReceived, Smashes don't match, grid's smash: {1}, Outlook's smash: {2}", "CONT", msg.LegacySmash, createdSmash);
                    }
                    else if (log.IsDebugEnabled)
                        log.Debug("{0}: NewOnlineInboxMessageReceived, Message Created", "CONT");
                }
                catch (ObjectDisposedException)
                {
                    if (log.IsErrorEnabled)
                        log.Error("{0}: NewOnlineInboxMessageReceived, Outlook is not running", "CONT");

                    // Both catch paths undo the earlier `SaveSmashes` and rethrow; this path also
                    // logs that Outlook is gone.
                    _persistence.DeleteSmash(_sessionId, smash);
                    throw;
                }
                catch
                {
                    // remove the smash from DB
                    _persistence.DeleteSmash(_sessionId, smash);
                    throw;
                }
            }
            else
            {
                if (log.IsDebugEnabled)
                    log.Debug("{0}: NewOnlineInboxMessageReceived, Ignoring DUPLICATE - Token: [{1}], smash: [{2}]", "CONT", continuityToken.Token.ToString() ?? "<null>", smash);                
            }
        }

        /// <summary>
        /// Runs the work on a `LongRunning` task but blocks the caller until it finishes.
        /// </summary>
        public void FinishSmashCollection(string[] smashes)
        {
            //- If its on the hosting thread then it gets aborted because someone has to wait for this method to finish
            //- If it runs on the task, it awaits this method. the worst case scenario is that someone else sets the machine to continuity mode
            //- before the smash collection is complete, but we actually really really don't care, because the machine is always running in a separate thread
            //- when the continuity starts monitoring and all continuity monitors are on at this stage.
            //- Specifically for outbox objects, the db monitor will pick up the object when it comes to mso through the datbase so the problem becomes negilible.

            //- DO NOT TURN ON COMPLETION SOURCE
            var fireAndForget = Task.Factory.StartNew(() => FinishSmashCollectionImpl(smashes), TaskCreationOptions.LongRunning);
            try
            {
                fireAndForget.Wait();
            }
            catch (AggregateException aggex)
            {
                // The `AggregateException` from `Wait` is unwrapped so the caller sees the
                // original exception type; if there is no inner exception, the aggregate itself is
                // rethrown.
                if (aggex.InnerException != null) throw aggex.InnerException;
                throw;
            }
        }

        /// <summary>
        /// When a kernel is available, a separately resolved `IPersistence` is used inside a
        /// session context and disposed afterwards; otherwise the shared `_persistence` is used.
        /// `smashes` may be null, which is logged as 0 but still passed on to `SaveSmashes`.
        /// </summary>
        private void FinishSmashCollectionImpl(string[] smashes)
        {
            try
            {
                var len = smashes == null ? 0 : smashes.Length;
                if (log.IsDebugEnabled) log.Debug("{0}: Finishing smash collection saving {1} smashes to DB", "CONT", len);

                if (_kernel != null)
                {
                    using (new MswContext(_sessionId))
                    using (var persistence = _kernel.Get<IPersistence>())
                    {
                        // Passes `false` as the flag where `NewOnlineInboxMessageReceived` passes
                        // `true`; the returned count is only logged.
                        var saved = persistence.SaveSmashes(_sessionId, false, smashes);
                        if (log.IsDebugEnabled) log.Debug("{0}: {1} new unique smashes added to DB", "CONT", saved);
                    }
                }
                else
                {
                    var saved = _persistence.SaveSmashes(_sessionId, false, smashes);
                    if (log.IsDebugEnabled) log.Debug("{0}: {1} new unique smashes added to DB", "CONT", saved);
                }

                // Releases the inbox monitor once the collected smashes are stored, so its
                // duplicate checks see them.
                if (_inboxMonitor != null)
                {
                    _inboxMonitor.Proceed();
                }
                else if (log.IsDebugEnabled)
                    log.Debug("{0}: Smash collection completed but online inbox monitor was null.", "CONT");
            }
            catch (Exception ex)
            {
                log.Error("Error while persisting continuity smashes, exception: ", ex);
                throw;
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Only `online` == true fires `WentOnline`; going offline is ignored here.
        /// </summary>
        public void WorkOfflineChanged(bool online)
        {
            // we need to register when we come back online 
            // so that adaptive monitor can be turned off 
            // ... and in case we are in continuity, what this means is 
            // that we should proceed and exit.
            if (online) _machine.FireMachine(ContinuityMachine.Trigger.WentOnline); // if it went back online and we were in softmonitor, the machine will exit continuity
        }

        //called during reinstantiation from throttling
        public void NotifyExchangeOnline(bool isOnline)
        {
            // Each call fires `OutlookBackOnline` or `OutlookOffline` with the current local time;
            // the trigger result is ignored.
            _machine.FireMachine(isOnline ? ContinuityMachine.Trigger.OutlookBackOnline : ContinuityMachine.Trigger.OutlookOffline, DateTime.Now);
        }

        /// <summary>
        /// Any smash with stored info counts as a duplicate, whether it was saved by smash
        /// collection or by the inbox handler.
        /// </summary>
        private bool IsDuplicate(string smash)
        {
            return _persistence.GetSmashInfo(_sessionId, smash).Exists;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Tears down in order: `User` is a no-op, `Soft` turns off Outlook's Exchange monitor, and
        /// `Admin` stops the poll timer. Then the inbox monitor is disposed, and the machine is
        /// disposed last.
        /// </summary>
        public void Dispose()
        {
            TriggerMonitor(ContinuityKind.User, false);

            TriggerMonitor(ContinuityKind.Soft, false);

            TriggerMonitor(ContinuityKind.Admin, false);

            if (_inboxMonitor != null)
            {
                log.Debug("{0}: Stopping inbox monitor for this session.", "CONT");
                _inboxMonitor.Dispose();
                _inboxMonitor = null;
            }

            _machine.Dispose();
        }
        #endregion
    }
}
