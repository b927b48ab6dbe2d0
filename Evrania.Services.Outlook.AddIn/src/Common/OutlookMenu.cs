/*
 * Connects add-in code to Outlook's built-in Work Offline toggle and wraps custom ribbon buttons.
 * WorkOfflineHandler listens to a repurposed ribbon command, plus a command-bar button on versions
 * before Office 2013, and turns either click into IsOnlineChanged carrying the new online flag.
 * GetOnlineStatus reads the toggle and SetOnlineStatus flips it, both on the UI thread through
 * UiScheduler, using the command-bar button when present and the ToggleOnline idMso otherwise.
 * OButton forwards ribbon clicks as Click(pressed) and passes Enabled, Visible, Pressed and
 * tooltip writes to the UI thread, tolerating a null ribbon button.
 */
using System;
using AddinExpress.MSO;
using Evrania.Logging;
using Evrania.Mapi.Forms;
using Evrania.Mapi.Utils;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.AddIn.Common
{
    #region Work Offline
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;

    internal partial class WorkOfflineHandler : IWorkOfflineHandler, IDisposable
    {
        private const int WorkOfflineMenuButtonId = 5613;
        private const string WorkOfflineMenuButtonMsoId = "ToggleOnline";

        private readonly ILog _log;

        private ADXRibbonCommand _ribbonButton;
        private CommandBarButton _menuButton;

        public event Action<bool> IsOnlineChanged;

        public WorkOfflineHandler(OutlookProfile profile, ADXRibbonCommand ribbonButton)
        {
            _log = Log.Default.GetLogger<WorkOfflineHandler>();

            if (profile == null)
                throw new ArgumentNullException("profile");
            if (ribbonButton == null)
                throw new ArgumentNullException("ribbonButton");

            _outlookProfile = profile;

            _ribbonButton = ribbonButton;
            // The command-bar button is set up only for versions older than Office 2013; the
            // ribbon command is hooked in every case.
            if (_outlookProfile.OutlookVersion < OfficeVersion.OlOffice2013)
                InitializeMenuButton();

            InitializeRibbonButton();
        }

        private void InitializeRibbonButton()
        {
            _ribbonButton.OnAction += RibbonButtonClicked;
        }

        private void RibbonButtonClicked(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e)
        {
            AnyButtonClicked(pressed);
        }

        /// <summary>
        /// The command-bar event carries no pressed flag, so the handler reads the button's State
        /// and passes its negation. That gives AnyButtonClicked the same meaning as the ribbon's
        /// pressed argument.
        /// </summary>
        private void MenuButtonClicked(CommandBarButton ctrl, ref bool cancelDefault)
        {
            var pressed = (_menuButton.State == MsoButtonState.msoButtonDown);
            AnyButtonClicked(!pressed);
        }
        /// <summary>
        /// pressed means Work Offline is down, so the event gets its negation: a click that presses
        /// the toggle raises IsOnlineChanged(false), and one that releases it raises
        /// IsOnlineChanged(true).
        /// </summary>
        private void AnyButtonClicked(bool pressed)
        {
            if (IsOnlineChanged != null)
            {
                IsOnlineChanged(!pressed);
            }
        }

        /// <summary>
        /// state is captured by the closure and read after UiExecuteSync returns. If the read
        /// throws, state keeps msoButtonUp, so a failure reports online.
        /// </summary>
        private MsoButtonState SafeGetWorkOfflineButtonState()
        {
            var state = MsoButtonState.msoButtonUp ;

            UiScheduler.UiExecuteSync(() =>
                {
                    try
                    {
                        // With no command-bar button, the pressed state is read from the ribbon
                        // through the ToggleOnline idMso.
                        if (_menuButton == null)
                        {
                            var pressed = _outlookProfile.GetPressedMso(WorkOfflineMenuButtonMsoId);
                            state = (pressed ? MsoButtonState.msoButtonDown : MsoButtonState.msoButtonUp);
                        }
                        else
                        {
                            state = _menuButton.State;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("Unable to get the outlook work offline button state.", ex);
                        }
                    }
                });
            return state;
        }

        /// <summary>
        /// Executing either control flips the toggle, so it runs only when currentState and
        /// newOnlineState differ. Both are online flags, and equal values do nothing.
        /// </summary>
        private void SafeSetWorkOfflineButtonState(bool currentState, bool newOnlineState)
        {
            System.Action action = () =>
                {
                    try
                    {
                        if (currentState != newOnlineState)
                        {
                            if (_menuButton == null)
                            {
                                _outlookProfile.ExecuteMso(WorkOfflineMenuButtonMsoId);
                            }
                            else
                            {
                                _menuButton.Execute();
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("Unable to set outlook work offline status.", ex);
                        }
                    }
                };
            UiScheduler.UiExecuteSync(action);
        }

        /// <summary>
        /// Example: if Work Offline is up, GetOnlineStatus gives true. SetOnlineStatus(false) then
        /// executes the toggle once, while SetOnlineStatus(true) leaves it alone.
        /// </summary>
        public void SetOnlineStatus(bool newState)
        {
            var currentState = GetOnlineStatus();
            SafeSetWorkOfflineButtonState(currentState, newState);
        }

        public bool GetOnlineStatus()
        {
            // An up toggle means Outlook is online; a down one means offline.
            return (SafeGetWorkOfflineButtonState() == MsoButtonState.msoButtonUp);
        }
    }
    #endregion

    /// <summary>
    /// MSO Wrapper for a RibbonButton
    /// </summary>
    internal class OButton : OElement, IDisposable
    {
        /// <summary>
        /// May be null. Every member checks it before use; SetRibbonTooltip is reached only through
        /// Tooltip, after Tooltip's own null check.
        /// </summary>
        private readonly ADXRibbonButton _ribbonButton;
        public event Action<bool> Click;

        public OButton(ADXRibbonButton ribbonButton)
        {
            _ribbonButton = ribbonButton;
            if (_ribbonButton != null)
            {
                _ribbonButton.OnClick += RibbonButtonClicked;
            }
        }

        private void RibbonButtonClicked(object sender, IRibbonControl control, bool pressed)
        {
            ButtonClicked(pressed);
        }

        private void ButtonClicked(bool afterState)
        {
            if (Click != null)
            {
                Click(afterState);
            }
        }

        public bool Enabled
        {
            get { return _ribbonButton != null && _ribbonButton.Enabled; }
            set
            {
                // Writes go through UiScheduler.UiExecute with this OButton as context, while the
                // getters read the ribbon button directly.
                UiScheduler.UiExecute(() =>
                    {
                        if (_ribbonButton != null)
                        {
                            _ribbonButton.Enabled = value;
                        }
                    }, this);
            }
        }
        public bool Visible
        {
            get { return _ribbonButton != null && _ribbonButton.Visible; }
            set
            {
                UiScheduler.UiExecute(() =>
                    {
                        if (_ribbonButton != null)
                        {
                            _ribbonButton.Visible = value;
                        }
                    }, this);
            }
        }
        public bool Pressed
        {
            get { return _ribbonButton != null && _ribbonButton.Pressed; }
            set
            {
                if (_ribbonButton != null)
                {
                    UiScheduler.UiExecute(() => _ribbonButton.Pressed = value, this);
                }
            }
        }

        private void SetRibbonTooltip(string screenTip, string superTip)
        {
            UiScheduler.UiExecute(() =>
            {
                try
                {
                    _ribbonButton.ScreenTip = screenTip;
                    _ribbonButton.SuperTip = superTip;
                }
                catch (System.Exception ex)
                {
                    log.Warn("failed to set ribbon tooltip", ex);
                }
            }, this);
        }
        /// <summary>
        /// Splits at the first Environment.NewLine: "Send\r\nUpload the file" becomes ScreenTip
        /// "Send" and SuperTip "Upload the file". Text without a newline, or null, becomes the
        /// ScreenTip with a null SuperTip.
        /// </summary>
        public string Tooltip
        {
            set
            {
                if (_ribbonButton != null)
                {
                    string screenTip = value;
                    string superTip = null;
                    if (value != null && value.Contains(Environment.NewLine))
                    {
                        int idx = value.IndexOf(Environment.NewLine);
                        screenTip = value.Substring(0, idx);
                        superTip = value.Substring(idx + Environment.NewLine.Length);
                    }
                    SetRibbonTooltip(screenTip, superTip);
                }
            }
        }

        /// <summary>
        /// Disposes the ribbon button passed to the constructor, so the OButton owns it.
        /// </summary>
        public void Dispose()
        {
            if (_ribbonButton != null)
            {
                _ribbonButton.Dispose();
            }
        }
    }
}
