/*
 * Drives the on/off button of the ribbon's Continuity group, both from user clicks and from
 * continuity state changes pushed by the service agent. A click is sent to the Outlook service
 * through ToggleContinuityActive, and the button then takes the state the service reports.
 * UpdateCaps decides from the extension capabilities whether the button is shown and enabled.
 * Start and Stop subscribe and unsubscribe the handler for ContinuityStateChanged. Each state
 * change records the kind of event, sets the button's pressed and enabled state, and starts or
 * stops a one-second countdown timer that Stop and Dispose also shut down.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;
using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

namespace Evrania.Services.Outlook.AddIn.Modules
{
    internal class ContinuityUiModule : IMsoUiModule, IDisposable
    {
        private readonly ILog _log = Log.Default.GetLogger<ContinuityUiModule>();
        private readonly bool _isContinuitySupported;
        private readonly OButton _activateButton;
        private bool _isEnabled;
        private bool _isDisposed;

        /// <summary>
        /// Set by each ContinuityStateChanged event and read by the click handler to decide whether
        /// turning the button off needs a confirmation.
        /// </summary>
        private ContinuityKind _lastKind;
        private Timer _postDupeCountDownTimer;
        /// <summary>
        /// Time left on the countdown; set by UpdateToolTip and reduced by one second on each timer
        /// tick.
        /// </summary>
        private TimeSpan _postDupeDurationLeft;

        public ContinuityUiModule(bool isContinuitySupported, OButton activateButton)
        {
            _isContinuitySupported = isContinuitySupported;
            _activateButton = activateButton;
            // The handler is attached for the module's whole life; Dispose disposes the button but
            // never detaches it.
            _activateButton.Click += ActivateButtonClicked;
            _isDisposed = false;
        }

        // Handler called when the on/off ribbon button in the Continuity group has been clicked
        private void ActivateButtonClicked(bool pressed)
        {
            try
            {
                if (!pressed)
                {
                    // Turning off an event of Administrator kind needs the user's confirmation
                    // first; other kinds go straight to the service.
                    if (_lastKind == ContinuityKind.Administrator)
                    {
                        // if this was admin controlled, we need to stop them wherever possible
                        var result = BootstrapperFactory.Instance.WindowService.ShowConfirmation(Resources.ContinuityEvent,
                            Resources.YouAreAboutToExitAnAdministratorDeclaredEmailContinuityEventByGoing_T);
                        // When the user declines, the button is pressed again and the method
                        // returns before the service is told anything, so continuity stays as it
                        // was.
                        if (!result)
                        {
                            // reset the button 
                            _activateButton.Pressed = true;
                            return;
                        }
                    }
                }
                else
                {
                    BootstrapperFactory.Instance?.AnalyticService?.Track(new AnalyticsData(AnalyticEvents.ContinuityActivate, "Continuity"));
                }

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Sending continuity activation signal to service.", "CONT");
                }

                // The returned value is the state the service reports, and the button follows that
                // value rather than the click, so a refused toggle leaves the button showing the
                // real state.
                var active = ServiceAgent.Instance.OutlookService.ToggleContinuityActive(pressed);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("{0}: Toggling UI controls. Active: {1}", "CONT", active);
                }

                ToggleContinuityControls(active);
            }
            catch (Exception e)
            {
                _log.Error("Unable to toggle continuity active state", e);
                // On any failure the button goes back to the state it had before the click, which
                // is the opposite of the clicked value.
                ToggleContinuityControls(!pressed);
            }
        }

        #region IMsoUiModule Members
        
        public string Name => "Continuity";

        public void UpdateCaps(ExtensionCapabilities caps, bool authenticated)
        {
            // The module is enabled only when continuity is supported and at least one of the
            // three capabilities is true; a null caps makes every check false, so _isEnabled is
            // then false.
            _isEnabled = _isContinuitySupported && (caps?.IsEnabled("Continuity") == true || (caps?["Continuity.Monitor.User"] == true || caps?["Continuity.Mailbox"] == true));

            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: {1}", "Continuity", caps?.IsEnabled("Continuity") == true);
                _log.Debug("{0}: {1}", "Continuity.Monitor.User", caps?.IsEnabled("Continuity.Monitor.User") == true);
            }

            // Button properties are changed through UiScheduler.UiExecute; the lambda reads
            // _isEnabled when it runs, not when UpdateCaps was called.
            UiScheduler.UiExecute(() =>
            {
                if (_isEnabled)
                {
                    // This default of true is used only when caps is null.
                    bool isCountinuityMonitoringUsersEnabled = true;

                    if(caps != null)
                    {
                        isCountinuityMonitoringUsersEnabled = caps.IsEnabled("Continuity.Monitor.User");
                    }

                    _activateButton.Visible = isCountinuityMonitoringUsersEnabled;
                    // Every capability update clears the pressed state; a later
                    // ContinuityStateChanged event sets it again.
                    _activateButton.Pressed = false;
                    _activateButton.Enabled = caps?.IsEnabled("Continuity.Enable") == true;
                }
                else
                {
                    _activateButton.Visible = false;
                }
            }, this);
        }

        public bool IsEnabled => _isEnabled;

        public void Authenticated()
        {
        }

        public void Start(OutlookProfile profile)
        {
            ServiceAgent.Instance.ContinuityStateChanged += ContinuityStageTransitioned;
        }

        public void Stop()
        {
            CountDownRunning = false;
            
            // Unsubscribing goes through the guard so that Stop does not touch
            // ServiceAgent.Instance unless IsInitialised reports true.
            if (ServiceAgent.IsInitialised)
            {
                ServiceAgent.Instance.ContinuityStateChanged -= ContinuityStageTransitioned;
            }
        }

        #endregion

        #region debug mode only methods

        /// <summary>
        /// With ConditionalAttribute, calls to this method are left out of builds where DEBUG is
        /// not defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void NotifyContinuityStage(ContinuityStage stage, DateTime eventTime, string comment)
        {
            BootstrapperFactory.Instance.AlertService.CreateSuccessAlert(Resources.Continuity, string.Format("#DEBUG, stage: {0}, time: {1}, comment: {2}", stage, eventTime, comment));
        }

        #endregion

        private void ToggleContinuityControls(bool inContinuity, bool? isEnabled = null)
        {
            
            if (_log.IsDebugEnabled)
            {
                _log.Debug("{0}: The continuity ribbon button was clicked. Enabled: {1}, Pressed: {2}",
                    "CONT",
                    isEnabled.HasValue ? isEnabled.ToString() : "<no change>",
                    inContinuity
                    );
            }

            _activateButton.Pressed = inContinuity;

            // Without a value, the Enabled state is left unchanged and only Pressed is set.
            if (isEnabled.HasValue)
            {
                _activateButton.Enabled = isEnabled.Value;
            }
        }

        #region Mobile to Office 365 dupe elimination countdown

        private bool CountDownRunning
        {
            set
            {
                if (value)
                {
                    // Setting true while a timer already runs keeps that timer and does not
                    // restart it; the remaining time is whatever UpdateToolTip last stored.
                    if (_postDupeCountDownTimer == null)
                    {
                        _postDupeCountDownTimer = new Timer(PostDupeCountDownTimerTick);
                        // A due time of 0 makes the first tick run at once, then one tick every
                        // 1000 ms, so the first second is taken off as soon as the countdown
                        // starts.
                        _postDupeCountDownTimer.Change(0, 1000);
                    }
                }
                else
                {
                    if (_postDupeCountDownTimer != null)
                    {
                        _postDupeCountDownTimer.Dispose();
                        _postDupeCountDownTimer = null;
                    }
                }
            }
        }

        private void PostDupeCountDownTimerTick(object p)
        {
            // A tick may still arrive after Dispose; the flag makes it do nothing.
            if (_isDisposed)
                return;

            _postDupeDurationLeft -= TimeSpan.FromSeconds(1);

            // The timer stops only when the remaining time hits zero exactly; for example, 3 s
            // becomes 2 s, 1 s and 0 s at about 0, 1 and 2 seconds, and the third tick stops the
            // timer.
            if (_postDupeDurationLeft == TimeSpan.Zero)
            {
                CountDownRunning = false;
            }
        }

        private void UpdateToolTip(ContinuityStage stage, TimeSpan time)
        {
            // Only the Active and Mailbox stages run the countdown; every other stage stops it.
            if (stage == ContinuityStage.Active ||
                stage == ContinuityStage.Mailbox)
            {
                _postDupeDurationLeft = time;
                CountDownRunning = true;
            }
            else
            {
                CountDownRunning = false;
            }
        }

        #endregion

        private void ContinuityStageTransitioned(object sender, ContinuityStateChangedEventArgs args)
        {
            _lastKind = args.Kind;
            UpdateToolTip(args.Stage, args.Time);

            // The button is shown as pressed only while continuity is Active, as after a click.
            var toggleActive = args.Stage == ContinuityStage.Active;
            // The button is disabled while continuity is Active and enabled in every other stage.
            var isEnabled = args.Stage != ContinuityStage.Active;
            ToggleContinuityControls(toggleActive, isEnabled);
        }

        public void Dispose()
        {
            // Repeated calls do nothing after the first, because the flag is set once the timer
            // and the button have been disposed.
            if (!_isDisposed)
            {
                CountDownRunning = false;

                if (_activateButton != null)
                {
                    _activateButton.Dispose();
                }

                _isDisposed = true;
            }
        }
    }
}
