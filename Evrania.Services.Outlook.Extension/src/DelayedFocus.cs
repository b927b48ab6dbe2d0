namespace Evrania.Services.Outlook.Extension
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// A class which provides a way to delay setting the focus to a desired control.
    /// <para>
    /// This is introduced to overcome the side effect, in which when a user and the code tries to change the focus
    /// we can fire the event multiple times. When the Queue action and de-queue action set focus at the same time then
    /// we try to update the navigation list with duplicate messages. Depending on when two are done together, the
    /// outcome of this event differs. With this approach we only set the focus to the last try-to-set-focus control.
    /// </para>
    /// </summary>
    public class DelayedFocus : IDisposable
    {
        /// <summary>
        /// Duration to wait before setting the focus to the control.
        /// </summary>
        private const int FocusDelayDuration = 10; // Milliseconds

        /// <summary>
        /// A timer responsible for delay.
        /// </summary>
        private System.Threading.Timer _delayedFocusTimer;

        /// <summary>
        /// Schedule setting focus to the desired control.
        /// </summary>
        /// <param name="control">The desired control to set focus to.</param>
        public void Focus(Control control)
        {
            // A null control is ignored and does not cancel a focus request that is already
            // pending.
            if (control == null) return;

            // Stop the previous timer if any. Only most recent control to focus will win.
            _delayedFocusTimer?.Dispose();

            // Start a timer to look for focus after a certain delay.
            _delayedFocusTimer = new System.Threading.Timer(delegate
            {
                SetDelayedFocus(control: control);
            }, state: null, dueTime: FocusDelayDuration, period: -1); // Period -1: Disables repeating.
        }

        /// <summary>
        /// Sets focus to a given control.
        /// </summary>
        /// <param name="control">The desired control to set focus to.</param>
        private void SetDelayedFocus(Control control)
        {
            // The timer fires on a pool thread, so focus must be marshalled to the control's UI
            // thread. BeginInvoke needs the control's handle to exist.
            try
            {
                control.BeginInvoke((MethodInvoker)delegate
                {
                    control.Select();
                    control.Focus();
                });
            }
            catch (InvalidOperationException)
            {
                // The control was closed or disposed before the delay elapsed; nothing to focus.
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (_delayedFocusTimer == null) return;
            _delayedFocusTimer.Dispose();
            _delayedFocusTimer = null;
        }
    }
}
