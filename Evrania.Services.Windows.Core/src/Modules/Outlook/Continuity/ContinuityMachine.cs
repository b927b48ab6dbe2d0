using System;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;
using Evrania.Services.Windows.Interfaces.Data;
using Stateless;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Continuity
{
    internal abstract class ContinuityMachine : IDisposable
    {
        private readonly ILog _log = LogFactory.GetLogger<ContinuityMachine>();

        #region fields

        private readonly StateMachine<State, Trigger> _cmachine = new StateMachine<State, Trigger>(State.Idle);
        private Timer _postdupeTimer;
        private readonly ContinuitySettings _settings;
        private readonly object _sync = new object();

        private DateTime? _eventStart;
        private DateTime? _lastSuggestedEventStart;
        private ContinuityKind _lastKind;
        private ContinuityStage _lastThrownStage;

        #endregion fields

        #region events

        public event Action<ContinuityStage, ContinuityKind, string> HighLevelStageChanged;

        #endregion events

        #region ctors

        protected ContinuityMachine(ContinuitySettings settings, bool startMonitors = false)
        {
            _settings = settings;
            // The machine is configured before any monitor is started, because a monitor can fire
            // as soon as it is enabled.
            ConfigureMachine();

            if (startMonitors)
            {
                StartMonitors();
            }
        }

        #endregion ctors

        #region abstract

        // these methods are called when state is entered / exited in the continuity machine
        protected abstract void TriggerOutboxMonitor(bool enable);
        protected abstract void TriggerOutlookOnlineStatus(bool online);
        protected abstract void TriggerOnlineInboxMonitor(bool monitor);
        protected abstract void TriggerPostduplication(bool enable);
        protected abstract void TriggerMonitor(ContinuityKind monitorType, bool enable);
        protected abstract bool MachineIsOnline();
        protected abstract bool PostDuplicationRequired { get; }
        protected abstract void TriggerMachineOnlineMonitor(bool enable);
        protected abstract void TriggerDeduplicator(bool enable, DateTime? backTrackDate);

        #endregion abstract

        #region properties

        public DateTime? EventStart
        {
            get { return _eventStart; }
        }

        #endregion properties

        public void Start()
        {
            StartMonitors();
        }

        #region public methods (private monitor management calls)

        private void StartMonitors() //should be done at startup so it is ready to balk even on the first network disconnection
        {
            // Only the kinds enabled in the settings are started. With all of them disabled, the
            // machine only moves through triggers fired by other code.
            if (_settings.IsUserModeEnabled)
                TriggerMonitor(ContinuityKind.User, true);

            if (_settings.IsSoftModeEnabled)
                TriggerMonitor(ContinuityKind.Soft, true);

            if (_settings.IsAdminModeEnabled)
                TriggerMonitor(ContinuityKind.Admin, true);
        }

        #endregion public methods (private monitor management calls)

        #region private machine management

        private void ConfigureMachine()
        {

            _cmachine.Configure(State.Idle)
                .PermitIf(Trigger.UserActivate, State.InUserContinuity, MachineIsOnline)
                .PermitIf(Trigger.ExchangeOffline, State.InSoftContinuity, MachineIsOnline)
                .PermitIf(Trigger.AdminActivate, State.InAdminContinuity, MachineIsOnline)
                .Permit(Trigger.PostduplicationStart, State.PostduplicationAfterRestart)
                .OnEntry(() =>
                {
                    TriggerOnlineInboxMonitor(false);
                    TriggerOutboxMonitor(false);
                    TriggerOutlookOnlineStatus(true);

                    // turn off dedupe (either because nothing happened, or dedupe is going to be started on the odd chance we are going down)
                    TriggerDeduplicator(false, null);
                    TriggerMachineOnlineMonitor(false);

                    // The kind monitors switched off on entering a continuity state are switched
                    // back on here, according to the settings.
                    StartMonitors();
                })
                .OnExit(() =>
                {
                    //continuity no longer relevent to backtrack for deduplication
                    DateTime? backTrackDate = CalculateDeduplicatorEventStart();


                    // if we are going no further into postduplication, then its time to restart the inbox monitor (NOTE: if we go into postduplication mode, we wait until its completed to switch back into online mode)
                    if (PostDuplicationRequired)
                        return;

                    TriggerOnlineInboxMonitor(true);

                    // begin duplicate detection
                    TriggerDeduplicator(true, backTrackDate);

                    TriggerMachineOnlineMonitor(false);

                });

            _cmachine.Configure(State.InUserContinuity)
                .Permit(Trigger.UserDeactivate, State.Postduplication)
                .Permit(Trigger.WentOnline, State.Postduplication)
                .Permit(Trigger.InternetOffline, State.Postduplication)
                .OnEntry(() =>
                {
                    // being in continuity is a proof the old modes are not available
                    _lastKind = ContinuityKind.User;

                    TriggerOutlookOnlineStatus(false);

                    TriggerOutboxMonitor(true);
                    TriggerOnlineInboxMonitor(true);

                    // While user continuity is active, the other kind monitors are turned off so
                    // they cannot raise competing activations. Idle turns them back on.
                    TriggerMonitor(ContinuityKind.Soft, false);
                    TriggerMonitor(ContinuityKind.Admin, false);

                    TriggerMachineOnlineMonitor(true);
                })
                .OnExit(() =>
                {
                    TriggerOutlookOnlineStatus(true);
                });

            _cmachine.Configure(State.InSoftContinuity)
                .Permit(Trigger.ExchangeOnline, State.Postduplication)
                .Permit(Trigger.UserDeactivate, State.Postduplication) //this is in case of network changing, this info will trigger since they are all online monitors and we want the information to get to the admin continuity monitor if transition is great enough.
                .Permit(Trigger.InternetOffline, State.Postduplication)
                .OnEntry(() =>
                {
                    // being in continuity is a proof the old modes are not available
                    _lastKind = ContinuityKind.Soft;

                    TriggerOutboxMonitor(true);
                    TriggerOnlineInboxMonitor(true);

                    TriggerMonitor(ContinuityKind.Admin, false);

                    TriggerMachineOnlineMonitor(true);
                });

            _cmachine.Configure(State.InAdminContinuity)
                .Permit(Trigger.AdminDeactivate, State.Postduplication)
                .Permit(Trigger.UserDeactivate, State.Postduplication)
                .Permit(Trigger.InternetOffline, State.Postduplication)
                .OnEntry(() =>
                {
                    // being in continuity is a proof the old modes are not available
                    _lastKind = ContinuityKind.Admin;

                    TriggerOutlookOnlineStatus(false);

                    TriggerOutboxMonitor(true);
                    TriggerOnlineInboxMonitor(true);

                    TriggerMonitor(ContinuityKind.Soft, false);

                    TriggerMachineOnlineMonitor(true);
                })
                .OnExit(() =>
                {
                    TriggerOutlookOnlineStatus(true);
                });

            _cmachine.Configure(State.Postduplication)
                .Permit(Trigger.PostduplicationComplete, State.Idle)
                .Permit(Trigger.UserDeactivate, State.Idle)
                .OnEntry(() =>
                {

                    // while we are in postdupe, do not monitor the inbox, outbox or machine online status
                    TriggerOnlineInboxMonitor(false);
                    TriggerOutboxMonitor(false);

                    // turn on postduplication WITH timer
                    TriggerPostduplication(true);
                    // The post-duplication phase lasts PostduplicationPeriod unless a trigger ends
                    // it sooner. The timer itself is disposed only on its own tick or in Dispose.
                    StartPostdupeTimer();

                    TriggerMachineOnlineMonitor(false);
                })
                .OnExit(() =>
                {
                    TriggerPostduplication(false);
                });

            _cmachine.Configure(State.PostduplicationAfterRestart)
                .PermitIf(Trigger.UserActivate, State.InUserContinuity, MachineIsOnline)
                .PermitIf(Trigger.ExchangeOffline, State.InSoftContinuity, MachineIsOnline)
                .PermitIf(Trigger.AdminActivate, State.InAdminContinuity, MachineIsOnline)
                .Permit(Trigger.PostduplicationComplete, State.Idle)
                .Permit(Trigger.UserDeactivate, State.Idle)
                .OnEntry(() =>
                {

                    // while we are in postdupe, do not monitor the inbox, outbox or machine online status
                    TriggerOnlineInboxMonitor(false);
                    TriggerOutboxMonitor(false);

                    // turn on postduplication WITH timer
                    TriggerPostduplication(true);
                    StartPostdupeTimer();

                    TriggerMachineOnlineMonitor(false);
                })
                .OnExit(() =>
                {
                    TriggerPostduplication(false);

                    //continuity no longer relevent to backtrack for deduplication
                    DateTime? backTrackDate = CalculateDeduplicatorEventStart();
                    TriggerOnlineInboxMonitor(true);
                    TriggerDeduplicator(true, backTrackDate);

                    TriggerMachineOnlineMonitor(false);
                });

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Continuity Machine Initialised.", "CONT");

        }


        private DateTime? CalculateDeduplicatorEventStart()
        {
            //continuity no longer relevent to backtrack for deduplication
            _eventStart = _lastSuggestedEventStart;

            // Worked example: a suggested start of 10:00 with a PreduplicationPeriod of 30 minutes
            // gives a back-track date of 09:30. A null start gives null, and the deduplicator is
            // then started with no back-track date.
            DateTime? backTrackDate = _eventStart != null
                ? (_eventStart - _settings.PreduplicationPeriod)
                : null;

            if (backTrackDate == null)
            {
                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: No Last Preduplicaton Event.", "CONT");
                return null;
            }

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Preduplication back track date {1} {2}", "CONT", backTrackDate.Value.ToShortDateString(), backTrackDate.Value.ToShortTimeString());

            return backTrackDate;
        }

        private void StartPostdupeTimer()
        {
            // Entering either post-duplication state restarts the countdown. Disposing the old
            // timer keeps a single timer alive.
            if (_postdupeTimer != null)
                _postdupeTimer.Dispose();

            // The due time and the period are both PostduplicationPeriod. PostdupeFinishedTick
            // stops the timer on its first tick, so post-duplication ends once, one period after
            // entry. The callback runs on a thread-pool thread, so FireMachine is called from
            // there.
            // This constructor passes the timer itself as the tick's state; it is started only
            // once the field holds it.
            _postdupeTimer = new Timer(PostdupeFinishedTick);
            _postdupeTimer.Change(_settings.PostduplicationPeriod, _settings.PostduplicationPeriod);

            if (_log.IsDebugEnabled)
                _log.Debug("{0}: Postduplication timer started, will finish at {1} ({2} from now)", "CONT", DateTime.Now + _settings.PostduplicationPeriod, _settings.PostduplicationPeriod);

        }

        private void StopPostdupeTimer()
        {

            if (_postdupeTimer != null)
            {
                _postdupeTimer.Dispose();
                _postdupeTimer = null;

                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: Postduplication timer disabled,", "CONT");
            }
        }

        private void PostdupeFinishedTick(object state)
        {
            // The timer is stopped before firing so that a repeat tick cannot send
            // PostduplicationComplete again.
            lock (_sync)
            {
                if (!ReferenceEquals(state, _postdupeTimer))
                    return;
                StopPostdupeTimer();
                if (_log.IsDebugEnabled)
                    _log.Debug("{0}: Postduplication finished by timer. Firing machine.", "CONT");
                FireMachine(Trigger.PostduplicationComplete);
            }
        }

        public bool FireMachine(Trigger t, string comment = null)
        {
            lock (_sync)
            {
                State previousState = _cmachine.State;

                try
                {
                    // Stateless throws InvalidOperationException when no transition is permitted or a
                    // PermitIf guard fails. It is swallowed, so an unroutable trigger only shows up as
                    // an unchanged state and a false result.
                    _cmachine.Fire(t);
                }
                catch (InvalidOperationException)
                {

                }

                State nextState = _cmachine.State;

                if (_log.IsDebugEnabled)
                {
                    if (previousState == nextState)
                    {
                        _log.Debug("{0}: Machine has NOT triggered from {1} by {2} (no route)", "CONT", previousState, t);
                    }

                    else
                    {
                        _log.Debug("{0}: Machine has triggered from {1} to {2} by {3}", "CONT", previousState, nextState, t);
                    }
                }



                // A trigger counts as having gone through only if the state changed. Re-entry into the
                // same state is never reported.
                bool wentthrough = previousState != nextState;

                if (wentthrough)
                {
                    ContinuityStage newStage = HighLevelStage;

                    // Listeners are told only when the coarse stage changes. For example, entering
                    // continuity again straight from PostduplicationAfterRestart raises the event, but
                    // two state moves that map to the same stage raise it once.
                    if (_lastThrownStage != newStage)
                    {
                        _lastThrownStage = newStage;

                        if (HighLevelStageChanged != null)
                            HighLevelStageChanged(newStage, _lastKind, comment);
                    }
                }

                return wentthrough;
            }
        }

        public bool FireMachine(Trigger t, DateTime? suggestedEventStart, string comment = null)
        {
            // The value is stored before firing and is kept even when no transition happens. A
            // later exit from Idle or PostduplicationAfterRestart will use it.
            lock (_sync)
            {
                _lastSuggestedEventStart = suggestedEventStart;
                return FireMachine(t, comment);
            }
        }



        public State MachineState { get { return _cmachine.State; } }
        public bool IsInContinuity { get { return _cmachine.State == State.InUserContinuity || _cmachine.State == State.InSoftContinuity || _cmachine.State == State.InAdminContinuity; } }

        public ContinuityStage HighLevelStage
        {
            get
            {
                // The three continuity states share a single stage. Idle and any unlisted state
                // map to None.
                if (IsInContinuity)
                    return ContinuityStage.Continuity;

                if (_cmachine.State == State.Postduplication)
                    return ContinuityStage.PostduplicationInSession;

                if (_cmachine.State == State.PostduplicationAfterRestart)
                    return ContinuityStage.PostduplicationAfterRestart;

                return ContinuityStage.None;
            }
        }
        #endregion private machine management

        public void Dispose()
        {
            // Only the post-duplication timer is released here. The monitors are left to the
            // derived class.
            lock (_sync)
                StopPostdupeTimer();
        }



        public enum State
        {
            Idle,
            InUserContinuity,
            InSoftContinuity,
            InAdminContinuity,
            Postduplication,
            PostduplicationAfterRestart
        }

        public enum Trigger
        {
            UserActivate,
            UserDeactivate,
            ExchangeOffline,
            ExchangeOnline,
            AdminActivate,
            AdminDeactivate,
            PostduplicationStart,
            PostduplicationComplete,
            WentOnline,
            InternetOffline,
            // The names ContinuityModule.NotifyExchangeOnline fires for the mail client's Exchange link.
            OutlookOffline = ExchangeOffline,
            OutlookBackOnline = ExchangeOnline
        }
    }
}
